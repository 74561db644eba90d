/*
 * Tests DataList against the row geometry in RowY, using the Orders and FiveOrders lists. Rows are
 * read back through the CellChanged event in CellAt. The tests cover expanding and collapsing
 * child rows, editing cells through the list's own TextBox, the scroll range as rows are shown or
 * hidden, and key movement over the shown rows. They also check that BeginUpdate followed by
 * EndUpdate repaints once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraleRen.Forms.ListViews;
using Xunit;

namespace DraleRen.Forms.Tests
{
	public class DataListTests
	{
		// 300x200, border 2, title 18, header 20, expander column 19: row r is centred at y = 50 + 20r,
		// cells start at x = 21 and the row's +/- box is centred at x = 9.
		static int RowY(int r) => 50 + 20 * r;

		/// <summary>
		/// Builds a row with the given Columns value and its cells in order; every caller passes 0.
		/// </summary>
		static DataListRow Row(int columns, params DataListCell[] cells)
		{
			DataListRow row = new DataListRow { Columns = columns };
			foreach (DataListCell cell in cells)
				row.Cells.Add(cell);
			return row;
		}

		/// <summary>
		/// One column set of Order (80) and Customer (100), so Order spans x 21 to 101 and Customer
		/// 101 to 201. #1 holds two child lines, and its first cell is built with false, which the
		/// edit test shows is never opened for editing.
		/// </summary>
		static DataList Orders()
		{
			DataList data = new DataList { ShowExpanders = true };
			DataListColumnCollection cols = new DataListColumnCollection();
			cols.Add(new DataListColumn("Order", 80));
			cols.Add(new DataListColumn("Customer", 100));
			data.ColumnSet.Add(cols);
			DataListRow order = Row(0, new DataListCell("#1", false), new DataListCell("Ann"));
			order.Rows.Add(Row(0, new DataListCell("line 1"), new DataListCell("x")));
			order.Rows.Add(Row(0, new DataListCell("line 2"), new DataListCell("y")));
			data.Rows.Add(order);
			data.Rows.Add(Row(0, new DataListCell("#2"), new DataListCell("Bob")));
			return data;
		}

		/// <summary>
		/// Returns the cell from the last CellChanged raised by input at (x, y), or null if none
		/// was raised. The handler stays attached, so repeated calls on one list stack handlers,
		/// each writing only its own local.
		/// </summary>
		static DataListCell CellAt(DataList data, int x, int y)
		{
			DataListCell cell = null;
			data.CellChanged += (s, e) => cell = e.Cell;
			Ui.Paint(data);
			Ui.Click(data, x, y);
			return cell;
		}

		[Fact]
		public void SignsExpandAndCollapseChildRows()
		{
			DataList data = Orders();
			Assert.Equal("#2", CellAt(data, 60, RowY(1)).Text);

			Ui.Paint(data);
			Ui.Click(data, 9, RowY(0));
			Assert.True(data.Rows[0].IsExpanded);
			// Expanded, #1's two lines take rows 1 and 2, which pushes #2 down to row 3.
			Assert.Equal("line 1", CellAt(data, 60, RowY(1)).Text);
			Assert.Equal("#2", CellAt(data, 60, RowY(3)).Text);

			Ui.Paint(data);
			Ui.Click(data, 9, RowY(0));
			Assert.False(data.Rows[0].IsExpanded);

			data.ExpandAll();
			Assert.Equal("line 2", CellAt(data, 60, RowY(2)).Text);
			data.CollapseAll();
			Assert.Equal("#2", CellAt(data, 60, RowY(1)).Text);
		}

		[Fact]
		public void ClicksSelectAndDoubleClicksEditOnlyEditableCells()
		{
			DataList data = Orders();
			DataListRow row = null;
			string edited = "";
			data.RowChanged += (s, e) => row = e.Row;
			data.CellEdit += (s, e) => edited += e.Cell.Text + ";";
			TextBox box = null;
			foreach (Control c in data.Controls)
				if (c is TextBox)
					box = (TextBox)c;

			Ui.Paint(data);
			Ui.Move(data, 150, RowY(1));
			// x 150 falls in the Customer column of Bob's row, so the double-click both selects
			// that cell and opens the edit box.
			Ui.Down(data, 150, RowY(1), MouseButtons.Left, 2);
			Ui.Up(data, 150, RowY(1));
			Assert.Same(data.Rows[1], row);
			Assert.Equal("Bob", data.SelectedCell.Text);
			Assert.True(box.Visible);
			box.Text = "Bill";
			Ui.Key(box, Keys.Enter);
			Assert.Equal("Bill", data.Rows[1].Cells[1].Text);
			Assert.Equal("Bill;", edited);

			Ui.Down(data, 150, RowY(1), MouseButtons.Left, 2);
			box.Text = "Bert";
			Ui.Key(box, Keys.Escape);
			Assert.Equal("Bill", data.Rows[1].Cells[1].Text);

			Ui.Move(data, 60, RowY(0));
			Ui.Down(data, 60, RowY(0), MouseButtons.Left, 2);
			// #1's first cell was built with false, so a double-click opens no editor, and Enter
			// on the list neither changes the text nor raises CellEdit.
			Assert.False(data.Rows[0].Cells[0].IsEditing);
			Ui.Key(data, Keys.Enter);
			Assert.Equal("#1", data.Rows[0].Cells[0].Text);
			Assert.Equal("Bill;", edited);

			// focus that leaves the open edit box for another control commits the edit
			Ui.Move(data, 150, RowY(1));
			Ui.Down(data, 150, RowY(1), MouseButtons.Left, 2);
			box.Text = "Bo";
			// OnLostFocus is protected, so it is invoked through reflection; it raises LostFocus
			// on the box as a real change of focus would.
			typeof(Control).GetMethod("OnLostFocus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
			Assert.Equal("Bo", data.Rows[1].Cells[1].Text);
			Assert.Equal("Bill;Bo;", edited);
		}

		/// <summary>Five orders of three lines each, all collapsed: 20 rows when expanded, 7 fit.</summary>
		static DataList FiveOrders(bool signs)
		{
			DataList data = new DataList { ShowExpanders = signs };
			DataListColumnCollection cols = new DataListColumnCollection();
			cols.Add(new DataListColumn("Order", 80));
			cols.Add(new DataListColumn("Customer", 100));
			data.ColumnSet.Add(cols);
			for (int i = 1; i <= 5; i++)
			{
				DataListRow order = Row(0, new DataListCell("#" + i), new DataListCell("c" + i));
				for (int j = 1; j <= 3; j++)
					order.Rows.Add(Row(0, new DataListCell(i + "." + j), new DataListCell("x")));
				data.Rows.Add(order);
			}
			return data;
		}

		[Fact]
		public void TheScrollRangeFollowsTheRowsAsShownAndTheWheelStopsAtTheLast()
		{
			DataList data = FiveOrders(true);
			int resized = 0;
			data.Resize += (s, e) => resized++;
			data.Size = new Size(300, 201);
			data.Size = new Size(300, 200);
			Assert.Equal(2, resized);
			// collapsed, the five orders fit: the wheel scrolls nothing
			Ui.Wheel(data, 100, 100, -120);
			Assert.Equal("#1", CellAt(data, 60, RowY(0)).Text);

			// expanded, the last line comes to rest above the bottom edge
			data.ExpandAll();
			for (int i = 0; i < 10; i++)
				Ui.Wheel(data, 100, 100, -120);
			// y 170 is row 6, the last of the seven rows that fit. With 20 rows the top can go no
			// lower than row 13, which puts the twentieth row, 5.3, there.
			Assert.Equal("5.3", CellAt(data, 60, 170).Text);

			data.CollapseAll();
			Assert.Equal("#1", CellAt(data, 60, RowY(0)).Text);
			// This expands #2 through its sign: #1, #2, its three lines and #3 to #5 make eight
			// rows.
			Ui.Click(data, 9, RowY(1));
			Assert.Equal("2.1", CellAt(data, 60, RowY(2)).Text);
			// eight rows shown now: the wheel scrolls by the one that does not fit
			Ui.Wheel(data, 100, 100, -120);
			Assert.Equal("#2", CellAt(data, 60, RowY(0)).Text);
		}

		[Fact]
		public void KeysWalkTheShownRowsAndEmptySpaceOrAHiddenSignSelectsNothing()
		{
			DataList data = FiveOrders(true);
			Assert.Equal("#1", CellAt(data, 60, RowY(0)).Text);
			Ui.Key(data, Keys.Down);
			Assert.Equal("#2", data.SelectedCell.Text);
			data.Rows[0].Expand();
			Ui.Key(data, Keys.Up);
			// With #1 expanded, Up from #2 goes to #1's last child, 1.3, not to #1.
			Assert.Equal("1.3", data.SelectedCell.Text);
			DataListCell moved = null;
			data.CellChanged += (s, e) => moved = e.Cell;
			Ui.Key(data, Keys.Down);
			Assert.Equal("#2", data.SelectedCell.Text);
			Assert.Same(data.SelectedCell, moved);

			// Down on the last row stays there
			DataList two = Orders();
			Assert.Equal("#2", CellAt(two, 60, RowY(1)).Text);
			Ui.Key(two, Keys.Down);
			Assert.Equal("#2", two.SelectedCell.Text);

			// beyond the last column is no cell
			Assert.Null(CellAt(data, 250, RowY(0)));

			// without expanders no sign is drawn over the first cell or clicked
			DataList plain = FiveOrders(false), leaf = FiveOrders(false);
			// leaf differs from plain only in #1 having no children, so equal pixels over row 0
			// show that no sign is drawn for a row that has children.
			leaf.Rows[0].Rows.Clear();
			Bitmap a = Ui.Paint(plain), b = Ui.Paint(leaf);
			for (int x = 0; x < 40; x++)
				for (int y = 40; y < 60; y++)
					Assert.Equal(b.GetPixel(x, y), a.GetPixel(x, y));
			Ui.Click(plain, 9, RowY(0));
			Assert.False(plain.Rows[0].IsExpanded);

			int repaints = 0;
			// Reading Handle creates the window handle; without it Invalidate raises no
			// Invalidated event.
			IntPtr handle = data.Handle;
			data.Invalidated += (s, e) => repaints++;
			data.BeginUpdate();
			data.EndUpdate();
			// A BeginUpdate and EndUpdate pair with nothing between them still ends in exactly one
			// invalidation.
			Assert.Equal(1, repaints);
		}
	}
}
