namespace DraleRen.Forms.SideBar;

/// <summary>Size of the Side Bar Item.</summary>
public enum SideBarItemSize {
   /// <summary>Small.</summary>
   Small,
   /// <summary>Medium.</summary>
   Medium,
   /// <summary>Large.</summary>
   Large,
   /// <summary>Extra large.</summary>
   XLarge
}
