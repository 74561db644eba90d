namespace DraleRen.Forms;

/// <summary>Type of adjuster bar.</summary>
public enum AdjusterBarType {
   /// <summary>Left to right.</summary>
   LeftToRight,
   /// <summary>Right to left.</summary>
   RightToLeft,
   /// <summary>Start to end.</summary>
   StartToEnd,
   /// <summary>Single.</summary>
   Single,
   /// <summary>Stepped.</summary>
   Stepped
}
