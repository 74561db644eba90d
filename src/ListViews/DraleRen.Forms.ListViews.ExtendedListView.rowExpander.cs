#region Namespaces
using System.Drawing;
#endregion

namespace DraleRen.Forms.ListViews
{
	/// <summary>
	/// Pairs a DataListRow with a Rectangle.
	/// </summary>
	internal class rowExpander
	{
		public Rectangle rect;
		public DataListRow row;
	}
}
