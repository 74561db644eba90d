/*
 * Tests the shell helpers against a home folder rebuilt for each test: the constructor creates the
 * folders and an empty a.png under a unique temp path and points HOME at it, and Dispose puts HOME
 * back and deletes the folder. Each test expects the paths it gets back to lie under that folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DraleRen.Forms.Tests
{
	/// <summary>
	/// Runs the shell helpers over a home folder made for the test: Documents, Desktop, sub/inner
	/// and a.png.
	/// </summary>
	public class ShellTests : IDisposable
	{
		readonly string home, oldHome;

		public ShellTests()
		{
			// The GUID in "N" format gives each test instance its own folder.
			home = Path.Combine(Path.GetTempPath(), "shellhome" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			Directory.CreateDirectory(Path.Combine(home, "Desktop"));
			Directory.CreateDirectory(Path.Combine(home, "sub", "inner"));
			File.WriteAllText(Path.Combine(home, "a.png"), "");
			// Kept so Dispose can restore it; if HOME was unset this is null, and setting null
			// later removes the variable.
			oldHome = Environment.GetEnvironmentVariable("HOME");
			Environment.SetEnvironmentVariable("HOME", home);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("HOME", oldHome);
			Directory.Delete(home, true);
		}

		static ImageList Images()
		{
			ImageList images = new ImageList();
			// The list test expects image indices up to 6, so each list gets nine blank images.
			for (int i = 0; i < 9; i++)
				images.Images.Add(new System.Drawing.Bitmap(16, 16));
			return images;
		}

		[Fact]
		public void BrowseForFolderGivesTheChosenFoldersPath()
		{
			Assert.Equal(Path.Combine(home, "Documents"), Shell32Browse.BrowseForFolder(CSIDL.PERSONAL, BIF.RETURNONLYFSDIRS, "title", IntPtr.Zero));
			Assert.Equal(Path.Combine(home, "Desktop"), Shell32Browse.BrowseForFolder(CSIDL.DESKTOPDIRECTORY, BIF.RETURNONLYFSDIRS, "title", IntPtr.Zero));
			// a folder that is not there: the dialog opens on the desktop
			Assert.Equal(home, Shell32Browse.BrowseForFolder(CSIDL.MYPICTURES, BIF.RETURNONLYFSDIRS, "title", IntPtr.Zero));
		}

		[Fact]
		public void TreeAndListAreFilledFromAShellFolder()
		{
			TreeView tree = new TreeView();
			ImageList images = Images();
			ShellOperations.PopulateTree(tree, images, ShellOperations.ShellFolder.Desktop);
			TreeNode top = tree.Nodes[0];
			Assert.Equal(Path.GetFileName(home), top.Text);
			Assert.Equal(home, ShellOperations.GetFilePath(top));
			// Only the three folders are expected, with sub third; a.png does not appear in the
			// tree.
			Assert.Equal(3, top.Nodes.Count);
			TreeNode sub = top.Nodes[2];
			Assert.Equal("sub", sub.Text);
			// A folder with subfolders gets a placeholder child so it can be expanded later, while
			// the empty first folder gets none.
			Assert.Equal("DUMMYNODE", sub.Nodes[0].Tag);
			Assert.Empty(top.Nodes[0].Nodes);

			ShellOperations.ExpandBranch(sub, images);
			Assert.Equal("inner", sub.Nodes[0].Text);
			Assert.Equal(Path.Combine(home, "sub", "inner"), ShellOperations.GetFilePath(sub.Nodes[0]));

			ListView list = new ListView();
			ShellOperations.PopulateList(list, Images(), Images(), home, true);
			// Three folders come first with image 1, then a.png with image 6.
			Assert.Equal(4, list.Items.Count);
			Assert.Equal(1, list.Items[0].ImageIndex);
			Assert.Equal("a.png", list.Items[3].Text);
			Assert.Equal(6, list.Items[3].ImageIndex);
			Assert.Equal(Path.Combine(home, "a.png"), ShellOperations.GetFilePath(list.Items[3]));
		}

		[Fact]
		public void MyComputerShowsTheFolderThatHoldsEverything()
		{
			TreeView tree = new TreeView();
			ShellOperations.PopulateTree(tree, Images(), ShellOperations.ShellFolder.MyComputer);
			// My Computer is expected to show the filesystem root.
			Assert.Equal("/", ((TreeNode)Assert.Single(tree.Nodes)).Text);
			Assert.Equal("/", ShellOperations.GetFilePath(tree.Nodes[0]));
		}
	}
}
