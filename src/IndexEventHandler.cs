namespace DraleRen.Forms;

/// <summary>Event handler used when collection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>IndexEventArgs</c>.</param>
internal delegate void IndexEventHandler(object sender, IndexEventArgs e);
