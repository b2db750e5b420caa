/*
 * Holds one string made by appending a number to text, so "n" and 3 give "n3".
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class LGenDataNode : MonoBehaviour
{
	public string val;

	public LGenDataNode (string sVal, int iVal)
	{
		val = string.Empty + sVal + iVal;
	}
}
