using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of rows made from one item prefab. Rows are made and filled on demand, each frame, for
/// the rows not filled yet: UpdateInfo(row, index) fills one. Its rows are kept and reused after
/// ClearCells.
/// </summary>
public class MyScrollView : MonoBehaviour
{
	public Action<GameObject, int> UpdateInfo;

	/// <summary>
	/// The number of rows to show.
	/// </summary>
	public int totalCount;

	private GameObject itemPrefab;
	private readonly List<GameObject> cells = new List<GameObject> ();
	private int filledCount;

	public void OnStartFillItem (GameObject prefab, int count)
	{
		ClearCells ();
		itemPrefab = prefab;
		totalCount = count;
	}

	/// <summary>
	/// Hides every row of its content, its own and those a view put there; rows are filled again
	/// from the first one.
	/// </summary>
	public void ClearCells ()
	{
		foreach (Transform row in transform) {
			row.gameObject.SetActive (false);
		}
		filledCount = 0;
	}

	void Update ()
	{
		if (itemPrefab == null || UpdateInfo == null) {
			return;
		}
		for (int i = totalCount; i < filledCount && i < cells.Count; i++) {
			cells [i].SetActive (false);
		}
		for (int i = Math.Min (filledCount, totalCount); i < totalCount; i++) {
			if (i == cells.Count) {
				GameObject cell = Instantiate (itemPrefab, transform);
				cell.name = itemPrefab.name + "_" + i;
				cells.Add (cell);
			}
			cells [i].SetActive (true);
			UpdateInfo (cells [i], i);
		}
		filledCount = totalCount;
	}
}
