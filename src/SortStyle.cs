namespace DraleRen.Forms;

/// <summary>Sorting style use by <c>DataGrid</c>.</summary>
public enum SortStyle {
   /// <summary>Lexical.</summary>
   Lexical,
   /// <summary>Numeric.</summary>
   Numeric,
   /// <summary>Date time.</summary>
   DateTime,
   /// <summary>Date.</summary>
   Date,
   /// <summary>Time.</summary>
   Time,
   /// <summary>Custom.</summary>
   Custom
}
