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
		/// The size in whole pixels, rounded up, that the text takes when drawn on one line,
		/// trailing spaces included; a box of that size holds the whole line.
		/// </summary>
		public static SizeF MeasureDisplayString(Graphics g, string text, Font font)
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			SizeF size = g.MeasureString(text, font, int.MaxValue, format);
			return new SizeF((float)Math.Ceiling(size.Width), (float)Math.Ceiling(size.Height));
		}

		/// <summary>
		/// The width in whole pixels that the text takes when drawn on one line.
		/// </summary>
		public static int MeasureDisplayStringWidth(Graphics g, string text, Font font)
		{
			return (int)MeasureDisplayString(g, text, font).Width;
		}
	}
}
