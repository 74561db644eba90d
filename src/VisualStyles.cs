namespace DraleRen.Forms;

/// <summary>The visual styles.</summary>
public enum VisualStyles {
   /// <summary>Mozilla.</summary>
   Mozilla,
   /// <summary>XP.</summary>
   XP,
   /// <summary>Win 9x.</summary>
   Win9x,
   /// <summary>Double Dots.</summary>
   DoubleDots,
   /// <summary>Lines.</summary>
   Lines
}
