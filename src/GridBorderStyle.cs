namespace DraleRen.Forms;

/// <summary>Border style of the Grid.</summary>
public enum GridBorderStyle {
   /// <summary>None.</summary>
   None,
   /// <summary>Solid.</summary>
   Solid,
   /// <summary>Sunken small.</summary>
   SunkenSmall,
   /// <summary>Raised Small.</summary>
   RaisedSmall,
   /// <summary>Sunken large.</summary>
   SunkenLarge,
   /// <summary>Raised large.</summary>
   RaisedLarge,
   /// <summary>Groove.</summary>
   Groove,
}
