namespace DraleRen.Forms.ListViews;

/// <summary>Styles of Column header.</summary>
public enum ColumnStyle {
   /// <summary>No status.</summary>
   None,
   /// <summary>Can be clicked.</summary>
   Clickable,
   /// <summary>Cannot be clicked.</summary>
   NonClickable
}
