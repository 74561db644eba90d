using System;
using System.Collections;

namespace DraleRen.Forms
{
	/// <summary>
	/// FlowChartNodeConnectionCollection Class
	/// Use this to move FlowChartNodeConnections in and out of manipulation.
	/// </summary>
	public class FlowChartNodeConnectionCollection : CollectionBase
	{
		internal FlowChartNode owner;

		/// <summary>
		/// Gets and sets FlowChartNodeConnection objects at a specific index (list element).
		/// </summary>
		public FlowChartNodeConnection this[int index]
		{
			get { return base.List[index] as FlowChartNodeConnection; }
			// The new connection takes the owner and touch point as Add gives them.
			set { value.owner = owner; value.SetTouch(); base.List[index] = value; }
		}

		/// <summary>
		/// Adds a FlowChartNodeConnection object to the FlowChartNodeConnection collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>Newly added node index.</returns>
		public int Add(FlowChartNodeConnection item)
		{
			// The owner must be set before SetTouch, so the touch point is worked out against this
			// node.
			item.owner = owner;
			item.SetTouch();
			return base.List.Add(item);
		}

		/// <summary>
		/// Adds a range of FlowChartNodeConnection objects to the FlowChartNodeConnection collection.
		/// </summary>
		/// <param name="items"></param>
		public void AddRange(FlowChartNodeConnection[] items)
		{
			for (int i = 0; i < items.Length; i ++)
				Add(items[i]);
		}

		/// <summary>
		/// Removes a FlowChartNodeConnection object from the FlowChartNodeConnection collection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(FlowChartNodeConnection item)
		{
			// The owner is cleared even when the connection is absent from the list.
			item.owner = null;
			base.List.Remove(item);
		}

		/// <summary>
		/// Indicates whether the FlowChartNodeConnection collection contains the specified
		/// FlowChartNodeConnection object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>True if the node exists in the node connection collection.</returns>
		public bool Contains(FlowChartNodeConnection item)
		{
			return base.List.Contains(item);
		}

		/// <summary>
		/// Returns the ordinal index of the specified FlowChartNodeConnection object.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(FlowChartNodeConnection item)
		{
			return base.List.IndexOf(item);
		}
	}
}
