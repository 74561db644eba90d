namespace DraleRen.Forms;

/// <summary>Event handler used when an item changes.</summary>
/// <param name="e"><c>ItemEventArgs</c>.</param>
internal delegate void ItemEventHandler(ItemEventArgs e);

/// <summary>Event data for <c>ItemEventHandler</c>.</summary>
internal class ItemEventArgs : System.EventArgs {
}
