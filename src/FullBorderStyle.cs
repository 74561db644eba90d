namespace DraleRen.Forms;

/// <summary>Full border styles.</summary>
public enum FullBorderStyle {
   /// <summary>None.</summary>
   None,
   /// <summary>Solid box.</summary>
   Solid,
   /// <summary>Sunken small.</summary>
   SunkenSmall,
   /// <summary>Sunken sharp.</summary>
   SunkenSharp,
   /// <summary>Sunken smooth.</summary>
   SunkenSmooth,
   /// <summary>Raised small.</summary>
   RaisedSmall,
   /// <summary>Raised sharp.</summary>
   RaisedSharp,
   /// <summary>Raised smooth.</summary>
   RaisedSmooth,
   /// <summary>Groove small.</summary>
   GrooveSmall,
   /// <summary>Groove sharp.</summary>
   GrooveSharp,
   /// <summary>Groove smooth.</summary>
   GrooveSmooth,
   /// <summary>Ridge small.</summary>
   RidgeSmall,
   /// <summary>Ridge sharp.</summary>
   RidgeSharp,
   /// <summary>Ridge smooth.</summary>
   RidgeSmooth
}
