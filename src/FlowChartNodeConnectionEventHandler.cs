namespace DraleRen.Forms;

/// <summary>Event handler used when collection of connections for a node changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>FlowChartNodeConnectionEventArgs</c>.</param>
internal delegate void FlowChartNodeConnectionEventHandler(object sender, FlowChartNodeConnectionEventArgs e);
