using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using DraleRen.Collections;
using DraleRen.Forms.Helpers;

namespace DraleRen.Forms
{
	/*
	 * /////////////////////////////////////////////////////////////////////
	 *		Extended ListView Control
	 * /////////////////////////////////////////////////////////////////////
	 */
	#region ExtendedListView
    public class ExtendedListView : BaseControl
    {
		// built-in windows control messages
		protected const int WM_KEYDOWN = 0x0100;
		protected const int VK_LEFT = 0x25;
		protected const int VK_UP = 0x26;
		protected const int VK_RIGHT = 0x27;
		protected const int VK_DOWN = 0x28;
        
		/* ////////////////// CLASS FIELDS ////////////////// */
		#region Class Fields

		// private member fields
		private bool m_colTracking = true;
		private bool m_rowTracking = false;

		// scrollbars
		private HScrollBar m_hscroll = null;
		private VScrollBar m_vscroll = null;

		// items and hierarchy
		private ExtendedListItemCollection m_items = null;
		private ExtendedListColumnCollection m_columns = null;
		/// <summary>
		/// Maps a display row to an index in m_items. Sorting reorders this array and never moves
		/// the items themselves.
		/// </summary>
		private int[] m_itemIndex = null;
		/// <summary>
		/// Maps a display position to an index in m_columns. Dragging a header reorders this array
		/// and never moves the columns themselves.
		/// </summary>
		private int[] m_columnIndex = null;

		// the container menus
		private ContextMenu m_headerMnu = null;
		private ContextMenu m_itemMnu = null;

		// column interaction tracking
		private int m_colHover = -1;
		private int m_colPressed = -1;
		private int m_colDragged = -1;
		private int m_colSized = -1;
		private int m_colMovedFrom = -1;
		private int m_colMovedTo = -1;

		// row interaction tracking
		private int m_rowHover = -1;
		private int m_rowPressed = -1;

		// rendering metrics
		private int m_headHeight = 22;
		private int m_allColsWidth = 0;
		private int m_rowHeight = 20;
		private int m_allRowsHeight = 0;

		// selection info
		private int[] m_rowSel = new int[0];
		private int m_rowFocused = -1;

		// column interaction
		private bool m_colRealtimeSize = true;
		private bool m_colSizing = false;
		private int m_colOrigSizePos = -1;
		private int m_colSizePos = -1;
		private int m_colOrigWidth = 0;
		private int m_colOrigXPos = -1;
		private int m_colXPos = -1;
		private bool m_colMoving = false;

		// client rectangle metrics
		private Rectangle m_colsRect = Rectangle.Empty;
		private Rectangle[] m_colRects = new Rectangle[0];
		private Rectangle[] m_colSizeRects = new Rectangle[0];
		private Rectangle m_colMoveRect = Rectangle.Empty;
		private int m_multiSelectMode = 0;

		// row interaction
		private bool m_rowMultiSelect = false;
		private bool m_rowSelecting = false;

		// client rectangle metrics
		private Rectangle m_rowsRect = Rectangle.Empty;

		// client rectangle colors
		private Color m_rowHoverColor = SystemColors.Control;
		private Color m_rowSelBgColor = SystemColors.Highlight;
		private Color m_rowSelFgColor = SystemColors.HighlightText;

		// row hover blending
		private int m_rowHoverBlend = 128;

		// general rendering options
		private bool m_drawHeader = true;
		private bool m_drawItems = true;
		private bool m_vertScrollAllways = true;
		private bool m_ensureVisible = true;

		// background rendering options
		private bool m_showBgHatch = true;
		private bool m_showBgGrad = true;
		private int m_headerBlend = 192;
		private Color m_bgHatch1 = SystemColors.Window;
		private Color m_bgHatch2 = SystemColors.Control;
		private HatchStyle m_bgHatchStyle = HatchStyle.DarkUpwardDiagonal;
		private Color m_bgGrad1 = SystemColors.ControlLightLight;
		private Color m_bgGrad2 = SystemColors.Window;
		private LinearGradientMode m_bgGradMode = LinearGradientMode.Vertical;
		private int m_hatchGradBlend1 = 128;
		private int m_hatchGradBlend2 = 192;

		// border options
		private Border3DStyle m_bdrStyle = Border3DStyle.Sunken;
		private int m_bdrSzX = 2;
		private int m_bdrSzY = 2;
		private bool m_isFocused = false;

		// keystate recorders
		private bool m_keyCtrl = false;
		private bool m_keyShift = false;

		// sorting information
		private bool m_enableSort = true;
		private bool m_allowDefaultSort = true;
		private int m_sortCol = -1;
		private SortOrder m_sortOrder = SortOrder.None;
		private int m_lastSortedCol = -1;

		// sorting and grouping information
		private bool m_enableGroups = false;
		private int m_groupCol = -1;

		// handling unsorted changes to listview info
		private bool m_itemChg = false;

		// groups of items
		private ListDictionary m_groups = new ListDictionary();

		#endregion

		/* ////////////////// CLASS CONSTRUCTORS ////////////////// */
		#region Class Constructors
		public ExtendedListView()
		{
			// personalize appearance
			this.SetStyle(ControlStyles.AllPaintingInWmPaint		// handle paint events
				| ControlStyles.DoubleBuffer						// use double buffer
				| ControlStyles.UserPaint							// impose own paint routine
				| ControlStyles.ResizeRedraw						// redraw on resize
				| ControlStyles.Selectable							// can receive focus
				| ControlStyles.UserMouse							// handle mouse events
				| ControlStyles.Opaque, true);						// no transparency

			// allocate space for items and columns
			m_items = new ExtendedListItemCollection();
			// Setting Owner is expected to hook the collection's change events through
			// AttachItemCollectionEvents.
			m_items.Owner = this;
			// Both collections start empty, so both index arrays start with length 0.
			m_itemIndex = new int[m_items.Count];

			m_columns = new ExtendedListColumnCollection();
			m_columns.Owner = this;
			m_columnIndex = new int[m_columns.Count];

			// create scrollbars
			m_hscroll = new HScrollBar();
			m_vscroll = new VScrollBar();
			m_hscroll.Minimum = 0;
			m_hscroll.Maximum = 0;
			// Scroll steps are measured in row heights: one row per small step and five rows per
			// page, until AdjustScrollbars recomputes them.
			m_hscroll.SmallChange = m_rowHeight;
			m_hscroll.LargeChange = m_rowHeight * 5;
			m_hscroll.Visible = false;
			m_vscroll.Minimum = 0;
			m_vscroll.Maximum = 0;
			m_vscroll.SmallChange = m_rowHeight;
			m_vscroll.LargeChange = m_rowHeight * 5;			
			m_vscroll.Visible = false;
			// The bars are child controls placed by AdjustScrollbars. Their ValueChanged handlers
			// only repaint.
			m_hscroll.Parent = this;
			m_vscroll.Parent = this;
			m_hscroll.ValueChanged += new EventHandler(m_hscroll_ValueChanged);
			m_vscroll.ValueChanged += new EventHandler(m_vscroll_ValueChanged);
		}
		#endregion

		/* ////////////////// CLASS EVENTS ////////////////// */
		#region Class Events

		/* *** AfterLabelEdit Event *** */
		public event LabelEditEventHandler AfterLabelEdit;

		protected void OnAfterLabelEdit(LabelEditEventArgs e)
		{
		}

		/* *** BeforeLabelEdit Event *** */
		public event LabelEditEventHandler BeforeLabelEdit;

		protected void OnBeforeLabelEdit(LabelEditEventArgs e)
		{
		}

		/* *** ColumnClick Event *** */
		public event ColumnClickEventHandler ColumnClick;

		protected void OnColumnClick(ColumnClickEventArgs e)
		{
			if(this.ColumnClick != null)
				this.ColumnClick(this, e);
		}

		/* *** ItemActivate Event *** */
		public event EventHandler ItemActivate;
		
		protected void OnItemActivate(EventArgs e)
		{
			if(this.ItemActivate != null)
				this.ItemActivate(this, e);
		}

		/* *** SelectedIndexChanged Event *** */
		public event EventHandler SelectedIndexChanged;
		
		protected void OnSelectedIndexChanged(EventArgs e)
		{
			if(this.SelectedIndexChanged != null)
				this.SelectedIndexChanged(this, e);
		}

		/* *** Control_ContextMenu *** */
		public event ContextMenuEventHandler ContextMenuEvent;
		public event ContextMenuEventHandler HeaderMenuEvent;
		public event ContextMenuEventHandler ItemMenuEvent;

		protected virtual void OnContextMenu(MouseEventArgs e)
		{
			if(ContextMenuEvent != null)
				ContextMenuEvent(this, e);
			PopMenu(this.ContextMenu, e);
		}
		protected virtual void OnHeaderMenu(MouseEventArgs e)
		{
			// A subscribed HeaderMenuEvent takes precedence. Otherwise the header menu pops up, or
			// the general context menu when none is set.
			if(HeaderMenuEvent != null)
				HeaderMenuEvent(this, e);
			else if(m_headerMnu == null)
				OnContextMenu(e);
			else
				PopMenu(m_headerMnu, e);
		}

		protected virtual void OnItemMenu(MouseEventArgs e)
		{
			// Same precedence as the header: the event, then ItemMenu, then the general context
			// menu.
			if(ItemMenuEvent != null)
				ItemMenuEvent(this, e);
			else if(m_itemMnu == null)
				OnContextMenu(e);
			else
				PopMenu(m_itemMnu, e);
		}

		protected virtual void PopMenu(ContextMenu theMenu, MouseEventArgs e)
		{
			if(theMenu != null)
				theMenu.Show(this, new Point(e.X, e.Y));
		}

		#endregion

		/* ////////////////// CLASS PROPERTIES ////////////////// */
		#region  Class Properties

		/* *** Items Property *** */
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		[Description("The items contained within the list view.")]
		public ExtendedListItemCollection Items
		{
			get { return m_items; }
		}

		/* *** Columns Property *** */
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
		[Description("The columns of the list view.")]
		public ExtendedListColumnCollection Columns
		{
			get { return m_columns; }
		}

		/* *** HeaderHeight Property *** */
		public int HeaderHeight
		{
			get
			{
				return m_headHeight;
			}
			set
			{
				m_headHeight = value;
				Invalidate();
			}
		}

		/* *** HeaderBlend Property *** */
		public int HeaderBlend
		{
			get { return m_headerBlend; }
			set
			{
				int blend = value;
				// The value becomes the alpha in Color.FromArgb, which only accepts 0 to 255, so
				// it is clamped.
				if(blend > 255)
					blend = 255;
				if(blend < 0)
					blend = 0;
				m_headerBlend = blend;
				Invalidate();
			}
		}

