using System.Collections;
using DraleRen.Forms;

namespace DraleRen.Collections
{
	/// <summary>
	/// The segments of a MultiProgressBar, drawn in the order they were added.
	/// </summary>
	public class MiltiProgressCollection : CollectionBase
	{
		public int Add(MultiProgressItem item)
		{
			return List.Add(item);
		}
	}
}
