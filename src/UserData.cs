/*
 * Groups three string-keyed dictionary tables into one class marked for serialization.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UserData {
	public Dictionary<string, string> names;
	public Dictionary<string, Dictionary<int, int>> playerData;
	public Dictionary<string, Dictionary<string, string>> homeData;

}
