namespace DraleRen.Forms;

/// <summary>Event handler used when a value changes.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Event args.</param>
public delegate void DualValueChangedEventHandler(object sender, DualValueChangedEventArgs e);

/// <summary>Event data for <c>DualValueChangedEventHandler</c>.</summary>
public class DualValueChangedEventArgs : System.EventArgs {
}
