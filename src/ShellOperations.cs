/*
 * Fills WinForms tree and list views from Shell32 COM folders and stores each FolderItem in the
 * Tag of its node or item, so GetFilePath can read the path back. PopulateTree adds the root node
 * and expands the first one. Subfolders load lazily: CheckForSubDirs adds a placeholder child
 * tagged "DUMMYNODE", and ExpandBranch later replaces it with real nodes. Tree icons are added to
 * the caller's image list in pairs, tracked by a counter that starts at the list's last index.
 * PopulateList fills a ListView with a folder's file-system items and picks fixed image indexes
 * from the item's type text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DraleRen.Forms
{
	public class ShellOperations
	{
		/// <summary>
		/// These values are handed to Shell.NameSpace to choose the folder that is opened.
		/// </summary>
		public enum ShellFolder : int 
		{
			Desktop                 = 0x0, 
			DesktopDirectory        = 0x10, 
			MyComputer              = 0x11, 
			MyDocuments             = 0x5, 
			MyPictures              = 0x27, 
			History                 = 0x22, 
			Favorites               = 0x6, 
			Fonts                   = 0x14, 
			ControlPanel            = 0x3, 
			TemporaryInternetFiles  = 0x20, 
			MyNetworkPlaces         = 0x13, 
			NetworkNeighborhood     = 0x12, 
			ProgramFiles            = 0x26, 
			RecentFiles             = 0x8, 
			StartMenu               = 0xB, 
			Windows                 = 0x24, 
			Printers                = 0x4, 
			RecycleBin              = 0xA, 
			Cookies                 = 0x21, 
			ApplicationData         = 0x1A, 
			SendTo                  = 0x9, 
			StartUp                 = 0x7
		}

		public ShellOperations()
		{
		}

		/// <summary>
		/// A placeholder node carries a string Tag, so passing one here throws an
		/// InvalidCastException.
		/// </summary>
		public static string GetFilePath(TreeNode tn)
		{
			Shell32.FolderItem item = (Shell32.FolderItem)tn.Tag;
			return item.Path;
		}
		
		public static void PopulateTree(TreeView tree, ImageList imageList, ShellFolder shellFolder)
		{
			// The counter starts at the last existing index, so the first icon added lands at
			// Count; with an empty list it starts at -1, and the first pair of icons takes indexes
			// 0 and 1.
			int count = imageList.Images.Count - 1;

			// Fill tree with root entries
			AddRootNode(tree, ref count, imageList, shellFolder, true);

			// If possible select first node
			if(tree.Nodes.Count > 0)
			{
				tree.SelectedNode = tree.Nodes[0];
				ExpandBranch(tree.Nodes[0], imageList);
			}
		}

		private static void AddRootNode(TreeView tree, ref int imageCount, ImageList imageList, ShellFolder shellFolder, bool getIcons)
		{
			Shell32.Shell objShel = new Shell32.ShellClass();
			Shell32.Folder rootFolder = objShel.NameSpace(shellFolder);

			// The Desktop, at the top of the shell, has no parent folder to be found in: it then
			// stands alone as its own item.
			Shell32.Folder parentFolder = rootFolder.ParentFolder;
			IEnumerable items = (parentFolder != null) ? (IEnumerable)parentFolder.Items() : new object[] { ((Shell32.Folder2)rootFolder).Self };

			foreach(Shell32.FolderItem folderItem in items)
			{
				// The root is picked out from among its parent's items by matching its name to the
				// root folder's title, and optical or removable drives are skipped based on their
				// type text.
				if(folderItem.Name == rootFolder.Title
					&& folderItem.Type != "CD Drive"
					&& folderItem.Type != "DVD Drive"
					&& folderItem.Type != "Removable Disk")
				{
					TreeNode tn = AddTreeNode(folderItem, ref imageCount, imageList, getIcons);
					tree.Nodes.Add(tn);
					CheckForSubDirs(tn, imageList);
				}
			}
		}

		/// <summary>
		/// Adds a node for every file-system item in the node's folder, not only its folders, and
		/// checks each new node for a placeholder.
		/// </summary>
		private static void FillSubDirectories(TreeNode tn, ref int imageCount, ImageList imageList, bool getIcons)
		{
			Shell32.FolderItem tag = (Shell32.FolderItem)tn.Tag;
			Shell32.Folder folder = (Shell32.Folder)tag.GetFolder;

			foreach(Shell32.FolderItem folderItem in folder.Items())
			{
				if(folderItem.IsFileSystem)
				{
					TreeNode node = AddTreeNode(folderItem, ref imageCount, imageList, getIcons);
					tn.Nodes.Add(node);
					CheckForSubDirs(node, imageList);
				}
			}
		}

		/// <summary>
		/// Only a node without children is checked, so calling this twice never adds a second
		/// placeholder, and the scan stops at the first matching item.
		/// </summary>
		private static void CheckForSubDirs(TreeNode tn, ImageList imageList)
		{
			if(tn.Nodes.Count == 0)
			{
				Shell32.FolderItem tag = (Shell32.FolderItem)tn.Tag;
				Shell32.Folder folder = (Shell32.Folder)tag.GetFolder;
				bool foundFolder = false;

				foreach(Shell32.FolderItem folderItem in folder.Items())
				{
					if(folderItem.IsFileSystem
						&& folderItem.IsFolder
						&& !folderItem.IsBrowsable)
					{
						foundFolder = true;
						break;
					}
				}
				
				if(foundFolder)
				{
					TreeNode node = new TreeNode();
					// ExpandBranch recognises the placeholder only by this tag; the node's text is
					// left empty.
					node.Tag = "DUMMYNODE";
					tn.Nodes.Add(node);
				}
			}
		}

		public static void ExpandBranch(TreeNode tn, ImageList imageList)
		{
			// This runs only while the placeholder is the sole child, so each branch is loaded
			// once and later expansions leave its nodes as they are.
			if(tn.Nodes.Count == 1
				&& tn.Nodes[0].Tag.ToString() == "DUMMYNODE")
			{
				tn.Nodes.Clear();
				Shell32.FolderItem tag = (Shell32.FolderItem)tn.Tag;
				Shell32.Folder folder = (Shell32.Folder)tag.GetFolder;
				// Each expansion restarts the counter from the current end of the image list, so
				// new icons are always appended after the existing ones.
				int count = imageList.Images.Count - 1;

				foreach(Shell32.FolderItem folderItem in folder.Items())
				{
					if(folderItem.IsFileSystem
						&& folderItem.IsFolder
						&& !folderItem.IsBrowsable)
					{
						TreeNode node = AddTreeNode(folderItem, ref count, imageList, true);
						tn.Nodes.Add(node);
						CheckForSubDirs(node, imageList);
					}
				}
			}
		}

		private static TreeNode AddTreeNode(Shell32.FolderItem item, ref int imageCount, ImageList imageList, bool getIcons)
		{
			TreeNode tn = new TreeNode();
			tn.Text = item.Name;
			tn.Tag = item;
			if(getIcons)
			{
				try
				{
					// The icons are extracted first, so if that throws the counter has not moved
					// and the catch falls back to the shared indexes 1 and 2.
					Icon icon = ExtractIcon.GetIcon(item.Path, true);
					Image selected = ExtractIcon.GetSelectedIcon(item.Path, true);
					// With 3 images already in the list the counter is 2, so the node takes
					// indexes 3 and 4, which are exactly where the two Add calls below put the
					// icons.
					++imageCount;
					tn.ImageIndex = imageCount;
					++imageCount;
					tn.SelectedImageIndex = imageCount;
					imageList.Images.Add(icon);
					imageList.Images.Add(selected);
				}
				catch
				{
					tn.ImageIndex = 1;
					tn.SelectedImageIndex = 2;
				}
			}
			else
			{
				tn.ImageIndex = 1;
				tn.SelectedImageIndex = 2;
			}
			return tn;
		}

		public static string GetFilePath(ListViewItem lvi)
		{
			Shell32.FolderItem item = (Shell32.FolderItem)lvi.Tag;
			return item.Path;
		}

		public static void PopulateList(ListView list, 
			ImageList largeImageList, 
			ImageList smallImageList, 
			ShellFolder shellFolder,
			bool clearList)
		{
			Populate(list, largeImageList, smallImageList, shellFolder, clearList);
		}

		public static void PopulateList(ListView list, 
			ImageList largeImageList, 
			ImageList smallImageList, 
			string shellFolder,
			bool clearList)
		{
			Populate(list, largeImageList, smallImageList, shellFolder, clearList);
		}
		
		private static void Populate(ListView list, 
			ImageList largeImageList, 
			ImageList smallImageList, 
			object shellFolder,
			bool clearList)
		{
			int count = largeImageList.Images.Count - 1;

			Shell32.Shell objShel = new Shell32.ShellClass();
			// NameSpace accepts either a ShellFolder value or a path string, which is why both
			// PopulateList overloads pass their folder here as object.
			Shell32.Folder topFolder = objShel.NameSpace(shellFolder);
			Shell32.FolderItems items = topFolder.Items();

			// The list is cleared only after the folder has been opened; when clearList is false,
			// the new items are added after the old ones.
			if(clearList)
				list.Items.Clear();

			foreach(Shell32.FolderItem folderItem in items)
			{
				if(folderItem.IsFileSystem)
				{
					ListViewItem lvi = AddListItems(folderItem, ref count, largeImageList, smallImageList, true);
					list.Items.Add(lvi);
				}
			}
		}
		
		public static ListViewItem AddListItems(Shell32.FolderItem item, ref int imageCount, ImageList largeImageList, ImageList smallImageList, bool getIcons)
		{
			ListViewItem lvi = new ListViewItem();
			lvi.Text = item.Name;
			lvi.Tag = item;
			if(getIcons)
			{
				// The type text is tested in this order and the first match wins, so a type
				// containing both "Removable" and "Disk" gets 4 rather than 2, and any unmatched
				// type gets 0.
				if(item.Type.IndexOf("Folder") >= 0)
					lvi.ImageIndex = 1;
				else if(item.Type.IndexOf("Removable") >= 0)
					lvi.ImageIndex = 4;
				else if(item.Type.IndexOf("Drive") >= 0)
					lvi.ImageIndex = 3;
				else if(item.Type.IndexOf("Disk") >= 0)
					lvi.ImageIndex = 2;
				else if(item.Type.IndexOf("Application") >= 0)
					lvi.ImageIndex = 5;
				else if(item.Type.IndexOf("Image") >= 0)
					lvi.ImageIndex = 6;
				else if(item.Type.IndexOf("Video") >= 0)
					lvi.ImageIndex = 7;
				else if(item.Type.IndexOf("Sound") >= 0)
					lvi.ImageIndex = 8;
				else
					lvi.ImageIndex = 0;
			}
			else
				lvi.ImageIndex = 1;
			return lvi;
		}
	}
}
