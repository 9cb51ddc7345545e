using UnityEngine;

/*
 * The effect of a special piece going off (line, X, bomb, their merges, the honey line), shown by a
 * BlockCrash: it plays the named effect in the piece's colour for its duration, then hides itself.
 */
public class SpecialEffect2 : MonoBehaviour
{
	public float	duration = 0.6f;

	public string	Current { get; private set; }
	public int		ColorIndex { get; private set; }

	void Show( string effect, int colorIndex, float time )
	{
		Current		= effect;
		ColorIndex	= colorIndex;
		CancelInvoke("Hide");
		Invoke("Hide", time);
	}

	void Hide()
	{
		Current = null;
		gameObject.SetActive(false);
	}

	public void ShowEffectHorizontal( int colorIndex ) { Show("horizontal", colorIndex, duration); }
	public void ShowEffectVertical( int colorIndex ) { Show("vertical", colorIndex, duration); }
	public void ShowEffectX( int colorIndex ) { Show("x", colorIndex, duration); }
	public void ShowEffectCrossLineX( int colorIndex ) { Show("crossline_x", colorIndex, duration); }
	public void ShowEffectLineBomb( int colorIndex ) { Show("line_bomb", colorIndex, duration); }
	public void ShowEffectBomb() { Show("bomb", -1, duration); }
	public void ShowEffectRainbowBomb() { Show("rainbow_bomb", -1, duration); }
	public void ShowEffectRainbowX() { Show("rainbow_x", -1, duration); }

	// The honey line across length pixels, along the row or the column.
	public void PlayHoneyLine( float length, bool isHorizontal, float time )
	{
		Show(isHorizontal ? "honey_horizontal" : "honey_vertical", -1, time);
	}
}
