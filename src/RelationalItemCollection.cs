/*
 * Keeps an ordered list of RelationalItem objects and raises ItemAdded after each Add or Insert,
 * so the item is already in the list when handlers run.
 */
using System;
using System.Collections;

namespace DraleRen.Forms
{
	public class RelationalItemCollection : CollectionBase
	{
		public int Add(RelationalItem item)
		{
			int i = base.List.Add(item);
			OnItemAdded(new ItemUpdateEventArgs(item));
			return i;
		}

		public void Insert(int index, RelationalItem item)
		{
			base.List.Insert(index, item);
			OnItemAdded(new ItemUpdateEventArgs(item));
		}

		public bool Contains(RelationalItem item)
		{
			return base.List.Contains(item);
		}

		/// <summary>
		/// Remove raises no event, so ItemAdded listeners hear only of additions.
		/// </summary>
		public void Remove(RelationalItem item)
		{
			base.List.Remove(item);
		}

		internal event ItemUpdateEventHandler ItemAdded;
		
		private void OnItemAdded(ItemUpdateEventArgs e)
		{	
			// Handlers get only the event arguments, with no sender.
			if (ItemAdded != null)
				ItemAdded(e);
		}
	}
}
