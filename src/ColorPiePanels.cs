//======================================================================================================================
public class ColorPie5 : ColorPiePanel
{
	/// <summary>
	/// ColorPie5 always reports the five-slice type.
	/// </summary>
	public override COLORPIE_TYPE Type
	{
		get
		{
			return COLORPIE_TYPE.FIVE;
		}
	}
}

//======================================================================================================================
public class ColorPie6 : ColorPiePanel
{
	/// <summary>
	/// ColorPie6 always reports the six-slice type.
	/// </summary>
	public override COLORPIE_TYPE Type
	{
		get
		{
			return COLORPIE_TYPE.SIX;
		}
	}
}
