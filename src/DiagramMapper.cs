/*
 * Draws a zoomable, pannable tree of DiagramNode objects with curved links from each expanded
 * parent to its children. AutoArrange sets node positions in model space: levels go down by
 * default, or right when Vertical is set. Painting adds half the client size (ofsx, ofsy) to each
 * position, then applies a scale-then-translate transform built from the zoom factor and the two
 * scrollbar values. While painting, each node's transformed bounds are stored; later mouse moves
 * use them for hover, tooltips and the node a press acts on. A press on a node raises NodeClick
 * and toggles its children, and a press elsewhere pans by moving the scrollbars.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using DraleRen.Forms.Helpers;

namespace DraleRen.Forms
{
	/// <summary>
	/// Control that draws a tree of diagram nodes joined by links.
	/// </summary>
	public class DiagramMapper : Control
	{
		#region Class Member Declarations

		// nodes
		private ArrayList rootNodes;

		// scrollbars
		private HScrollBar hscr;
		private VScrollBar vscr;

		// node metrics
		private int nodeWidth = 120; // default node width
		private int nodeHeight = 24;  // default node height
		/// <summary>
		/// Level step of the default layout: a child's Y is its parent's Y plus this value, and
		/// nodeHeight is not added.
		/// </summary>
		private int levelDist = 100; // default level distance
		/// <summary>
		/// Level step of the Vertical layout, where levels advance along X and each step must clear
		/// the 120 px node width.
		/// </summary>
		private int levelDistV = 180;

		// background effect
		private bool bgGrad = true;

		// node paint effects
		private bool nodeShine = false;
		/// <summary>
		/// Together with nodeShine, picks one of three fill styles in PaintNode.
		/// </summary>
		private bool nodeFlat = false;

		/// <summary>
		/// Scale factor changed by the mouse wheel and kept between 1/32 and 4.
		/// </summary>
		private float m_zoom = 1;

		private bool m_vertical = false;

		// surface offsets
		private int ofsx = 0;
		/// <summary>
		/// Half the client width and height, set in OnResize. Adding them to every position puts
		/// model point (0,0) at the centre of the control when both scroll values are 0 and zoom is
		/// 1.
		/// </summary>
		private int ofsy = 0;

		// mouse events
		private DiagramNode lastNodeHit = null;
		/// <summary>
		/// Node picked by the last accepted press. It keeps the dark red outline after the mouse
		/// leaves, as the hovered node has.
		/// </summary>
		private DiagramNode lastNodeSel = null;
		private Rectangle lastNR = Rectangle.Empty;
		private ToolTip ttip;
		private NodeClickEventHandler nodeClick;

		// Pan stuff
		private bool panMode = false;
		/// <summary>
		/// Mouse point and scrollbar values captured when a pan starts; each move offsets the
		/// scrollbars by the drag distance from this point.
		/// </summary>
		private Point panPoint = Point.Empty;
		private Point panScroll = Point.Empty;


		// background brush
		private SolidBrush bgBrush;

		/// <summary>
		/// While set, OnPaint draws only the background and the corner square.
		/// </summary>
		private bool isUpdating = false;

		// cached matricies
		private Matrix m_matrix;

		/// <summary>
		/// Bevel pens, created and disposed anew for each node in PaintNode.
		/// </summary>
		private Pen ph = null;
		private Pen pd = null;

		private Pen phl = null;
		private Pen pdl = null;
		#endregion

		/// <summary>
		/// Double buffering with AllPaintingInWmPaint makes each repaint a single full redraw of
		/// the surface, nodes and links.
		/// </summary>
		public DiagramMapper()
		{
			// CREATE STYLE
			SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.StandardClick |
				ControlStyles.UserMouse |
				ControlStyles.UserPaint |
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw, true);

			// CREATE CONTROLS
			rootNodes = new ArrayList(2);
			bgBrush = new SolidBrush(SystemColors.Control);

			hscr = new HScrollBar();
			vscr = new VScrollBar();

			// The range is symmetric because a scroll value of 0 means no shift, and the diagram
			// spreads to both sides of the origin.
			hscr.Minimum = -10000;
			hscr.Maximum = 10000;
			vscr.Minimum = -10000;
			vscr.Maximum = 10000;

			hscr.LargeChange = 100;
			vscr.LargeChange = 100;
			hscr.SmallChange = 10;
			vscr.SmallChange = 10;

			hscr.Parent = this;
			vscr.Parent = this;

			// Every scroll change repaints, including changes made by panning, CenterOnNode and
			// AutoArrange.
			hscr.ValueChanged += new EventHandler(scrollbars_ValueChanged);
			vscr.ValueChanged += new EventHandler(scrollbars_ValueChanged);

			// The text set here is replaced by the hovered node's Description, and Active is
			// switched on and off by mouse moves. A zero initial delay shows the tip as soon as a
			// node is hovered.
			ttip = new ToolTip();
			ttip.SetToolTip(this, "Diagram");
			ttip.AutoPopDelay = 100000;
			ttip.InitialDelay = 0;
			ttip.ReshowDelay = 0;
		}

		#region Events
		/// <summary>
		/// The synchronized accessors lock on the control instance while handlers are added or
		/// removed.
		/// </summary>
		public event NodeClickEventHandler NodeClick
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { nodeClick += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { nodeClick -= value; }
		}

		/// <summary>
		/// Called only from OnMouseDown. Handlers may set cancel, or replace node, before the press
		/// is acted on.
		/// </summary>
		private void OnNodeClick(NodeClickEventArgs e)
		{
			if(nodeClick!= null) 
				nodeClick(this, e);
		}
        #endregion

        #region Invokation Event handlers
        private void rootNodes_OnCollapsed(object sender, EventArgs e)
		{
			Invalidate();
		}
		
		private void rootNodes_OnExpanded(object sender, EventArgs e)
		{
			Invalidate();
		}
		private void scrollbars_ValueChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The colour lives in bgBrush rather than in the base control, and the setter does not
		/// repaint, so the new colour shows at the next paint.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return bgBrush.Color;
			}

			set
			{
				bgBrush = new SolidBrush(value);
			}
		}

		public bool BackGroundGradient
		{
			get
			{
				return bgGrad;
			}
			set
			{
				bgGrad = value;
			}
		}

		/// <summary>
		/// Read by AutoArrange, PaintLink and PaintNode. Call AutoArrange after changing it so that
		/// positions match the link and box shapes.
		/// </summary>
		public bool Vertical
		{
			get
			{
				return m_vertical;
			}
			set
			{
				m_vertical = value;
			}
		}
		#endregion

		#region Overridden Event handlers
		/// <summary>
		/// The scrollbars are laid out by hand along the bottom and right edges, leaving the corner
		/// square for DrawBorder. Recomputing ofsx and ofsy moves the diagram origin to the new
		/// centre.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// redraw/reposition
			hscr.Location = new Point(0, Size.Height - hscr.Height);
			hscr.Width = Size.Width - vscr.Width;

			vscr.Location = new Point(Size.Width - vscr.Width, 0);
			vscr.Height = Size.Height - hscr.Height;

			ofsx = (this.ClientRectangle.Width / 2);
			ofsy = (this.ClientRectangle.Height / 2);

			base.OnResize (e);
			Invalidate();
		}
		// PAINTS
		protected override void OnPaint(PaintEventArgs e)
		{
			// Order matters: the background is drawn untransformed, then the transform is set,
			// then links are drawn before nodes so node boxes cover the link ends. The saved
			// transform is then restored so the corner square lands in device pixels.
			Graphics g =  e.Graphics;
			Rectangle r = ClientRectangle;

			g.SmoothingMode = SmoothingMode.AntiAlias;

			DrawSurface(g, r);

			Matrix p = g.Transform;

			// set the zoom/scroll transform and the smoothing mode
			PrepareMatricies(g, r);

			if (!isUpdating)
			{
				DrawLinks(g, r);
				DrawNodes(g, r);
			}

			g.Transform = p;
			DrawBorder(g, r);

			base.OnPaint (e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(panMode)
			{
				// Example: a pan starts at x=300 with scroll 0, and the mouse moves to 350. Then
				// dx=-50, the value becomes -50 and the translation becomes +50, so the content
				// follows the mouse.
				int dx = panPoint.X - e.X;
				int dy = panPoint.Y - e.Y;

				int hx = panScroll.X + dx;

				// The value is clamped because assigning a ScrollBar Value outside
				// Minimum..Maximum throws.
				if (hx < hscr.Minimum)
					hx = hscr.Minimum;
				if (hx > hscr.Maximum)
					hx = hscr.Maximum;

				int vy = panScroll.Y + dy;

				if (vy < vscr.Minimum)
					vy = vscr.Minimum;
				if (vy > vscr.Maximum)
					vy = vscr.Maximum;

				hscr.Value = hx;
				vscr.Value = vy;			
			}
			else
			{
				Rectangle r = ClientRectangle;

				// Each root is tested before its descendants, and the first hit repaints and
				// returns, so base.OnMouseMove runs only for moves that hit no node.
				foreach(DiagramNode n in rootNodes)
				{
					// Root nodes, like their children, are tested against the transformed rectangle
					// stored during painting (tranRect), so they follow zoom.
					Rectangle nr = n.GetTranRect();
					// only check those that might be displayed...
					if(r.IntersectsWith(nr) && nr.Contains(new Point(e.X, e.Y)))
					{
						lastNR = nr;
						ttip.Active = true;
						ttip.SetToolTip(this, n.Description);
						lastNodeHit = n;
						Invalidate();
						return;
					}
					else if(n.IsExpanded)
					{
						if(MouseNodeHit(n, new Point(e.X, e.Y)))// check children for mouse hit
						{
							Invalidate();
							return;
						}
					}
				}
			}
			// Reached when panning or when no shown node is under the mouse. Clearing lastNodeHit
			// makes the next press start a pan.
			ttip.Active = false;
			lastNodeHit = null;
			lastNR = Rectangle.Empty;

			base.OnMouseMove (e);

			Invalidate();
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// lastNodeHit comes from the last mouse move, so a press acts on the node that was
			// hovered at that time.
			if(lastNodeHit != null)
			{
				// A press on the node under the mouse is reported first; unless a handler cancels,
				// the node is selected and its children shown or hidden.
				NodeClickEventArgs args = new NodeClickEventArgs();
				args.node = lastNodeHit;
				args.clicks = e.Clicks;
				args.button = e.Button;
				OnNodeClick(args);

				if(!args.cancel)
				{
					// args.node is read after the event, so a handler that sets it redirects both
					// the selection and the toggle.
					lastNodeSel = args.node;
					if(args.node.Children.Count > 0)
					{
						if(args.node.IsExpanded)
							args.node.Collapse();
						else
							args.node.Expand();
						// Re-lays out without forcing expansion, so siblings move to make room for
						// the opened subtree or close the gap.
						AutoArrange(false);
					}
				}
			}
			else
			{
				// A press on empty space starts panning from the current scroll position.
				panMode = true;
				panPoint = new Point(e.X, e.Y);
				panScroll = new Point(hscr.Value, vscr.Value);
			}

			base.OnMouseDown (e);
			Invalidate();
		}
		/// <summary>
		/// Any button release ends panning.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			panMode = false;

			base.OnMouseUp (e);
		}
		/// <summary>
		/// Each wheel step multiplies the zoom by 0.9 or 1.1; for example, three steps up from 1
		/// give 1.331. The scroll values are not changed, so the content scales about the control's
		/// top-left corner.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (e.Delta < 0)
				m_zoom *= 0.9f;
			else if (e.Delta > 0)
				m_zoom *= 1.1f;

			if (m_zoom < (1.0f / 32.0f))
				m_zoom = (1.0f / 32.0f);

			if (m_zoom > 4)
				m_zoom = 4;

			base.OnMouseWheel (e);
			Invalidate();
		}
		#endregion

		#region AL Management functions

		/// <summary>
		/// Returns the index in the root list. Nothing is arranged or repainted here; call
		/// AutoArrange to give the node a position.
		/// </summary>
		public int AddRoot(DiagramNode node)
		{
			node.Collapsed += new EventHandler(rootNodes_OnCollapsed);
			node.Expanded += new EventHandler(rootNodes_OnExpanded);

			return rootNodes.Add(node);
		}

		/// <summary>
		/// Removing a freshly built delegate works because delegates compare equal when their
		/// target and method match. A bad index throws from the ArrayList.
		/// </summary>
		public void RemoveRootAt(int index)
		{
			DiagramNode node = (DiagramNode)rootNodes[index];
			node.Collapsed -= new EventHandler(rootNodes_OnCollapsed);
			node.Expanded -= new EventHandler(rootNodes_OnExpanded);
			rootNodes.RemoveAt(index);
			Invalidate();
		}
		public void Clear()
		{
			while(rootNodes.Count > 0)
				RemoveRootAt(0);
			Invalidate();
		}

		/// <summary>
		/// Setting Value to 0 before restoring the range cannot throw, because every range this
		/// class sets includes 0.
		/// </summary>
		public void Reset()
		{
			hscr.Value = 0;
			vscr.Value = 0;
			hscr.Minimum = -10000;
			hscr.Maximum = 10000;
			vscr.Minimum = -10000;
			vscr.Maximum = 10000;
		}
		#endregion

		#region Control specific functions

		/// <summary>
		/// The scrollbar value doubles as the view offset. A node is painted at (Position + ofs) *
		/// zoom less that offset, so (Position + ofs) * zoom - ofs brings it to the centre, ofsx/ofsy.
		/// </summary>
		public void CenterOnNode(DiagramNode node)
		{
			// Example: a node at (100,50) in an 800x600 client has ofs (400,300). At zoom 2 this
			// gives c = (1000-400, 700-300) = (600,400), and the node is then painted at 500*2-600
			// = 400 = ofsx.
			Point c = new Point((int)((node.Position.X + ofsx) * m_zoom) - ofsx, (int)((node.Position.Y + ofsy) * m_zoom) - ofsy);
			// Assigning Value outside Minimum..Maximum makes ScrollBar throw, so the range is
			// widened first, in both layouts. The extra margin is two node widths beyond the node.
			if (c.X < hscr.Minimum || c.X > hscr.Maximum)
			{
				hscr.Minimum = -(Math.Abs(c.X) + nodeWidth * 2);
				hscr.Maximum = Math.Abs(c.X) + nodeWidth * 2;
			}

			if (c.Y < vscr.Minimum || c.Y > vscr.Maximum)
			{
				vscr.Minimum = -(Math.Abs(c.Y) + nodeWidth * 2);
				vscr.Maximum = Math.Abs(c.Y) + nodeWidth * 2;
			}
			hscr.Value = c.X;
			vscr.Value = c.Y;
		}

		/// <summary>
		/// Only sets the flag; neither method repaints, so callers invalidate afterwards.
		/// </summary>
		public void BeginUpdate()
		{
			isUpdating = true;
		}
		public void EndUpdate()
		{
			isUpdating = false;
		}

		/// <summary>
		/// Node positions are not recomputed here; AutoArrange lays out the newly shown children.
		/// </summary>
		public void ExpandAll()
		{
			foreach(DiagramNode node in rootNodes)
				node.ExpandAll();
		}
		public void CollapseAll()
		{
			foreach(DiagramNode node in rootNodes)
				node.CollapseAll();
		}
		/// <summary>
		/// height sums each root's height field, and width sums each root's Width(forceExpand). In
		/// the default layout the roots are stacked down the Y axis, starting above the origin; in
		/// Vertical layout they run along X from 0. Each root's subtree is arranged one level step
		/// past it, and the next root goes one step past that subtree's deepest shown level. The
		/// scrollbar ranges are then sized from the two sums.
		/// </summary>
		public void AutoArrange(bool forceExpand)
		{
			BeginUpdate();

			int pos;
			int levDist;
			int height = 0;
			int width = 0;
			foreach (DiagramNode node in rootNodes)
			{
				// Expanded first, so the widths read below and by the layout are the expanded ones.
				if (forceExpand)
					node.ExpandAll();
				height += node.height;
				width += node.Width(forceExpand);
			}
			if (m_vertical)
			{
				pos = 0;
				levDist = levelDistV;
			}
			else
			{
				// Example: with height 3, pos = -(3 * 124) / 2 = -186.
				pos = -((height * (nodeHeight + levelDist)) / 2);
				levDist = levelDist;
			}
			foreach(DiagramNode node in rootNodes)
			{
				if (m_vertical)
					node.Position = new Point(pos, 0);
				else
					node.Position = new Point(0, pos);
				if (forceExpand)
					node.Expand();
				if (node.IsExpanded)
				{
					// Children go one level distance past the root.
					pos += levDist;
					if (m_vertical)
						VArrange(node, forceExpand, pos, 0, levDist);						
					else
						Arrange(node, forceExpand, pos, 0, levDist);
				}
				// The next root goes one level past this root's deepest shown level.
				pos = LevelEnd(node) + levDist;
			}

			// In Vertical layout, height sizes the X range and width sizes the Y range. For
			// example, height 5 gives a horizontal range of -240..840.
			if (m_vertical)
			{
				hscr.Minimum = -(nodeWidth * 2);
				hscr.Maximum = height * nodeWidth + nodeWidth * 2;
				vscr.Minimum = -(width * nodeHeight * 2 + nodeHeight * 2);
				vscr.Maximum = -vscr.Minimum;
			}
			else if(width * (nodeWidth + 24) / 2 > hscr.Maximum)
			{
				// width counts node slots of nodeWidth + 24 px; the range is in pixels.
				hscr.Minimum = -width * (nodeWidth + 24);
				hscr.Maximum = width * (nodeWidth + 24);
			}
			else
			{
				// Example: width 100 gives 100 * 144 / 2 = 7200, which is not above 10000, so the
				// default range is restored. Width 150 gives 10800 and widens the range to ±21600.
				hscr.Minimum = -10000;	
				hscr.Maximum = 10000;
			}
			EndUpdate();
			Invalidate();
		}
		#endregion
		#region Draw routines

		/// <summary>
		/// Append order scales first and translates second, so the scroll values act in screen
		/// pixels whatever the zoom. For example, at zoom 2 with scroll 100, drawing x 50 becomes
		/// 100 and then 0. The matrix is kept for PreCullNode.
		/// </summary>
		protected virtual void PrepareMatricies(Graphics g, Rectangle r)
		{
			Matrix m = new Matrix();
			m.Scale(m_zoom, m_zoom, MatrixOrder.Append);
			m.Translate(-hscr.Value, -vscr.Value, MatrixOrder.Append);
			g.Transform = m;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			m_matrix = m;
		}

		// background
		protected virtual void DrawSurface(Graphics g, Rectangle r)
		{
			
			// nice bg graphics
			if(bgGrad)
			{
				// Blends BackColor toward white and toward black through ColorTools.CalculateColor
				// for the two ends of the diagonal gradient.
				using (LinearGradientBrush backBrush = new LinearGradientBrush(r, ColorTools.CalculateColor(BackColor, Color.White, 192), ColorTools.CalculateColor(BackColor, Color.Black, 192), LinearGradientMode.ForwardDiagonal))
					g.FillRectangle(backBrush, r);
			}
			else // normal, solid bg
			{
				g.FillRectangle(bgBrush, r);
			}
		}

		protected virtual void DrawBorder(Graphics g, Rectangle r)
		{
			// Fills the square where the two scrollbars meet, which neither scrollbar covers.
			g.FillRectangle(SystemBrushes.Control, Size.Width - vscr.Width, Size.Height - hscr.Height, vscr.Width, hscr.Height);
		}

		/// <summary>
		/// Recurses only through expanded nodes, so links to hidden children are never drawn.
		/// </summary>
		protected virtual void DrawLinks(Graphics g, Rectangle r)
		{
			foreach(DiagramNode parent in rootNodes)
			{
				if(parent.IsExpanded)
					DrawLink(g, r, parent);
			}
		}

		private void DrawLink(Graphics g, Rectangle r, DiagramNode node)
		{
			// draw parent to child link lines
			foreach(DiagramNode child in node.Children)
			{
				PaintLink(g, r, node, child);

				// test for child nodes...
				if(child.IsExpanded)
					DrawLink(g, r, child);
			}
		}

		private void PaintLink(Graphics g, Rectangle r, DiagramNode parent, DiagramNode child)
		{
			// The cull box spans the two node centres in drawing coordinates, before the
			// transform.
			Point pp = parent.Position;
			Point cp = child.Position;

			int x;
			int right;
			if(pp.X > cp.X)
			{
				x = cp.X + ofsx;
				right = pp.X + ofsx;
			}
			else
			{
				x = pp.X + ofsx;
				right = cp.X + ofsx;
			}
			int y;
			int bottom;
			if(pp.Y > cp.Y)
			{
				y = cp.Y + ofsy;
				bottom = pp.Y + ofsy;
			}
			else
			{
				y = pp.Y + ofsy;
				bottom = cp.Y + ofsy;
			}

			Rectangle inter = new Rectangle(x, y, right - x, bottom - y);

			if(!PreCullNode(g, r, inter, null))
			{
				if (m_vertical)
				{
					// In Vertical layout the curve leaves the parent's right edge and enters the
					// child's left edge. The control points sit halfway between them horizontally,
					// which gives an S shape.
					int s_overlap = (nodeWidth / 2);
					int e_overlap = (nodeWidth / 2);

					int ctlh = (Math.Abs(pp.X + s_overlap - (cp.X - e_overlap)) / 2);
					Point s = new Point(pp.X + s_overlap, pp.Y);
					Point t = new Point(pp.X + s_overlap + ctlh, pp.Y);
					Point u = new Point(cp.X - e_overlap - ctlh, cp.Y + 2);
					Point v = new Point(cp.X - e_overlap, cp.Y + 2);

					s.Offset(ofsx, ofsy);
					t.Offset(ofsx, ofsy);
					u.Offset(ofsx, ofsy);
					v.Offset(ofsx, ofsy);

					if (child.LinkDirection == DiagramLinkDirection.Down)
					{
						// The arrowhead is drawn at the end point, then the line end is pulled
						// back 4 px to the left so the curve does not cover the arrow tip.
						PaintArrow(g, v, child.LinkColor, 3);
						v.Offset(-4, 0);
					}
					else if (child.LinkDirection == DiagramLinkDirection.Up)
					{
						// The arrow stands past the parent's +/- box, which covers the edge, level
						// with the link as the Down arrow is.
						s.Offset(5, 3);
						PaintArrow(g, s, child.LinkColor, 2);
						// Net shift of (9,0): the line starts past the arrow and level with the
						// link.
						s.Offset(4, -3);
					}

					using (Pen p = new Pen(child.LinkColor, 1))
					{
						p.DashStyle = child.LinkStyle;
						g.DrawBezier(p, s, t, u, v);
					}
				}
				else
				{
					// Example: parent (0,0) and child (144,100) give s=(0,12) and v=(144,88). Then
					// ctlh=38, t=(0,50) and u=(144,50), so the curve leaves downward and arrives
					// from above.
					int s_overlap = (nodeHeight / 2);
					int e_overlap = (nodeHeight / 2);

					int ctlh = (Math.Abs(pp.Y + s_overlap - (cp.Y - e_overlap)) / 2);
					Point s = new Point(pp.X, pp.Y + s_overlap);
					Point t = new Point(pp.X, pp.Y + s_overlap + ctlh);
					Point u = new Point(cp.X, cp.Y - e_overlap - ctlh);
					Point v = new Point(cp.X, cp.Y - e_overlap);

					s.Offset(ofsx, ofsy);
					t.Offset(ofsx, ofsy);
					u.Offset(ofsx, ofsy);
					v.Offset(ofsx, ofsy);

					if (child.LinkDirection == DiagramLinkDirection.Down)
					{
						// The arrow points down with its tip on the child's top edge, and the line
						// end is pulled up 4 px so the curve does not cover the tip.
						PaintArrow(g, v, child.LinkColor, 0);
						v.Offset(0, -4);
					}
					else if (child.LinkDirection == DiagramLinkDirection.Up)
					{
						// The arrow stands below the parent's +/- box, which covers the edge.
						s.Offset(0, 5);
						PaintArrow(g, s, child.LinkColor, 1);
						// Net shift of 9 px below the parent's bottom edge.
						s.Offset(0, 4);
					}

					using (Pen p = new Pen(child.LinkColor, 1))
					{
						p.DashStyle = child.LinkStyle;
						g.DrawBezier(p, s, t, u, v);
					}
				}
			}
		}

		/// <summary>
		/// Each arrow is a tip pixel plus three rows or columns, each 2 px wider than the last.
		/// Rows grow downward for 1, so it points up, and upward for 0, so it points down. For 2
		/// and 3 the columns are centred 3 px above pt. Any other value draws nothing.
		/// </summary>
		private void PaintArrow(Graphics g, Point pt, Color color, int dir)
		{
			// 0 = down, 1 = up, 2 = left end, 3 = right end
			using (Pen p = new Pen(color, 1))
			if(dir == 1)
			{
				g.DrawLine(p, pt, pt);
				g.DrawLine(p, pt.X - 1, pt.Y  + 1, pt.X + 1, pt.Y + 1);
				g.DrawLine(p, pt.X - 2, pt.Y  + 2, pt.X + 2, pt.Y + 2);
				g.DrawLine(p, pt.X - 3, pt.Y  + 3, pt.X + 3, pt.Y + 3);
			}
			else if(dir == 0)
			{
				g.DrawLine(p, pt, pt);
				g.DrawLine(p, pt.X - 1, pt.Y  - 1, pt.X + 1, pt.Y - 1);
				g.DrawLine(p, pt.X - 2, pt.Y  - 2, pt.X + 2, pt.Y - 2);
				g.DrawLine(p, pt.X - 3, pt.Y  - 3, pt.X + 3, pt.Y - 3);
			}
			else if(dir == 2)
			{
				g.DrawLine(p, pt, pt);
				g.DrawLine(p, pt.X + 1, pt.Y  - 4, pt.X + 1, pt.Y - 2);
				g.DrawLine(p, pt.X + 2, pt.Y  - 5, pt.X + 2, pt.Y - 1);
				g.DrawLine(p, pt.X + 3, pt.Y  - 6, pt.X + 3, pt.Y - 0);
			}
			else if(dir == 3)
			{
				g.DrawLine(p, pt, pt);
				g.DrawLine(p, pt.X - 1, pt.Y  - 4, pt.X - 1, pt.Y - 2);
				g.DrawLine(p, pt.X - 2, pt.Y  - 5, pt.X - 2, pt.Y - 1);
				g.DrawLine(p, pt.X - 3, pt.Y  - 6, pt.X - 3, pt.Y - 0);
			}
		}

		/// <summary>
		/// Parents are drawn before their children, and only expanded nodes are descended. A hidden
		/// node keeps the tranRect from the last time it was drawn.
		/// </summary>
		protected virtual void DrawNodes(Graphics g, Rectangle r)
		{
			foreach(DiagramNode parent in rootNodes)
			{
				DrawNode(g, r, parent);
			}
		}

		private void DrawNode(Graphics g, Rectangle r, DiagramNode node)
		{
			PaintNode(g, r, node);

			if(node.IsExpanded)
			{
				foreach(DiagramNode child in node.Children)
				{
					DrawNode(g, r, child);
				}
			}
		}

		/// <summary>
		/// Every node has the same nodeWidth x nodeHeight box centred on its Position. PreCullNode
		/// stores the node's tranRect before the cull test, so a node becomes hoverable only after
		/// it has been painted once.
		/// </summary>
		private void PaintNode(Graphics g, Rectangle r, DiagramNode node)
		{
			Point pos = node.Position;

			// shape points
			int x = pos.X - (nodeWidth / 2) + ofsx;
			int y = pos.Y - (nodeHeight / 2) + ofsy;
			int width = nodeWidth;
			int height = nodeHeight;

			Rectangle nr = new Rectangle(x, y ,width, height);

			if(!PreCullNode(g, r, nr, node))
			{

				// inner stuff
				Rectangle otherRect = new Rectangle(x + 1, y + 1, width - 2, height - 2);

				// draw flat node
				if(nodeFlat)
				{
					if(nodeShine) // draw shiny flat node
					{
						using (Brush b = new SolidBrush(ColorTools.CalculateColor(node.BackColor, Color.Black, 192))) g.FillRectangle(b, otherRect);

						Rectangle otherBottomRect = new Rectangle(x + 1, y + height - 5, width - 2, 5);
						Rectangle otherBottomRectv = otherBottomRect;
						otherBottomRectv.Inflate(0, 1);

						using (Brush b = new LinearGradientBrush(otherBottomRectv, ColorTools.CalculateColor(node.BackColor, Color.Black, 192), ColorTools.CalculateColor(node.BackColor, Color.White, 192), LinearGradientMode.ForwardDiagonal)) g.FillRectangle(b, otherBottomRect);
					}
					else // draw flat solid node
					{
						using (Brush b = new SolidBrush(node.BackColor)) g.FillRectangle(b, otherRect);
					}
				}
				else // draw blended gradient node...
				{
					using (Brush b = new LinearGradientBrush(otherRect, ColorTools.CalculateColor(node.BackColor, Color.White, 192), ColorTools.CalculateColor(node.BackColor, Color.Black, 192), LinearGradientMode.ForwardDiagonal)) g.FillRectangle(b, otherRect);
				}

				// draw shine
				if (nodeShine)
				{
					Rectangle shineTopRect = new Rectangle(x + 3, y + 2, width - 6, (height / 3) + 1);

					Rectangle shineTopRectv = shineTopRect;
					shineTopRectv.Inflate(0, 1);

					using (Brush b = new LinearGradientBrush(shineTopRectv, Color.FromArgb(255, Color.White), Color.FromArgb(96, Color.White), LinearGradientMode.ForwardDiagonal)) g.FillRectangle(b, shineTopRect);
				}
				// The nine points trace a rectangle with 2 px corner cuts, and the last point
				// closes the outline at the first.
				using (Pen p = new Pen(((lastNodeHit == node || lastNodeSel == node) ? Color.DarkRed : Color.Black), 1)) g.DrawLines(p, new Point[9] {new Point(x + 2, y), new Point(x + width - 2, y), new Point(x + width, y + 2), new Point(x + width, y + height - 2), new Point(x + width - 2, y + height), new Point(x + 2, y + height), new Point(x, y + height - 2), new Point(x, y + 2), new Point(x + 2, y)});

				// Two bevel rings: light lines along the top and left, dark lines along the bottom
				// and right. The inner ring is fainter than the outer one.
				ph = new Pen(ColorTools.CalculateColor(Color.White, node.BackColor, 192), 1);
				pd = new Pen(ColorTools.CalculateColor(Color.Black, node.BackColor, 96), 1);

				g.DrawLine(ph, new Point(x + 2, y + 1), new Point(x + width - 2, y + 1));
				g.DrawLine(ph, new Point(x + 1, y + height - 2), new Point(x + 1, y + 2));

				g.DrawLine(pd, new Point(x + width - 1, y + 2), new Point(x + width - 1, y + height - 2));
				g.DrawLine(pd, new Point(x + width - 2, y + height - 1), new Point(x + 2, y + height - 1));

				phl = new Pen(ColorTools.CalculateColor(Color.White, node.BackColor, 96), 1);
				pdl = new Pen(ColorTools.CalculateColor(Color.Black, node.BackColor, 32), 1);

				g.DrawLine(phl, new Point(x + 3, y + 2), new Point(x + width - 3, y + 2));
				g.DrawLine(phl, new Point(x + 2, y + height - 3), new Point(x + 2, y + 3));

				g.DrawLine(pdl, new Point(x + width - 2, y + 3), new Point(x + width - 2, y + height - 3));
				g.DrawLine(pdl, new Point(x + width - 3, y + height - 2), new Point(x + 3, y + height - 2));
				ph.Dispose(); pd.Dispose(); phl.Dispose(); pdl.Dispose();


				int textX = x + 4;
				// The text is centred vertically from the font height in a 14 px band, with 4 px
				// of padding on each side.
				RectangleF textR = new RectangleF(textX, y + (height / 2) - (Font.Height / 2), width - 8, 14);
				if(node.Icon != null)
				{
					g.DrawIcon(node.Icon, new Rectangle(x + 4, y + 4, 16, 16));
					// With an icon, the text moves right past the 16 px icon plus 4 px of spacing,
					// and is as much narrower.
					textX += 20;
					textR = new RectangleF(textX, y + (height / 2) - (Font.Height / 2), width - 28, 14);
				}
				using (Brush b = new SolidBrush(node.ForeColor)) g.DrawString(FitStrInRect(g, textR.Width, node.Text), Font, b, textR, StringFormat.GenericTypographic);
				// The 9x9 toggle box straddles the bottom edge at its centre (y+20..y+28 over the
				// edge at y+24), or in Vertical layout the right edge (x+116..x+124). The vertical
				// stroke is drawn only while collapsed, so "+" means the node has hidden children.
				if(node.Children.Count > 0)
				{
					int xcor;
					int ycor;
					if (m_vertical)
					{
						xcor = x + width - 4;
						ycor = y + height / 2 - 4;
					}
					else
					{
						xcor = (x + (width / 2)) - 4;
						ycor = y + height -4;
					}

					Pen ppen = new Pen(Color.Gray, 1);
					Pen spen = new Pen(Color.Silver, 1);
					Pen bpen = new Pen(Color.Black, 1);

					Rectangle r2 = new Rectangle(xcor, ycor, 9, 9);				

					LinearGradientBrush gbrush = new LinearGradientBrush
						(r2, Color.WhiteSmoke, Color.Gainsboro, LinearGradientMode.ForwardDiagonal);

					g.FillRectangle(gbrush, r2);
					g.DrawLine(ppen, xcor, ycor + 1, xcor, ycor + 7);
					g.DrawLine(ppen, xcor + 8, ycor + 1, xcor + 8, ycor + 7);
					g.DrawLine(ppen, xcor + 1, ycor, xcor + 7, ycor);
					g.DrawLine(ppen, xcor + 1, ycor + 8, xcor + 7, ycor + 8);

					// Silver corner pixels soften the box's square corners.
					g.DrawLine(spen, xcor, ycor, xcor, ycor);
					g.DrawLine(spen, xcor + 8, ycor, xcor + 8, ycor);
					g.DrawLine(spen, xcor, ycor + 8, xcor, ycor + 8);
					g.DrawLine(spen, xcor + 8, ycor + 8, xcor + 8, ycor + 8);

					g.DrawLine(bpen, xcor + 2, ycor + 4, xcor + 6, ycor + 4);

					if(!node.IsExpanded)
						g.DrawLine(bpen, xcor + 4, ycor + 2, xcor + 4, ycor + 6);
					ppen.Dispose(); spen.Dispose(); bpen.Dispose(); gbrush.Dispose();
				}
			}
		}

		#endregion

		#region Cull checks

		private bool PreCullNode(Graphics g, Rectangle r, Rectangle t, DiagramNode n)
		{
			// Returns true, meaning skip drawing, only when the box mapped through m_matrix misses
			// the client rectangle. Links pass null and store nothing.
			Region region = new Region(t);
			// transform it with the matrix we used to transform the graphics object
			region.Transform(m_matrix);
			// find the bounding rectangle...
			RectangleF tr = region.GetBounds(g);
			region.Dispose();

			if (n != null)
				n.tranRect = Rectangle.Round(tr);

			// The test area is the full client rectangle, scrollbar strips included.
			RectangleF rr = RectangleF.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);

			// test to see if it intersects the region we are drawing
			bool contains = rr.Contains(tr);
			bool intersects = rr.IntersectsWith(tr);

			if(contains || intersects)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Finds the child node under the mouse, if any, and shows its description.
		/// </summary>
		protected virtual bool MouseNodeHit(DiagramNode parent, Point mouse)
		{
			// Depth-first and in child order; each node is tested before its own children, and the
			// first match wins. The parent itself is not tested, since OnMouseMove tests roots.
			Rectangle r = ClientRectangle;
			foreach(DiagramNode n in parent.Children)
			{
				Rectangle nr = n.GetTranRect();
				// only check those that might be displayed...
				if(r.IntersectsWith(nr) && nr.Contains(mouse))
				{
					lastNR = nr;
					ttip.Active = true;
					ttip.SetToolTip(this, n.Description);
					lastNodeHit = n;
					Invalidate();
					return true;
				}
				else if(n.IsExpanded && MouseNodeHit(n, mouse))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Fits the passed (text, usually) string into the maximum width.
		/// </summary>
		private string FitStrInRect(Graphics g, float rw, string str)
		{
			// If the string is too wide, it is halved while still over twice the width and then
			// trimmed one character at a time, each time re-measured with "..." appended. For
			// example, in 100 px a 350 px text is halved first. When one character is left, it
			// plus "..." is returned even if still too wide.
			SizeF s = g.MeasureString(str, Font, Int32.MaxValue, StringFormat.GenericTypographic);
			float strw = s.Width;
			if(strw > rw)
			{
				do
				{
					if(str.Length == 1)
					{
						break;
					}
					if(strw > (rw * 2))
						str = str.Substring(0, str.Length / 2);
					else
						str = str.Substring(0, str.Length - 1);
					s = g.MeasureString(str + "...", Font, Int32.MaxValue, StringFormat.GenericTypographic);
					strw = s.Width;
				}
				while(strw > rw);

				str += "...";
			}
			return str;
		}
		#endregion

		#region Arrange stuff

		/// <summary>
		/// The level position (Y across, X in Vertical) of the deepest shown node of a tree.
		/// </summary>
		private int LevelEnd(DiagramNode node)
		{
			// Example: a root at y=-186 with an expanded child at -86 returns -86, so in the
			// default layout the next root goes at 14.
			int end = m_vertical ? node.Position.X : node.Position.Y;
			if (node.IsExpanded)
				foreach (DiagramNode n in node.Children)
					end = Math.Max(end, LevelEnd(n));
			return end;
		}

		private void Arrange(DiagramNode node, bool forceExpand, int startPos, int levPos, int levDist)
		{
			// Each child slot is nodeWidth + 24 = 144 px. With several children, the row starts
			// half of w slots left of levPos, so the row is centred under the parent.
			int w = node.Width();
			int rX = levPos;

			if(w > 1 && node.Children.Count > 1)
				rX = levPos - (int)((w / 2F) * (nodeWidth + 24));

			int off = 0;
			int lastw = 0;
			if(node.IsExpanded)
			{
				foreach(DiagramNode n in node.Children)
				{
					// lastw is half the child's own span in pixels. A child is centred in its
					// span, and off then advances by the full span. Example: if Width() is 2 at x
					// 0 with two width-1 children, rX=-144, so the children land at -72 and 72.
					lastw = (int)((n.Width(forceExpand) / 2F) * (nodeWidth + 24));

					if(n.Parent != null && n.Parent.Children.Count > 1)
						n.Position = new Point(rX + off + lastw, startPos);
					else
						n.Position = new Point(rX + off, startPos);
					if(n.Children.Count > 0)
					{
						if(forceExpand)
							n.Expand();
						Arrange(n, forceExpand, startPos + levDist, n.Position.X, levDist);
					}
					off += (lastw * 2);
				}
			}
		}

		private void VArrange(DiagramNode node, bool forceExpand, int startPos, int levPos, int levDist)
		{
			// Mirrors Arrange along Y, using VWidth and slots of nodeHeight * 2 = 48 px; each
			// level advances startPos along X.
			int w = node.VWidth();
			int rY = levPos;

			if(w > 1 && node.Children.Count > 1)
				rY = levPos - (int)((w / 2F) * (nodeHeight * 2));

			int off = 0;
			int lastw = 0;
			if(node.IsExpanded)
			{
				foreach(DiagramNode n in node.Children)
				{
					lastw = (int)((n.VWidth(forceExpand) / 2F) * (nodeHeight * 2));

					if(n.Parent != null && n.Parent.Children.Count > 1)
						n.Position = new Point(startPos, rY + off + lastw);
					else
						n.Position = new Point(startPos, rY + off);
					if(n.Children.Count > 0)
					{
						if(forceExpand)
							n.Expand();
						VArrange(n, forceExpand, startPos + levDist, n.Position.Y, levDist);
					}
					off += (lastw * 2);
				}
			}
		}
		#endregion
	}
}
