namespace DraleRen.Forms;

/// <summary>Image viewer mode.</summary>
public enum ImageViewerMode : short {
   /// <summary>Red channel.</summary>
   RedChannel = 1,
   /// <summary>Green channel.</summary>
   GreenChannel = 2,
   /// <summary>Blue Channel.</summary>
   BlueChannel = 4,
   /// <summary>Alpha channel.</summary>
   AlphaChannel = 8,
   /// <summary>All colour channels.</summary>
   ColorChannels = RedChannel | GreenChannel | BlueChannel,
   /// <summary>The image as it is, over a checkerboard.</summary>
   Checkerboard = 16
}
