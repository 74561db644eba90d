namespace DraleRen.Forms;

/// <summary>Colour channel flags, matching the channel values of <c>ImageViewerMode</c>.</summary>
public enum RGB : byte {
   /// <summary>Red.</summary>
   Red = 1,
   /// <summary>Green.</summary>
   Green = 2,
   /// <summary>Blue.</summary>
   Blue = 4
}
