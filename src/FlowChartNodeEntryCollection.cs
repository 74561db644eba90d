using System;
using System.Collections;

namespace DraleRen.Forms
{
	/// <summary>
	/// FlowChartNodeEntryCollection Class
	/// Use this to move FlowChartNodeEntry objects in and out of manipulation.
	/// </summary>
	public class FlowChartNodeEntryCollection : CollectionBase
	{
		internal FlowChartNode owner;

		/// <summary>
		/// Gets and sets FlowChartNodeEntry objects at a specific index (list element).
		/// </summary>
		public FlowChartNodeEntry this[int index]
		{
			get { return base.List[index] as FlowChartNodeEntry; }
			// Setting through the indexer skips ownership assignment.
			set { base.List[index] = value; }
		}

		/// <summary>
		/// Adds a FlowChartNodeEntry object to the FlowChartNodeEntry collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>Newly added node index.</returns>
		public int Add(FlowChartNodeEntry item)
		{
			// Ownership is set to this collection's owner before the entry is stored. If the
			// collection was created outside FlowChartNode.Entries, that owner is null.
			item.owner = owner;
			return base.List.Add(item);
		}

		/// <summary>
		/// Adds a range of FlowChartNodeEntry objects to the FlowChartNodeEntry collection.
		/// </summary>
		/// <param name="items"></param>
		public void AddRange(FlowChartNodeEntry[] items)
		{
			// A null array throws; each entry goes through Add.
			for (int i = 0; i < items.Length; i ++)
				Add(items[i]);
		}

		/// <summary>
		/// Removes a FlowChartNodeEntry object from the FlowChartNodeEntry collection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(FlowChartNodeEntry item)
		{
			// The owner is cleared even when the entry was not in this collection.
			item.owner = null;
			base.List.Remove(item);
		}

		/// <summary>
		/// Indicates whether the FlowChartNodeEntry collection contains the specified
		/// FlowChartNodeEntry object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>True if the node exists in the node connection collection.</returns>
		public bool Contains(FlowChartNodeEntry item)
		{
			return base.List.Contains(item);
		}

		/// <summary>
		/// Returns the ordinal index of the specified FlowChartNodeEntry object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(FlowChartNodeEntry item)
		{
			return base.List.IndexOf(item);
		}
	}
}
