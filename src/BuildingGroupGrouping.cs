/// <summary>
/// One unlock tier of the house builder: the groups whose spots a chest opens together.
/// </summary>
[System.Serializable]
public class BuildingGroupGrouping {

    public BuildingGroup[] grouping;

}
