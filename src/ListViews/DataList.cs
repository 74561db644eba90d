using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using DraleRen;
using DraleRen.Forms.Helpers;

namespace DraleRen.Forms.ListViews
{
	//***
	// Custom Row Expander object (for internal use).
	//*
	class rowExpander
	{
		/// <summary>
		/// Pairs a row with the rectangle of its expand sign for hit-testing.
		/// </summary>
		public DataListRow row;
		public Rectangle rect;
	}

	//***
	// The main DataList class.
	//*
	public partial class DataList : Control
	{
		//***
		// Class variables
		//*
		DataListRowCollection rows;
		DataListColumnSet colSet;
		/// <summary>
		/// lastRow and lastCell follow the mouse; lastSelected is the highlighted cell; lastPressed
		/// is the cell an edit starts on and commits to.
		/// </summary>
		DataListRow lastRow = null;
		DataListCell lastCell = null;
		DataListCell lastSelected = null;
		DataListCell lastPressed = null;
		string lastEditText = string.Empty;

		Color cellEditBG = SystemColors.Window;
		Color cellEditFG = SystemColors.WindowText;

		bool showTitle = true;
		bool showHeader = true;
		bool showExpanders = false;
		int titleHeight = 18;
		int headerHeight = 20;
		int expanderWidth = 19;
		int rowHeight = 20;

		string title = "DataList Title";
		Color titleTextColor = SystemColors.HighlightText;
		Color titleBGColor = SystemColors.Highlight;
		Font titleFont;

		bool isUpdating = false;

		Border3DStyle border3DStyle = Border3DStyle.Sunken;
		int bdrWid = 2, bdrWid2 = 4;
		int maxRows = 0;
		Rectangle rowsRect = Rectangle.Empty;

		/// <summary>
		/// Keyed by Rectangle and rebuilt on each paint; OnMouseMove scans them linearly.
		/// </summary>
		ListDictionary rowRects = new ListDictionary();
		ListDictionary cellRects = new ListDictionary();

		HScrollBar hscr;
		VScrollBar vscr;
		/// <summary>
		/// Pixel offsets mirrored from the scroll bars for drawing.
		/// </summary>
		int hsPos, vsPos;

		TextBox txtEdit;

		bool setScroll = true;
		bool skipFocus = false;

		DataListRowCollection selectedRows;
		DataListCell selectedCell;
		rowExpander lastRowExpander = null;
		ArrayList rowExpanders = new ArrayList();

		//***
		// Class constructor.  Initializes the variables and scroll bars.
		//*
		public DataList() : base()
		{
			SetStyle(
				ControlStyles.DoubleBuffer |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.Selectable |
				ControlStyles.StandardClick |
				ControlStyles.StandardDoubleClick |
				ControlStyles.UserMouse |
				ControlStyles.UserPaint, true
			);

			// Define the rows and columns
			rows = new DataListRowCollection();
			rows.ItemsChanged += new EventHandler(rows_ItemsChanged);
			colSet = new DataListColumnSet();
			// Built once from the current Font; later Font changes do not reach the title or
			// header text.
			titleFont = new Font(this.Font, FontStyle.Bold);

			// Initialize the scroll bars
			hscr = new HScrollBar();
			vscr = new VScrollBar();
			vscr.Parent = this;
			hscr.Parent = this;
			vscr.Visible = hscr.Visible = true;
			vscr.Minimum = hscr.Minimum = 0;
			vscr.Maximum = hscr.Maximum = 0;
			// One arrow click scrolls one row; a page or wheel step scrolls five.
			vscr.SmallChange = rowHeight;
			hscr.SmallChange = 10;
			vscr.LargeChange = rowHeight * 5;
			hscr.LargeChange = 50;

			hsPos = hscr.Value;
			vsPos = vscr.Value;
			hscr.ValueChanged += new EventHandler(hscr_ValueChanged);
			vscr.ValueChanged += new EventHandler(vscr_ValueChanged);

			// Initialize the edit box
			txtEdit = new TextBox();
			txtEdit.Visible = false;
			txtEdit.BorderStyle = System.Windows.Forms.BorderStyle.None;
			txtEdit.AcceptsReturn = true;
			txtEdit.Height = rowHeight;
			txtEdit.Parent = this;
			txtEdit.TextChanged += new EventHandler(txtEdit_TextChanged);
			txtEdit.KeyDown += new KeyEventHandler(txtEdit_KeyDown);
			txtEdit.GotFocus += new EventHandler(txtEdit_GotFocus);
			txtEdit.LostFocus += new EventHandler(txtEdit_LostFocus);
		}

		//***
		// Events
		//*
		private CellEditEventHandler CellEditEvent = null;
		public event CellEditEventHandler CellEdit
		{
			add
			{
				lock ( this )
				{
					CellEditEvent += value;
				}
			}
			remove
			{
				lock ( this )
				{
					CellEditEvent -= value;
				}
			}
		}

		private RowSelectionEventHandler rowChangedEvent = null;
		public event RowSelectionEventHandler RowChanged
		{
			add
			{
				lock ( this )
				{
					rowChangedEvent += value;
				}
			}
			remove
			{
				lock ( this )
				{
					rowChangedEvent -= value;
				}
			}
		}

		private CellSelectionEventHsndler cellChangedEvent = null;
		public event CellSelectionEventHsndler CellChanged
		{
			add
			{
				lock ( this )
				{
					cellChangedEvent += value;
				}
			}
			remove
			{
				lock ( this )
				{
					cellChangedEvent -= value;
				}
			}
		}

