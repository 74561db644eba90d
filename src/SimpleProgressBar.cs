using System;
using System.Drawing;
using System.Windows.Forms;

namespace DraleRen.Forms
{
	/// <summary>
	/// A plain progress bar: a sunken frame with the part from Minimum to Value filled in
	/// ForeColor, borderPad pixels inside the frame.
	/// </summary>
	public class SimpleProgressBar : Control
	{
		protected int borderPad = 2;
		private int minimum = 0;
		private int maximum = 100;
		private int value = 0;

		public SimpleProgressBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			ForeColor = SystemColors.Highlight;
		}

		public int Minimum
		{
			get { return minimum; }
			set { minimum = value; Value = this.value; }
		}

		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; Value = this.value; }
		}

		/// <summary>
		/// Kept within Minimum and Maximum.
		/// </summary>
		public int Value
		{
			get { return this.value; }
			set { this.value = Math.Max(minimum, Math.Min(maximum, value)); Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;
			e.Graphics.FillRectangle(new SolidBrush(BackColor), r);
			ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter);

			if (maximum > minimum)
			{
				int width = (int)((long)(r.Width - borderPad * 2) * (value - minimum) / (maximum - minimum));
				e.Graphics.FillRectangle(new SolidBrush(ForeColor), r.Left + borderPad, r.Top + borderPad, width, r.Height - borderPad * 2);
			}

			base.OnPaint(e);
		}
	}
}
