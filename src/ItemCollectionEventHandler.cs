namespace DraleRen.Forms;

/// <summary>Event handler used when collection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>ItemCollectionEventArgs</c>.</param>
internal delegate void ItemCollectionEventHandler(object sender, ItemCollectionEventArgs e);
