using System.Drawing;

namespace DraleRen.Forms.Helpers
{
	/// <summary>
	/// Colour blending used by the controls' drawing code.
	/// </summary>
	public class ColorTools
	{
		/// <summary>
		/// Mixes two colours: blend is the weight of the first, from 0 (all second) to 255 (all
		/// first). The result is opaque.
		/// </summary>
		public static Color CalculateColor(Color front, Color back, int blend)
		{
			return Color.FromArgb(
				(front.R * blend + back.R * (255 - blend)) / 255,
				(front.G * blend + back.G * (255 - blend)) / 255,
				(front.B * blend + back.B * (255 - blend)) / 255);
		}

		/// <summary>
		/// The light highlight fill of a hovered or selected item.
		/// </summary>
		public static Color VSNetSelectionColor
		{
			get { return CalculateColor(SystemColors.Highlight, SystemColors.Window, 70); }
		}

		/// <summary>
		/// The darker highlight fill of a pressed item.
		/// </summary>
		public static Color VSNetPressedColor
		{
			get { return CalculateColor(SystemColors.Highlight, SystemColors.Window, 140); }
		}

		/// <summary>
		/// The outline around a highlighted item.
		/// </summary>
		public static Color VSNetBorderColor
		{
			get { return SystemColors.Highlight; }
		}
	}
}
