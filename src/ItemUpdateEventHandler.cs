namespace DraleRen.Forms;

/// <summary>Event handler used when item updates.</summary>
/// <param name="e"><c>ItemUpdateEventArgs</c>.</param>
internal delegate void ItemUpdateEventHandler(ItemUpdateEventArgs e);
