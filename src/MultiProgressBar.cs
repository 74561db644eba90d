/*
 * Draws a progress bar and then has each item in Bars draw itself inside the client area, inset by
 * borderPad on every side.
 */
using System.Windows.Forms;
using DraleRen.Collections;
using System.Drawing;

namespace DraleRen.Forms
{
	public class MultiProgressBar : SimpleProgressBar
	{
		private MiltiProgressCollection bars = new MiltiProgressCollection();

		/// <summary>
		/// The coloured segments drawn over the bar.
		/// </summary>
		public MiltiProgressCollection Bars
		{
			get { return bars; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			try
			{
				// For example, a 100 by 20 client area with borderPad 2 gives the items a
				// rectangle at (2,2) that is 96 by 16.
				Rectangle r = new Rectangle(this.ClientRectangle.Left + this.borderPad, this.ClientRectangle.Top + this.borderPad, this.ClientRectangle.Width - this.borderPad * 2, this.ClientRectangle.Height - this.borderPad * 2);
				foreach(MultiProgressItem item in this.bars)
				{
					item.Draw(e.Graphics, r);
				}
			}
			catch
			{
			}
		}
	}
}
