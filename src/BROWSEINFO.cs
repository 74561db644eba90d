using System;
using System.Runtime.InteropServices;

namespace DraleRen.Forms;

/// <summary>Parameters of <c>SHBrowseForFolder</c>, laid out as the shell expects them.</summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct BROWSEINFO {
   /// <summary>Owner window of the dialog.</summary>
   public IntPtr hwndOwner;
   /// <summary>Item id list of the folder the dialog starts at; zero for the desktop.</summary>
   public IntPtr pidlRoot;
   /// <summary>Display name of the chosen folder.</summary>
   public string pszDisplayName;
   /// <summary>Text shown above the tree.</summary>
   public string lpszTitle;
   /// <summary><c>BIF</c> flags.</summary>
   public uint ulFlags;
   /// <summary>Callback, or zero.</summary>
   public IntPtr lpfn;
   /// <summary>Value passed to the callback.</summary>
   public IntPtr lParam;
   /// <summary>Image index of the chosen folder.</summary>
   public int iImage;
}
