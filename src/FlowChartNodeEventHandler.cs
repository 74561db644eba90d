namespace DraleRen.Forms;

/// <summary>Event handler used for an event on a node.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>FlowChartNodeEventArgs</c>.</param>
internal delegate void FlowChartNodeEventHandler(object sender, FlowChartNodeEventArgs e);