		/* *** UseHatching Property *** */
		public bool UseHatching
		{
			get { return m_showBgHatch; }
			set
			{
				m_showBgHatch = value;
				Invalidate();
			}
		}

		/* *** UseGradient Property *** */
		public bool UseGradient
		{
			get { return m_showBgGrad; }
			set
			{
				m_showBgGrad = value;
				Invalidate();
			}
		}

		/* *** ShowHeader Property *** */
		public bool ShowHeader
		{
			get { return m_drawHeader; }
			set
			{
				m_drawHeader = value;
				Invalidate();
			}
		}

		/* *** HatchColor1 Property *** */
		public Color HatchColor1
		{
			get { return m_bgHatch1; }
			set
			{
				m_bgHatch1 = value;
				Invalidate();
			}
		}

		/* *** HatchColor2 Property *** */
		public Color HatchColor2
		{
			get { return m_bgHatch2; }
			set
			{
				m_bgHatch2 = value;
				Invalidate();
			}
		}

		/* *** HatchStyle Property *** */
		public HatchStyle HatchStyle
		{
			get { return m_bgHatchStyle; }
			set
			{
				m_bgHatchStyle = value;
				Invalidate();
			}
		}

		/* *** GradientColor1 Property *** */
		public Color GradientColor1
		{
			get { return m_bgGrad1; }
			set
			{
				m_bgGrad1 = value;
				Invalidate();
			}
		}

		/* *** GradientColor2 Property *** */
		public Color GradientColor2
		{
			get { return m_bgGrad2; }
			set
			{
				m_bgGrad2 = value;
				Invalidate();
			}
		}

		/* *** GradientMode Property *** */
		public LinearGradientMode GradientMode
		{
			get { return m_bgGradMode; }
			set
			{
				m_bgGradMode = value;
				Invalidate();
			}
		}

		/* *** HatchGradientBlend1 Property *** */
		public int HatchGradientBlend1
		{
			get { return m_hatchGradBlend1; }
			set
			{
				m_hatchGradBlend1 = value;
				Invalidate();
			}
		}
  
		/* *** HatchGradientBlend2 Property *** */
		public int HatchGradientBlend2
		{
			get { return m_hatchGradBlend2; }
			set
			{
				m_hatchGradBlend2 = value;
				Invalidate();
			}
		}

		/* *** BorderStyle Property *** */
		public Border3DStyle BorderStyle
		{
			get { return m_bdrStyle; }
			set
			{
				m_bdrStyle = value;
				// Double-line styles inset the client area by 2 px, single-line styles by 1 px.
				// OnPaint and AdjustScrollbars use these sizes to keep content inside the border.
				switch(m_bdrStyle)
				{
					case Border3DStyle.Sunken:
						m_bdrSzY = 2;
						m_bdrSzX = 2;
						break;
					case Border3DStyle.Raised:
						m_bdrSzY = 2;
						m_bdrSzX = 2;
						break;
					case Border3DStyle.Etched:
						m_bdrSzY = 2;
						m_bdrSzX = 2;
						break;
					case Border3DStyle.Bump:
						m_bdrSzY = 2;
						m_bdrSzX = 2;
						break;
					case Border3DStyle.RaisedOuter:
						m_bdrSzY = 1;
						m_bdrSzX = 1;
						break;
					case Border3DStyle.RaisedInner:
						m_bdrSzY = 1;
						m_bdrSzX = 1;
						break;
					case Border3DStyle.SunkenOuter:
						m_bdrSzY = 1;
						m_bdrSzX = 1;
						break;
					case Border3DStyle.SunkenInner:
						m_bdrSzY = 1;
						m_bdrSzX = 1;
						break;
				}
				Invalidate();
			}
		}

		/* *** SelectedItems Property *** */
		public ExtendedListItemCollection SelectedItems
		{
			get
			{
				ExtendedListItemCollection items = new ExtendedListItemCollection();
				for(int i=0; i<m_rowSel.Length; i++)
					items.Add(m_items[m_itemIndex[m_rowSel[i]]]);
				items.Owner = this;
				return items;
			}
		}

		/* *** SelectedIndecies Property *** */
		public int[] SelectedIndecies
		{
			get
			{
				// Translates each selected display row back to its item index through the current
				// sort mapping.
				int[] indecies = new int[m_rowSel.Length];
				for(int i=0; i<m_rowSel.Length; i++)
					indecies[i] = m_itemIndex[m_rowSel[i]];
				return indecies;
			}
		}

		/* *** SelectedIndex Property *** */
		public int SelectedIndex
		{
			get
			{
				// The item index of the last entry of m_rowSel, mapped through m_itemIndex as
				// SelectedIndecies does. Because the array is sorted, in multi-select mode this is
				// the lowest row on screen, not the one clicked last.
				if(m_rowSel != null && m_rowSel.Length > 0)
					return m_itemIndex[m_rowSel[m_rowSel.Length - 1]];
				return -1;
			}
		}

		/* *** RowMultiSelect Property *** */
		public bool MultiSelect
		{
			get { return m_rowMultiSelect; }
			set { m_rowMultiSelect = value; }
		}

		/* *** RowHoverBlend Property *** */
		public int RowHoverBlend
		{
			get { return m_rowHoverBlend; }
			set
			{
				int blend = value;
				// Clamped to 0..255 because it is used as an alpha value.
				if(blend > 255)
					blend = 255;
				if(blend < 0)
					blend = 0;
				m_rowHoverBlend = blend;
			}
		}

		/* *** RowHoverColor Property *** */
		public Color RowHoverColor
		{
			get { return m_rowHoverColor; }
			set { m_rowHoverColor = value; }
		}

		/* *** SelectedRowBackground Property *** */
		public Color SelectedRowBackground
		{
			get { return m_rowSelBgColor; }
			set
			{
				m_rowSelBgColor = value;
				Invalidate();
			}
		}

		/* *** SelectedRowForeground Property *** */
		public Color SelectedRowForeground
		{
			get { return m_rowSelFgColor; }
			set
			{
				m_rowSelFgColor = value;
				Invalidate();
			}
		}

		/* *** HeaderContextMenu Property *** */
		[Category("Behavior")]
		[Description("The context menu specific to the list header. If not set, the default context menu will be used.")]
		public ContextMenu HeaderMenu
		{
			get { return m_headerMnu; }
			set { m_headerMnu = value; }
		}

		/* *** ItemContextMenu Property *** */
		[Category("Behavior")]
		[Description("The context menu specific to the list items. If not set, the default context menu will be used.")]
		public ContextMenu ItemMenu
		{
			get { return m_itemMnu; }
			set { m_itemMnu = value; }
		}
#endregion

		/* ////////////////// CLASS METHODS ////////////////// */
		#region Class Methods

		/* *** Internal Collection Events *** */
		internal void AttachItemCollectionEvents(ExtendedListItemCollection col)
		{
			if(col != null)
			{
				col.AfterAdd += new IndexEventHandler(colItem_AfterAdd);
				col.AfterRemove += new IndexEventHandler(colItem_AfterRemove);
				col.BeforeClear += new CancelEventHandler(col_BeforeClear);
				col.AfterClear += new EventHandler(col_AfterClear);
			}
		}
		internal void AttachColumnCollectionEvents(ExtendedListColumnCollection col)
		{
			if(col != null)
			{
				col.AfterAdd += new IndexEventHandler(colCol_AfterAdd);
				col.AfterRemove += new IndexEventHandler(colCol_AfterRemove);
				col.AfterClear += new EventHandler(colCol_AfterClear);
			}
		}

		/* *** InternalRedraw Method *** */
		internal void InternalRedraw()
		{
			// Skipped while an update is open. EndUpdateInternal does the relayout once the count
			// returns to 0.
			if(m_updateCount == 0)
			{
				Reconfigure(false);
				Invalidate();
			}
		}

		/* *** SetItemCapacity Method *** */
		public void SetItemCapacity(int cap)
		{
			m_items.SetCapacity(cap);
		}

		/* *** Clear Method *** */
		public void Clear()
		{
			// Empties both collections as ListView.Clear does; their events lay the view out again.
			m_items.Clear();
			m_columns.Clear();
		}

		/* *** Reconfigure Method *** */
		public void Reconfigure(bool setScroll)
		{
			RebuildColumnConfig();
			AdjustScrollbars();
			if(setScroll)
			{
				m_vscroll.Value = 0;
				m_hscroll.Value = 0;
			}
		}

		/* *** Sort Method *** */
		public void Sort()
		{
			// Before any column was sorted there is nothing to sort by.
			if(m_sortCol > -1)
				ReSort();
		}

		/* *** Group Method *** */
		public void Group(int col)
		{
			// flag whether to generate group or not
			m_groups.Clear();
			if(col == -1)
				m_enableGroups = false;
			else
			{
				m_enableGroups = true;
				m_groupCol = col;
				string colHead;
				ArrayList groupItems;
				int i;

				for(i=0; i<m_itemIndex.Length; i++)
				{
					ExtendedListItem li = m_items[m_itemIndex[i]];
					if(col == 0)
						colHead = li.Text;
					else
						colHead = li.SubItems[col].Value.ToString();

					groupItems = (ArrayList)m_groups[colHead];
					if(groupItems == null)
					{
						groupItems = new ArrayList();
						m_groups[colHead] = groupItems;
					}
					groupItems.Add(m_itemIndex[i]);
				}
			}
			// Each group's heading takes a row too.
			m_allRowsHeight = m_rowHeight * (m_itemIndex.Length + m_groups.Count);
			AdjustScrollbars();
			Invalidate();
		}

		/* *** BeginUpdateInternal Method *** */
		protected override void BeginUpdateInternal()
		{			
			// call base class
			base.BeginUpdateInternal();
		}

		/* *** EndUpdateInternal Method *** */
		protected override void EndUpdateInternal(bool forceRedraw)
		{			
			// call base class
			base.EndUpdateInternal(false);

			// update the item to column mappings
			if(m_updateCount == 0 && m_itemChg)
			{
				// Rebuilds the mapping as identity (0, 1, 2, ...), so any sort order applied
				// before the batch of changes is dropped.
				m_itemIndex = new int[m_items.Count];
				for(int i=0; i<m_items.Count; i++)
					m_itemIndex[i] = i;
				m_allRowsHeight = m_rowHeight * m_items.Count;
				m_itemChg = false;
			}
			// Groups are built again from the items and their order as they are now.
			if(m_updateCount == 0 && m_enableGroups)
				Group(m_groupCol);
		
			AdjustScrollbars();

			if(forceRedraw)
				Invalidate();
		}

		/* *** WndProc Method *** */
		protected override void WndProc(ref Message m)
		{
			// The control pops its own menus on the right button's release, so the base does not
			// show the ContextMenu again on WM_CONTEXTMENU.
			if(m.Msg == 0x7B)
				return;
			base.WndProc(ref m);
		
			// request the arrow keys and characters on the dialog code query
			if(m.Msg == 0x87)
				m.Result = new IntPtr(0x81 | m.Result.ToInt32());
		}

