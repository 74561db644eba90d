namespace DraleRen.Forms;

/// <summary>Extended border style options.</summary>
public enum BorderStyleEx {
   /// <summary>Fixed single.</summary>
   FixedSingle,
   /// <summary><c>Fixed3D</c>.</summary>
   Fixed3D,
   /// <summary>Single border.</summary>
   Single,
   /// <summary>Double border.</summary>
   Double,
   /// <summary>Custom border.</summary>
   Custom,
   /// <summary>No border.</summary>
   None,
   /// <summary>Raised border; a flag combined with <c>Fixed3D</c>.</summary>
   Raised = 8
}
