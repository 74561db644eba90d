/*
 * Shows the Windows shell folder picker and returns the path of the folder the user chose.
 * BrowseForFolder turns the root folder value into an item ID list with SHGetFolderLocation. It
 * passes that list to SHBrowseForFolder in a BROWSEINFO, together with the owner window, title and
 * flags. It then converts the returned ID list to a path with SHGetPathFromIDList. Afterwards it
 * frees the ID lists with the COM task allocator. If the user cancels, the result is an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace DraleRen.Forms
{
    public class Shell32Browse
    {
        [DllImport("Shell32.dll", CharSet=CharSet.Ansi)]
        public static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);
        [DllImport("Shell32.dll", CharSet=CharSet.Ansi)]
        public static extern IntPtr SHGetFolderLocation(IntPtr hwndOwner, Int32 nFolder, IntPtr hToken, IntPtr dwReserved, ref IntPtr ppidl);

        [DllImport("Shell32.dll", CharSet=CharSet.Ansi)]
        public static extern Int32 SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        public static string BrowseForFolder(CSIDL root, BIF flags, string title, IntPtr handle)
        {
            StringBuilder sb = new StringBuilder("");
            try
            {
                BROWSEINFO bi = new BROWSEINFO();
                bi.hwndOwner = handle;
                bi.lpszTitle = title;
                bi.lpfn = System.IntPtr.Zero;
                bi.lParam = System.IntPtr.Zero;
                bi.ulFlags = (uint)flags;
                bi.pidlRoot = System.IntPtr.Zero;
                bi.pszDisplayName = "";

                IntPtr idDest = System.IntPtr.Zero;

                // If the root cannot be resolved, idDest stays zero and so does pidlRoot, and the
                // dialog then starts at the desktop.
                Shell32Browse.SHGetFolderLocation(handle, (Int32)root, System.IntPtr.Zero, System.IntPtr.Zero, ref idDest);
                if (idDest != System.IntPtr.Zero)
                    bi.pidlRoot = idDest;

                IntPtr id = Shell32Browse.SHBrowseForFolder(ref bi);
                // The buffer is created before the check on id, so a cancelled dialog leaves it
                // empty and returns an empty string.
                sb = new StringBuilder(4096);
                if (id != System.IntPtr.Zero)
                    Shell32Browse.SHGetPathFromIDList(id, sb);

                if (bi.pidlRoot != System.IntPtr.Zero)
                    Marshal.FreeCoTaskMem(bi.pidlRoot);

                if (bi.lpfn != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(bi.lpfn);

                if (bi.lParam != System.IntPtr.Zero)
                    Marshal.FreeHGlobal(bi.lParam);

                // pidlRoot was copied from idDest and has already been freed above, so this
                // comparison stops the same ID list from being freed twice.
                if (idDest != System.IntPtr.Zero && idDest != bi.pidlRoot)
                    Marshal.FreeCoTaskMem(idDest);

                bi.pidlRoot = System.IntPtr.Zero;
                bi.hwndOwner = System.IntPtr.Zero;
                bi.lpfn = System.IntPtr.Zero;
                idDest = System.IntPtr.Zero;

                // The dialog hands back an ID list that this code must free, and it is only
                // released after its path has been copied into the buffer.
                if (id != System.IntPtr.Zero)
                    Marshal.FreeCoTaskMem(id);
                id = System.IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
                // A failure reaches the caller as it is, never as a path.
                throw;
            }
            return sb.ToString();
        }
    }
}
