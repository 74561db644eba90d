/*
 * Event data for a click on a node: the node, click count, mouse button, and a cancel flag that
 * handlers can set.
 */
using System;
using System.Windows.Forms;

namespace DraleRen.Forms
{
	public class NodeClickEventArgs : EventArgs
	{
		public DiagramNode	node;
		public int			clicks;
		public MouseButtons	button;
		public bool			cancel;
	}
}
