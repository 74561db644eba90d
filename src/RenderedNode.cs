/*
 * Pairs a node, entry or connection with the Rectangle it occupies; RenderedNode also carries
 * untyped lists for expanders and connections.
 */
using System.Drawing;
using System.Collections;

namespace DraleRen.Forms
{
	internal class RenderedNode
	{
		public FlowChartNode Node;
		public Rectangle NodeBox;
		public ArrayList EntryExpanders;
		public ArrayList Connections;

		/// <summary>
		/// Capacities 2 and 3 only presize the lists, which grow as needed.
		/// </summary>
		public RenderedNode()
		{
			EntryExpanders = new ArrayList(2);
			Connections = new ArrayList(3);
		}
	}

	internal class RenderedExpander
	{
		public FlowChartNodeEntry Entry;		
		public Rectangle ExpanderBox;

		public RenderedExpander()
		{
		}
	}

	internal class RenderedConnection
	{
		public FlowChartNodeConnection Connection;		
		public Rectangle ConnectionBox;

		public RenderedConnection()
		{
		}
	}
}
