namespace DraleRen.Forms;

/// <summary>Event handler when sub item collection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>SubItemCollectionEventArgs</c>.</param>
internal delegate void SubItemCollectionEventHandler(object sender, SubItemCollectionEventArgs e);
