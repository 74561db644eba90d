/*
 * Describes one list column by header text, width and colors. Each field starts with a default,
 * and each constructor replaces only the values it takes, so a column built from text alone keeps
 * width 60 and the system control colors.
 */
using System.Drawing;

namespace DraleRen.Forms.ListViews
{
	public class DataListColumn
	{
		private Color						bgColor		= SystemColors.Control;
		private Color						fgColor		= SystemColors.ControlText;
		private int							width		= 60;
		private string						text		= "Column";
		
		
		public DataListColumn()
		{
		}
		
		public DataListColumn(string Text)
		{
			text				= Text;
		}
		
		public DataListColumn(string Text, int Width)
		{
			text				= Text;
			width				= Width;
		}
		
		public DataListColumn(string Text, int Width, Color BgColor, Color FgColor)
		{
			text				= Text;
			width				= Width;
			bgColor				= BgColor;
			fgColor				= FgColor;
		}


		public string Text
		{
			get { return text; }
			set { text=value; }
		}
		
		public int Width
		{
			get { return width; }
			set { width=value; }
		}
		
		public Color BgColor
		{
			get { return bgColor; }
			set { bgColor=value; }
		}
		
		public Color FgColor
		{
			get { return fgColor; }
			set { fgColor=value; }
		}
	}
}
