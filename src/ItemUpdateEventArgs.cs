/*
 * Carries the RelationalItem that an item update event reports.
 */
using System;

namespace DraleRen.Forms
{
	public class ItemUpdateEventArgs : EventArgs
	{
		public RelationalItem item;
		
		public ItemUpdateEventArgs(RelationalItem item)
		{
			this.item = item;
		}
	}
}
