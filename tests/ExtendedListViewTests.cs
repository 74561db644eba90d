/*
 * Tests ExtendedListView through its headers, rows and keys on a 400x300 list of Name, Qty and Day
 * columns, reading the displayed order back with Shown. Sorting, grouping and moving columns
 * change only what is drawn and hit. Items keeps its insertion order, and SelectedIndex counts in
 * that order. The tests also check that selection follows its items through sorts and removals,
 * and that formats, custom comparers, serialization defaults and clearing behave as expected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DraleRen.Forms.Tests
{
	public class ExtendedListViewTests
	{
		// 400x300, border 2, header 22, rows 20 high: row r is centred at y = 34 + 20r.
		static int RowY(int r) => 34 + 20 * r;

		/// <summary>Columns Name (100), Qty (60, numeric), Day (100, date); rows as given.</summary>
		static ExtendedListView List(params object[][] rows)
		{
			ExtendedListView list = new ExtendedListView { Size = new Size(400, 300) };
			list.Columns.Add(new ExtendedListColumn { Text = "Name", Width = 100 });
			list.Columns.Add(new ExtendedListColumn { Text = "Qty", Width = 60, Format = TextFormat.Number, SortStyle = SortStyle.Numeric });
			list.Columns.Add(new ExtendedListColumn { Text = "Day", Width = 100, Format = TextFormat.ShortDate, SortStyle = SortStyle.Date });
			foreach (object[] row in rows)
			{
				// The item text comes from the first value, which is also added as the first
				// subitem, so SubItems line up with Columns as name, Qty, Day.
				ExtendedListItem item = new ExtendedListItem((string)row[0]);
				foreach (object value in row)
					item.SubItems.Add(new ExtendedListSubItem(value));
				list.Items.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Sorted by Qty ascending, these give apple (9), pear (10), fig (100).
		/// </summary>
		static ExtendedListView Fruit() => List(
			new object[] { "pear", 10, new DateTime(2026, 3, 1) },
			new object[] { "apple", 9, new DateTime(2025, 12, 1) },
			new object[] { "fig", 100, new DateTime(2026, 11, 1) });

		/// <summary>The text of each row on screen, top down, read by clicking it.</summary>
		static string Shown(ExtendedListView list)
		{
			List<string> texts = new List<string>();
			for (int r = 0; r < list.Items.Count; r++)
			{
				// x 360 lies right of the last column, which ends at 262, yet still hits the row.
				// Each read changes the selection and relies on the click leaving only that row
				// selected.
				Ui.Click(list, 360, RowY(r));
				texts.Add(list.SelectedItems[0].Text);
			}
			return string.Join(",", texts);
		}

		[Fact]
		public void ShowsRowsInColumnsAndLaysOutAgainWhenResized()
		{
			ExtendedListView list = Fruit();
			list.SelectedRowBackground = Color.Red;
			Ui.Click(list, 150, RowY(1));
			Bitmap bmp = Ui.Paint(list);
			// x 95 lies inside the Name column (2 to 102), so only the selected row 1 shows the
			// red background.
			Assert.True(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(1))));
			Assert.False(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(0))));

			// a row below the last item is no row
			Ui.Click(list, 150, RowY(5));
			Assert.Equal("apple", list.SelectedItems[0].Text);

			for (int i = 0; i < 30; i++)
				list.Items.Add(new ExtendedListItem("more"));
			VScrollBar bar = null;
			foreach (Control c in list.Controls)
				if (c is VScrollBar)
					bar = (VScrollBar)c;
			// 33 rows of 20 pixels need 660, more than the 300-pixel list holds, so the bar is
			// enabled; at 1000 pixels they all fit.
			Assert.True(bar.Enabled);
			list.Size = new Size(400, 1000);
			Assert.False(bar.Enabled);
		}

		[Fact]
		public void HeaderClicksSortAscendingDescendingThenNoneByTheColumnsStyle()
		{
			ExtendedListView list = Fruit();
			List<int> clicked = new List<int>();
			list.ColumnClick += (s, e) => clicked.Add(e.Column);

			// x 130 is in Qty (102 to 162): the first click sorts ascending, the second
			// descending, and the third restores insertion order.
			Ui.Click(list, 130, 12);
			Assert.Equal("apple,pear,fig", Shown(list));
			Ui.Click(list, 130, 12);
			Assert.Equal("fig,pear,apple", Shown(list));
			Ui.Click(list, 130, 12);
			Assert.Equal("pear,apple,fig", Shown(list));

			// Day (162 to 262) sorts by date and Name by text, and ColumnClick reports each
			// column's index.
			Ui.Click(list, 210, 12);
			Assert.Equal("apple,pear,fig", Shown(list));
			Ui.Click(list, 50, 12);
			Assert.Equal("apple,fig,pear", Shown(list));
			Assert.Equal(new[] { 1, 1, 1, 2, 0 }, clicked.ToArray());
		}

		[Fact]
		public void DraggingHeadersResizesAndMovesColumns()
		{
			ExtendedListView list = Fruit();
			// Pressing at 102, on Name's right edge, and releasing 30 pixels to the right widens
			// the column from 100 to 130.
			Ui.Drag(list, new Point(102, 12), new Point(120, 12), new Point(132, 12));
			Assert.Equal(130, list.Columns[0].Width);

			// Day (now at 192..292) is dragged onto the first column
			Ui.Drag(list, new Point(240, 12), new Point(235, 12), new Point(60, 12), new Point(50, 12));
			int clicked = -1;
			list.ColumnClick += (s, e) => clicked = e.Column;
			Ui.Click(list, 50, 12);
			Assert.Equal(2, clicked);
			// Name ascending would give apple, fig, pear, so this order shows the click on the
			// moved header sorted by Day.
			Assert.Equal("apple,pear,fig", Shown(list));
		}

		[Fact]
		public void RowsAreSelectedByMouseAndKeys()
		{
			ExtendedListView list = Fruit();
			int changes = 0, activated = 0;
			list.SelectedIndexChanged += (s, e) => changes++;
			list.ItemActivate += (s, e) => activated++;

			Ui.Click(list, 150, RowY(0));
			Ui.Key(list, Keys.Down);
			Assert.Equal(1, list.SelectedIndex);
			Assert.Equal(new[] { 1 }, list.SelectedIndecies);
			Ui.Key(list, Keys.Down);
			Ui.Key(list, Keys.Down);
			Assert.Equal("fig", list.SelectedItems[0].Text);
			Ui.Key(list, Keys.Up);
			Assert.Equal(1, list.SelectedIndex);
			Ui.Key(list, Keys.Escape);
			Assert.Equal(-1, list.SelectedIndex);
			// There are five changes: the click, two Downs, the Up and Escape. The third Down,
			// already on fig, changes nothing.
			Assert.Equal(5, changes);

			list.MultiSelect = true;
			Ui.Click(list, 150, RowY(0));
			Ui.Key(list, Keys.ControlKey);
			Ui.Click(list, 150, RowY(2));
			Ui.KeyUp(list, Keys.ControlKey);
			Assert.Equal(2, list.SelectedItems.Count);

			Ui.Move(list, 150, RowY(1));
			Ui.Down(list, 150, RowY(1), MouseButtons.Left, 2);
			Assert.Equal(1, activated);
		}

		[Fact]
		public void RightClicksRaiseTheHeaderAndItemMenuEvents()
		{
			ExtendedListView list = Fruit();
			string raised = "";
			list.HeaderMenuEvent += (s, e) => raised += "header ";
			list.ItemMenuEvent += (s, e) => raised += "item ";
			Ui.Click(list, 50, 12, MouseButtons.Right);
			Ui.Click(list, 50, RowY(1), MouseButtons.Right);
			Assert.Equal("header item ", raised);
		}

		[Fact]
		public void GroupShowsAHeadingBeforeEachValuesItems()
		{
			ExtendedListView list = List(new object[] { "a", 1 }, new object[] { "b", 2 }, new object[] { "c", 1 });
			list.SelectedRowBackground = Color.Red;
			Ui.Click(list, 150, RowY(1));

			// by Qty: heading 1, a, c, heading 2, b
			list.Group(1);
			Bitmap bmp = Ui.Paint(list);
			Assert.True(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(4))));
			Assert.False(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(1))));
			list.Group(1);
			Assert.True(Ui.Same(Color.Red, Ui.Paint(list).GetPixel(95, RowY(4))));

			list.Group(-1);
			bmp = Ui.Paint(list);
			Assert.True(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(1))));
			Assert.False(Ui.Same(Color.Red, bmp.GetPixel(95, RowY(4))));
		}

		[Fact]
		public void RemovingItemsAndColumnsKeepsTheRightRowsAfterASortOrMove()
		{
			ExtendedListView list = Fruit();
			Ui.Click(list, 130, 12);
			// Items[0] is still pear, the first item added, even though the sort draws it second;
			// removing it leaves apple and fig.
			list.Items.Remove(list.Items[0]);
			Assert.Equal("apple,fig", Shown(list));

			list.BeginUpdate();
			list.Items.Add(new ExtendedListItem("kiwi") { SubItems = { new ExtendedListSubItem("kiwi"), new ExtendedListSubItem(1), new ExtendedListSubItem(DateTime.Today) } });
			list.Items.RemoveAt(0);
			list.EndUpdate();
			// With kiwi added and apple removed inside the update, fig then kiwi are shown in
			// insertion order rather than by Qty.
			Assert.Equal("fig,kiwi", Shown(list));

			// Day is moved first, then Name is removed: the click on the first header is Day's
			Ui.Drag(list, new Point(210, 12), new Point(205, 12), new Point(50, 12));
			list.Columns.RemoveAt(0);
			int clicked = -1;
			list.ColumnClick += (s, e) => clicked = e.Column;
			Ui.Click(list, 50, 12);
			// Day was index 2; with Name removed it becomes index 1 and stays at the front.
			Assert.Equal(1, clicked);

			list.Clear();
			Assert.Empty(list.Items);
			Assert.Empty(list.Columns);
			Ui.Paint(list);
		}

		[Fact]
		public void SelectionTakesCtrlAndShiftAndFollowsItsItemsThroughSortsAndRemovals()
		{
			ExtendedListView list = Fruit();
			list.MultiSelect = true;
			foreach (int r in new[] { 0, 0, 0, 1 })
				Ui.Click(list, 150, RowY(r));
			Assert.Equal("apple", ((ExtendedListItem)Assert.Single(list.SelectedItems)).Text);
			Ui.Key(list, Keys.ControlKey);
			Ui.Click(list, 150, RowY(2));
			Assert.Equal(2, list.SelectedItems.Count);
			// A second Control-click on row 2 deselects it, leaving apple at index 1.
			Ui.Click(list, 150, RowY(2));
			Ui.KeyUp(list, Keys.ControlKey);
			Assert.Equal(new[] { 1 }, list.SelectedIndecies);
			Ui.Click(list, 150, RowY(0));
			Ui.Key(list, Keys.ShiftKey);
			Ui.Click(list, 150, RowY(2));
			Ui.KeyUp(list, Keys.ShiftKey);
			// Shift extends the selection from row 0 to row 2; Up then moves from row 2 to row 1
			// and selects it alone.
			Assert.Equal(new[] { 0, 1, 2 }, list.SelectedIndecies);
			Ui.Key(list, Keys.Up);
			Assert.Equal(new[] { 1 }, list.SelectedIndecies);

			// the bottom pixel of a row is still that row
			Ui.Click(list, 150, 43);
			// Row 0 runs from y 24 to 43: 2 pixels of border and 22 of header, then 20 pixels of
			// row.
			Assert.Equal(0, list.SelectedIndex);

			// by Qty pear moves to the second row and stays selected
			Ui.Click(list, 130, 12);
			// SelectedIndex still counts in Items, where pear is 0, although pear is drawn on row
			// 1.
			Assert.Equal(0, list.SelectedIndex);
			Assert.Equal("pear", list.SelectedItems[0].Text);
			Ui.Key(list, Keys.Down);
			Assert.Equal("fig", list.SelectedItems[0].Text);

			// removing another item keeps the selection on its item; removing it empties it
			list.Items.Remove(list.Items[1]);
			Assert.Equal("fig", list.SelectedItems[0].Text);
			list.Items.Remove(list.Items[1]);
			Assert.Empty(list.SelectedItems);
			list.Items.Remove(new ExtendedListItem("stranger"));
			Assert.Equal("pear", Shown(list));
		}

		[Fact]
		public void GroupedRowsAreHitKeyedScrolledAndRebuiltAsDrawn()
		{
			// by Qty: heading 1, a, c, heading 2, b
			ExtendedListView list = List(new object[] { "a", 1 }, new object[] { "b", 2 }, new object[] { "c", 1 });
			list.Group(1);
			Ui.Click(list, 150, RowY(0));
			Assert.Equal(-1, list.SelectedIndex);
			Ui.Click(list, 150, RowY(2));
			Assert.Equal("c", list.SelectedItems[0].Text);
			// Down from c skips the heading for 2 and lands on b; Up skips the heading again on
			// the way back.
			Ui.Key(list, Keys.Down);
			Assert.Equal("b", list.SelectedItems[0].Text);
			Ui.Key(list, Keys.Up);
			Assert.Equal("c", list.SelectedItems[0].Text);

			// added and removed items take their places under the headings
			list.Items.Add(new ExtendedListItem("d") { SubItems = { new ExtendedListSubItem("d"), new ExtendedListSubItem(2) } });
			Ui.Click(list, 150, RowY(5));
			Assert.Equal("d", list.SelectedItems[0].Text);
			// without a, b comes first: heading 2, b, d, heading 1, c
			list.Items.Remove(list.Items[0]);
			Ui.Click(list, 150, RowY(4));
			Assert.Equal("c", list.SelectedItems[0].Text);
			Ui.Paint(list);

			// 20 items in 3 groups take 23 lines, 13 fit: End brings the last in
			for (int i = 0; i < 17; i++)
				list.Items.Add(new ExtendedListItem("e" + i) { SubItems = { new ExtendedListSubItem("e" + i), new ExtendedListSubItem(3) } });
			Ui.Key(list, Keys.End);
			// Lines fit from y 24 to 298, which holds thirteen lines of 20 pixels. After End, the
			// last visible line, 264 to 283, holds e16.
			Ui.Click(list, 150, 268);
			Assert.Equal("e16", list.SelectedItems[0].Text);

			list.Items.Clear();
			Ui.Paint(list);
			Assert.Empty(list.SelectedItems);
		}

		class ByLength : System.Collections.IComparer
		{
			/// <summary>
			/// Casts both values to string and orders them by length.
			/// </summary>
			public int Compare(object a, object b) => ((string)a).Length.CompareTo(((string)b).Length);
		}

		/// <summary>The pixels of the first row of a one-column list showing value as the format makes it.</summary>
		static Bitmap Cell(TextFormat format, ItemAlignment alignment, object value)
		{
			ExtendedListView list = new ExtendedListView { Size = new Size(300, 60) };
			list.Columns.Add(new ExtendedListColumn { Text = "V", Width = 200, Format = format, Alignment = alignment });
			list.Items.Add(new ExtendedListItem("x") { SubItems = { new ExtendedListSubItem(value) } });
			// The clip is the first row of the column: x starts after the 2-pixel border, y at 24
			// below the border and header, and it is 200 by 20.
			return Ui.Paint(list).Clone(new Rectangle(2, 24, 200, 20), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		}

		static bool SamePixels(Bitmap a, Bitmap b)
		{
			for (int x = 0; x < a.Width; x++)
				for (int y = 0; y < a.Height; y++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						return false;
			return true;
		}

		[Fact]
		public void SortsFormatsDragsAndClearsAsTheirColumnsAndCollectionsSay()
		{
			ExtendedListView list = Fruit();
			list.Sort();
			Assert.Equal("pear,apple,fig", Shown(list));
			list.Columns[0].SortStyle = SortStyle.Custom;
			list.Columns[0].Comparer = new ByLength();
			Ui.Click(list, 50, 12);
			// ByLength orders the names fig (3), pear (4), apple (5).
			Assert.Equal("fig,pear,apple", Shown(list));

			// a brisk drag: the first move after the press is already over the first column
			Ui.Drag(list, new Point(210, 12), new Point(50, 12), new Point(45, 12));
			int clicked = -1;
			list.ColumnClick += (s, e) => clicked = e.Column;
			Ui.Click(list, 50, 12);
			// Even the fast drag moves Day, so the first header is now column 2.
			Assert.Equal(2, clicked);
			// an item with fewer subitems than columns leaves the moved Day column empty
			ExtendedListItem bare = new ExtendedListItem("kiwi");
			bare.SubItems.Add(new ExtendedListSubItem("kiwi"));
			list.Items.Add(bare);
			Ui.Paint(list);

			// an item left at its default UseItemStyle is written without it and read back alike
			System.ComponentModel.PropertyDescriptor style = System.ComponentModel.TypeDescriptor.GetProperties(bare)["UseItemStyle"];
			// A default UseItemStyle is not serialized, and a new item reads back the same value.
			Assert.False(style.ShouldSerializeValue(bare));
			Assert.Equal(bare.UseItemStyle, new ExtendedListItem().UseItemStyle);

			// Identical pixels mean each number formats to the given text and lands where
			// right-aligned text does, even though Left is requested.
			Assert.True(SamePixels(Cell(TextFormat.Generic, ItemAlignment.Right, "0.000000123"), Cell(TextFormat.DecimalMax, ItemAlignment.Left, 0.000000123)));
			Assert.True(SamePixels(Cell(TextFormat.Generic, ItemAlignment.Right, "1.2345678901234567"), Cell(TextFormat.DecimalMax, ItemAlignment.Left, 1.2345678901234567m)));
			Assert.True(SamePixels(Cell(TextFormat.Generic, ItemAlignment.Right, "1.50"), Cell(TextFormat.Decimal2, ItemAlignment.Left, 1.5m)));
			Assert.True(SamePixels(Cell(TextFormat.Generic, ItemAlignment.Right, "1.500000"), Cell(TextFormat.Decimal6, ItemAlignment.Left, 1.5m)));

			int repaints = 0;
			IntPtr handle = list.Handle;
			list.Invalidated += (s, e) => repaints++;
			list.Items.Clear();
			Assert.True(repaints > 0);

			list.Columns.Clear();
			list.Columns.Add(new ExtendedListColumn { Text = "Only", Width = 80 });
			list.Items.Add(bare);
			Assert.Equal("kiwi", Shown(list));
		}
	}
}
