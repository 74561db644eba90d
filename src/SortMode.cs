namespace DraleRen.Forms;

/// <summary>Sorting mode used by <c>DataGrid</c>.</summary>
public enum SortMode {
   /// <summary>Lexical.</summary>
   Lexical,
   /// <summary>Numeric.</summary>
   Numeric,
   /// <summary>Natural.</summary>
   Natural,
   /// <summary>Date time.</summary>
   DateTime,
   /// <summary>Custom.</summary>
   Custom,
   /// <summary>No sorting.</summary>
   None,
}
