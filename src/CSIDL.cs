namespace DraleRen.Forms;

/// <summary>Shell folder ids; the same numbers as <c>ShellOperations.ShellFolder</c>.</summary>
public enum CSIDL {
   /// <summary>Desktop, the root of the shell's namespace.</summary>
   DESKTOP = 0x00,
   /// <summary>Control Panel.</summary>
   CONTROLS = 0x03,
   /// <summary>Printers.</summary>
   PRINTERS = 0x04,
   /// <summary>My Documents.</summary>
   PERSONAL = 0x05,
   /// <summary>Favorites.</summary>
   FAVORITES = 0x06,
   /// <summary>Start-up programs.</summary>
   STARTUP = 0x07,
   /// <summary>Recent files.</summary>
   RECENT = 0x08,
   /// <summary>Send To.</summary>
   SENDTO = 0x09,
   /// <summary>Recycle Bin.</summary>
   BITBUCKET = 0x0A,
   /// <summary>Start menu.</summary>
   STARTMENU = 0x0B,
   /// <summary>Desktop directory.</summary>
   DESKTOPDIRECTORY = 0x10,
   /// <summary>My Computer.</summary>
   DRIVES = 0x11,
   /// <summary>Network neighborhood.</summary>
   NETWORK = 0x12,
   /// <summary>My Network Places.</summary>
   NETHOOD = 0x13,
   /// <summary>Fonts.</summary>
   FONTS = 0x14,
   /// <summary>Application data.</summary>
   APPDATA = 0x1A,
   /// <summary>Temporary Internet files.</summary>
   INTERNET_CACHE = 0x20,
   /// <summary>Cookies.</summary>
   COOKIES = 0x21,
   /// <summary>History.</summary>
   HISTORY = 0x22,
   /// <summary>Windows directory.</summary>
   WINDOWS = 0x24,
   /// <summary>Program files.</summary>
   PROGRAM_FILES = 0x26,
   /// <summary>My Pictures.</summary>
   MYPICTURES = 0x27,
   /// <summary>The user's profile folder.</summary>
   PROFILE = 0x28
}
