/*
 * Board cell background tinted by grid position to form a two-shade checkerboard.
 */
using UnityEngine;

/// <summary>
/// 블럭이 이동할 수 있는 격자
/// </summary>
//======================================================================================================================
public class DefaultPanel : Panel
{
	private SpriteRenderer spriteRenderer;

	#region DefaultPanel
	private static Color col1 = new Color32(92, 92, 92, 220);
	private static Color col2 = new Color32(72, 72, 72, 220);

	protected override void Init()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Cells whose x and y share parity get col1, the others col2. For example, (0,0) and (1,1) are
	/// col1, and (1,0) and (0,1) are col2. The renderer comes from Init, which must run first.
	/// </summary>
	public void UpdatePanel(Point pt)
	{
		if (pt.y % 2 == 0) {

			if (pt.x % 2 == 0) {
				spriteRenderer.color = col1;
			} else {
				spriteRenderer.color = col2;
			}
		} else {
			if (pt.x % 2 == 0) {
				spriteRenderer.color = col2;
			} else {
				spriteRenderer.color = col1;
			}
		}
	}
	#endregion
}
