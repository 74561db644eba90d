namespace DraleRen.Forms;

/// <summary>Style for a Command Bar.</summary>
public enum CommandBarStyle {
   /// <summary>Menu.</summary>
   Menu,
   /// <summary>Toolbar.</summary>
   ToolBar
}
