namespace DraleRen.Forms;

/// <summary>Alignment possibilities of an item.</summary>
public enum ItemAlignment {
   /// <summary>Left.</summary>
   Left,
   /// <summary>Centered.</summary>
   Center,
   /// <summary>Right.</summary>
   Right
}
