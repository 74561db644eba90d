namespace DraleRen.Forms;

/// <summary>Event handler used when a node receives a single mouse click.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>NodeClickEventArgs</c>.</param>
public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
