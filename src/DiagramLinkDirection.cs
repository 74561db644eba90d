namespace DraleRen.Forms;

/// <summary>Possible directions for a connection to a Diagram node.</summary>
public enum DiagramLinkDirection {
   /// <summary>Up.</summary>
   Up,
   /// <summary>Down.</summary>
   Down,
   /// <summary>Both.</summary>
   Both
}
