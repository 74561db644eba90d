using System;
using System.Collections;

namespace DraleRen.Forms
{
	public class FlowChartConnectionLinkCollection : CollectionBase
	{
		/// <summary>
		/// Never set, so links added here get a null owner.
		/// </summary>
		internal FlowChartNodeConnection owner;

		/// <summary>
		/// Gets and sets FlowChartConnectionLink objects at a specific index (list element).
		/// </summary>
		public FlowChartConnectionLink this[int index]
		{
			get { return base.List[index] as FlowChartConnectionLink; }
			// The replaced link lets go of the owner, which the new one takes as Add gives it.
			set { this[index].owner = null; value.owner = owner; base.List[index] = value; }
		}

		/// <summary>
		/// Adds a FlowChartConnectionLink object to the FlowChartConnectionLink collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>Newly added node index.</returns>
		public int Add(FlowChartConnectionLink item)
		{
			// The owner is copied from the collection at add time.
			item.owner = owner;
			return base.List.Add(item);
		}

		/// <summary>
		/// Removes a FlowChartConnectionLink object from the FlowChartConnectionLink collection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(FlowChartConnectionLink item)
		{
			// Cleared even when the link is absent from the list.
			item.owner = null;
			base.List.Remove(item);
		}

		/// <summary>
		/// Indicates whether the FlowChartConnectionLink collection contains the specified
		/// FlowChartConnectionLink object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>True if the node exists in the node connection collection.</returns>
		public bool Contains(FlowChartConnectionLink item)
		{
			return base.List.Contains(item);
		}

		/// <summary>
		/// Returns the ordinal index of the specified FlowChartConnectionLink object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(FlowChartConnectionLink item)
		{
			return base.List.IndexOf(item);
		}
	}
}
