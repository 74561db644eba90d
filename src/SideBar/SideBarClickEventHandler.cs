namespace DraleRen.Forms.SideBar;

/// <summary>Event handler used when a Side Bar item is clicked.</summary>
/// <param name="sender">Sender.</param>
/// <param name="e"><c>SideBarClickEventArgs</c>.</param>
public delegate void SideBarClickEventHandler(object sender, SideBarClickEventArgs e);
