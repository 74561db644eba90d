namespace DraleRen.Forms;

/// <summary>Event handler used when the Column collection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>ColumnCollectionEventArgs</c>.</param>
internal delegate void ColumnCollectionEventHandler(object sender, ColumnCollectionEventArgs e);
