using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

// WinForms under Mono is not thread-safe: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DraleRen.Forms.Tests
{
	/// <summary>
	/// Drives a control as a user would, through its own mouse, key and paint handlers.
	/// </summary>
	static class Ui
	{
		static void Call(Control c, string name, EventArgs e)
		{
			MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { e.GetType() }, null);
			m.Invoke(c, new object[] { e });
		}

		public static void Move(Control c, int x, int y, MouseButtons b = MouseButtons.None) => Call(c, "OnMouseMove", new MouseEventArgs(b, 0, x, y, 0));
		public static void Down(Control c, int x, int y, MouseButtons b = MouseButtons.Left, int clicks = 1) => Call(c, "OnMouseDown", new MouseEventArgs(b, clicks, x, y, 0));
		public static void Up(Control c, int x, int y, MouseButtons b = MouseButtons.Left) => Call(c, "OnMouseUp", new MouseEventArgs(b, 1, x, y, 0));
		public static void Wheel(Control c, int x, int y, int delta) => Call(c, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, x, y, delta));
		public static void Key(Control c, Keys k) => Call(c, "OnKeyDown", new KeyEventArgs(k));
		public static void KeyUp(Control c, Keys k) => Call(c, "OnKeyUp", new KeyEventArgs(k));

		/// <summary>A press and release at one point, after the mouse came there.</summary>
		public static void Click(Control c, int x, int y, MouseButtons b = MouseButtons.Left)
		{
			Move(c, x, y);
			Down(c, x, y, b);
			Up(c, x, y, b);
		}

		/// <summary>A press at one point, moves on the way, and a release at the last.</summary>
		public static void Drag(Control c, params Point[] path)
		{
			Move(c, path[0].X, path[0].Y);
			Down(c, path[0].X, path[0].Y);
			for (int i = 1; i < path.Length; i++)
				Move(c, path[i].X, path[i].Y, MouseButtons.Left);
			Up(c, path[path.Length - 1].X, path[path.Length - 1].Y);
		}

		public static Bitmap Paint(Control c)
		{
			Bitmap bmp = new Bitmap(c.Width, c.Height);
			using (Graphics g = Graphics.FromImage(bmp))
				Call(c, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, c.Width, c.Height)));
			return bmp;
		}

		public static bool Same(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B;
	}
}
