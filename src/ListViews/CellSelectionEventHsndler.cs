namespace DraleRen.Forms.ListViews;

/// <summary>Event handler when a cell selection changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>CellSelectEventArgs</c>.</param>
public delegate void CellSelectionEventHsndler(object sender, CellSelectEventArgs e);
