/*
 * Tracks which colours of a five- or six-slice pie have been collected. Reset runs on every
 * enable, clears the flags for Type and hides all slices. SetColor lights one slice, and
 * IsCollectColor reports when every slice is lit.
 */
using System;
using UnityEngine;

//======================================================================================================================
public class ColorPie : Panel
{
	public COLORPIE_TYPE Type;
	public GameObject[] colorObjs;

	private bool[] _getColors;
	private int[] colorIndexs;

	#region ColorPie
	void OnEnable()
	{
		Reset();
	}

	void Reset()
	{
		switch (Type) {
		case COLORPIE_TYPE.FIVE:
			_getColors = new bool[5];
			// The five-slice pie has no slot for colour 4, so its slots 0 to 4 map to colours 0,
			// 1, 2, 3 and 5.
			colorIndexs = new int[] { 0, 1, 2, 3, 5 };
			break;
		case COLORPIE_TYPE.SIX:
			_getColors = new bool[6];
			colorIndexs = new int[] { 0, 1, 2, 3, 4, 5 };
			break;
		}

		SetImage();
	}

	/// <summary>
	/// 색상 등록
	/// </summary>
	public void SetColor(int colorIndex)
	{
		// A colour that isn't in the pie gives -1 and is ignored. For example, colour 4 on a FIVE
		// pie changes nothing.
		int idx = Array.IndexOf(colorIndexs, colorIndex);

		if (idx == -1) {
			return;
		}

		_getColors[idx] = true;
		colorObjs[idx].SetActive(true);
	}

	/// <summary>
	/// 색상 다 모았으면 true 리턴
	/// </summary>
	public bool IsCollectColor()
	{
		for (int i = 0, end = colorObjs.Length; i < end; i++) {
			if (!_getColors[i]) {
				return false;
			}
		}

		return true;
	}

	private void SetImage()
	{
		for (int i = 0, end = colorObjs.Length; i < end; i++) {
			colorObjs[i].SetActive(_getColors[i]);
		}
	}
	#endregion
}
