namespace DraleRen.Forms;

/// <summary>Style of a Command Bar item.</summary>
public enum CommandBarItemStyle {
   /// <summary>Command.</summary>
   Command = 1,
   /// <summary>Separator.</summary>
   Separator = 2,
   /// <summary>Drop down.</summary>
   DropDown = 3
}