		/* *** IsInputKey Method *** */
		protected override bool IsInputKey(Keys keyData)
		{
			// The same request for the arrow keys, where no WM_GETDLGCODE query is sent (Mono).
			Keys key = keyData & Keys.KeyCode;
			return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
		}

		/* *** OnResize Method *** */
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			InternalRedraw();
		}

		/* *** OnPaint Method *** */
		protected override void OnPaint(PaintEventArgs e)
		{
			// for rendering
			Graphics g = e.Graphics;
			Rectangle rcClnt = this.ClientRectangle;

			// draw base control system
			DrawBackground(g, rcClnt);

			// only draw if not in update mode
			if(m_updateCount == 0)
			{
				// draw base control elements
				Rectangle rcInner = Rectangle.Inflate(rcClnt
					, -m_bdrSzX, -m_bdrSzY);
				DrawClient(g, rcInner);

				// draw extra stuff
				DrawExtra(g, rcClnt);

				// draw border around the edge of the base control
				ControlPaint.DrawBorder3D(g, rcClnt, m_bdrStyle);
			}

			// call the default class handler
			base.OnPaint(e);
		}

		/* *** OnMouseMove Method *** */
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// only track while not updating
			if(m_updateCount == 0)
			{
				bool invalidate = false;
				bool found = false;

				// reset the hover states
				if(m_colHover > -1)
				{
					// reset pre-col updates...
					m_colHover = -1;
					invalidate = true;
				}
				// Keeps the sized column while a resize is in progress. Otherwise it is
				// re-detected on every move.
				if(m_colSized > -1 && !m_colSizing)
					m_colSized = -1;
				if(m_rowHover > -1)
				{
					// reset pre-row updates
					m_rowHover = -1;
					invalidate = true;
				}

				// user resizing a column
				if(m_colSizing)
				{
					// validate that the resizing of the column could happen
					m_colSizePos = e.X;
					if(m_colRealtimeSize)
					{
						int newColWidth = m_colOrigWidth + m_colSizePos - m_colOrigSizePos;
						// Realtime resizing never lets a column collapse. Any non-positive width
						// becomes 2 px.
						m_columns[m_columnIndex[m_colSized]].Width = (newColWidth > 0)?(newColWidth):(2);
					}
					invalidate = true;
				}
				// user is customizing client regions
				else if(m_colsRect.Contains(e.X, e.Y))
				{
					// user is moving a column
					if(m_colMoving && m_colPressed >= 0 && m_colPressed < m_colRects.Length)
					{
						m_colXPos = e.X;
						int colOffset = m_colXPos - m_colOrigXPos;
						m_colMoveRect = m_colRects[m_colPressed];
						m_colMoveRect.Offset(colOffset, 0);
						int i = 0;
						// When dragging right the target cannot lie left of the pressed column, so
						// the search starts there.
						if(m_colXPos > m_colOrigXPos)
							i = m_colPressed;
						for(; i<m_colRects.Length; i++)
						{
							if(m_colRects[i] != Rectangle.Empty
								&& m_colRects[i].Contains(e.X + m_hscroll.Value, e.Y))
							{
								m_colMovedTo = i;
								break;
							}
						}
						invalidate = true;
					}
					else
					{
						for(int i=0; i<m_colSizeRects.Length; i++)
						{
							if(m_colSizeRects[i] != Rectangle.Empty
								&& m_colSizeRects[i].Contains(e.X + m_hscroll.Value, e.Y))
							{
								Cursor = Cursors.VSplit;
								m_colSized = i;
								m_colOrigSizePos = e.X;
								if(m_colRealtimeSize)
									m_colOrigWidth = m_columns[m_columnIndex[i]].Width;
								found = true;
								break;
							}
						}

						if(!found)
						{ 
							for(int i=0; i<m_colRects.Length; i++)
							{
								if(m_colRects[i] != Rectangle.Empty
									&& m_colRects[i].Contains(e.X + m_hscroll.Value, e.Y))
								{
									Cursor = Cursors.Arrow;
									m_colHover = i;
									// Records the press origin on every move without the left
									// button. The drag below then measures from the last position
									// before the button went down, and moves the pressed column.
									if(e.Button != MouseButtons.Left)
										m_colOrigXPos = e.X;
									if(e.Button == MouseButtons.Left)
									{
										m_colXPos = e.X;
										int colOffset = Math.Abs(m_colXPos - m_colOrigXPos);
										// A drag only counts as a column move after at least 3 px
										// of travel, so a plain click still sorts.
										if(colOffset >= 3)
										{
											m_colMoving = true;
											m_colMovedTo = i;
											m_colMovedFrom = m_colPressed;
										}
									}
									invalidate = true;
								}
							}
						}
					}
				}
			// user is attempting to select an item
				else if(m_rowsRect.Contains(e.X, e.Y))
				{
					Cursor = Cursors.Default;
					if(!m_rowSelecting)
					{
						// Line under the cursor in content coordinates. Example: Y=67, border 2,
						// header 22, scroll 40, row height 20 gives (67-2-22+40)/20 = 4. The line's
						// row as drawn is hovered; a group heading or a line past the last is -1.
						int line = (e.Y - m_bdrSzY - m_headHeight + m_vscroll.Value)/m_rowHeight;
						int[] drawn = DrawnRows();
						m_rowHover = (line < drawn.Length) ? drawn[line] : -1;
						if(m_rowHover > -1)
							invalidate = true;
					}
				}

			// check for a repaint
				if(invalidate)
					Invalidate();
			}
			else
				Cursor = Cursors.WaitCursor;