		private void OnCellEdit( CellEditEventArgs e )
		{
			if ( CellEditEvent != null )
				CellEditEvent( this, e );
		}

		private void OnRowSelectionChanged( DataListRow row )
		{
			if ( rowChangedEvent != null )
				rowChangedEvent( this, new RowSelectEventArgs( row ) );
		}

		private void OnCellSelectionChanged( DataListCell cell )
		{
			if ( cellChangedEvent != null )
				cellChangedEvent( this, new CellSelectEventArgs( cell ) );
		}

		//***
		// Scroll event handlers
		//*
		private void hscr_ValueChanged(object sender, EventArgs e)
		{
			hsPos = hscr.Value;
			Invalidate();
		}

		private void vscr_ValueChanged(object sender, EventArgs e)
		{
			vsPos = vscr.Value;
			Invalidate();
		}

		//***
		// Collection change event handlers
		//*
		private void rows_ItemsChanged(object sender, EventArgs e)
		{
			// Recomputes the row count and scroll ranges whenever the rows change; OnResize does
			// not read its argument, so null is accepted.
			OnResize( null );
		}

		//***
		// Text box event handlers
		//*
		private void txtEdit_TextChanged(object sender, EventArgs e)
		{
			lastEditText = txtEdit.Text;
		}

		private void txtEdit_KeyDown(object sender, KeyEventArgs e)
		{
			Keys key = e.KeyCode;

			switch( key )
			{
				case Keys.Enter:
					// Handled keeps the text box from acting on Enter itself; AcceptsReturn makes
					// the key arrive here instead of at a form's default button.
					e.Handled = true;
					CompleteEdit();
					break;

				// Up, Down and Escape go to the list so row moves and cancel work mid-edit; Left
				// and Right stay with the text box for caret movement.
				case Keys.Down:
				case Keys.Up:
				case Keys.Escape:
					OnKeyDown( e );
					break;

				default:
					break;
			}
		}

		private void txtEdit_GotFocus(object sender, EventArgs e)
		{
			Debug.WriteLine("Got focus");
			// Marks the list's next focus loss as caused by the edit box so it does not commit;
			// OnLostFocus clears the flag again.
			skipFocus = true;
		}

		private void txtEdit_LostFocus(object sender, EventArgs e)
		{
			Debug.WriteLine("Lost focus");
			// Focus that leaves the open edit box for another control commits the edit and goes on.
			// When the box closes, focus goes back to the list so keys keep reaching OnKeyDown.
			if ( txtEdit.Visible )
				CompleteEdit();
			else
				Focus();
		}

		//***
		// Class properties
		//*
		[Browsable(false)]
		protected override Size DefaultSize
		{
			get { return new Size(300, 200); }
		}

		[Category("Data")]
		public DataListRowCollection Rows
		{
			get { return rows; }
		}

		public DataListColumnSet ColumnSet
		{
			get { return colSet; }
		}

		[Category("Appearance"), DefaultValue(Border3DStyle.Sunken)]
		public Border3DStyle BorderStyle
		{
			get { return border3DStyle; }
			set
			{
				border3DStyle = value;
				// bdrWid2 is twice bdrWid, one width per side. Layout is not redone here, so new
				// widths apply from the next resize and paint.
				switch( border3DStyle )
				{
					case Border3DStyle.Raised:
					case Border3DStyle.Etched:
					case Border3DStyle.Bump:
					case Border3DStyle.Sunken:
						bdrWid = 2;
						bdrWid2 = 4;
						break;
					case Border3DStyle.Flat:
						bdrWid = 0; bdrWid2 = 0;
						break;
					default:
						bdrWid = 1; bdrWid2 = 2;
						break;
				}
			}
		}

		[Category("Appearance")]
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		[Category("Behavior"), Description("Determines weather the title header is shown.")]
		public bool ShowTitle
		{
			get { return showTitle; }
			set { showTitle = value; }
		}

		[Category("Behavior"), Description("Determines weather the column header is shown.")]
		public bool ShowHeader
		{
			get { return showHeader; }
			set { showHeader = value; }
		}
		
		[Category("Behavior"), Description("Determines weather the column header is shown.")]
		public bool ShowExpanders
		{
			get { return showExpanders; }
			set { showExpanders = value; }
		}

		public DataListRowCollection SelectedRows
		{
			get { return selectedRows; }
		}

		public DataListCell SelectedCell
		{
			get { return selectedCell; }
		}

		//***
		// WndProc override so the control receives arrow keys and characters
		//*
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// The flags are ORed into the result the base handler set, so its own codes are kept
			// and only added to; without this, arrow keys do not reach OnKeyDown.
			if (m.Msg == 0x0087)
				m.Result = new IntPtr(unchecked(0x1 | 0x80 | (int) m.Result));
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// The same request for the arrow keys, where no WM_GETDLGCODE query is sent (Mono).
			Keys key = keyData & Keys.KeyCode;
			return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
		}

