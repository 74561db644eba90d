namespace DraleRen.Forms;

/// <summary>The embed types of control to be used in source grid.</summary>
public enum EmbeddedControl {
   /// <summary>None.</summary>
   None = 0,
   /// <summary>Checkbox.</summary>
   Checkbox = 1,
   /// <summary>Radio button.</summary>
   Radiobutton = 2,
   /// <summary>Textbox.</summary>
   Textbox = 3,
   /// <summary>Listbox.</summary>
   Listbox = 4,
   /// <summary>Progress bar.</summary>
   Progressbar = 5
}