			// pass to the base event handler
			base.OnMouseMove(e);
		}

		/* *** OnMouseDown Method *** */
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(m_updateCount == 0)
			{
				bool invalidate = false;

				// check for left and right mouse buttons
				if(e.Button == MouseButtons.Left)
				{
					if(m_colHover > -1)
					{
						m_colPressed = m_colHover;
						invalidate = true;
					}
					if(m_colSized > -1)
					{
						m_colSizing = true;
						invalidate = true;
					}
					if(m_rowHover > -1)
					{
						m_rowSelecting = true;
						m_rowPressed = m_rowHover;
						invalidate = true;
						if(e.Clicks == 2)
							OnItemActivate(EventArgs.Empty);
					}
				}
				else if(e.Button == MouseButtons.Right)
				{
					// A right press during a left-button row press cancels the pending selection,
					// so releasing selects nothing.
					if(m_rowSelecting)
					{
						// cancel out row selection operation
						m_rowSelecting = false;
						m_rowPressed = -1;
						invalidate = true;
					}
				}
				if(invalidate)
					Invalidate();
			}
			else
				Cursor = Cursors.No;

			// pass off to the default handlers
			base.OnMouseDown(e);
		}

		/* *** OnMouseUp Method *** */
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// always needed
			Cursor = Cursors.Default;

			// selected column header to sort by
			if(m_colPressed > -1)
			{
				// determine which column and how to sort
				if(m_enableSort && !m_colSizing && !m_colMoving)
				{
					// Converts the pressed display position to the real column index, so the sort
					// follows the column even after it has been dragged elsewhere.
					m_sortCol = m_columnIndex[m_colPressed];
					// Clicking the same column cycles Ascending, then Descending, then None (or
					// back to Ascending when m_allowDefaultSort is false). Clicking a different
					// column always starts at Ascending.
					if(m_sortCol == m_lastSortedCol)
					{
						switch(m_sortOrder)
						{
							case SortOrder.Ascending:
								m_sortOrder = SortOrder.Descending;
								break;
							case SortOrder.Descending:
								if(m_allowDefaultSort)
									m_sortOrder = SortOrder.None;
								else
									m_sortOrder = SortOrder.Ascending;
								break;
							case SortOrder.None:
								m_sortOrder = SortOrder.Ascending;
								break;
						}
					}
					else
						m_sortOrder = SortOrder.Ascending;

					ReSort();
				}
				if(!m_colSizing && !m_colMoving)
					OnColumnClick(new ColumnClickEventArgs(m_columnIndex[m_colPressed]));
				m_colPressed = -1;
				Invalidate();
			}

			// finished sizing a column
			if(m_colSizing)
			{
				if(!m_colRealtimeSize)
					m_columns[m_columnIndex[m_colSized]].Width += m_colSizePos - m_colOrigSizePos;

				// update the visual display if necessary
				RebuildColumnConfig();

				m_colSizing = false;
				m_colSized = -1;
				m_colOrigSizePos = -1;
				m_colSizePos = -1;
			}

			// finished moving a column
			if(m_colMoving)
			{
				// update the visual display if necessary
				ChangeColumnPosition(m_colMovedFrom, m_colMovedTo);

				m_colMoving = false;
				m_colOrigXPos = -1;
				m_colXPos = -1;
				m_colPressed = -1;
			}

			// selected a new/different row
			if(m_rowSelecting)
			{
				// update selected row; the focused row is the anchor of a Shift range until then
				SelectRow(m_rowPressed);
				// m_rowPressed is a display-row position, which becomes the new focus for keyboard
				// navigation.
				m_rowFocused = m_rowPressed;
				m_rowSelecting = false;
				m_rowPressed = -1;
			}

		// directing the right mouse button up event to reach the context menu
			if(e.Button == MouseButtons.Right &&
				m_colsRect.Contains(e.X, e.Y))
			{
				// forward event to context menu
				OnHeaderMenu(e);
			}
			// Not an else branch. The header and row rectangles are expected not to overlap, so at
			// most one menu opens.
			if(e.Button == MouseButtons.Right &&
				m_rowsRect.Contains(e.X, e.Y))
			{
				// pass over to the contextmenu event (if present)
				OnItemMenu(e);
			}

			// flag for option to allow base mouse up event to fire
			base.OnMouseUp(e);
		}

		/* *** OnMouseWheel Method *** */
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// determine how to use the delta value
			int deltafactor = 1;
			// Wheel deltas come in multiples of 120. Example: Delta 120 gives 1, so one row (20
			// px). Delta 1200 gives 12, which is over 10, so the factor of 3 gives 36 rows.
			int deltaabs = Math.Abs(e.Delta / 100);
			if(deltaabs <= 0)
				deltaabs = 1;
			if(deltaabs > 10)
				deltafactor = 3;
			int updown = m_rowHeight * (deltafactor * deltaabs);

			if(e.Delta > 0)			// wheel forward - go up
			{
				if(m_vscroll.Visible)	// vertical scrollbar enabled
				{					
					// Clamps at 0 rather than setting a negative Value, which ScrollBar rejects
					// with an exception.
					if(updown < m_vscroll.Value)
						m_vscroll.Value = m_vscroll.Value - updown;
					else
						m_vscroll.Value = 0;
				}
				else if(m_hscroll.Visible)	// horizontal scrollbar enabled
				{
					if(updown < m_hscroll.Value)
						m_hscroll.Value = m_hscroll.Value - updown;
					else
						m_hscroll.Value = 0;
				}				
			}
			else if(e.Delta < 0)	// wheel backward - go down
			{
				if(m_vscroll.Visible)	// vertical scrollbar enabled
				{					
					// Only scrolls down when the whole step fits below Maximum, so a partial last
					// step is skipped rather than clamped.
					if(updown + m_vscroll.Value < m_vscroll.Maximum)
						m_vscroll.Value = m_vscroll.Value + updown;
				}
				else if(m_hscroll.Visible)	// horizontal scrollbar enabled
				{
					if(updown + m_hscroll.Value < m_hscroll.Maximum)
						m_hscroll.Value = m_hscroll.Value + updown;
				}
			}
		}

		/* *** OnKeyDown Method *** */
		protected override void OnKeyDown(KeyEventArgs e)
		{
			bool invalidate = false;

			// check whether to use key interaction
			if(m_updateCount == 0)
			{
				// pass to the base handler
				base.OnKeyDown(e);

				// update keystate information (if applicable)
				if(m_rowMultiSelect)
				{
					// use the control key
					if(e.KeyCode == Keys.ControlKey)
					{
						m_multiSelectMode = 1;
						m_keyCtrl = true;
						m_keyShift = false;
					}
					// use the shift key
					else if(e.KeyCode == Keys.ShiftKey)
					{
						m_multiSelectMode = 2;
						m_keyShift = true;
						m_keyCtrl = false;
					}
					else
					{
						m_multiSelectMode = 0;
						m_keyCtrl = m_keyShift = false;
					}
				}
				else
				{
					m_multiSelectMode = 0;
					m_keyCtrl = m_keyShift = false;
				}

				// quick movement to beginning
				if(e.KeyCode == Keys.Home)
				{
					if(m_vscroll.Visible)
						m_vscroll.Value = 0;
					else if(m_hscroll.Visible && !m_vertScrollAllways)
						m_hscroll.Value = 0;
					invalidate = true;
				}
				// quick movement to end
				else if(e.KeyCode == Keys.End)
				{
					if(m_vscroll.Visible)
						m_vscroll.Value = m_vscroll.Maximum - m_vscroll.LargeChange;
					else if(m_hscroll.Visible && !m_vertScrollAllways)
						m_hscroll.Value = m_hscroll.Maximum - m_hscroll.LargeChange;
					invalidate = true;
				}
				// quick movement up one page
				else if(e.KeyCode == Keys.PageUp)
				{
					if(m_vscroll.Visible)
						m_vscroll.Value = (m_vscroll.LargeChange > m_vscroll.Value)?(0):(m_vscroll.Value - m_vscroll.LargeChange);
					else if(m_hscroll.Visible)
						m_hscroll.Value = (m_hscroll.LargeChange > m_hscroll.Value)?(0):(m_hscroll.Value - m_hscroll.LargeChange);
					invalidate = true;
				}
				// quick movement down one page
				else if(e.KeyCode == Keys.PageDown)
				{
					if(m_vscroll.Visible)
						m_vscroll.Value = (m_vscroll.Value + m_vscroll.LargeChange > m_vscroll.Maximum)?(m_vscroll.Maximum - m_vscroll.LargeChange):(m_vscroll.Value + m_vscroll.LargeChange);
					else if(m_hscroll.Visible)
						m_hscroll.Value = (m_hscroll.Value + m_hscroll.LargeChange > m_hscroll.Maximum)?(m_hscroll.Maximum - m_hscroll.LargeChange):(m_hscroll.Value + m_hscroll.LargeChange);
					invalidate = true;
				}
				// quick movement down one item
				else if(e.KeyCode == Keys.Down)
				{
					// increment current row selection and re-position scrollbar as needed
					int row = StepRow(1);
					if(row > -1)
					{
						m_rowFocused = row;
						SelectRow(m_rowFocused);
						EnsureVisible();
						invalidate = true;
					}
				}
				// quick movement up one item
				else if(e.KeyCode == Keys.Up)
				{
					// decrement current row selection and re-position scrollbar as needed
					int row = StepRow(-1);
					if(row > -1)
					{
						m_rowFocused = row;
						SelectRow(m_rowFocused);
						EnsureVisible();
						invalidate = true;
					}
				}
				// quick movement left one 
				else if(e.KeyCode == Keys.Left)
				{
					if(m_hscroll.Visible)
						if(m_hscroll.Value > 0)
							m_hscroll.Value = (m_hscroll.SmallChange > m_hscroll.Value)?(0):(m_hscroll.Value - m_hscroll.SmallChange);
					invalidate = true;
				}
				// quick movement right one
				else if(e.KeyCode == Keys.Right)
				{
					if(m_hscroll.Visible)
						m_hscroll.Value = (m_hscroll.Value + m_hscroll.SmallChange > m_hscroll.Maximum)?(m_hscroll.Maximum - m_hscroll.SmallChange):(m_hscroll.Value + m_hscroll.SmallChange);
					invalidate = true;
				}
				// clear all selected rows
				else if(e.KeyCode == Keys.Escape)
				{
					m_rowSel = new int[0];
					OnSelectedIndexChanged(null);
					invalidate = true;
				}

				if(invalidate)
					Invalidate();
			}
		}

		/* *** OnKeyUp Method *** */
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// releasing Ctrl or Shift ends its multi-select mode
			if(e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey)
			{
				m_multiSelectMode = 0;
				m_keyCtrl = m_keyShift = false;
			}
		}

		/* *** OnGotFocus Method *** */
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_isFocused = true;
		}

		/* *** OnLostFocus Method *** */
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			m_isFocused = false;
		}

		/* *** DrawExtra Method *** */
		private void DrawExtra(Graphics g, Rectangle r)
		{
			// check if both sides are visible
			if(m_vscroll.Visible && m_hscroll.Visible)
				g.FillRectangle(new SolidBrush(SystemColors.Control)
					, r.Left + r.Width - m_vscroll.Width - 2
					, r.Top + r.Height - m_hscroll.Height - 2
					, m_vscroll.Width, m_hscroll.Height);
		}

		/* *** DrawBackground Method *** */
		private void DrawBackground(Graphics g, Rectangle r)
		{
			// draw management information or current drawing activity
			if(m_updateCount == 0)
			{
				// draw background rect
				if(m_showBgHatch && m_showBgGrad)
				{
					// initial background
					using(Brush b = new HatchBrush(m_bgHatchStyle, m_bgHatch1, m_bgHatch2))
						g.FillRectangle(b, r);

					// gradient overlay
					using(Brush b = new LinearGradientBrush(r
						, Color.FromArgb(m_hatchGradBlend1, m_bgGrad1)
						, Color.FromArgb(m_hatchGradBlend2, m_bgGrad2)
						, m_bgGradMode))
						g.FillRectangle(b, r);
				}
				else if(m_showBgHatch && !m_showBgGrad)
					// hatch background
					using(Brush b = new HatchBrush(m_bgHatchStyle, m_bgHatch1, m_bgHatch2))
						g.FillRectangle(b, r);
				else if(!m_showBgHatch && m_showBgGrad)
					using(Brush b = new LinearGradientBrush(r
						, m_bgGrad1, m_bgGrad2
						, m_bgGradMode))
						g.FillRectangle(b, r);
				else
					using(Brush b = new SolidBrush(BackColor))
						g.FillRectangle(b, r);
			}
			else
				// draw background rect
				using(Brush b = new SolidBrush(BackColor))
					g.FillRectangle(b, r);
		}

		/* *** DrawClient Method *** */
		private void DrawClient(Graphics g, Rectangle r)
		{
			// save old graphics container
			GraphicsContainer cnt = g.BeginContainer(r, r, GraphicsUnit.Pixel);

			// only draw header if visible
			if(m_drawHeader)
			{
				Rectangle rH = Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Top + m_headHeight);
				DrawHeader(g, rH);
			}

			// loop all the available columns and draw the item subitems
			if(m_drawItems)
			{
				if(m_enableGroups)
				{
					Rectangle rI = Rectangle.FromLTRB(r.Left, r.Top + m_headHeight, r.Right, r.Bottom);
					DrawGroups(g, rI);
				}
				else
				{
					Rectangle rI = Rectangle.FromLTRB(r.Left, r.Top + m_headHeight, r.Right, r.Bottom);
					DrawItems(g, rI);
				}
			}

			// return the graphics state
			g.EndContainer(cnt);
		}

		/* *** DrawHeader Method *** */
		private void DrawHeader(Graphics g, Rectangle r)
		{
			int x = r.Left - m_hscroll.Value;
			for(int i=0; i<m_columnIndex.Length; i++)
			{
				ExtendedListColumn col = m_columns[m_columnIndex[i]];
				Rectangle cr = new Rectangle(x, r.Top, col.Width, m_headHeight);
				if(col.Visible)
				{
					if(PartialVisible(r, cr))
					{
						DrawColumnHeader(g, cr, col
							, (i == m_colPressed)?(ButtonState.Pushed)
								:((i == m_colHover)?(ButtonState.Inactive):(ButtonState.Normal)));
						// DrawColumnHeader leaves the clip set to the header cell. It is reset so
						// the overlays below can reach into the row area.
						g.ResetClip();
	
						// draw selected column highlight overlay
						if(i == m_colPressed && !m_colMoving)
						{
							g.FillRectangle(new SolidBrush(Color.FromArgb(col.SelectionBlend, col.BgColor))
								, x, r.Top + m_headHeight - 1, col.Width
								, this.ClientRectangle.Height - m_headHeight);
							g.DrawLine(new Pen(new SolidBrush(Color.FromArgb(215, col.BgColor)), 1), x
								, this.ClientRectangle.Top + m_headHeight, x, this.ClientRectangle.Height);
							g.DrawLine(new Pen(new SolidBrush(Color.FromArgb(215, col.BgColor)), 1), x + col.Width - 1
								, this.ClientRectangle.Top + m_headHeight, x + col.Width - 1, this.ClientRectangle.Height);
						}

						// draw moving column rectangle
						if(m_colMoving)
						{
							// The moving-column overlay indexes m_columnIndex with m_colPressed
							// and m_colMovedTo. Any failure there is swallowed so a paint never
							// throws.
							try
							{
								ExtendedListColumn colPressed = m_columns[m_columnIndex[m_colPressed]];
								ExtendedListColumn colMoveTo = m_columns[m_columnIndex[m_colMovedTo]];
								Pen pen = new Pen(new SolidBrush(Color.FromArgb(192, colPressed.BgColor)), 1);
								if(i == m_colPressed)
									g.DrawLine(pen, x + colPressed.Width - 1
										, this.ClientRectangle.Top + m_headHeight, x + colPressed.Width - 1
										, this.ClientRectangle.Height);
								if(i == m_colMovedTo)
								{
									g.DrawLine(pen, x + colMoveTo.Width - 1
										, this.ClientRectangle.Top + m_headHeight, x + colMoveTo.Width - 1
										, this.ClientRectangle.Height);
									g.DrawLine(pen, x + colMoveTo.Width - 2
										, this.ClientRectangle.Top + m_headHeight + 1, x + colMoveTo.Width
										, this.ClientRectangle.Top + m_headHeight + 1);
									g.DrawLine(pen, x + colMoveTo.Width - 3
										, this.ClientRectangle.Top + m_headHeight + 2, x + colMoveTo.Width + 1
										, this.ClientRectangle.Top + m_headHeight + 2);
								}
								g.FillRectangle(new SolidBrush(Color.FromArgb(64, colPressed.BgColor))
									, m_colMoveRect);
								g.DrawRectangle(pen, m_colMoveRect);
							}
							catch
							{
							}
						}
	
						// draw line that moves column size (generic sizing bar)
						if(m_colSizing && i == m_colSized)
						{
							Pen hatchPen = new Pen(new SolidBrush(
								Color.FromArgb(64, SystemColors.AppWorkspace)), 1);
							hatchPen.DashStyle = DashStyle.Dash;
							g.DrawLine(hatchPen, x + col.Width - 1, this.ClientRectangle.Top + m_headHeight
								, x + col.Width - 1, this.ClientRectangle.Height);
						}
	
						// highlight selected column (single only)
						if(i == m_colHover)
						{
							// highlight column headers
							g.FillRectangle(new LinearGradientBrush(new Rectangle(x
								, this.ClientRectangle.Top + m_headHeight + 1, col.Width, m_headHeight*3)
								, Color.FromArgb(128, col.BgColor)
								, Color.FromArgb(0, col.BgColor)
								, LinearGradientMode.Vertical), x, this.ClientRectangle.Top + m_headHeight + 1
								, col.Width, m_headHeight*3);
							g.FillRectangle(new LinearGradientBrush(new Rectangle(x
								, this.ClientRectangle.Top + this.ClientRectangle.Height - m_headHeight*3, col.Width, m_headHeight*3)
								, Color.FromArgb(0, col.BgColor)
								, Color.FromArgb(128, col.BgColor)
								, LinearGradientMode.Vertical), x, this.ClientRectangle.Top + this.ClientRectangle.Height - m_headHeight*3
								, col.Width, m_headHeight*3);
						}
						g.ResetClip();
					}
					x += col.Width;
				}
			}

			// draw extra paddng at the right end of the column rectangles
			if(x < r.Right)
			{
				// Fills the strip right of the last column with a plain header button, so the
				// header spans the full width.
				if(m_showBgHatch)
					RenderButton(g
						, new Rectangle(x, r.Top, r.Right - x, m_headHeight)
						, Color.FromArgb(m_headerBlend, SystemColors.Control), ButtonState.Normal);
				else
					RenderButton(g
						, new Rectangle(x, r.Top, r.Right - x, m_headHeight)
						, SystemColors.Control, ButtonState.Normal);
			}

			// draw the column sizing line (slightly different than the highlight)
			if(m_colSizing && m_colSizePos > -1 && !m_colRealtimeSize)
			{
				// draw sizing guide line (if not set to size realtime
				g.DrawLine(new Pen(new SolidBrush(
					Color.FromArgb(96, SystemColors.AppWorkspace)), 1)
					, m_colSizePos, this.ClientRectangle.Top + m_headHeight
					, m_colSizePos, this.ClientRectangle.Height);
			}
		}

		/* *** DrawColumnHeader Method *** */
		private void DrawColumnHeader(Graphics g, Rectangle r, ExtendedListColumn col, ButtonState state)
		{
			if(m_showBgHatch)
				RenderButton(g, r
					, Color.FromArgb(m_headerBlend, col.BgColor), state);
			else
				RenderButton(g, r
					, col.BgColor, state);
			Rectangle reduced = r;
			reduced.Inflate(-2, -2);
			// check for minimum size to display text
			if(col.Width > 4)
					RenderAlignedText(g, reduced, col.Text, col.FgColor, col.Alignment);
		}

		/* *** DrawGroups Method *** */
		private void DrawGroups(Graphics g, Rectangle r)
		{
			if(m_groups.Count > 0)
			{
				// Each group is a heading row with its value, then its items in display order.
				int y = r.Top - m_vscroll.Value;
				foreach(DictionaryEntry group in m_groups)
				{
					ArrayList groupItems = (ArrayList)group.Value;
					Rectangle hr = new Rectangle(r.Left - m_hscroll.Value, y, m_allColsWidth, m_rowHeight);
					g.SetClip(r);
					g.FillRectangle(new SolidBrush(Color.FromArgb(m_headerBlend, SystemColors.Control)), hr);
					g.DrawLine(SystemPens.ControlDark, hr.Left, hr.Bottom - 1, hr.Right, hr.Bottom - 1);
					RenderAlignedText(g, new Rectangle(hr.Left + 2, y, hr.Width - 4, m_rowHeight)
						, group.Key + " (" + groupItems.Count + ")", SystemColors.ControlText, ItemAlignment.Left);
					y += m_rowHeight;
					foreach(int item in groupItems)
					{
						DrawItem(g, new Rectangle(hr.Left, y, m_allColsWidth, m_rowHeight), Array.IndexOf(m_itemIndex, item));
						y += m_rowHeight;
					}
				}
			}
		}

		/* *** DrawItems Method *** */
		private void DrawItems(Graphics g, Rectangle r)
		{
			if(m_items.Count > 0)
			{
				// Two extra rows cover the partly visible rows at the top and bottom edges.
				int rows = m_rowsRect.Height / m_rowHeight + 2;
				int firstRow = m_vscroll.Value / m_rowHeight;
				if(firstRow < 0)
					firstRow = 0;
				// Zero or negative, and shifts the first row up by the part scrolled out of view.
				// Example: scroll 45 with 20 px rows gives firstRow 2 and offset 40-45 = -5.
				int offset = firstRow*m_rowHeight - m_vscroll.Value;
				int roffset = offset;
				for(int i=firstRow; i<(firstRow+rows) && i<m_itemIndex.Length; i++)
				{
					// draw the row
					Rectangle rr = new Rectangle(r.Left - m_hscroll.Value
						, r.Top + roffset, m_allColsWidth, m_rowHeight);
					DrawItem(g, rr, i);
					roffset += m_rowHeight;
				}
			}
		}

		/* *** DrawItem Method *** */
		private void DrawItem(Graphics g, Rectangle r, int index)
		{
			// check for a row that still contains information
			bool isSelected = false;
			ExtendedListItem item = m_items[m_itemIndex[index]];
			if(item != null)
			{
				// ensure special region drawing for rows
				Rectangle c = this.ClientRectangle;
				// Excludes the header strip from the clip, so rows scrolled upward never paint
				// over the column headers.
				Region reg = new Region(r);
				reg.Exclude(new Rectangle(c.Left + m_bdrSzX
					, c.Top + m_bdrSzY, c.Width - m_bdrSzX*2, m_headHeight));
				g.SetClip(reg, CombineMode.Replace);
				reg.Dispose();

				// hover row background
				if(index == m_rowHover)
				{
					using(Brush b = new SolidBrush(Color.FromArgb(
						m_rowHoverBlend, m_rowHoverColor)))
						g.FillRectangle(b, r);
					Pen dashPen = new Pen(Color.FromArgb(215, m_rowHoverColor), 1);
					dashPen.DashStyle = DashStyle.Dash;
					g.DrawRectangle(dashPen, new Rectangle(r.Left, r.Top
						, r.Width - 1, r.Height - 1));
					dashPen.Dispose();
				}

				// selected row
				if(IsSelectedItem(index))
				{
					using(Brush b = new SolidBrush(m_rowSelBgColor))
						g.FillRectangle(b, r);
					isSelected = true;
				}

				// check if the item has subitems
				if(item.SubItems.Count > 0)
				{
					// draw subitems left to right - normal
					int x = r.Left;
					for(int i=0; i<m_columns.Count; i++)
					{
						// Subitems are drawn in display order. Position i shows the subitem of the
						// column at m_columnIndex[i], so dragged columns carry their data with
						// them. A column past the item's last subitem stays empty.
						ExtendedListColumn col = m_columns[m_columnIndex[i]];
						if(col.Visible)
						{
							Rectangle cr = new Rectangle(x, r.Top, col.Width, m_rowHeight);
							if(m_columnIndex[i] < item.SubItems.Count)
								DrawSubItem(g, cr, col
									, item, item.SubItems[m_columnIndex[i]], isSelected);
							x += col.Width;
						}
					}
				}
				else  // no subitems, just draw the item
				{
					// An item with no subitems is drawn as one text run spanning all columns.
					Rectangle rr = new Rectangle(r.Left + 2, r.Top, m_allColsWidth, m_rowHeight);
					RenderAlignedText(g, rr, item.Text, item.FgColor, ItemAlignment.Left);
				}
				g.ResetClip();
			}
		}

		/* *** DrawSubItem Method *** */
		private void DrawSubItem(Graphics g, Rectangle r, ExtendedListColumn col
			, ExtendedListItem item, ExtendedListSubItem subitem, bool selected)
		{
			// maintain clipping region
			Rectangle c = this.ClientRectangle;
			Region reg = new Region(r);
			reg.Exclude(new Rectangle(c.Left + m_bdrSzX
				, c.Top + m_bdrSzY, c.Width - m_bdrSzX*2, m_headHeight));
			g.SetClip(reg, CombineMode.Replace);
			reg.Dispose();
			
			// setup base parameters
			ItemAlignment align = col.Alignment;
			Color itemBg;
			Color itemFg;
			Rectangle valRect = Rectangle.Empty;
			
			// determine if item or subitem style
			if(item.UseItemStyle)
			{
				itemBg = item.BgColor;
				itemFg = item.FgColor;
			}
			else
			{
				itemBg = subitem.BgColor;
				itemFg = subitem.FgColor;
			}

			// draw selection (override if selected)
			if(selected)
			{
				itemBg = m_rowSelBgColor;
				itemFg = m_rowSelFgColor;
			}

			// draw background color the subitem
			if(itemBg != Color.Transparent)
				using(Brush b = new SolidBrush(itemBg))
					g.FillRectangle(b, r);

			// generate subitem text
			if(col.ControlOnly)
				RenderCheckbox(g, r, ItemAlignment.Center, col, subitem);
			else
			{
				string value = String.Empty;
				if(subitem.Value != null)
				{
					switch(col.Format)
					{
						case TextFormat.Generic:
							value = subitem.Value.ToString();
							break;
						case TextFormat.Number:
							Type nType = subitem.Value.GetType();
							// Numeric types are only right-aligned here. Their text is the same
							// plain ToString as any other value.
							if(nType == typeof(byte) ||
								nType == typeof(short) ||
								nType == typeof(int) ||
								nType == typeof(long) ||
								nType == typeof(float) ||
								nType == typeof(double) ||
								nType == typeof(decimal))
							{
								value = subitem.Value.ToString();
								align = ItemAlignment.Right;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.Currency:
							Type cType = subitem.Value.GetType();
							if(cType == typeof(byte) ||
								cType == typeof(short) ||
								cType == typeof(int) ||
								cType == typeof(long))
							{
								// Integers are widened to double, and "C" formats them in the
								// current culture's currency. Negative amounts are drawn in red.
								double val = Convert.ToDouble(subitem.Value);
								value = val.ToString("C");
								if(val < 0)
									itemFg = Color.Red;
								align = ItemAlignment.Right;
							}
							else if(cType == typeof(float) ||
								cType == typeof(double))
							{
								double val = Convert.ToDouble(subitem.Value);
								value = val.ToString("C");
								if(val < 0)
									itemFg = Color.Red;
								align = ItemAlignment.Right;
							}
							else if(cType == typeof(decimal))
							{
								// Decimal is formatted directly, without going through double, so
								// its exact value is kept.
								decimal val = (decimal)subitem.Value;
								value = val.ToString("C");
								if(val < 0)
									itemFg = Color.Red;
								align = ItemAlignment.Right;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.LongDate:
							Type ldType = subitem.Value.GetType();
							if(ldType == typeof(DateTime))
							{
								value = ((DateTime)subitem.Value).ToLongDateString();
								align = ItemAlignment.Left;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.ShortDate:
							Type sdType = subitem.Value.GetType();
							if(sdType == typeof(DateTime))
							{
								value = ((DateTime)subitem.Value).ToShortDateString();
								align = ItemAlignment.Left;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.Time:
							Type tType = subitem.Value.GetType();
							if(tType == typeof(DateTime))
							{
								value = ((DateTime)subitem.Value).ToLongTimeString();
								align = ItemAlignment.Left;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.FullTimeStamp:
							Type ftsType = subitem.Value.GetType();
							if(ftsType == typeof(DateTime))
							{
								DateTime dt = (DateTime)subitem.Value;
								value = dt.ToShortDateString() + " " + dt.ToShortTimeString();
								align = ItemAlignment.Left;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.Decimal2:
							Type d2Type = subitem.Value.GetType();
							// float, double and decimal get fixed decimals.
							if(d2Type == typeof(float) || d2Type == typeof(double) || d2Type == typeof(decimal))
							{
								value = ((IFormattable)subitem.Value).ToString("F2", null);
								align = ItemAlignment.Right;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.Decimal6:
							Type d6Type = subitem.Value.GetType();
							if(d6Type == typeof(float) || d6Type == typeof(double) || d6Type == typeof(decimal))
							{
								value = ((IFormattable)subitem.Value).ToString("F6", null);
								align = ItemAlignment.Right;
							}
							else
								value = subitem.Value.ToString();
							break;
						case TextFormat.DecimalMax:
							Type dmType = subitem.Value.GetType();
							// All the decimals the number holds, in fixed notation even when small.
							if(dmType == typeof(float) || dmType == typeof(double) || dmType == typeof(decimal))
							{
								value = ((IFormattable)subitem.Value).ToString("0." + new string('#', 340), null);
								align = ItemAlignment.Right;
							}
							else
								value = subitem.Value.ToString();
							break;
					}
				}

				// draw the text
				RenderAlignedText(g, new Rectangle(r.Left + 2, r.Top, r.Width - 4, r.Height)
					, value, itemFg, align);
			}
			g.ResetClip();
		}

		/* *** RenderButton *** */
		private void RenderButton(Graphics g, Rectangle r, Color c, ButtonState state)
		{
			switch(state)
			{
				case ButtonState.Normal:
					RenderButtonDepressed(g, r, c);
					break;
				case ButtonState.Pushed:
					RenderButtonPressed(g, r, c);
					break;
				default:
					RenderButtonDepressed(g, r, c);
					break;
			}
		}

		/* *** RenderButtonDepressed *** */
		private void RenderButtonDepressed(Graphics g, Rectangle r, Color c)
		{
			// outer border
			g.SetClip(r);
			g.FillRectangle(new SolidBrush(c), r);
			// Blend 0 toward white gives the highlight and 192 toward black the shadow. The
			// colour's own alpha is kept so header blending still applies.
			Pen lp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.White, 0)), 1);
			Pen dp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.Black, 192)), 1);
			g.DrawLine(lp, r.X, r.Y, r.X + r.Width - 1, r.Y);					// top
			g.DrawLine(lp, r.X, r.Y, r.X, r.Y + r.Height - 1);					// left
			g.DrawLine(dp, r.X + r.Width - 1, r.Y, r.X + r.Width - 1, r.Y + r.Height - 1);// right
			g.DrawLine(dp, r.X, r.Y + r.Height - 1, r.X + r.Width - 1, r.Y + r.Height - 1);// bottom

			// inner border
			lp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.White, 32)), 1);
			dp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.Black, 215)), 1);
			g.DrawLine(lp, r.X + 1, r.Y + 1, r.X + r.Width - 2, r.Y + 1);					// top
			g.DrawLine(lp, r.X + 1, r.Y + 1, r.X + 1, r.Y + r.Height - 2);					// left
			g.DrawLine(dp, r.X + r.Width - 2, r.Y + 1, r.X + r.Width - 2, r.Y + r.Height - 2);// right
			g.DrawLine(dp, r.X + 1, r.Y + r.Height - 2, r.X + r.Width - 2, r.Y + r.Height - 2);// bottom
			g.ResetClip();
		}

		/* *** RenderButtonPressed *** */
		private void RenderButtonPressed(Graphics g, Rectangle r, Color c)
		{
			// outer border
			g.SetClip(r);
			g.FillRectangle(new SolidBrush(c), r);
			// The pressed style swaps light and dark edges so the button looks sunken.
			Pen lp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.Black, 192)), 1);
			Pen dp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.White, 0)), 1);
			g.DrawLine(lp, r.X, r.Y, r.X + r.Width - 1, r.Y);					// top
			g.DrawLine(lp, r.X, r.Y, r.X, r.Y + r.Height - 1);					// left
			g.DrawLine(lp, r.X + r.Width - 1, r.Y, r.X + r.Width - 1, r.Y + r.Height - 1);// right
			g.DrawLine(lp, r.X, r.Y + r.Height - 1, r.X + r.Width - 1, r.Y + r.Height - 1);// bottom

			// inner border
			lp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.Black, 215)), 1);
			dp = new Pen(Color.FromArgb(c.A, ColorTools.CalculateColor(c
				, Color.White, 0)), 1);
			g.DrawLine(lp, r.X + 1, r.Y + 1, r.X + r.Width - 2, r.Y + 1);					// top
			g.DrawLine(lp, r.X + 1, r.Y + 1, r.X + 1, r.Y + r.Height - 2);					// left
			g.DrawLine(dp, r.X + r.Width - 2, r.Y + 1, r.X + r.Width - 2, r.Y + r.Height - 2);// right
			g.DrawLine(dp, r.X + 1, r.Y + r.Height - 2, r.X + r.Width - 2, r.Y + r.Height - 2);// bottom
			g.ResetClip();
		}

		/* *** RenderCheckbox Method *** */
		private void RenderCheckbox(Graphics g, Rectangle r, ItemAlignment align, ExtendedListColumn col, ExtendedListSubItem item)
		{
			// determine left side of the checkbox
			Point pt = Point.Empty;
			if(align == ItemAlignment.Center)
				pt = new Point(r.Left + (r.Width / 2) - 7, r.Top + (r.Height / 2) - 7);
			else if(align == ItemAlignment.Left)
				pt = new Point(r.Left + 2, r.Top + (r.Height / 2) - 7);
			else if(align == ItemAlignment.Right)
				pt = new Point(r.Left + r.Width - 16, r.Top + (r.Height / 2) - 7);

			// create drawings for control
			Rectangle r1 = new Rectangle(pt.X + 1, pt.Y + 1, 11, 11);
			g.FillRectangle(new SolidBrush(Color.FromArgb(128, col.BgColor)), r1);
			g.DrawRectangle(new Pen(Color.FromArgb(128, col.FgColor), 2), r1);
			Pen p = new Pen(col.FgColor, 1);
			// ControlValue must hold a boxed bool. Any other type makes this cast throw.
			if((bool)item.ControlValue)
			{
				g.DrawLine(p, pt.X+3, pt.Y+5, pt.X+3, pt.Y+6);
				g.DrawLine(p, pt.X+3, pt.Y+6, pt.X+6, pt.Y+9);
				g.DrawLine(p, pt.X+6, pt.Y+9, pt.X+7, pt.Y+9);
				g.DrawLine(p, pt.X+7, pt.Y+9, pt.X+13, pt.Y+3);
				g.DrawLine(p, pt.X+13, pt.Y+3, pt.X+13, pt.Y+2);
				g.DrawLine(p, pt.X+13, pt.Y+2, pt.X+12, pt.Y+2);
				g.DrawLine(p, pt.X+12, pt.Y+2, pt.X+7, pt.Y+7);
				g.DrawLine(p, pt.X+7, pt.Y+7, pt.X+6, pt.Y+7);
				g.DrawLine(p, pt.X+6, pt.Y+7, pt.X+4, pt.Y+5);
				g.DrawLine(p, pt.X+4, pt.Y+6, pt.X+6, pt.Y+8);
				g.DrawLine(p, pt.X+7, pt.Y+8, pt.X+12, pt.Y+3);
			}
		}

		/* *** RenderOption Method *** */
		private void RenderOption(Graphics g, Point pt, ExtendedListColumn col, bool val)
		{
		}

		/* *** RenderTextbox Method *** */
		private void RenderTextbox(Graphics g, Rectangle r, ExtendedListColumn col, string val)
		{
		}

		/* *** RenderListbox Method *** */
		private void RenderListbox(Graphics g, Rectangle r, ExtendedListColumn col, int cur, string[] vals)
		{
		}

		/* *** RenderProgressbar Method *** */
		private void RenderProgressbar(Graphics g, Rectangle r, ExtendedListColumn col, int max, int cur)
		{
		}

		/* *** RenderAlignedText Method *** */
		private void RenderAlignedText(Graphics g, Rectangle r, string text, Color c, ItemAlignment align)
		{
			// generate bounding rect
			int wid, hgt;
			string truncText = TruncateString(g, this.Font, text, r.Width, out wid, out hgt);
			RectangleF rcF;
			switch(align)
			{
				case ItemAlignment.Left:
					// The 3000 px width only stops DrawString from wrapping. The text has already
					// been truncated to fit r.
					rcF = new RectangleF(r.Left, r.Top + (r.Height/2) - (hgt/2), 3000, r.Height);
					break;
				case ItemAlignment.Right:
					rcF = new RectangleF(r.Left + r.Width - wid, r.Top + (r.Height/2) - (hgt/2), 3000, r.Height);
					break;
				case ItemAlignment.Center:
					rcF = new RectangleF(r.Left + (r.Width/2) - (wid/2), r.Top + (r.Height/2) - (hgt/2), 3000, r.Height);
					break;
				default:
					rcF = new RectangleF(r.Left, r.Top + (r.Height/2) - (hgt/2), r.Width, r.Height);
					break;
			}

			// draw string for this row/col item
			using(Brush b = new SolidBrush(c))
				g.DrawString(truncText, this.Font, b, rcF, StringFormat.GenericTypographic);
		}

		/* *** TruncateString Method *** */
		private string TruncateString(Graphics g, Font font, string s, int pixelWid, out int swid, out int shgt)
		{
			swid = shgt = 0;
			// An empty string returns at once with width and height 0.
			if(s.Length > 0)
			{
				// determine base height of line
				int basehgt = (int)font.GetHeight(g);

				// calculate truncate string to fill into the column (if not enough room)
				string trunc = s;
				// Coarse pass: shrinks the string to 90%, 66%, 50% and so on of its current length
				// until it fits or the factor reaches 0. Since each factor applies to the already
				// shortened string, the reductions compound.
				float[] trunc_factors = new float[]{ 1f, 0.9f, 0.66f, 0.5f, 0.33f, 0.1f, 0};
				int counter = 0;
				
				// measure the height of the string
				SizeF empRect = g.MeasureString(trunc, font, int.MaxValue, StringFormat.GenericTypographic);
				shgt = (int)empRect.Height;

				// determine approximate truncated size
				do
				{
					trunc = trunc.Substring(0, (int)(trunc.Length * trunc_factors[counter]));
					// Stops once the cut leaves nothing. The coarse loop has at most 7 passes,
					// limited by counter.
					if(trunc.Length == 0)
						break;
					swid = StringTools.MeasureDisplayStringWidth(g, trunc, font);
					// if the width is longer
					counter++;
				} while(swid > pixelWid && counter <= 6);

				// manual fit if it is close
				if(trunc.Length < s.Length)
				{
					// The width of "|||" stands in for the space the ellipsis will take.
					int dotsWidPixels = StringTools.MeasureDisplayStringWidth(g, "|||", font);
					while(swid > (pixelWid - dotsWidPixels))
					{
						if(trunc.Length > 1)
						{
							trunc = trunc.Substring(0, trunc.Length-1);
							swid = StringTools.MeasureDisplayStringWidth(g, trunc, font);
						}
						else
							break;
					}

					// backtrack to see if string can be extended
					while(swid < (pixelWid - dotsWidPixels) && trunc.Length < s.Length)
					{
						if(trunc.Length > 1)
						{
							trunc = s.Substring(0, trunc.Length+1);
							swid = StringTools.MeasureDisplayStringWidth(g, trunc, font);
						}
						else
							break;
					}

					if(trunc.Length < s.Length && trunc.Length > 0)
					{
						// attach ellipses to the truncated string
						trunc = trunc.Substring(0, trunc.Length-1);
						trunc += "...";
					}
				}

				return trunc;
			}
			else
				return s;
		}

		/* *** PartialVisible Method *** */
		private bool PartialVisible(Rectangle vis, Rectangle test)
		{
			// determine if any part of the test region is within view
			if((test.Left < vis.Left && test.Right < vis.Left) ||
				(test.Top < vis.Top && test.Bottom < vis.Top))
				return false;
			else if((test.Left > vis.Right && test.Right > vis.Right) ||
				(test.Top > vis.Bottom && test.Bottom > vis.Bottom))
				return false;
			else
				return true;
		}

		/* *** ChangeColumnPosition Method *** */
		private void ChangeColumnPosition(int origPos, int newPos)
		{
			// only change if to different position
			if(origPos != newPos && origPos > -1 && newPos > -1 &&
				origPos < m_columnIndex.Length && newPos < m_columnIndex.Length)
			{
				// Moves one entry and shifts the ones between. Example: [A,B,C,D] from 1 to 3
				// gives [A,C,D,B], and from 3 to 1 gives [A,D,B,C].
				int[] newIndex = new int[m_columnIndex.Length];
				if(newPos == 0)	// to the very beginning
				{
					newIndex[0] = m_columnIndex[origPos];
					Array.Copy(m_columnIndex, 0, newIndex, 1, origPos);
					Array.Copy(m_columnIndex, origPos+1, newIndex, origPos+1, m_columnIndex.Length - (origPos+1));
				}
				else if(origPos == 0)	// from the very beginning
				{
					Array.Copy(m_columnIndex, 1, newIndex, 0, newPos);
					newIndex[newPos] = m_columnIndex[0];
					Array.Copy(m_columnIndex, newPos+1, newIndex, newPos+1, m_columnIndex.Length - (newPos+1));
				}
				else if(origPos < newPos)	// going right
				{
					Array.Copy(m_columnIndex, 0, newIndex, 0, origPos);
					Array.Copy(m_columnIndex, origPos+1, newIndex, origPos, newPos-origPos);
					newIndex[newPos] = m_columnIndex[origPos];
					Array.Copy(m_columnIndex, newPos+1, newIndex, newPos+1, m_columnIndex.Length - (newPos+1));
				}
				else	// going left
				{
					Array.Copy(m_columnIndex, 0, newIndex, 0, newPos);
					newIndex[newPos] = m_columnIndex[origPos];
					Array.Copy(m_columnIndex, newPos, newIndex, newPos+1, origPos-newPos);
					Array.Copy(m_columnIndex, origPos+1, newIndex, origPos+1, m_columnIndex.Length - (origPos+1));
				}
				m_columnIndex = newIndex;
				RebuildColumnConfig();
			}
		}

		/* *** RebuildColumnConfig Method *** */
		private void RebuildColumnConfig()
		{
			// Column rectangles are in unscrolled client coordinates, one per display position;
			// a hidden column gets Rectangle.Empty. The sizing grip straddles each right edge.
			Rectangle c = this.ClientRectangle;
			m_colRects = new Rectangle[m_columnIndex.Length];
			m_colSizeRects = new Rectangle[m_columnIndex.Length];
			int x = c.Left + m_bdrSzX;
			for(int i=0; i<m_columnIndex.Length; i++)
			{
				ExtendedListColumn col = m_columns[m_columnIndex[i]];
				if(col.Visible)
				{
					m_colRects[i] = new Rectangle(x, c.Top + m_bdrSzY, col.Width, m_headHeight);
					m_colSizeRects[i] = new Rectangle(x + col.Width - 3, c.Top + m_bdrSzY, 6, m_headHeight);
					x += col.Width;
				}
			}
			m_allColsWidth = x - c.Left - m_bdrSzX;
			m_colsRect = new Rectangle(c.Left + m_bdrSzX, c.Top + m_bdrSzY, c.Width - m_bdrSzX*2, m_headHeight);
			m_rowsRect = Rectangle.FromLTRB(c.Left + m_bdrSzX, m_colsRect.Bottom
				, c.Right - m_bdrSzX - (m_vscroll.Visible ? m_vscroll.Width : 0)
				, c.Bottom - m_bdrSzY - (m_hscroll.Visible ? m_hscroll.Height : 0));
		}

		/* *** IsSelectedItem Method *** */
		private bool IsSelectedItem(int index)
		{
			// m_rowSel has to stay sorted ascending for this BinarySearch to work. SelectRow keeps
			// it that way by sorting after every insert.
			int i = Array.BinarySearch(m_rowSel, 0, m_rowSel.Length, index);
			if(i >= 0)
				return true;
			else
				return false;
		}

		/* *** DrawnRows Method *** */
		private int[] DrawnRows()
		{
			// The display row of each line as drawn, top down; in groups each group's heading
			// line comes first, as -1.
			ArrayList rows = new ArrayList();
			if(m_enableGroups)
			{
				foreach(DictionaryEntry group in m_groups)
				{
					rows.Add(-1);
					foreach(int item in (ArrayList)group.Value)
						rows.Add(Array.IndexOf(m_itemIndex, item));
				}
			}
			else
			{
				for(int i=0; i<m_itemIndex.Length; i++)
					rows.Add(i);
			}
			return (int[])rows.ToArray(typeof(int));
		}

		/* *** StepRow Method *** */
		private int StepRow(int step)
		{
			// The row drawn the next line down (step 1) or up (-1) from the focused row, past
			// group headings; -1 past the first or last.
			int[] drawn = DrawnRows();
			for(int i = Array.IndexOf(drawn, m_rowFocused) + step; i >= 0 && i < drawn.Length; i += step)
				if(drawn[i] > -1)
					return drawn[i];
			return -1;
		}

		/* *** AdjustScrollbars Method *** */
		private void AdjustScrollbars()
		{
			if(m_updateCount == 0)
			{
				// get base rectangle to perform logic on and exclude the header
				Rectangle r = this.ClientRectangle;
				Rectangle rcIn = Rectangle.Empty;
				// A zero-sized control, for example while minimised, leaves rcIn empty and skips
				// all layout.
				if(this.Height > 0 && this.Width > 0)
					rcIn = new Rectangle(r.Left + m_bdrSzX
						, r.Top + m_headHeight + m_bdrSzY, r.Width - m_bdrSzX*2
						, r.Height - m_bdrSzY*2 - m_headHeight);

				if(rcIn != Rectangle.Empty)
				{
					// rows exceed the visible area (or always shown)
					if(m_allRowsHeight > rcIn.Height || m_vertScrollAllways)
					{
						m_vscroll.Top = r.Top + m_headHeight + m_bdrSzY;
						m_vscroll.Left = r.Right - m_vscroll.Width - m_bdrSzX;
						m_vscroll.Height = r.Height - m_headHeight - m_bdrSzY*2;
						// Example: 50 rows of 20 px in a 300 px area give |1000-300| + 120 = 820.
						// The extra six rows keep the last rows reachable, because a ScrollBar's
						// user-reachable value stops short of Maximum by LargeChange minus one.
						m_vscroll.Maximum = Math.Abs(m_allRowsHeight - (rcIn.Height)) + m_rowHeight*6;
						m_vscroll.Visible = true;
						m_vscroll.Enabled = true;
					}

					// Rows fit, so the view is pinned to the top. The bar may stay visible but
					// disabled when m_vertScrollAllways is set.
					if(m_allRowsHeight <= rcIn.Height)
					{
						m_vscroll.Value = m_vscroll.Minimum;
						m_vscroll.Enabled = false;
					}

					// horizontal scrollbar visibility and adjustment
					int wid = rcIn.Width;
					// The vertical bar takes width from the area, so the horizontal bar is judged
					// against what remains.
					if(m_vscroll.Visible)
						wid = wid - m_vscroll.Width;
					if(m_allColsWidth > wid)
					{
						m_hscroll.Top = r.Bottom - m_hscroll.Height - m_bdrSzY;
						m_hscroll.Left = r.Left + m_bdrSzX;
						m_hscroll.Width = r.Width - m_bdrSzX*2;
						m_hscroll.Maximum = m_allColsWidth;
						// When m_allColsWidth exceeds wid, this equals wid, so one LargeChange
						// pages by the visible width.
						m_hscroll.LargeChange = m_allColsWidth - Math.Abs(wid - m_allColsWidth);
						if(m_vscroll.Visible)
						{
							m_hscroll.Width -= m_vscroll.Width;
							m_vscroll.Height -= m_hscroll.Height;
							// Both bars now overlap the bottom-right corner, so the vertical range
							// grows to keep the last rows above the horizontal bar.
							if(m_vscroll.Maximum > m_hscroll.Height)
								m_vscroll.Maximum += m_hscroll.Height*2;
							else
								m_vscroll.Maximum += m_hscroll.Height;
						}
						// Resets Value only when the bar first appears, so an existing horizontal
						// offset survives relayouts.
						if(!m_hscroll.Visible)
							m_hscroll.Value = m_hscroll.Minimum;
						m_hscroll.Visible = true;
					}
					else
					{
						m_hscroll.Value = m_hscroll.Minimum;
						m_hscroll.Visible = false;
					}
				}
			}
		}

		/* *** SelectRow Method *** */
		private void SelectRow(int rowIndex)
		{
			// Selects a display-row position, not an item index. In multi-select mode Ctrl adds
			// the row or drops it, and Shift selects the rows drawn from the focused row to it;
			// otherwise the row alone is selected. The array is kept sorted, so IsSelectedItem
			// can binary-search it.
			if(m_itemIndex.Length > 0 && rowIndex > -1 && rowIndex < m_items.Count)
			{
				ArrayList sel = new ArrayList();
				if(m_rowMultiSelect && m_multiSelectMode == 1)
				{
					sel.AddRange(m_rowSel);
					if(sel.Contains(rowIndex))
						sel.Remove(rowIndex);
					else
						sel.Add(rowIndex);
				}
				else if(m_rowMultiSelect && m_multiSelectMode == 2)
				{
					int[] drawn = DrawnRows();
					int to = Array.IndexOf(drawn, rowIndex);
					int from = (m_rowFocused > -1) ? Array.IndexOf(drawn, m_rowFocused) : -1;
					if(from < 0)
						from = to;
					for(int i=Math.Min(from, to); i<=Math.Max(from, to); i++)
						if(drawn[i] > -1)
							sel.Add(drawn[i]);
				}
				else
					sel.Add(rowIndex);
				sel.Sort();
				m_rowSel = (int[])sel.ToArray(typeof(int));
				OnSelectedIndexChanged(null);
			}
		}

		/* *** EnsureVisible Method *** */
		private void EnsureVisible()
		{
			if(m_ensureVisible && m_itemIndex.Length > 0)
			{
				Rectangle rr = this.ClientRectangle;
				// the focused row's line as drawn, past any group headings above it
				int row = Array.IndexOf(DrawnRows(), m_rowFocused);
				// Y of the bottom edge of the focused row on screen. The view scrolls just enough
				// to keep one row of margin below it, or above it under the header.
				int nexty = rr.Top + (m_rowHeight*(row+1)) + m_headHeight + 2 - m_vscroll.Value;
				try
				{
					if((nexty + m_rowHeight) > (rr.Top + rr.Height))
						m_vscroll.Value += Math.Abs((rr.Top + rr.Height) - (nexty + m_rowHeight));
					else if(nexty < (rr.Top + m_headHeight + m_rowHeight))
						m_vscroll.Value -= Math.Abs((rr.Top + m_headHeight + m_rowHeight) - nexty);
				}
				catch
				{
					// ScrollBar.Value throws outside Minimum..Maximum and keeps its old value. This
					// takes an out-of-range step to the nearest end instead.
					if((nexty + m_rowHeight) > (rr.Top + rr.Height))
						m_vscroll.Value = m_vscroll.Maximum - m_vscroll.LargeChange;
					else
						m_vscroll.Value = m_vscroll.Minimum;
				}
			}
		}

		/* *** ReSort Method *** */
		private void ReSort()
		{
			m_lastSortedCol = m_sortCol;
			// the selected and focused items, to find them again after the sort
			int[] selItems = SelectedIndecies;
			int focusItem = (m_rowFocused > -1 && m_rowFocused < m_itemIndex.Length) ? m_itemIndex[m_rowFocused] : -1;
			// ensure that top-level logic is not recalculated...
			BeginUpdate();

			// sort by column index and apply results back to the row indecies array
			m_itemIndex = new int[m_items.Count];
			string[] tmpval = new string[m_items.Count];
			for(int i=0; i<m_items.Count; i++)
			{
				m_itemIndex[i] = i;
				// Every item must have a subitem at m_sortCol with a non-null Value. The
				// comparison runs on these string forms, with the column's SortStyle deciding how
				// ListQuickSort compares them.
				tmpval[i] = m_items[i].SubItems[m_sortCol].Value.ToString();
			}

			// generate the row index sorter
			if(m_sortOrder != SortOrder.None)
			{
				ListQuickSort lcmp = new ListQuickSort();
				lcmp.SortColumn = m_sortCol;
				lcmp.SortOrder = m_sortOrder;
				// m_sortCol is already a real column index, so it reads that column's SortStyle.
				lcmp.SortStyle = m_columns[m_sortCol].SortStyle;
				lcmp.Comparer = m_columns[m_sortCol].Comparer;
				lcmp.Sort(m_itemIndex, tmpval);
			}

			// the same items stay selected and focused, at their new rows
			for(int i=0; i<selItems.Length; i++)
				selItems[i] = Array.IndexOf(m_itemIndex, selItems[i]);
			Array.Sort(selItems);
			m_rowSel = selItems;
			m_rowFocused = (focusItem > -1) ? Array.IndexOf(m_itemIndex, focusItem) : -1;

			EndUpdate();
		}
 
		/* *** Event Handlers *** */
		#region Event_Handlers

		/* *** colItem_AfterAdd *** */
		private void colItem_AfterAdd(object sender, IndexEventArgs e)
		{
			if(m_updateCount == 0)
			{
				// expand overall height metric global
				m_allRowsHeight = m_rowHeight * m_items.Count;

				// copy item index array to an array +1 larger and point new item to it
				int[] newIndex = new int[m_items.Count];
				Array.Copy(m_itemIndex, 0, newIndex, 0, m_itemIndex.Length);
				// The new item is appended as the last display row, even if a sort is active.
				newIndex[newIndex.Length - 1] = e.Index;
				m_itemIndex = newIndex;
				if(m_enableGroups)
					Group(m_groupCol);
				
				AdjustScrollbars();
				Invalidate();
			}
			// multiple changes have been occuring...adjust at endupdate time
			else
			{
				m_itemChg = true;
			}
		}

		/* *** colItem_AfterRemove *** */
		private void colItem_AfterRemove(object sender, IndexEventArgs e)
		{
			// An item that was not in the list changes nothing.
			if(e.Index < 0)
				return;
			if(m_updateCount == 0)
			{
				// shrink overall height metric global
				m_allRowsHeight = m_rowHeight * m_items.Count;

				// the removed item's row leaves the selection, and the rows below move up
				int row = Array.IndexOf(m_itemIndex, e.Index);
				m_rowSel = RemoveIndex(m_rowSel, row);
				if(m_rowFocused >= row)
					m_rowFocused--;

				// search for the index in the index array to remove it
				m_itemIndex = RemoveIndex(m_itemIndex, e.Index);
				if(m_enableGroups)
					Group(m_groupCol);

				AdjustScrollbars();
				Invalidate();
			}
			// multiple items removed...adjust at endupdate time
			else
			{
				m_itemChg = true;
			}
		}

		/* *** colCol_AfterAdd *** */
		private void colCol_AfterAdd(object sender, IndexEventArgs e)
		{
			// copy column index array to an array +1 larger and point new colum to it
			int[] newIndex = new int[m_columns.Count];
			Array.Copy(m_columnIndex, 0, newIndex, 0, m_columnIndex.Length);
			// A new column always appears at the far right of the display order.
			newIndex[newIndex.Length - 1] = e.Index;
			m_columnIndex = newIndex;
			
			// update the overall column width
			RebuildColumnConfig();
			AdjustScrollbars();
			Invalidate();
		}

		/* *** colCol_AfterRemove *** */
		private void colCol_AfterRemove(object sender, IndexEventArgs e)
		{
			// search for the index in the index array to remove it
			m_columnIndex = RemoveIndex(m_columnIndex, e.Index);

			RebuildColumnConfig();
			AdjustScrollbars();
			Invalidate();
		}

		/* *** colCol_AfterClear *** */
		private void colCol_AfterClear(object sender, EventArgs e)
		{
			m_columnIndex = new int[0];

			RebuildColumnConfig();
			AdjustScrollbars();
			Invalidate();
		}

		/* *** RemoveIndex *** */
		private static int[] RemoveIndex(int[] map, int removed)
		{
			// The map may be in any order after a sort or a column move, so the entry is searched
			// for and left out when there is one; the indexes above the removed one move down by one.
			ArrayList newIndex = new ArrayList();
			foreach(int i in map)
				if(i != removed)
					newIndex.Add((i > removed) ? i - 1 : i);
			return (int[])newIndex.ToArray(typeof(int));
		}

		/* *** m_hscroll_ValueChanged *** */
		private void m_hscroll_ValueChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		/* *** m_vscroll_ValueChanged *** */
		private void m_vscroll_ValueChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		/* *** col_BeforeClear *** */
		private void col_BeforeClear(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A Clear opens an update scope that col_AfterClear closes, so the two must always
			// come as a pair.
			BeginUpdateInternal();
		}

		/* *** col_AfterClear *** */
		private void col_AfterClear(object sender, System.EventArgs e)
		{
			// Both arrays are emptied together, so no selection can point past the emptied item
			// list.
			m_rowSel = new int[0];
			m_rowFocused = -1;
			m_itemIndex = new int[0];
			m_itemChg = true;
			EndUpdateInternal(true);
		}
		#endregion
		#endregion
    }
	#endregion
}
