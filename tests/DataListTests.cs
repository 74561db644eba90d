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

		static DataListRow Row(int columns, params DataListCell[] cells)
		{
			DataListRow row = new DataListRow { Columns = columns };
			foreach (DataListCell cell in cells)
				row.Cells.Add(cell);
			return row;
		}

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
			Assert.False(data.Rows[0].Cells[0].IsEditing);
			Ui.Key(data, Keys.Enter);
			Assert.Equal("#1", data.Rows[0].Cells[0].Text);
			Assert.Equal("Bill;", edited);
		}
	}
}
