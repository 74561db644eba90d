namespace DraleRen.Forms.ListViews;

/// <summary>Event handler used for a cell's editing.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>CellEditEventArgs</c>.</param>
public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);
