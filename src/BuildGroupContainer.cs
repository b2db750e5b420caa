using UnityEngine;

/// <summary>
/// Root of a Resources "HB/..." prefab: the variants of one structure, by the index the player
/// chose (0 to 2). Each variant sits where it is built.
/// </summary>
public class BuildGroupContainer : MonoBehaviour {

    public GameObject[] group;

}
