using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DraleRen.Forms.SideBar;
using Xunit;
using SideBarControl = DraleRen.Forms.SideBar.SideBar;

namespace DraleRen.Forms.Tests
{
	public class ControlTests
	{
		[Fact]
		public void RelationalItemsLinkParentAndChildrenBothWays()
		{
			RelationalItem a = new RelationalItem("a"), b = new RelationalItem("b", "tip"), child = new RelationalItem();
			a.Children.Add(child);
			Assert.Same(a, child.Parent);

			child.Parent = b;
			Assert.True(b.Children.Contains(child));
			Assert.False(a.Children.Contains(child));
			Assert.Equal("tip", b.ToolTipText);

			// added to another item's children, it leaves its parent's
			a.Children.Add(child);
			Assert.Same(a, child.Parent);
			Assert.False(b.Children.Contains(child));
		}

		[Fact]
		public void SideBarHeadersSelectBandsItemsClickAndArrowsScroll()
		{
			// 150x400, headers 22 high, large items 48 + 35 high from y = 30: four fit, the fifth
			// brings the down arrow at the band's bottom right
			SideBarControl bar = new SideBarControl { Size = new Size(150, 400) };
			SideBarBand mail = new SideBarBand("Mail") { Selected = true }, tools = new SideBarBand("Tools");
			string clicked = "";
			for (int i = 0; i < 6; i++)
			{
				SideBarItem item = new SideBarItem("item " + i, i) { Toggle = i == 1 };
				item.Click += (s, e) => clicked += e.Item.Text + ";";
				mail.Items.Add(item);
			}
			bar.Bands.Add(mail);
			bar.Bands.Add(tools);

			Ui.Paint(bar);
			Ui.Click(bar, 75, 137);
			Assert.Equal("item 1;", clicked);
			Assert.Equal(1, bar.CurrentItem);
			Ui.Paint(bar);
			Ui.Click(bar, 75, 220);
			Assert.Equal("item 1;item 2;", clicked);
			Assert.Equal(1, bar.CurrentItem);

			Ui.Paint(bar);
			Ui.Click(bar, 137, 366);
			Assert.Equal(1, mail.ScrolledItems);
			Ui.Paint(bar);
			Ui.Click(bar, 75, 54);
			Assert.Equal("item 1;item 2;item 1;", clicked);
			Ui.Paint(bar);
			Ui.Click(bar, 137, 32);
			Assert.Equal(0, mail.ScrolledItems);

			Ui.Paint(bar);
			Ui.Click(bar, 75, 389);
			Assert.True(tools.Selected);
			Assert.False(mail.Selected);

			// with no border style no frame, with a single one a black frame on every side
			Assert.False(Ui.Same(Color.Black, Ui.Paint(bar).GetPixel(149, 200)));
			bar.BorderStyle = BorderStyleEx.FixedSingle;
			Bitmap bmp = Ui.Paint(bar);
			Assert.True(Ui.Same(Color.Black, bmp.GetPixel(149, 200)));
			Assert.True(Ui.Same(Color.Black, bmp.GetPixel(75, 399)));
		}

