/// <summary>
/// How many hidden penguins one ice section of a breakable-board level holds: smallCount under
/// the small ice pieces and bigCount under the big ("4") ones.
/// </summary>
[System.Serializable]
public class IceField {

	public int smallCount;

	public int bigCount;

}
