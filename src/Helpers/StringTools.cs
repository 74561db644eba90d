using System;
using System.Drawing;

namespace DraleRen.Forms.Helpers
{
	/// <summary>
	/// Measures text as the controls draw it, with StringFormat.GenericTypographic.
	/// </summary>
	public class StringTools
	{
		/// <summary>
		/// The size the text takes when drawn on one line, trailing spaces included.
		/// </summary>
		public static SizeF MeasureDisplayString(Graphics g, string text, Font font)
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			return g.MeasureString(text, font, int.MaxValue, format);
		}

		/// <summary>
		/// The width in whole pixels, rounded up, that the text takes when drawn on one line.
		/// </summary>
		public static int MeasureDisplayStringWidth(Graphics g, string text, Font font)
		{
			return (int)Math.Ceiling(MeasureDisplayString(g, text, font).Width);
		}
	}
}
