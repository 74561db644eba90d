using System.Drawing;

namespace DraleRen.Forms
{
	/// <summary>
	/// One coloured segment of a MultiProgressBar, from Start to End percent of the bar.
	/// </summary>
	public class MultiProgressItem
	{
		private float start;
		private float end;
		private Color color;

		public MultiProgressItem(float start, float end, Color color)
		{
			this.start = start;
			this.end = end;
			this.color = color;
		}

		/// <summary>
		/// Fills this segment's part of the bar area r.
		/// </summary>
		public void Draw(Graphics g, Rectangle r)
		{
			int left = r.Left + (int)(r.Width * start / 100f);
			int right = r.Left + (int)(r.Width * end / 100f);
			g.FillRectangle(new SolidBrush(color), left, r.Top, right - left, r.Height);
		}
	}
}
