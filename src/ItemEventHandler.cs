namespace DraleRen.Forms;

/// <summary>Event handler used when an item changes.</summary>
/// <param name="e"><c>ItemEventArgs</c>.</param>
internal delegate void ItemEventHandler(ItemEventArgs e);
