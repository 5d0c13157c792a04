/*
 * An asset holding BlockData entries, each an id plus 16 placement strings; OnEnable locks it
 * against inspector edits and creates a missing list for Add and Clear.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArrayIndexes {
	public int[] indexes;
}

public class BlockDataSet : ScriptableObject {

	public List<BlockData> list;
	
	void OnEnable () {
		hideFlags = HideFlags.NotEditable;
		if (list == null) {
			Debug.Log("new List<BlockData>();");
			list = new List<BlockData>();
		}
	}
	public void Add (BlockData _data) {
		if (list != null) list.Add (_data);
	}
	public void Clear () {
		if (list != null) list.Clear ();
	}
}

[System.Serializable]
public class BlockData {
	public string m_id = string.Empty;
	public string[] m_placement = new string[16];
}