		//***
		// Overriden events
		//*
		protected override void OnResize(EventArgs e)
		{
			base.OnResize( e );
			// Counts the rows as shown: children only under expanded rows.
			maxRows = CountRows(rows);

			vscr.Left = ClientRectangle.Left + ClientRectangle.Width - bdrWid - vscr.Width;
			vscr.Top = ClientRectangle.Top + bdrWid;
			if ( showTitle )
				vscr.Top += titleHeight;
			if ( showHeader )
				vscr.Top += headerHeight;
			vscr.Height = ClientRectangle.Height - ( vscr.Top + ClientRectangle.Top + hscr.Height + bdrWid );

			hscr.Left = ClientRectangle.Left + bdrWid;
			hscr.Width = ClientRectangle.Width - bdrWid2 - vscr.Width;
			if ( showExpanders )
			{
				hscr.Left += expanderWidth;
				hscr.Width -= expanderWidth;
			}
			
			hscr.Top = ClientRectangle.Top + ClientRectangle.Height - hscr.Height - bdrWid;

			int ht = 0;
			if ( showTitle )
				ht += titleHeight;
			if ( showHeader )
				ht += headerHeight;

			if ( ( maxRows * rowHeight ) > (ClientRectangle.Height - hscr.Height - bdrWid2 - ht) )
			{
				// Scroll bars stop at Maximum - LargeChange + 1, so LargeChange is added to the
				// overflow to let the last row come into view. Example: 30 rows of 20 is 600; a
				// 200 high client less a 17 pixel bar, 4 of border and 38 of headers leaves 141;
				// Maximum = 459 + 100 = 559, and the highest reachable Value is 460.
				// LargeChange reads no larger than the range it is in, so the page set in the
				// constructor is added as it was set.
				vscr.Maximum = ( ( maxRows * rowHeight ) - ( ClientRectangle.Height - hscr.Height - bdrWid2 - ht ) ) + rowHeight * 5;
				// A shorter range keeps the view on rows: Value stays within the reachable part.
				vscr.Value = Math.Min( vscr.Value, vscr.Maximum - vscr.LargeChange + 1 );
				vscr.Enabled = true;
				vscr.Visible = true;
				// Setting Parent to this puts the bar back in the control; null takes it out.
				vscr.Parent = this;
			}
			else
			{
				vscr.Value = 0;
				vscr.Maximum = 0;
				vscr.Enabled = false;
				vscr.Visible = false;
				vscr.Parent = null;
			}

			int w = 0;
			foreach( DataListColumnCollection cols in colSet )
			{
				int tmp = 0;
				foreach( DataListColumn col in cols )
					tmp += col.Width;
				if ( tmp > w )
					w = tmp;
			}
			// The width the columns may take already leaves out the vertical bar.
			if ( w > ClientRectangle.Width - vscr.Width - bdrWid2 )
			{
				if ( ClientRectangle.Width > 0 )
				{
					// Same rule as the vertical range: overflow plus LargeChange, so the right
					// edge of the widest column set can be reached.
					hscr.Maximum = ( w - ( ClientRectangle.Width - vscr.Width - bdrWid2 ) ) + 50;
					hscr.Visible = true;
					hscr.Parent = this;
					hscr.Enabled = true;
					if ( hscr.Maximum < 0 )
					{
						hscr.Maximum = 0;
						hscr.Value = 0;
						hscr.Visible = false;
						hscr.Enabled = false;
						hscr.Parent = null;
					}
				}
			}
			else
			{
				hscr.Value = 0;
				hscr.Maximum = 0;
				hscr.Visible = false;
				hscr.Enabled = false;
				// With no horizontal bar, the vertical bar grows into the space it left.
				vscr.Height = vscr.Height + hscr.Height;
				hscr.Parent = null;
			}

			Invalidate();
		}

		/// <summary>
		/// Example: two top rows with three children each, one of them expanded, give 2 + 3 = 5.
		/// </summary>
		private int CountRows( DataListRowCollection rows )
		{
			int rtn = rows.Count;
			foreach( DataListRow row in rows )
				if ( row.IsExpanded )
					rtn += CountRows( row.Rows );
			return rtn;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = this.ClientRectangle;

			// Emptied on every paint; OnMouseMove then tests only what this paint adds.
			rowExpanders.Clear();

			DrawBackground( g, r );
			DrawHeaders( g, r );
			DrawRows( g, r );
			DrawBorder( g, r );

			// Fills the square where the two scroll bars meet.
			if ( vscr.Visible && hscr.Visible )
				g.FillRectangle(SystemBrushes.Control, r.Width - vscr.Width - bdrWid, r.Height - hscr.Height - bdrWid, vscr.Width, hscr.Height);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			bool update = false;

			// Check rows
			if ( rowsRect.Contains( e.X, e.Y ) )
			{
				// Rectangles compare by value and the loop does not stop at a hit, so with
				// overlapping rectangles the last one listed wins.
				foreach ( Rectangle r in rowRects.Keys )
					if ( r.Contains( e.X, e.Y ) )
					{
						lastRow = (DataListRow)rowRects[ r ];
						update = true;
					}

				// Check cells; empty space under the mouse leaves no cell
				lastCell = null;
				foreach ( Rectangle r in cellRects.Keys )
					if ( r.Contains( e.X, e.Y ) )
					{
						lastCell = (DataListCell)cellRects[ r ];
						update = true;
					}
			}
			else
			{
				// lastRow is kept when the mouse leaves the rows, so the header keeps that row's
				// columns.
				lastCell = null;
				update = true;
			}

			// Check expanders
			if ( rowExpanders.Count > 0 )
			{
				lastRowExpander = null;
				foreach ( rowExpander r in rowExpanders )
					if ( r.rect.Contains( e.X, e.Y ) )
					{
						lastRowExpander = r;
						break;
					}
			}

			if ( update )
				Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if ( lastCell != null )
			{
                // The open edit is committed before lastPressed moves, so the typed text goes to
                // the cell being edited and not to the one just clicked.
                if ( lastPressed != null )
                    CompleteEdit();
                lastPressed = lastSelected = lastCell;
				OnRowSelectionChanged( lastRow );
				OnCellSelectionChanged( lastCell );
			}

			if ( lastRowExpander != null && lastRowExpander.row != null )
			{
				if ( lastRowExpander.row.IsExpanded )
					lastRowExpander.row.Collapse();
				else
					lastRowExpander.row.Expand();
				OnResize( null );
			}

			// Runs after lastPressed was set above, so a double click edits the cell under the
			// mouse.
			if ( e.Clicks == 2 && e.Button == MouseButtons.Left )
				StartEdit();

			if ( lastSelected != null )
				selectedCell = lastSelected;
			Invalidate();
		}

