// A short example: every control of DraleRen.Forms on a form of its own tab, with a little data.
// Start it with a tab number to open that tab first.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DraleRen.Forms;
using DraleRen.Forms.ListViews;
using DraleRen.Forms.SideBar;

/// <summary>
/// Builds one window whose TabControl holds eight pages, each filled by a control that one of the
/// page methods builds and loads with sample data. Main creates the form and tabs, and Page docks
/// each returned control into its own TabPage. WithButtons puts a control under a row of buttons
/// made by Button, and their click lambdas act on the captured control. Square draws the round
/// coloured images used in the sidebar and shell image lists. An optional first argument picks the
/// tab shown at start.
/// </summary>
static class Program
{
	/// <summary>
	/// Windows Forms needs a single-threaded apartment on the UI thread for COM-based features such
	/// as common dialogs, clipboard and drag-and-drop.
	/// </summary>
	[STAThread]
	static void Main(string[] args)
	{
		// This has to run before any control is created, or those controls are drawn without
		// visual styles.
		Application.EnableVisualStyles();
		Form form = new Form { Text = "DraleRen.Forms example", ClientSize = new Size(800, 560) };
		TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		tabs.TabPages.Add(Page("ExtendedListView", ListViewPage()));
		tabs.TabPages.Add(Page("DataList", DataListPage()));
		tabs.TabPages.Add(Page("FlowChart", FlowChartPage()));
		tabs.TabPages.Add(Page("DiagramMapper", DiagramPage()));
		tabs.TabPages.Add(Page("SideBar", SideBarPage()));
		tabs.TabPages.Add(Page("ImageViewer", ImageViewerPage()));
		tabs.TabPages.Add(Page("Palette, progress", PalettePage()));
		tabs.TabPages.Add(Page("Shell", ShellPage()));
		form.Controls.Add(tabs);
		// Pages are added from index 0 in the order above, so for example an argument of 3 opens
		// the DiagramMapper tab; an argument that is not a number makes int.Parse throw before the
		// form is shown.
		if (args.Length > 0)
			tabs.SelectedIndex = int.Parse(args[0]);
		Application.Run(form);
	}

	static TabPage Page(string text, Control content)
	{
		TabPage page = new TabPage(text);
		// Docking the content to Fill lets it resize with the tab page.
		content.Dock = DockStyle.Fill;
		page.Controls.Add(content);
		return page;
	}

	// A panel with the control filling it and a row of buttons above.
	static Control WithButtons(Control control, params Button[] buttons)
	{
		// The panel itself is not docked here; Page, or the caller, docks it.
		Panel panel = new Panel();
		FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
		bar.Controls.AddRange(buttons);
		control.Dock = DockStyle.Fill;
		// The control is added before the bar on purpose. Docked controls lay out from the last
		// one added, so the Top bar takes its strip first and the Fill control gets the rest; it
		// also leaves the bar at Controls[1], which the image viewer and palette pages rely on.
		panel.Controls.Add(control);
		panel.Controls.Add(bar);
		return panel;
	}

	static Button Button(string text, EventHandler click)
	{
		// With AutoSize, the flow panel gives each button the width of its text.
		Button b = new Button { Text = text, AutoSize = true };
		b.Click += click;
		return b;
	}

