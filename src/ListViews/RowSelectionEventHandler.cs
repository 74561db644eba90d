namespace DraleRen.Forms.ListViews;

/// <summary>Event handler when a selection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>RowSelectEventArgs</c>.</param>
public delegate void RowSelectionEventHandler(object sender, RowSelectEventArgs e);