		static Bitmap Solid(Color c)
		{
			Bitmap bmp = new Bitmap(40, 20, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(c);
			return bmp;
		}

		[Fact]
		public void ImageViewerShowsTheImageCentredByModeAndZoomWithOverlays()
		{
			// 200x200: the 40x20 image is drawn from (80,90) to (120,110) at zoom 1
			ImageViewer viewer = new ImageViewer { Size = new Size(200, 200) };
			viewer.Image = Solid(Color.FromArgb(128, 255, 0, 255));
			Assert.Equal(Color.FromArgb(255, 255, 0, 255), Ui.Paint(viewer).GetPixel(100, 100));
			Assert.NotEqual(Color.FromArgb(255, 255, 0, 255), Ui.Paint(viewer).GetPixel(70, 100));

			viewer.Mode = ImageViewerMode.RedChannel;
			Assert.Equal(Color.FromArgb(255, 255, 0, 0), Ui.Paint(viewer).GetPixel(100, 100));
			viewer.Mode = ImageViewerMode.GreenChannel | ImageViewerMode.BlueChannel;
			Assert.Equal(Color.FromArgb(255, 0, 0, 255), Ui.Paint(viewer).GetPixel(100, 100));
			viewer.Mode = ImageViewerMode.AlphaChannel;
			Assert.Equal(Color.FromArgb(255, 128, 128, 128), Ui.Paint(viewer).GetPixel(100, 100));
			// the image as it is, half transparent over the checkerboard
			viewer.Mode = ImageViewerMode.Checkerboard;
			Color over = Ui.Paint(viewer).GetPixel(100, 100);
			Assert.True(over.R > 200 && over.G > 60 && over.G < 200 && over.B > 200);

			viewer.Mode = ImageViewerMode.ColorChannels;
			viewer.Zoom = 2;
			Assert.Equal(Color.FromArgb(255, 255, 0, 255), Ui.Paint(viewer).GetPixel(70, 100));
			Ui.Wheel(viewer, 100, 100, 120);
			Assert.Equal(2.2f, viewer.Zoom, 3);

			int resized = 0;
			viewer.Resize += (s, e) => resized++;
			viewer.Size = new Size(200, 201);
			viewer.Size = new Size(200, 200);
			Assert.Equal(2, resized);

			viewer.ShowOverlays = true;
			Ui.Drag(viewer, new Point(10, 150), new Point(30, 170), new Point(60, 190));
			Color edge = Ui.Paint(viewer).GetPixel(10, 170);
			Assert.True(edge.R > 200 && edge.G > 200 && edge.B < 80);
			Ui.Drag(viewer, new Point(30, 170), new Point(40, 170), new Point(80, 170));
			Bitmap bmp = Ui.Paint(viewer);
			Assert.False(bmp.GetPixel(10, 170).B < 80 && bmp.GetPixel(10, 170).G > 200);
			Assert.True(bmp.GetPixel(60, 170).B < 80 && bmp.GetPixel(60, 170).G > 200);
		}

		[Fact]
		public void ImageViewerScrollsHalfTheOverflowEachWayAndFramesTheImageWhereDrawn()
		{
			// 200x200 with a 2 pixel border and 17 pixel bars: the view runs from 2 to 181
			ImageViewer viewer = new ImageViewer { Size = new Size(200, 200), Mode = ImageViewerMode.ColorChannels };
			viewer.Image = Solid(Color.Blue);
			HScrollBar h = null;
			foreach (Control c in viewer.Controls)
				if (c is HScrollBar)
					h = (HScrollBar)c;

			// the wheel lays the bars out as the Zoom property does: 160 wide fits, 213 does not
			viewer.Zoom = 4;
			Assert.False(h.Visible);
			for (int i = 0; i < 3; i++)
				Ui.Wheel(viewer, 100, 100, 120);
			Assert.True(h.Visible);

			// the frame with its size labels sits on the image
			viewer.ShowOverlays = true;
			viewer.Zoom = 1;
			Color frame = Ui.Paint(viewer).GetPixel(80, 100);
			Assert.True(frame.R > 200 && frame.B < 80);
			viewer.ShowOverlays = false;

			// at zoom 10 the image is 400 wide: each end of the bar brings an edge of the image (or its
			// frame) to the view's edge, with no background beside it
			viewer.Zoom = 10;
			int width = h.Width;
			viewer.Zoom = 10;
			Assert.Equal(width, h.Width);
			h.Value = h.Minimum;
			Bitmap bmp = Ui.Paint(viewer);
			Assert.False(Ui.Same(SystemColors.AppWorkspace, bmp.GetPixel(3, 100)));
			h.Value = h.Maximum - h.LargeChange + 1;
			bmp = Ui.Paint(viewer);
			Assert.False(Ui.Same(SystemColors.AppWorkspace, bmp.GetPixel(180, 100)));
		}

		[Fact]
		public void PaletteViewerDrawsTilesAndEachGridStyle()
		{
			// tiles of 10 in rows of 4; with the 3 pixel bevel styles tile 1 starts at x = 15, so
			// x = 12 is tile 0's right edge, 13 the middle of the gap and 14 tile 1's left edge
			PaletteViewer palette = new PaletteViewer { Size = new Size(200, 200), TileSize = 10, TileWidth = 4 };
			palette.Palette = new[] { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Cyan };
			Assert.True(Ui.Same(Color.Red, Ui.Paint(palette).GetPixel(5, 5)));

			palette.GridBorderStyle = GridBorderStyle.SunkenSmall;
			Bitmap bmp = Ui.Paint(palette);
			Assert.True(Ui.Same(Color.Lime, bmp.GetPixel(18, 5)));
			Assert.True(Ui.Same(Color.White, bmp.GetPixel(12, 5)));
			Assert.True(Ui.Same(Color.Silver, bmp.GetPixel(13, 5)));
			Assert.True(Ui.Same(Color.Gray, bmp.GetPixel(14, 5)));
			Assert.True(Ui.Same(Color.Gray, bmp.GetPixel(5, 14)));

			palette.GridBorderStyle = GridBorderStyle.RaisedLarge;
			bmp = Ui.Paint(palette);
			Assert.True(Ui.Same(Color.Gray, bmp.GetPixel(12, 5)));
			Assert.True(Ui.Same(Color.Gray, bmp.GetPixel(13, 5)));
			Assert.True(Ui.Same(Color.White, bmp.GetPixel(14, 5)));

			palette.GridBorderStyle = GridBorderStyle.Solid;
			palette.GridBorderColor = Color.Magenta;
			Assert.True(Ui.Same(Color.Magenta, Ui.Paint(palette).GetPixel(12, 5)));

			// no tile width or no palette: only the background
			palette.TileWidth = 0;
			Assert.True(Ui.Same(Color.Silver, Ui.Paint(palette).GetPixel(12, 5)));
			palette.Palette = null;
			Assert.True(Ui.Same(Color.Silver, Ui.Paint(palette).GetPixel(12, 5)));
		}

		[Fact]
		public void ProgressBarsFillTheirValueAndSegments()
		{
			// 200x20 with a 2 pixel pad: the bar runs from x = 2 to 198
			MultiProgressBar multi = new MultiProgressBar { Size = new Size(200, 20) };
			multi.Bars.Add(new MultiProgressItem(0, 30, Color.Red));
			multi.Bars.Add(new MultiProgressItem(30, 60, Color.Blue));
			Bitmap bmp = Ui.Paint(multi);
			Assert.True(Ui.Same(Color.Red, bmp.GetPixel(30, 10)));
			Assert.True(Ui.Same(Color.Blue, bmp.GetPixel(90, 10)));
			Assert.False(Ui.Same(Color.Blue, bmp.GetPixel(150, 10)));

			SimpleProgressBar simple = new SimpleProgressBar { Size = new Size(200, 20), ForeColor = Color.Green, Value = 50 };
			bmp = Ui.Paint(simple);
			Assert.True(Ui.Same(Color.Green, bmp.GetPixel(90, 10)));
			Assert.False(Ui.Same(Color.Green, bmp.GetPixel(110, 10)));
			simple.Value = 500;
			Assert.Equal(100, simple.Value);
			simple.Value = 80;
			simple.Maximum = 50;
			Assert.Equal(50, simple.Value);
			simple.Minimum = 60;
			Assert.Equal(60, simple.Value);
		}
	}
}
