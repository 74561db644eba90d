/*
 * Models a row in a tree of rows: a row may hold cells and child rows, and both collections are
 * created lazily on first access with this row set as Owner. Expansion is a plain flag changed
 * only through the expand and collapse methods.
 */
namespace DraleRen.Forms.ListViews
{
	public class DataListRow
	{
		private DataListCellCollection			cells;
		private DataListRowCollection			rows;
		/// <summary>
		/// Starts at -1; nothing in this class reads or changes it except the property.
		/// </summary>
		private int								columns			= -1;
		private object							tag;
		private DataListRow						parent;
		private bool							isExpanded		= false;
	
		public DataListRow()
		{
		}
		
		/// <summary>
		/// These constructors set Owner on the passed collections right away, so null collections
		/// fail here.
		/// </summary>
		public DataListRow(DataListCellCollection Cells, DataListRowCollection ChildRows)
		{
			cells				= Cells;
			cells.Owner			= this;
			rows				= ChildRows;
			rows.Owner			= this;
		}
		
		public DataListRow(DataListCellCollection Cells)
		{
			cells				= Cells;
			cells.Owner			= this;
		}
		
		public DataListRow(DataListRowCollection ChildRows)
		{
			rows				= ChildRows;
			rows.Owner			= this;
		}

		public DataListCellCollection Cells
		{
			get
			{
				if(cells==null)
				{
					cells=new DataListCellCollection();
					cells.Owner=this;
				}
				return cells;
			}
		}
		
		public DataListRowCollection Rows
		{
			get
			{
				if(rows==null)
				{
					rows=new DataListRowCollection();
					rows.Owner=this;
				}
				return rows;
			}
		}
		
		public int Columns
		{
			get { return columns; }
			set { columns=value; }
		}
		
		public bool IsExpanded
		{
			get { return isExpanded; }
		}
		
		public object Tag
		{
			get { return tag; }
			set { tag=value; }
		}
		
		public DataListRow Parent
		{
			get { return parent; }
			set { parent=value; }
		}
		
		public void Expand()				{ isExpanded=true; }
		public void Collapse()				{ isExpanded=false; }
		
		/// <summary>
		/// Errors from a child subtree are swallowed so the remaining siblings still expand;
		/// CollapseAll has no such guard.
		/// </summary>
		public void ExpandAll()
		{
			isExpanded=true;
			// Recursion reaches only rows whose child collection already exists, since the field
			// is checked rather than the lazy Rows property.
			if(rows==null)
				return;
			foreach(DataListRow el in rows)
			{
				try
				{
					el.ExpandAll();
				}
				catch
				{
				}
			}
		}
		
		public void CollapseAll()
		{
			isExpanded=false;
			if(rows==null)
				return;
			foreach(DataListRow el in rows)
				el.CollapseAll();
		}
	}
}
