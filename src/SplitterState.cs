namespace DraleRen.Forms;

/// <summary>Possible states of a slide-out splitter.</summary>
public enum SplitterState {
   /// <summary>Collapsed.</summary>
   Collapsed,
   /// <summary>Expanding.</summary>
   Expanding,
   /// <summary>Expanded.</summary>
   Expanded,
   /// <summary>Collapsing.</summary>
   Collapsing
}
