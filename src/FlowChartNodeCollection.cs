using System;
using System.Collections;

namespace DraleRen.Forms
{
	/// <summary>
	/// FlowChartNodeCollection Class
	/// Use this to move FlowChartNode objects in and out of manipulation.
	/// </summary>
	public class FlowChartNodeCollection : CollectionBase
	{
		internal event FlowChartNodeEventHandler NodeAdded;
		internal event FlowChartNodeEventHandler NodeRemoved;

		// events

		private void OnNodeAdded(FlowChartNode node)
		{	
			// Raised after the node is in the list, so handlers can already find it.
			if (NodeAdded != null) NodeAdded(this, new FlowChartNodeEventArgs(node));
		}

		private void OnNodeRemoved(FlowChartNode node)
		{	
			if (NodeRemoved != null) NodeRemoved(this, new FlowChartNodeEventArgs(node));
		}

		/// <summary>
		/// Gets and sets FlowChartNode objects at a specific index (list element).
		/// </summary>
		public FlowChartNode this[int index]
		{
			get { return base.List[index] as FlowChartNode; }
			// Replacing a node through the indexer raises neither NodeAdded nor NodeRemoved.
			set { base.List[index] = value; }
		}

		/// <summary>
		/// Adds a FlowChartNode object to the FlowChartNode collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>Newly added node index.</returns>
		public int Add(FlowChartNode item)
		{
			int i = base.List.Add(item);
			OnNodeAdded(item);
			return i;
		}

		/// <summary>
		/// Adds a range of FlowChartNode objects to the FlowChartNode collection.
		/// </summary>
		/// <param name="items"></param>
		public void AddRange(FlowChartNode[] items)
		{
			// A null array throws. Each item goes through Add, so NodeAdded fires once per node.
			for (int i = 0; i < items.Length; i ++)
				Add(items[i]);
		}

		/// <summary>
		/// Removes a FlowChartNode object from the FlowChartNode collection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(FlowChartNode item)
		{
			// Raised before the node leaves the list, so handlers still see it as a member. It
			// fires even when the node was not in the collection.
			OnNodeRemoved(item);
			base.List.Remove(item);
		}

		/// <summary>
		/// Indicates whether the FlowChartNode collection contains the specified
		/// FlowChartNode object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>True if the node exists in the node collection.</returns>
		public bool Contains(FlowChartNode item)
		{
			return base.List.Contains(item);
		}

		/// <summary>
		/// Returns the ordinal index of the specified FlowChartNode object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(FlowChartNode item)
		{
			return base.List.IndexOf(item);
		}
	}
}
