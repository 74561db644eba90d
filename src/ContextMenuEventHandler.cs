using System.Windows.Forms;

namespace DraleRen.Forms;

/// <summary>Event handler used when a context menu is requested.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e">The mouse event that asked for the menu.</param>
public delegate void ContextMenuEventHandler(object sender, MouseEventArgs e);
