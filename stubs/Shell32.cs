// Stand-in for Windows' Shell Controls and Automation COM library (Shell32), which this machine
// lacks. It holds only the members that DraleRen.Forms.ShellOperations calls, and reads this
// machine's file system: shell folder ids map to folders under $HOME (see Shell.NameSpace).
using System;
using System.Collections;
using System.IO;

namespace Shell32
{
	/// <summary>
	/// The shell object.
	/// </summary>
	public interface Shell
	{
		Folder NameSpace(object vDir);
	}

	public class ShellClass : Shell
	{
		/// <summary>
		/// The folder for a shell folder id (a number or an enum of them) or a path; null when the
		/// id has no folder here or the folder does not exist. Desktop (0) and the profile (0x28)
		/// are $HOME, My Computer (0x11) is /, and the others are folders under $HOME.
		/// </summary>
		public Folder NameSpace(object vDir)
		{
			string path = vDir as string;
			if (path == null)
			{
				string home = Environment.GetEnvironmentVariable("HOME");
				switch (Convert.ToInt32(vDir))
				{
					case 0x00: case 0x28: path = home; break;
					case 0x05: path = Path.Combine(home, "Documents"); break;
					case 0x10: path = Path.Combine(home, "Desktop"); break;
					case 0x11: path = "/"; break;
					case 0x1A: path = Path.Combine(home, ".config"); break;
					case 0x27: path = Path.Combine(home, "Pictures"); break;
				}
			}
			return (path != null && Directory.Exists(path)) ? new Folder(path) : null;
		}
	}

	/// <summary>
	/// A folder that also gives its own item.
	/// </summary>
	public interface Folder2
	{
		FolderItem Self { get; }
	}

	public class Folder : Folder2
	{
		private string path;

		/// <summary>
		/// The folder as an item of the folder that holds it.
		/// </summary>
		public FolderItem Self
		{
			get { return new FolderItem(path); }
		}

		/// <summary>
		/// A null path is the machine itself, the folder that holds /.
		/// </summary>
		internal Folder(string path)
		{
			this.path = (path == null) ? null : Path.GetFullPath(path);
		}

		/// <summary>
		/// The folder's name.
		/// </summary>
		public string Title
		{
			get { return new FolderItem(path).Name; }
		}

		/// <summary>
		/// The folder that holds this one: for / the machine, as Windows' Desktop holds My Computer;
		/// null for the machine.
		/// </summary>
		public Folder ParentFolder
		{
			get
			{
				if (path == null)
					return null;
				if (path == "/")
					return new Folder(null);
				return new Folder(Directory.GetParent(path.TrimEnd('/')).FullName);
			}
		}

		/// <summary>
		/// The folder's items, folders first, each sorted by name; hidden (dot) items are left out.
		/// </summary>
		public FolderItems Items()
		{
			ArrayList items = new ArrayList();
			if (path == null)
			{
				items.Add(new FolderItem("/"));
				return new FolderItems(items);
			}
			string[] dirs = Directory.GetDirectories(path);
			string[] files = Directory.GetFiles(path);
			Array.Sort(dirs, StringComparer.Ordinal);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string entry in dirs)
				if (!Path.GetFileName(entry).StartsWith("."))
					items.Add(new FolderItem(entry));
			foreach (string entry in files)
				if (!Path.GetFileName(entry).StartsWith("."))
					items.Add(new FolderItem(entry));
			return new FolderItems(items);
		}
	}

	public class FolderItems : IEnumerable
	{
		private ArrayList items;

		internal FolderItems(ArrayList items)
		{
			this.items = items;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class FolderItem
	{
		private string path;

		internal FolderItem(string path)
		{
			this.path = path;
		}

		public string Name
		{
			get { return (path == "/") ? "/" : System.IO.Path.GetFileName(path.TrimEnd('/')); }
		}

		public string Path
		{
			get { return path; }
		}

		/// <summary>
		/// The kind of item, named as the shell names it: "File Folder", "Application", "PNG Image",
		/// "Video Clip", "Sound", or the extension and "File".
		/// </summary>
		public string Type
		{
			get
			{
				if (Directory.Exists(path))
					return "File Folder";
				string ext = System.IO.Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
				switch (ext)
				{
					case "ZIP": return "Compressed (zipped) Folder";
					case "EXE": case "SH": return "Application";
					case "PNG": case "JPG": case "JPEG": case "GIF": case "BMP": return ext + " Image";
					case "AVI": case "MP4": case "MKV": return "Video Clip";
					case "WAV": case "MP3": case "OGG": return "Sound";
				}
				return (ext.Length > 0) ? ext + " File" : "File";
			}
		}

		/// <summary>
		/// Every item here is on the file system.
		/// </summary>
		public bool IsFileSystem
		{
			get { return File.Exists(path) || Directory.Exists(path); }
		}

		/// <summary>
		/// A directory, or a zip archive, which the shell shows as a folder too.
		/// </summary>
		public bool IsFolder
		{
			get { return Directory.Exists(path) || IsBrowsable; }
		}

		/// <summary>
		/// A zip archive, which opens inside the shell's own window; plain folders are not.
		/// </summary>
		public bool IsBrowsable
		{
			get { return File.Exists(path) && string.Equals(System.IO.Path.GetExtension(path), ".zip", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// The Folder of a folder item.
		/// </summary>
		public object GetFolder
		{
			get { return new Folder(path); }
		}
	}
}
