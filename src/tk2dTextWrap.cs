using System;

/*
 * A text mesh that shows a value: setting Value writes it (through the custom converter, else the
 * format, else as it is) and commits the text.
 */
public class tk2dTextWrap<T>
{
	readonly tk2dTextMesh	text;
	readonly string			format;
	Func<T, string>			converter;
	T						value;

	public tk2dTextWrap( tk2dTextMesh text, T value, string format = null )
	{
		this.text	= text;
		this.format	= format;
		Value		= value;
	}

	public void SetCustomConverter( Func<T, string> converter )
	{
		this.converter = converter;
		Value = value;
	}

	public T Value
	{
		get { return value; }
		set
		{
			this.value = value;
			text.text = converter != null ? converter(value) : string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value);
			text.Commit();
		}
	}
}
