namespace DraleRen.Forms;

/// <summary>Browser folders flags.  Values match BrowseInfoFlags.</summary>
public enum BIF {
   /// <summary>Only return file system directories. If the user selects folders that are not part of the file system, the OK button is grayed.</summary>
   RETURNONLYFSDIRS = 0x00000001,
   /// <summary>Do not include network folders below the domain level.</summary>
   DONTGOBELOWDOMAIN = 0x00000002,
   /// <summary>Include a status area in the dialog box.</summary>
   STATUSTEXT = 0x00000004,
   /// <summary>Only return file system ancestors.</summary>
   RETURNFSANCESTORS = 0x00000008,
   /// <summary>Include an edit control.</summary>
   EDITBOX = 0x00000010,
   /// <summary>If the user types an invalid name into the edit box, the browser calls your BrowseCallbackProc with the BFFM_VALIDATIONFAILED message.</summary>
   VALIDATE = 0x00000020,
   /// <summary>Use the new browser folder dialog style. </summary>
   NEWDIALOGSTYLE = 0x00000040,
   /// <summary>Use the new UI (new dialog style with an edit control).</summary>
   USENEWUI = (NEWDIALOGSTYLE + EDITBOX),
   /// <summary>Allow URLs to be displayed or entered. If set, you should pass it an OLE initialized IMalloc.</summary>
   BROWSEINCLUDEURLS = 0x00000080,
   /// <summary>Add a usage hint to the dialog box when an edit control is used.</summary>
   UAHINT = 0x00000100,
   /// <summary>No new folder button appears.</summary>
   NONEWFOLDERBUTTON = 0x00000200,
   /// <summary>Prevents the dialog box from displaying file system junctions that point to other locations in the file system. This flag is only available when <c>BrowseFlags.BIF_NEWDIALOGSTYLE</c> is also used.</summary>
   NOTRANSLATETARGETS = 0x00000400,
   /// <summary>Only allow the user to choose from computers.</summary>
   BROWSEFORCOMPUTER = 0x00001000,
   /// <summary>Only allow the user to choose from printers. Do not use the <c>BIF_BROWSEFORPRINTER</c> public function value with the <c>BIF_RETURNONLYFSDIRS</c> or <c>BIF_USENEWUI</c> flags.</summary>
   BROWSEFORPRINTER = 0x00002000,
   /// <summary>Display files as well as folders.</summary>
   BROWSEINCLUDEFULES = 0x00004000,
   /// <summary>Browse for shareable resources. This flag is only available when <c>BrowseInfoFlags.BIF_NEWDIALOGSTYLE</c> is also used. This flag is usually used in public function with the <c>BIF_BROWSEFORCOMPUTER</c> flag.</summary>
   SHAREABLE = 0x00008000,
}
