/*
 * Typed collections for a data list (rows, cells, columns and sets of column collections), each a
 * thin wrapper over CollectionBase's list, plus event data classes that carry one row or one cell.
 * The row and cell collections set each added item's Parent to their owner row when one is set,
 * and raise ItemsChanged after adds and removals. Owner must therefore be assigned before items
 * are added. Column collections only store and return entries.
 */
using System;

namespace DraleRen.Forms.ListViews
{
	public class DataListRowCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Raised after Add or Remove, with this collection as sender and null event data;
		/// replacing a row through the indexer does not raise it.
		/// </summary>
		internal event EventHandler ItemsChanged;

		private DataListRow owner;
		/// <summary>
		/// Write-only; rows added while it is null keep their Parent untouched, and setting it
		/// later does not reparent rows already held.
		/// </summary>
		public DataListRow Owner { set { owner = value; } }

		private void OnItemsChanged()
		{ if(ItemsChanged != null) ItemsChanged(this, null); }

		public DataListRowCollection()
		{ }

		public Int32 Add(DataListRow row)
		{
			Int32 i = List.Add(row);

			if(owner != null) row.Parent = owner;

			OnItemsChanged();

			return i;
		}

		public DataListRow Remove(Int32 index)
		{
			DataListRow row = (DataListRow)List[index];

			List.RemoveAt(index);

			OnItemsChanged();

			return row;
		}

		public Int32 Remove(DataListRow row)
		{
			Int32 index = -1;

			// The loop compares by reference, so the returned index is where this exact row sat
			// before removal, or -1 when no match was found.
			for(Int32 i=0;i<List.Count;i++)
				if(List[i] == row) { index = i; break; }

			List.Remove(row);

			OnItemsChanged();

			return index;
		}

		public Int32 IndexOf(DataListRow row) { return List.IndexOf(row); }

		public DataListRow this[Int32 index]
		{
			get { return List[index] as DataListRow; }
			set { List[index] = value; }
		}

	}


	public class DataListCellCollection : System.Collections.CollectionBase
	{
		internal event EventHandler ItemsChanged;

		private DataListRow owner;
		public DataListRow Owner { set { owner = value; } }

		private void OnItemsChanged()
		{ if(ItemsChanged != null) ItemsChanged(this, null); }

		public DataListCellCollection()
		{ }

		public DataListCell this[Int32 index]
		{ get { return List[index] as DataListCell; } }

		public Int32 Add(DataListCell cell)
		{
			Int32 i = List.Add(cell);

			if(owner != null) cell.Parent = owner;

			OnItemsChanged();

			return i;
		}

		public DataListCell Remove(Int32 index)
		{
			DataListCell cell = (DataListCell)List[index];

			List.RemoveAt(index);

			OnItemsChanged();

			return cell;
		}

		public Int32 Remove(DataListCell cell)
		{ return -1; }

		public Int32 IndexOf(DataListCell cell) { return List.IndexOf(cell); }
	}

	/// <summary>
	/// Unlike rows and cells, column lists raise no change event and set no parent.
	/// </summary>
	public class DataListColumnCollection : System.Collections.CollectionBase
	{
		public DataListColumnCollection()
		{ }

		public DataListColumn this[Int32 index]
		{ get { return List[index] as DataListColumn; } }

		public Int32 Add(DataListColumn col)
		{ return List.Add(col); }

		public DataListColumn Remove(Int32 index)
		{
			DataListColumn col = (DataListColumn)List[index];

			List.RemoveAt(index);

			return col;
		}
	}

	public class DataListColumnSet : System.Collections.CollectionBase
	{
		public DataListColumnSet()
		{ }

		public DataListColumnCollection this[Int32 index]
		{ get { return List[index] as DataListColumnCollection; } }

		public Int32 Add(DataListColumnCollection colCol)
		{ return List.Add(colCol); }

		public DataListColumnCollection Remove(Int32 index)
		{
			DataListColumnCollection colCol = (DataListColumnCollection)List[index];

			List.RemoveAt(index);

			return colCol;
		}
	}

	public class CellEditEventArgs : EventArgs
	{
		public DataListCell Cell;

		public CellEditEventArgs(DataListCell cell)
		{ Cell = cell; }
	}

	public class RowSelectEventArgs : EventArgs
	{
		public DataListRow Row;

		public RowSelectEventArgs(DataListRow row)
		{ Row = row; }
	}

	public class CellSelectEventArgs : EventArgs
	{
		public DataListCell Cell;

		public CellSelectEventArgs(DataListCell cell)
		{ Cell = cell; }
	}
}
