using System.Drawing;

namespace DraleRen.Forms
{
	/// <summary>
	/// The icons that a file or folder shows, as the framework gives them.
	/// </summary>
	public class ExtractIcon
	{
		/// <summary>
		/// The icon associated with the file at path, 16x16 when small; throws when none is had.
		/// </summary>
		public static Icon GetIcon(string path, bool small)
		{
			Icon icon = Icon.ExtractAssociatedIcon(path);
			return small ? new Icon(icon, 16, 16) : icon;
		}

		/// <summary>
		/// The same icon as it shows when selected: tinted with the highlight colour.
		/// </summary>
		public static Image GetSelectedIcon(string path, bool small)
		{
			Bitmap bmp = GetIcon(path, small).ToBitmap();
			using (Graphics g = Graphics.FromImage(bmp))
				g.FillRectangle(new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)), 0, 0, bmp.Width, bmp.Height);
			return bmp;
		}
	}
}
