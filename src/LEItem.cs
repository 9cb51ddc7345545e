using UnityEngine;
using UnityEngine.UI;

/*
 * An item of the level editor's palette: a piece, panel, shade, etc. mark or portal, with the values
 * it paints into a cell (LECell): its number in the data (Index), strength, colour, shade, portal
 * and switch group. Icon is what it looks like; variantImages its looks by colour, strength or part.
 * A 2x2 item's icon stands among its four parts. A click on it makes it the current item.
 */
public class LEItem : MonoBehaviour
{
	public enum TYPE { PIECE, PANEL, SHADE, ETC, PORTAL }
	public enum LOCATION { BACK, FRONT }

	public int		Type;
	public int		Index;
	public int		Strength;
	public int		Color;
	public int		Shaded = -1;
	public int		Portal;
	public int		SwitchPanelGroupIndex;
	public LOCATION	Location;

	public Image	icon;
	public Image[]	variantImages;

	public Image Icon { get { return icon; } }

	public void OnPointerClick()
	{
		LEHelper.CurrentItem = this;
	}
}