	/// <summary>
	/// Draws a filled circle with a black outline, inset so the outline stays inside the bitmap:
	/// for size 32 the circle is 29 pixels across at (1,1), and the corners are left unpainted.
	/// </summary>
	static Image Square(Color c, int size)
	{
		Bitmap bmp = new Bitmap(size, size);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.FillEllipse(new SolidBrush(c), 1, 1, size - 3, size - 3);
			g.DrawEllipse(Pens.Black, 1, 1, size - 3, size - 3);
		}
		return bmp;
	}

	/// <summary>
	/// The seven columns take indexes 0 to 6, and each item adds its sub-items in that same order.
	/// Group(6) in the first button therefore groups by Origin.
	/// </summary>
	static Control ListViewPage()
	{
		ExtendedListView list = new ExtendedListView { MultiSelect = true };
		list.Columns.Add(new ExtendedListColumn { Text = "Fruit", Width = 120 });
		list.Columns.Add(new ExtendedListColumn { Text = "Qty", Format = TextFormat.Number, SortStyle = SortStyle.Numeric });
		list.Columns.Add(new ExtendedListColumn { Text = "Price", Width = 90, Format = TextFormat.Currency, SortStyle = SortStyle.Numeric });
		list.Columns.Add(new ExtendedListColumn { Text = "Picked", Width = 100, Format = TextFormat.ShortDate, SortStyle = SortStyle.Date });
		list.Columns.Add(new ExtendedListColumn { Text = "Ratio", Format = TextFormat.Decimal2, SortStyle = SortStyle.Numeric, Alignment = ItemAlignment.Right });
		list.Columns.Add(new ExtendedListColumn { Text = "Ripe", Width = 50, ControlOnly = true });
		list.Columns.Add(new ExtendedListColumn { Text = "Origin", Width = 200 });
		string[] fruits = { "Apple", "Banana", "Cherry", "Date", "Elderberry", "Fig", "Grape", "Kiwi", "Lemon", "Mango" };
		string[] origins = { "Spain", "Ecuador", "Chile" };
		list.BeginUpdate();
		for (int i = 0; i < 30; i++)
		{
			// The names repeat the ten fruits with a round number: item 13 is "Date 2" and item 29
			// is "Kiwi 3".
			ExtendedListItem item = new ExtendedListItem(fruits[i % 10] + " " + (i / 10 + 1));
			item.SubItems.Add(new ExtendedListSubItem(item.Text));
			// The values are mixed so that each format and sort style has something to act on. For
			// item 5, Qty is 35 % 23 = 12. For item 2, Price is (26 % 17) - 3.5 = 5.5, and the
			// prices range from -3.5 to 12.5. For item 29, Picked is 2 June 2026. Ratio is i /
			// 7.0, so it keeps its fraction.
			item.SubItems.Add(new ExtendedListSubItem((i * 7) % 23));
			item.SubItems.Add(new ExtendedListSubItem(Math.Round((i * 13 % 17) - 3.5, 2)));
			item.SubItems.Add(new ExtendedListSubItem(new DateTime(2026, 1 + i % 12, 1 + i % 28)));
			item.SubItems.Add(new ExtendedListSubItem(i / 7.0));
			// The Ripe column is ControlOnly, so these sub-items carry no text, only a bool that
			// is true for every third item.
			item.SubItems.Add(new ExtendedListSubItem(null) { ControlValue = i % 3 == 0 });
			item.SubItems.Add(new ExtendedListSubItem(origins[i % 3]));
			list.Items.Add(item);
		}
		list.EndUpdate();
		list.ItemActivate += (s, e) => MessageBox.Show("Activated " + list.SelectedItems[0].Text);
		list.ContextMenu = new ContextMenu(new[] { new MenuItem("List menu") });
		list.HeaderMenu = new ContextMenu(new[] { new MenuItem("Header menu") });
		return WithButtons(list,
			Button("Group by origin", (s, e) => list.Group(6)),
			Button("Plain list", (s, e) => list.Group(-1)),
			Button("Remove selected", (s, e) => { foreach (ExtendedListItem item in list.SelectedItems) list.Items.Remove(item); }),
			Button("Clear", (s, e) => list.Clear()));
	}

	static Control DataListPage()
	{
		// Two column sets are used. Rows with Columns = 0 use the order columns and rows with
		// Columns = 1 use the line columns, matching the order in which the sets are added to
		// ColumnSet below.
		DataList data = new DataList { Title = "Orders", ShowExpanders = true };
		DataListColumnCollection orders = new DataListColumnCollection();
		orders.Add(new DataListColumn("Order", 100));
		orders.Add(new DataListColumn("Customer", 160));
		orders.Add(new DataListColumn("Total", 80));
		DataListColumnCollection lines = new DataListColumnCollection();
		lines.Add(new DataListColumn("Item", 160, Color.Beige, Color.Black));
		lines.Add(new DataListColumn("Qty", 60, Color.Beige, Color.Black));
		data.ColumnSet.Add(orders);
		data.ColumnSet.Add(lines);
		for (int i = 1; i <= 12; i++)
		{
			DataListRow order = new DataListRow { Columns = 0 };
			order.Cells.Add(new DataListCell("#" + (1000 + i), false));
			order.Cells.Add(new DataListCell("Customer " + i));
			// Totals are formatted as text with two decimals: order 3 shows "37.50".
			order.Cells.Add(new DataListCell((i * 12.5).ToString("F2")));
			// Each order gets i % 3 + 1 lines, so order 5 has three lines and order 6 has one.
			for (int j = 1; j <= i % 3 + 1; j++)
			{
				DataListRow line = new DataListRow { Columns = 1 };
				line.Cells.Add(new DataListCell("Part " + j, true, Color.Beige, Color.Black));
				line.Cells.Add(new DataListCell((j * i).ToString(), true, Color.Beige, Color.Black));
				order.Rows.Add(line);
			}
			data.Rows.Add(order);
		}
		Label status = new Label { Dock = DockStyle.Bottom, Height = 20 };
		data.CellEdit += (s, e) => status.Text = "Edited: " + e.Cell.Text;
		data.CellChanged += (s, e) => status.Text = "Cell: " + e.Cell.Text;
		Control panel = WithButtons(data,
			Button("Expand all", (s, e) => { data.ExpandAll(); data.Invalidate(); }),
			Button("Collapse all", (s, e) => { data.CollapseAll(); data.Invalidate(); }));
		// The status label is added after the button bar, so it docks first along the bottom edge.
		panel.Controls.Add(status);
		return panel;
	}

	static Control FlowChartPage()
	{
		FlowChart chart = new FlowChart();
		// Positions are in chart coordinates and may be negative.
		FlowChartNode start = new FlowChartNode("Start", new SizeF(160, 90), new PointF(-300, -200));
		start.Connections.Add(new FlowChartNodeConnection("out", Color.Black, FlowChartNodeSide.Bottom));
		FlowChartNode work = new FlowChartNode("Work", new SizeF(180, 110), new PointF(-100, -20));
		work.Entries.Add(new FlowChartNodeEntry("Step one", "Reads the input and checks it.", Color.Black));
		work.Entries.Add(new FlowChartNodeEntry("Step two", "Writes the result.", Color.Black));
		work.Connections.Add(new FlowChartNodeConnection("in", Color.Black, FlowChartNodeSide.Top));
		work.Connections.Add(new FlowChartNodeConnection("done", Color.Black, FlowChartNodeSide.Bottom));
		FlowChartNode end = new FlowChartNode("End", new SizeF(160, 90), new PointF(150, -220));
		end.Connections.Add(new FlowChartNodeConnection("in", Color.Black, FlowChartNodeSide.Top));
		end.Connections.Add(new FlowChartNodeConnection("out", Color.Black, FlowChartNodeSide.Bottom));
		start.Connections.Add(new FlowChartNodeConnection("next", Color.Black, FlowChartNodeSide.Right));
		end.Connections.Add(new FlowChartNodeConnection("prev", Color.Black, FlowChartNodeSide.Left));
		// Only one link is made, from start's "out" to work's "in". Both are picked by index 0, so
		// it relies on those connections being added first to their nodes.
		start.Connections[0].Links.Add(new FlowChartConnectionLink(Color.DarkBlue, work.Connections[0]));
		chart.Nodes.AddRange(new FlowChartNode[] { start, work, end });
		return WithButtons(chart,
			Button("Remove first node", (s, e) => { if (chart.Nodes.Count > 0) { chart.Nodes.Remove(chart.Nodes[0]); chart.Invalidate(); } }),
			Button("Scroll", (s, e) => chart.ScrollBy(40, 20)));
	}

	static Control DiagramPage()
	{
		DiagramMapper map = new DiagramMapper();
		// Builds two root trees. Company has three departments with two teams each, 10 nodes in
		// all, and Partners has two children; links differ in colour, direction and dash style per
		// level.
		DiagramNode root = new DiagramNode("Company", "The whole company");
		string[] depts = { "Sales", "Research", "Support" };
		foreach (string dept in depts)
		{
			DiagramNode node = new DiagramNode(dept, dept + " department") { LinkColor = Color.DarkGreen, LinkDirection = DiagramLinkDirection.Down };
			for (int i = 1; i <= 2; i++)
				node.AddChild(new DiagramNode(dept + " team " + i, "Team " + i + " of " + dept) { LinkStyle = DashStyle.Dash });
			root.AddChild(node);
		}
		map.AddRoot(root);
		DiagramNode partners = new DiagramNode("Partners", "Companies we work with");
		for (int i = 1; i <= 2; i++)
			partners.AddChild(new DiagramNode("Partner " + i, "Reports to us") { LinkDirection = DiagramLinkDirection.Up });
		map.AddRoot(partners);
		map.AutoArrange(true);
		Label status = new Label { Dock = DockStyle.Bottom, Height = 20 };
		// The handler reads e.node, in lowercase, and writes the clicked node's text to the status
		// label.
		map.NodeClick += (s, e) => status.Text = "Clicked " + e.node.Text;
		// Each button that changes orientation or expansion calls AutoArrange(false) right after
		// the change.
		Control panel = WithButtons(map,
			Button("Vertical", (s, e) => { map.Vertical = !map.Vertical; map.AutoArrange(false); }),
			Button("Expand all", (s, e) => { map.ExpandAll(); map.AutoArrange(false); }),
			Button("Collapse all", (s, e) => { map.CollapseAll(); map.AutoArrange(false); }),
			Button("Centre on root", (s, e) => map.CenterOnNode(root)));
		panel.Controls.Add(status);
		return panel;
	}

	static Control SideBarPage()
	{
		SideBar bar = new SideBar { Width = 140, Dock = DockStyle.Left, ForeColor = Color.White, ItemSize = SideBarItemSize.Medium };
		// The eight colours fill image indexes 0 to 7 in array order.
		bar.MediumImageList = new ImageList { ImageSize = new Size(32, 32) };
		Color[] colors = { Color.Red, Color.Orange, Color.Gold, Color.Green, Color.Blue, Color.Purple, Color.Teal, Color.Pink };
		foreach (Color c in colors)
			bar.MediumImageList.Images.Add(Square(c, 32));
		Label status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
		SideBarBand mail = new SideBarBand("Mail") { Selected = true };
		SideBarBand tools = new SideBarBand("Tools");
		for (int i = 0; i < 8; i++)
		{
			// Folder items use images 0 to 7 in step with their number, and the tools count down
			// from 7, so Tool 1 uses Pink and Tool 3 uses Purple.
			SideBarItem item = new SideBarItem("Folder " + (i + 1), i) { Toggle = true };
			item.Click += (s, e) => status.Text = e.Item.Text + " clicked";
			mail.Items.Add(item);
		}
		for (int i = 0; i < 3; i++)
		{
			SideBarItem item = new SideBarItem("Tool " + (i + 1), 7 - i);
			item.Click += (s, e) => status.Text = e.Item.Text + " clicked";
			tools.Items.Add(item);
		}
		bar.Bands.Add(mail);
		bar.Bands.Add(tools);
		Panel panel = new Panel();
		// The status label (Fill) is added before the sidebar (Left), so the sidebar docks first
		// and the label takes the remaining space.
		panel.Controls.Add(status);
		panel.Controls.Add(bar);
		return panel;
	}

	static Control ImageViewerPage()
	{
		// The 32-bit ARGB format keeps per-pixel alpha. The gradient runs from opaque yellow to
		// blue with alpha 40, and the green circle has alpha 128, so the alpha and checkerboard
		// modes have something to show.
		Bitmap bmp = new Bitmap(320, 240, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.FillRectangle(new LinearGradientBrush(new Rectangle(0, 0, 320, 240), Color.FromArgb(255, Color.Yellow), Color.FromArgb(40, Color.Blue), 45f), 0, 0, 320, 240);
			g.FillEllipse(Brushes.Red, 40, 40, 100, 100);
			g.FillEllipse(new SolidBrush(Color.FromArgb(128, Color.Green)), 140, 80, 120, 120);
		}
		ImageViewer viewer = new ImageViewer { Image = bmp, ShowOverlays = true };
		ComboBox modes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
		// The combo box holds the enum values themselves, so the handler below can cast
		// SelectedItem straight back.
		modes.Items.AddRange(new object[] { ImageViewerMode.ColorChannels, ImageViewerMode.RedChannel, ImageViewerMode.GreenChannel,
			ImageViewerMode.BlueChannel, ImageViewerMode.AlphaChannel, ImageViewerMode.Checkerboard });
		modes.SelectedIndexChanged += (s, e) => viewer.Mode = (ImageViewerMode)modes.SelectedItem;
		Control panel = WithButtons(viewer,
			Button("Zoom x2", (s, e) => viewer.Zoom *= 2),
			Button("Zoom /2", (s, e) => viewer.Zoom /= 2));
		// Controls[1] is the button bar made by WithButtons, so the mode list is added to the end
		// of the button row.
		panel.Controls[1].Controls.Add(modes);
		return panel;
	}

	static Control PalettePage()
	{
		PaletteViewer palette = new PaletteViewer { Dock = DockStyle.Fill, TileSize = 16, TileWidth = 16 };
		Color[] colors = new Color[64];
		for (int i = 0; i < 64; i++)
			colors[i] = Color.FromArgb(i * 4, 255 - i * 4, (i * 37) % 256);
		palette.Palette = colors;
		ComboBox styles = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
		// This combo box holds enum names as strings, so the handler has to turn the selected name
		// back into a value with Enum.Parse.
		styles.Items.AddRange(Enum.GetNames(typeof(GridBorderStyle)));
		styles.SelectedIndexChanged += (s, e) => { palette.GridBorderStyle = (GridBorderStyle)Enum.Parse(typeof(GridBorderStyle), (string)styles.SelectedItem); palette.Invalidate(); };
		// Value 40 with the default range 0 to 100 fills 40% of the inner width: on an 800-pixel
		// bar, (800 - 4) * 40 / 100 = 318 pixels.
		SimpleProgressBar simple = new SimpleProgressBar { Dock = DockStyle.Bottom, Height = 24, Value = 40 };
		MultiProgressBar multi = new MultiProgressBar { Dock = DockStyle.Bottom, Height = 24 };
		// The segments are given in percent, so together they cover 0 to 60 of the bar: on an
		// 800-pixel bar they span 0 to 240, 240 to 360 and 360 to 480.
		multi.Bars.Add(new MultiProgressItem(0, 30, Color.SeaGreen));
		multi.Bars.Add(new MultiProgressItem(30, 45, Color.Orange));
		multi.Bars.Add(new MultiProgressItem(45, 60, Color.Firebrick));
		Control panel = WithButtons(palette, Button("Grid colour", (s, e) => { palette.GridBorderColor = palette.GridBorderColor == Color.Black ? Color.Red : Color.Black; palette.Invalidate(); }));
		panel.Controls[1].Controls.Add(styles);
		// Both bars dock to the bottom, and the one added last docks first, so the simple bar sits
		// at the very bottom with the multi bar above it.
		panel.Controls.Add(multi);
		panel.Controls.Add(simple);
		return panel;
	}

	static Control ShellPage()
	{
		ImageList small = new ImageList(), large = new ImageList { ImageSize = new Size(32, 32) };
		Color[] colors = { Color.Gray, Color.Gold, Color.Silver, Color.DimGray, Color.Black, Color.Red, Color.Green, Color.Blue, Color.Purple };
		// Both lists get the same colour at the same index, so one image index is valid in the
		// small and the large list alike.
		foreach (Color c in colors)
		{
			small.Images.Add(Square(c, 16));
			large.Images.Add(Square(c, 32));
		}
		TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 250, ImageList = small };
		ListView list = new ListView { Dock = DockStyle.Fill, View = View.List, SmallImageList = small, LargeImageList = large };
		Label path = new Label { Dock = DockStyle.Bottom, Height = 20 };
		tree.BeforeExpand += (s, e) => ShellOperations.ExpandBranch(e.Node, small);
		tree.AfterSelect += (s, e) =>
		{
			// The path label is set first because its text is then passed to PopulateList.
			path.Text = ShellOperations.GetFilePath(e.Node);
			ShellOperations.PopulateList(list, large, small, path.Text, true);
		};
		// SelectedItems is checked for items before element 0 is read.
		list.ItemActivate += (s, e) => { if (list.SelectedItems.Count > 0) path.Text = ShellOperations.GetFilePath(list.SelectedItems[0]); };
		Panel panel = new Panel();
		// The path label is added last, so it docks first across the full width. The tree then
		// takes the left side, and the list fills what is left.
		panel.Controls.Add(list);
		panel.Controls.Add(tree);
		panel.Controls.Add(path);
		Control page = WithButtons(panel, Button("Browse for folder", (s, e) =>
			path.Text = Shell32Browse.BrowseForFolder(CSIDL.PERSONAL, BIF.RETURNONLYFSDIRS, "Choose a folder", tree.Handle)),
			Button("My Computer", (s, e) => { tree.Nodes.Clear(); ShellOperations.PopulateTree(tree, small, ShellOperations.ShellFolder.MyComputer); }));
		// The tree is filled with the Desktop folder after its event handlers are attached.
		ShellOperations.PopulateTree(tree, small, ShellOperations.ShellFolder.Desktop);
		return page;
	}
}