		protected override void OnMouseUp( MouseEventArgs e )
		{
			// lastPressed is kept while its cell is editing, because CompleteEdit and the keys
			// reach the edit through it.
			if ( lastPressed != null && !lastPressed.IsEditing )
				lastPressed = null;
			lastRowExpander = null;
			Invalidate();
		}

		protected override void OnMouseWheel( MouseEventArgs e )
		{
			// Only the sign of Delta is used; each event moves one LargeChange, clamped to 0 and
			// the last reachable value, Maximum - LargeChange + 1.
			if ( e.Delta > 0 )
			{
				if ( ( vscr.Maximum > 0 ) && ( vscr.Value - vscr.LargeChange > 0 ) )
					vscr.Value -= vscr.LargeChange;
				else
					vscr.Value = 0;
			}
			else if ( e.Delta < 0 )
			{
				if ( ( vscr.Maximum > 0 ) && ( vscr.Value + vscr.LargeChange < vscr.Maximum - vscr.LargeChange ) )
					vscr.Value += vscr.LargeChange;
				else
					vscr.Value = Math.Max( 0, vscr.Maximum - vscr.LargeChange + 1 );
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			Keys key = e.KeyCode;
			bool update = false;
			DataListCell before = lastSelected;

			switch( key )
			{
				//***
				// Edit enter and exit
				//*
				case Keys.Enter:
					if ( lastPressed != null && lastPressed.IsEditing )
						CompleteEdit();
					else if ( lastSelected != null )
					{
						lastPressed = lastSelected;
						StartEdit();
					}
					update = true;
					break;
				// Escape drops the selection and cancels the edit without raising CellEdit.
				case Keys.Escape:
					lastSelected = null;
					ClearEdit();
					update = true;
					break;

				//***
				// Cell selections
				//*
				case Keys.Down:
					if ( lastSelected != null )
					{
						bool isEdit = lastSelected.IsEditing;
						CompleteEdit();

						DataListRow par = lastSelected.Parent;	// The parent the the current selected cell
						int cols = par.Columns;								// The parent's column pointer
						int cind = par.Cells.IndexOf( lastSelected );		// The cell index in the parent
						int rind = - 1;										// The parent's index in the parent's parent
						DataListRowCollection coll;

						// Find the index of the parent
						if ( par.Parent == null )
						{
							coll = rows;
							rind = coll.IndexOf( par );
						}
						else
						{
							coll = par.Parent.Rows;
							rind = coll.IndexOf( par );
						}

						// Check if there are any children shown...
						if ( par.IsExpanded && par.Rows.Count > 0 )
						{
							// select the first child
							DataListRow chld = par.Rows[ 0 ];
							// The same cell index is used; a target row with fewer cells gives its
							// last cell instead.
							if ( chld.Columns == cols )
								lastSelected = lastPressed = chld.Cells[ cind ];
							else if ( chld.Cells.Count - 1 < cind )
								lastSelected = lastPressed = chld.Cells[ chld.Cells.Count - 1 ];
							else
								lastSelected = lastPressed = chld.Cells[ cind ];
						}
						// Otherwise, check if end of collection
						else if ( rind < coll.Count - 1 )
						{
							// go to the next one in the collection
							DataListRow crow = coll[ rind + 1 ];
							if ( crow.Columns == cols )
								lastSelected = lastPressed = crow.Cells[ cind ];
							else if ( crow.Cells.Count - 1 < cind )
								lastSelected = lastPressed = crow.Cells[ crow.Cells.Count - 1 ];
							else
								lastSelected = lastPressed = crow.Cells[ cind ];

							// re-edit if last value was edit being performed
							if ( isEdit )
								StartEdit();
							lastSelected = lastPressed;
						}
						// Otherwise, move up a parent
						// A last top-level row has no parent to move up from, so the selection stays.
						else if ( rind >= coll.Count - 1 && par.Parent != null )
						{
							// Climbs past the ancestors that are last among their siblings.
							DataListRow up = par.Parent;
							while ( up != null && up.Parent != null && up.Parent.Rows.IndexOf( up ) == up.Parent.Rows.Count - 1 )
								up = up.Parent;
							// When the grandparent is missing the dereference throws and the catch
							// looks among the top-level rows; if that fails too, the selection
							// stays where it was.
							try // assume we arent at the deepest parent
							{
								// go to the next one of the parent's parent
								int rind2 = up.Parent.Rows.IndexOf( up );
								if ( rind2 < up.Parent.Rows.Count - 1 )
								{
									DataListRow nath = up.Parent.Rows[ rind2 + 1 ];
									if ( nath.Columns == cols )
										lastSelected = lastPressed = nath.Cells[ cind ];
									else if ( nath.Cells.Count - 1 < cind )
										lastSelected = lastPressed = nath.Cells[ nath.Cells.Count - 1 ];
									else
										lastSelected = lastPressed = nath.Cells[ cind ];
								}
							}
							catch // We are in the deepest parent, first on the list
							{
								try
								{
									int rind2 = rows.IndexOf( up );
									DataListRow next = rows[ rind2 + 1 ];
									if ( next.Columns == cols )
										lastSelected = lastPressed = next.Cells[ cind ];
									else if ( next.Cells.Count - 1 < cind )
										lastSelected = lastPressed = next.Cells[ next.Cells.Count - 1 ];
									else
										lastSelected = lastPressed = next.Cells[ cind ];
								}
								catch
								{
								}
							}
						}
						
						update = true;
					}
					break;
				case Keys.Up:
					if ( lastSelected != null )
					{
						bool isEdit = lastSelected.IsEditing;
						CompleteEdit();

						DataListRow par = lastSelected.Parent;	// The parent the the current selected cell
						int cols = par.Columns;								// The parent's column pointer
						int cind = par.Cells.IndexOf( lastSelected );		// The cell index in the parent
						int rind = - 1;										// The parent's index in the parent's parent
						DataListRowCollection coll;

						// Find the index of the parent
						if ( par.Parent == null )
						{
							coll = rows;
							rind = coll.IndexOf( par );
						}
						else
						{
							coll = par.Parent.Rows;
							rind = coll.IndexOf( par );
						}

						// Check if start of collection
						if ( rind > 0 )
						{
							// go to the previous one in the collection
							DataListRow crow = coll[ rind - 1 ];
							// Up moves to the previous sibling's last shown descendant.
							while ( crow.IsExpanded && crow.Rows.Count > 0 )
								crow = crow.Rows[ crow.Rows.Count - 1 ];
							if ( crow.Columns == cols )
								lastSelected = lastPressed = crow.Cells[ cind ];
							else if ( crow.Cells.Count - 1 < cind )
								lastSelected = lastPressed = crow.Cells[ crow.Cells.Count - 1 ];
							else
								lastSelected = lastPressed = crow.Cells[ cind ];

							// re-edit if last value was edit being performed
							if ( isEdit )
								StartEdit();
						}
						// Otherwise, move up a parent
						else if ( rind == 0 && par.Parent != null )
						{
							// A first child moves to its parent; the first top-level row does not
							// move.
							DataListRow prnt = par.Parent;
							if ( prnt.Columns == cols )
								lastSelected = lastPressed = prnt.Cells[ cind ];
							else if ( prnt.Cells.Count - 1 < cind )
								lastSelected = lastPressed = prnt.Cells[ prnt.Cells.Count - 1 ];
							else
								lastSelected = lastPressed = prnt.Cells[ cind ];
						}
						
						update = true;
					}
					break;
				case Keys.Left:
					if ( lastSelected != null )
					{
						bool isEdit = lastSelected.IsEditing;
						CompleteEdit();

						DataListRow par = lastSelected.Parent;	// The parent the the current selected cell
						int cind = par.Cells.IndexOf( lastSelected );		// The cell index in the parent

						if ( cind > 0 )
						{
							// Movement stays within the row and does not wrap at either end.
							lastSelected = lastPressed = par.Cells[ cind - 1 ];
							if ( isEdit )
								StartEdit();
						}

						update = true;
					}
					break;
				case Keys.Right:
					if ( lastSelected != null )
					{
						bool isEdit = lastSelected.IsEditing;
						CompleteEdit();

						DataListRow par = lastSelected.Parent;	// The parent the the current selected cell
						int cind = par.Cells.IndexOf( lastSelected );		// The cell index in the parent

						if ( cind < par.Cells.Count - 1 )
						{
							lastSelected = lastPressed = par.Cells[ cind + 1 ];
							if ( isEdit )
								StartEdit();
						}

						update = true;
					}
					break;

				default:
					break;
			}

			// SelectedCell keeps the last non-null selection; clearing lastSelected never clears
			// it.
			if ( lastSelected != null )
				selectedCell = lastSelected;
			// A key that moves the selection reports it, as a click does.
			if ( lastSelected != null && lastSelected != before )
			{
				if ( before == null || lastSelected.Parent != before.Parent )
					OnRowSelectionChanged( lastSelected.Parent );
				OnCellSelectionChanged( lastSelected );
			}
			if ( update )
				Invalidate();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Focus leaving for anywhere but the edit box commits a pending edit.
			if ( !skipFocus && lastPressed != null && lastPressed.IsEditing )
				CompleteEdit();
			skipFocus = false;
		}

		//***
		// Public methods
		//*
		public void Clear()
		{
			rows.Clear();
		}

		/// <summary>
		/// Only stops body rows from drawing in DrawRows; EndUpdate repaints them.
		/// </summary>
		public void BeginUpdate()
		{
			isUpdating = true;
		}

		public void EndUpdate()
		{
			isUpdating = false;
			Invalidate();
		}

		public void CollapseAll()
		{
			foreach( DataListRow row in rows )
				row.CollapseAll();
			OnResize( null );
		}

		public void ExpandAll()
		{
			foreach( DataListRow row in rows )
				row.ExpandAll();
			OnResize( null );
		}

		//***
		// Internal methods
		//*
		private void GenerateRowsRect()
		{
		}

		private void CompleteEdit()
		{
			if ( lastPressed != null && lastPressed.IsEditing )
			{
				// The cell gets the text before CellEdit is raised, so handlers see the committed
				// value.
				lastPressed.CompleteEdit( lastEditText );
				lastEditText = string.Empty;
				txtEdit.Visible = false;
				if ( ContainsFocus )
					Focus();

				OnCellEdit( new CellEditEventArgs( lastPressed ) );
			}
		}

		/// <summary>
		/// The edit box is shown here only so that it can take the focus; DrawRowLevel places it
		/// when it paints the cell whose IsEditing is set, so a repaint has to follow.
		/// </summary>
		private void StartEdit()
		{
			if ( lastPressed != null )
			{
				lastEditText = lastPressed.Text;
				lastPressed.StartEdit();
				txtEdit.Visible = lastPressed.IsEditing;
				txtEdit.Text = lastEditText;
				// Set before Select, because moving focus into the text box raises this control's
				// OnLostFocus, which would otherwise commit the edit at once.
				skipFocus = true;
				txtEdit.Select();
				Debug.WriteLine( txtEdit.Focus() );
				txtEdit.SelectAll();
			}
		}

		private void ClearEdit()
		{
			if ( lastPressed != null )
			{
				// Cancels without raising CellEdit and forgets lastPressed.
				lastPressed.CancelEdit();
				lastPressed = null;
				lastEditText = string.Empty;
				txtEdit.Visible = false;
				Focus();
			}
		}



		//***
		// Drawing methods
		//*
		protected void DrawBackground( Graphics g, Rectangle r )
		{
			g.FillRectangle(new SolidBrush(this.BackColor), r);

			if ( this.BackgroundImage != null )
				g.DrawImage(this.BackgroundImage, r);
		}

		protected void DrawHeaders( Graphics g, Rectangle r )
		{
			// Calculate Title height
			int titleH = 0;
			int hoffs = 0;

			if ( showTitle )
			{
				g.FillRectangle( new SolidBrush( titleBGColor ),
					r.Left + bdrWid, r.Top + bdrWid, r.Width - bdrWid2, titleHeight );
				using ( Brush b = new SolidBrush( titleTextColor ) )
					g.DrawString( title, titleFont, b,
						new RectangleF( r.Left + bdrWid + 2, r.Top + bdrWid + 2,
						r.Width - bdrWid2 - 4, titleHeight - bdrWid2 ), StringFormat.GenericTypographic );
				titleH = titleHeight;
			}

			if ( showHeader )
			{
				// Calculate the title offset for title existance and expander area
				if ( showExpanders )
				{
					ControlPaint.DrawBorder3D( g,
						r.Left + bdrWid, r.Top + bdrWid + titleH, expanderWidth, headerHeight,
						Border3DStyle.RaisedOuter );
					hoffs = expanderWidth;
				}

				Rectangle cleared = new Rectangle(r.Left + bdrWid + hoffs, r.Top + bdrWid + titleH, r.Width - bdrWid2 - hoffs, headerHeight);
				g.SetClip(cleared);
				// The header shows the column set of the row last under the mouse; with no such
				// row it is a plain bar.
				if ( lastRow != null )
				{
					if ( lastRow.Columns > -1 )
					{
						int starti = r.Left + hoffs + bdrWid;
						int offs4 = r.Left + r.Width - hoffs - bdrWid2;
						int offs1 = starti - hsPos;
						int offs2 = offs1;
						int offs3 = r.Top + bdrWid + titleH;
						DataListColumnCollection cols = colSet[ lastRow.Columns ];

						foreach( DataListColumn col in cols )
						{
							offs2 += col.Width;
							// A column is drawn when its right edge reaches the area's left and
							// its left edge is not past the right, so partly scrolled columns
							// still show.
							if ( offs2 >= starti && offs1 <= offs4 )
							{
								g.FillRectangle( new SolidBrush( col.BgColor ), offs1, offs3, col.Width, headerHeight );
								g.DrawString( col.Text, titleFont, new SolidBrush( col.FgColor ),
									new RectangleF( offs1 + 2, offs3 + 2, col.Width, headerHeight ), StringFormat.GenericTypographic );
								ControlPaint.DrawBorder3D( g, offs1, offs3, col.Width, headerHeight, Border3DStyle.RaisedOuter );
							}
							offs1 += col.Width;
						}

						// Fill the left over area
						if ( offs1 < offs4 )
						{
							g.FillRectangle(SystemBrushes.Control, offs1, offs3, offs4 - offs1, headerHeight);
							ControlPaint.DrawBorder3D( g, offs1, offs3, offs4 - offs1, headerHeight, Border3DStyle.RaisedOuter );
						}
					}
					else
					{
						g.FillRectangle(SystemBrushes.Control, cleared);
						ControlPaint.DrawBorder3D( g, cleared, Border3DStyle.RaisedOuter );
					}
				}
				else
				{
					g.FillRectangle(SystemBrushes.Control, cleared);
					ControlPaint.DrawBorder3D( g, cleared, Border3DStyle.RaisedOuter );
				}

				g.ResetClip();
				
			}
		}

		protected void DrawRows( Graphics g, Rectangle r )
		{
			int voffs = 0, hoffs = 0;

			// Calculate the title offset for title existance and expander area
			if ( showTitle )
				voffs += titleHeight;
			if ( showHeader )
				voffs += headerHeight;
			if ( showExpanders )
			{
				hoffs += expanderWidth;
				ControlPaint.DrawBorder3D( g, r.Left + bdrWid, r.Top + bdrWid + voffs, expanderWidth, r.Top + r.Height - bdrWid2 - voffs, Border3DStyle.RaisedOuter );
			}

			// Draw the main body
			if ( !isUpdating )
			{
				// While updating, rows are not drawn and the hit rectangles from the last full
				// paint are kept.
				Rectangle cleared = new Rectangle(r.Left + bdrWid + hoffs, r.Top + bdrWid + voffs, r.Width - bdrWid2 - hoffs, r.Height - bdrWid2 - voffs);
				g.SetClip(cleared);
				// Saved for OnMouseMove, which hit-tests rows and cells only inside this area.
				rowsRect = cleared;

				int starti = r.Top + voffs + bdrWid;		// The starting offset of the current row
				int offs2 = r.Top + r.Height - bdrWid2;	// The ending offset of the clipped region
				// Example: with title and header shown and a 2 pixel border, rows start at 40; at
				// vsPos 60 the first row's top is at -20, so three rows sit above the view.
				int offs3 = starti - vsPos;					// The starting of the current row with scroll position
				int offs4 = offs3;								// The ending of the current row with scroll position

				// Generate row bounds positions
				rowRects.Clear();
				cellRects.Clear();

				DrawRowLevel( g, cleared, rows, starti, offs2, ref offs3, ref offs4 );

				g.ResetClip();
			}
		}

		/// <summary>
		/// Draws a row's +/- box in the expander column, level with the row that ends at rowBottom,
		/// and records it in rowExpanders so a click on it expands or collapses the row.
		/// </summary>
		protected void DrawSign( Graphics g, Rectangle r, Rectangle expanderColumn, int rowBottom, bool expanded, DataListRow row )
		{
			Rectangle box = new Rectangle( expanderColumn.Left + ( expanderColumn.Width - 9 ) / 2, rowBottom - ( rowHeight + 9 ) / 2, 8, 8 );
			if ( !showExpanders || !expanderColumn.IntersectsWith( box ) )
				return;

			g.SetClip( expanderColumn );
			g.FillRectangle( SystemBrushes.Window, box );
			g.DrawRectangle( SystemPens.ControlDark, box );
			g.DrawLine( SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4 );
			if ( !expanded )
				g.DrawLine( SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2 );
			g.SetClip( r );

			rowExpander re = new rowExpander();
			re.row = row;
			re.rect = box;
			rowExpanders.Add( re );
		}

		protected void DrawBorder( Graphics g, Rectangle r )
		{
			ControlPaint.DrawBorder3D( g, r, border3DStyle );
		}

		/// <summary>
		/// Draws one level and recurses into expanded children. lastPos is the top and lastHgt the
		/// bottom of the current row; both are shared by ref so each nested level continues below
		/// its parent. Rows above the view are still walked to keep positions right.
		/// </summary>
		protected void DrawRowLevel( Graphics g, Rectangle r, DataListRowCollection rows, int rowRgnS, int rowRgnE, ref int lastPos, ref int lastHgt )
		{
			// Iterate through each row...
			foreach( DataListRow row in rows )
			{
				// A row is drawn when its bottom reaches the view top and its top is above the
				// view bottom. Once a bottom passes the end this level returns, and each enclosing
				// level returns on its next row because lastHgt only grows.
				lastHgt += rowHeight;
				// Make sure the row is situated in the visible region
				if ( lastHgt >= rowRgnS && lastPos < rowRgnE )
				{
					// Any exception while drawing a row drops its remaining cells and its row
					// rectangle; positions still advance below, so later rows stay aligned.
					try
					{
						DataListColumnCollection cols = colSet[ row.Columns ];
						DataListCellCollection cells = row.Cells;
						int visstart = r.Left;
						int visend = r.Left + r.Width;
						int offs1 = visstart - hsPos;
						int lastWid = offs1;

						// Iterate through it's cells with their appropriate column
						for( int i=0; i<cols.Count && i<cells.Count; i++ )
						{
							// Cells and columns pair by index; extras on either side are not
							// drawn.
							DataListColumn col = cols[ i ];
							lastWid += col.Width;

							// Again, check to see if it's visible
							if ( lastWid >= visstart && offs1 < visend )
							{
								DataListCell cell = cells[ i ];

								// Determine if we are editing the text...
								if ( cell.IsEditing )
								{
									// The edit box is placed on every paint, so it follows
									// scrolling and stays on the editing cell.
									txtEdit.Location = new Point(offs1 + 2, lastPos + 2);
									txtEdit.Size = new Size(col.Width - 4, rowHeight + 2);
									txtEdit.Visible = true;
									using ( Brush b = new SolidBrush(cellEditBG) ) g.FillRectangle(b, offs1, lastPos, col.Width, rowHeight);
									using ( Brush b = new SolidBrush(cellEditFG) ) g.DrawString(lastEditText, Font, b, new RectangleF(offs1 + 3, lastPos + 3, col.Width - 6, rowHeight), StringFormat.GenericTypographic);
								}
								// Otherwise just draw the cell as it's stored..
								else
								{
									using ( Brush b = new SolidBrush(cell.BgColor) ) g.FillRectangle(b, offs1, lastPos, col.Width, rowHeight);
									using ( Brush b = new SolidBrush(cell.FgColor) ) g.DrawString(cell.Text, Font, b, new RectangleF(offs1 + 3, lastPos + 3, col.Width - 6, rowHeight), StringFormat.GenericTypographic);
								}

								// Determine if the cell is the last one pressed and
								// draw a sunken border around it
								Pen p3db = new Pen( ColorTools.CalculateColor( cell.BgColor, Color.Black, 192 ), 1 );
								Pen p3dw = new Pen( ColorTools.CalculateColor( cell.BgColor, Color.White, 192 ), 1 );

								// Under the mouse, a pressed cell gets a double sunken edge, a
								// selected one a single sunken edge, any other a double raised
								// edge; away from the mouse, pressed or selected is single sunken
								// and the rest single raised.
								if ( cell == lastCell )
								{
									if ( cell == lastPressed )
									{
										// Sunken border
										g.DrawLine(p3db, offs1, lastPos, offs1 + col.Width - 1, lastPos);
										g.DrawLine(p3db, offs1, lastPos, offs1, lastPos + rowHeight - 1);
										g.DrawLine(p3db, offs1 + 1, lastPos + 1, offs1 + col.Width - 2, lastPos + 1);
										g.DrawLine(p3db, offs1 + 1, lastPos + 1, offs1 + 1, lastPos + rowHeight - 2);

										g.DrawLine(p3dw, offs1 + 1, lastPos + rowHeight - 1, offs1 + col.Width - 1, lastPos + rowHeight - 1);
										g.DrawLine(p3dw, offs1 + col.Width - 1, lastPos, offs1 + col.Width - 1, lastPos + rowHeight - 1);
										g.DrawLine(p3dw, offs1 + 1, lastPos + rowHeight - 2, offs1 + col.Width - 2, lastPos + rowHeight - 2);
										g.DrawLine(p3dw, offs1 + col.Width - 2, lastPos + 1, offs1 + col.Width - 2, lastPos + rowHeight - 2);
									}
									else if ( cell == lastSelected )
									{
										// Sunken border
										g.DrawLine(p3db, offs1, lastPos, offs1 + col.Width - 1, lastPos);
										g.DrawLine(p3db, offs1, lastPos, offs1, lastPos + rowHeight - 1);

										g.DrawLine(p3dw, offs1, lastPos + rowHeight - 1, offs1 + col.Width - 1, lastPos + rowHeight - 1);
										g.DrawLine(p3dw, offs1 + col.Width - 1, lastPos, offs1 + col.Width - 1, lastPos + rowHeight - 1);
									}
									else
									{
										// Raised border
										g.DrawLine(p3dw, offs1, lastPos, offs1 + col.Width - 1, lastPos);
										g.DrawLine(p3dw, offs1, lastPos, offs1, lastPos + rowHeight - 1);
										g.DrawLine(p3dw, offs1 + 1, lastPos + 1, offs1 + col.Width - 2, lastPos + 1);
										g.DrawLine(p3dw, offs1 + 1, lastPos + 1, offs1 + 1, lastPos + rowHeight - 2);

										g.DrawLine(p3db, offs1 + 1, lastPos + rowHeight - 1, offs1 + col.Width - 1, lastPos + rowHeight - 1);
										g.DrawLine(p3db, offs1 + col.Width - 1, lastPos, offs1 + col.Width - 1, lastPos + rowHeight - 1);
										g.DrawLine(p3db, offs1 + 1, lastPos + rowHeight - 2, offs1 + col.Width - 2, lastPos + rowHeight - 2);
										g.DrawLine(p3db, offs1 + col.Width - 2, lastPos + 1, offs1 + col.Width - 2, lastPos + rowHeight - 2);
									}
								}
								else if ( cell == lastPressed || cell == lastSelected )
								{
									// Sunken border
									g.DrawLine(p3db, offs1, lastPos, offs1 + col.Width - 1, lastPos);
									g.DrawLine(p3db, offs1, lastPos, offs1, lastPos + rowHeight - 1);

									g.DrawLine(p3dw, offs1, lastPos + rowHeight - 1, offs1 + col.Width - 1, lastPos + rowHeight - 1);
									g.DrawLine(p3dw, offs1 + col.Width - 1, lastPos, offs1 + col.Width - 1, lastPos + rowHeight - 1);
								}
								else
								{
									// Raised border
									g.DrawLine(p3dw, offs1, lastPos, offs1 + col.Width - 1, lastPos);
									g.DrawLine(p3dw, offs1, lastPos, offs1, lastPos + rowHeight - 1);
									g.DrawLine(p3db, offs1, lastPos + rowHeight - 1, offs1 + col.Width - 1, lastPos + rowHeight - 1);
									g.DrawLine(p3db, offs1 + col.Width - 1, lastPos, offs1 + col.Width - 1, lastPos + rowHeight - 1);
								}

								p3db.Dispose();
								p3dw.Dispose();

								// Add the cell boundry to the collection of cell boundries
								cellRects.Add(
									new Rectangle(offs1, lastPos, col.Width, rowHeight), cell);
							}
							// Advances for columns outside the view too, so later columns keep
							// their x positions.
							offs1 += col.Width;
						}
						
						// Add the row boundry to the collection of row boundries
						rowRects.Add(
							new Rectangle(visstart, lastPos, visend, rowHeight), row);
					}
					catch
					{
					}
				}
				else if ( lastHgt >= rowRgnE )
					return;	// We're done here...

				// Advances for every row, drawn or not, so rows after an unseen one stay in place.
				lastPos += rowHeight;

				// Draw the sub-rows
				if ( row.IsExpanded )
				{
					// Signs are drawn only for rows that have children.
					if ( row.Rows.Count > 0 )
					{
						DrawSign( g, r, new Rectangle( 0, r.Top, expanderWidth, r.Height ), lastHgt, true, row );
						DrawRowLevel( g, r, row.Rows, rowRgnS, rowRgnE, ref lastPos, ref lastHgt );
					}
				}
				else if ( row.Rows.Count > 0 )
					DrawSign( g, r, new Rectangle( 0, r.Top, expanderWidth, r.Height ), lastHgt, false, row );
			}
		}
	}
}
