/*
 * Manages four pancake objects and uses isPlay to mark the ones in the middle of a grow tween.
 * Init resets all four. GetPancake picks the first active pancake that is not growing. ShowPancake
 * grows the chosen pancake from zero to full size over 0.3 s and clears its flag when the tween
 * completes.
 */
using UnityEngine;
using Holoville.HOTween;

public class PancakeFountain : BMRecycler 
{
	public GameObject[] 		pancakes;
	private bool[]				isPlay = new bool[4];

	public void Init()
	{
		for(int i=0; i<4; ++i)
		{
			pancakes[i].transform.localScale = Vector3.one;
			pancakes[i].SetActive(true);
			isPlay[i] = false;
		}
	}

	public GameObject GetPancake()
	{
		for(int i=0; i<4; ++i)
		{
			if( pancakes[i].activeSelf == true && isPlay[i] == false )
			{
				return pancakes[i];	
			}
		}
		
		// When every pancake is busy or inactive, pancake 0 is reused.
		return pancakes[0];
	}
	
	public void ShowPancake(GameObject pancake)
	{
		int pancakeIndex = GetPancakeIndex(pancake);
		isPlay[pancakeIndex] = true;
		
		pancake.transform.localScale = Vector3.zero;
		pancake.SetActive(true);
		
		TweenParms param = new TweenParms().Prop("localScale", Vector3.one)
			.OnComplete(delegate() {
				isPlay[pancakeIndex] = false;
		});
		
		HOTween.To(pancake.transform, 0.3f, param);
	}
	
	private int GetPancakeIndex(GameObject pancake)
	{
		for(int i=0; i<4; ++i)
		{
			if( pancakes[i] == pancake )
			{
				return i;
			}
		}
		
		PriveLio.Diagnostics.Debugger.Assert(false, "PancakeFountain.GetPancakeIndex error");
		return -1;
	}
}
