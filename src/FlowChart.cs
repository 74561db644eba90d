/*
 * Draws an interactive flow chart of nodes, each with expandable entries and side connections, and
 * lets the user select, drag, link, zoom and pan them with mouse and keyboard. Each paint fills
 * the backdrop in screen space, then sets a world-to-screen transform (zoom about the client
 * centre plus scroll) and draws nodes in z-order. While drawing, it records each node's boxes in
 * pixels in a list that the mouse handlers hit-test, so hits reflect the most recent paint.
 * Connection touch points are computed while nodes are drawn and then read by a second pass that
 * draws the Bezier links between them. The z-order list holds indices into the node collection and
 * is kept in step through the collection's add and remove events.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DraleRen.Forms.Helpers;

namespace DraleRen.Forms
{
	public class FlowChart : System.Windows.Forms.Control
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private FlowChartNodeCollection m_nodes;
		/// <summary>
		/// Indices into m_nodes in drawing order; DrawNodes paints position 0 first, so later
		/// entries appear on top and are found first by the hit test.
		/// </summary>
		private FrontBackList m_zorder;

		/// <summary>
		/// Rebuilt by PrepareGraphics each paint; DrawNode adds each drawn node's outline to the
		/// first region and cuts it from the second, which starts as the inset client rectangle.
		/// </summary>
		private Region m_nodesRendered;
		private Region m_nodesNegative;

		private Color m_bgColor = Color.FloralWhite;
		private LinearGradientBrush m_bgGradBrush;
		private SolidBrush m_bgBrush;
		private bool m_bgGradient = true;

		private Color m_borderColor = SystemColors.ControlDark;

		/// <summary>
		/// Rebuilt on every paint in drawing order; each entry holds pixel boxes for a node, its
		/// entry expanders and its connection slots, which OnMouseMove compares with mouse
		/// coordinates.
		/// </summary>
		private ArrayList m_renderedNodes;
		private Rectangle m_hitRect;
		/// <summary>
		/// Hit state from the last hit test in OnMouseMove; OnMouseDown and OnMouseUp act on these
		/// rather than testing again.
		/// </summary>
		private FlowChartNode m_hitNode;
		private FlowChartNodeEntry m_hitEntry;
		private FlowChartNodeConnection m_hitConn;
		private FlowChartNode m_selNode;

		/// <summary>
		/// Ends of a link being dragged: the start is fixed at mouse down, and the end is whichever
		/// connection the cursor is over.
		/// </summary>
		private FlowChartNodeConnection m_startConn;
		private FlowChartNodeConnection m_endConn;

		/// <summary>
		/// Cursor position in world units while a link is dragged; the dashed preview line ends
		/// here when no end connection is hovered.
		/// </summary>
		private PointF m_curLinkPoint;

		/// <summary>
		/// Scale from world units to pixels; the mouse wheel keeps it between 1/32 and 8.
		/// </summary>
		private float m_zoom = 1.0f;
		/// <summary>
		/// Scroll offsets in screen pixels, applied after scaling, so they do not change with zoom.
		/// </summary>
		private float m_vscroll = 0f;
		private float m_hscroll = 0f;
		private bool m_newLinkMode = false;
		private bool m_moveMode = false;
		/// <summary>
		/// Press point in world units for a node drag; Empty means no move has happened yet since
		/// the press.
		/// </summary>
		private PointF m_movePoint = PointF.Empty;
		private PointF m_oldNodeLoc = PointF.Empty;
		private bool m_panningMode = false;
		/// <summary>
		/// Pan anchor in world units, taken against m_oldHScroll and m_oldVScroll so it stays fixed
		/// while the live scroll changes.
		/// </summary>
		private PointF m_panPoint = PointF.Empty;
		/// <summary>
		/// Scroll at the start of the current pan stroke; Escape restores it and each mouse release
		/// commits the new scroll here.
		/// </summary>
		private float m_oldHScroll = 0f;
		private float m_oldVScroll = 0f;

		/// <summary>
		/// World-to-screen transform of the last paint, used to turn world paths into pixel hit
		/// boxes and to cull nodes.
		/// </summary>
		private Matrix m_matrix;

		/// <summary>
		/// Record for the node currently being drawn; DrawNodes creates a fresh one per node and
		/// the drawing helpers append expander and connection boxes to it.
		/// </summary>
		private RenderedNode m_rendNode;

		public FlowChart()
		{
			// Double buffering with all painting done in OnPaint avoids flicker, and ResizeRedraw
			// repaints on size changes because the chart is laid out around the client centre.
			SetStyle(
				ControlStyles.DoubleBuffer |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.StandardDoubleClick |
				ControlStyles.UserMouse |
				ControlStyles.UserPaint, true);

			InitializeComponent();

			m_nodes = new FlowChartNodeCollection();
			m_zorder = new FrontBackList();
			m_renderedNodes = new ArrayList();

			// Without these handlers a node added to Nodes would never enter the z-order and so
			// would never be drawn or hit.
			m_nodes.NodeAdded += new FlowChartNodeEventHandler(m_nodes_NodeAdded);
			m_nodes.NodeRemoved += new FlowChartNodeEventHandler(m_nodes_NodeRemoved);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public FlowChartNodeCollection Nodes
		{
			get { return m_nodes; }
		}

		public FlowChartNode SelectedNode
		{
			get { return m_selNode; }
		}

		public int SelectedIndex
		{
			get { return m_nodes.IndexOf(m_selNode); }
			// A negative value clears the selection; otherwise the node at that index becomes
			// selected. Only the stored reference changes: no node's isSelected flag is touched
			// and no repaint is requested.
			set
			{
				if(value < 0)
					m_selNode = null;
				else
					m_selNode = m_nodes[value];
			}
		}

		/// <summary>
		/// Base colour of the backdrop gradient; a new value shows at the next paint, as no repaint
		/// is requested here.
		/// </summary>
		public Color BackColor
		{
			get { return m_bgColor; }
			set { m_bgColor = value; }
		}

		public float Zoom
		{
			get { return m_zoom; }
			// Unlike the mouse wheel, this setter applies no range limit; the new scale takes
			// effect at the repaint it requests.
			set
			{
				m_zoom = value;
				this.Invalidate();
			}
		}

		public float HorizontalScroll
		{
			get { return m_hscroll; }
		}

		public float VerticalScroll
		{
			get { return m_vscroll; }
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			const int WM_GETDLGCODE = 0x0087;
			const int DLGC_WANTARROWS = 0x0001;
			const int DLGC_WANTCHARS = 0x0080;

			base.WndProc (ref m);

			// Adding the arrow and character flags to the default answer makes those keys come to
			// this control instead of being used for dialog navigation.
			if (m.Msg == WM_GETDLGCODE)
				m.Result = new IntPtr((DLGC_WANTARROWS | DLGC_WANTCHARS) | m.Result.ToInt32());
		}

		protected override void OnResize(EventArgs e)
		{
			// Everything is centred on the client area, so every node shifts when the size
			// changes.
			this.Invalidate();

			base.OnResize (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			Rectangle r = this.ClientRectangle;

			// Cleared first so the hit-test list only holds what this paint draws; culled nodes
			// get no entry and cannot be hit.
			m_renderedNodes.Clear();

			// The backdrop is drawn before the transform is set, so it fills the client rectangle
			// in pixels whatever the zoom and scroll.
			this.DrawBackdrop(g,r);

			this.PrepareGraphics(g,r);

			// The inset rectangle is the screen area that nodes are culled against.
			r.Inflate(-1,-1);

			this.DrawNodes(g,r);

			base.OnPaint(e);
		}

		#region Event Overrides
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// A left drag pans while panning mode is on. The first move records the anchor; later
			// moves set the scroll from the stroke's starting scroll plus the drag distance.
			if(m_panningMode)
			{
				if(e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if(m_panPoint != PointF.Empty)
					{
						PointF p = TranslateToCartesian(
							e.X,
							e.Y,
							m_oldHScroll,
							m_oldVScroll);

						// Example: at zoom 2, a 30-pixel drag gives dx = 15, so the scroll grows
						// by 30 pixels and the chart follows the cursor exactly.
						float dx = p.X - m_panPoint.X;
						float dy = p.Y - m_panPoint.Y;

						// The scroll is in screen pixels, so the world distance is zoomed back.
						m_hscroll = m_oldHScroll + dx * m_zoom;
						m_vscroll = m_oldVScroll + dy * m_zoom;
					}
					else
					{
						m_panPoint = TranslateToCartesian(
							e.X,
							e.Y,
							m_oldHScroll,
							m_oldVScroll);
					}
				}
			}
			else if(m_moveMode)
			{
				// During a node drag the hit test is skipped, so m_hitNode stays the pressed node
				// even when the cursor leaves it.
				if(m_hitNode != null)
				{
					if(e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						if(m_movePoint != PointF.Empty)
						{
							// The scroll does not change during a drag, so dx and dy are the
							// cursor's pixel motion divided by zoom. Example: at zoom 0.5, moving
							// 20 pixels shifts the node by 40 world units.
							PointF p = TranslateToCartesian(
								e.X,
								e.Y,
								m_hscroll,
								m_vscroll);

							float dx = p.X - m_movePoint.X;
							float dy = p.Y - m_movePoint.Y;

							// The node moves relative to where it was when the mouse was pressed,
							// plus the drag distance in world units, so it stays under the cursor.
							m_hitNode.NodeLocation = new PointF(m_oldNodeLoc.X + dx, m_oldNodeLoc.Y + dy);
						}
						else
						{
							// The first move after the press only records the start point; the
							// node starts moving on the next move.
							m_movePoint = TranslateToCartesian(
								e.X,
								e.Y,
								m_hscroll,
								m_vscroll);
						}
					}
				}
			}
			else
			{
				// Outside panning and dragging, the hit state is recomputed from the boxes
				// recorded by the last paint.
				m_hitRect = Rectangle.Empty;

				// While any hit item is still pressed, the old hit state is kept and the method
				// returns without repainting, so press and release act on the same item.
				if(m_hitNode != null)
				{
					if(m_hitNode.isPressed)
						return;

					m_hitNode.isHit = false;
				}

				if(m_hitEntry != null)
				{
					if(m_hitEntry.isPressed)
						return;

					m_hitEntry.isHit = false;
				}

				if(m_hitConn != null)
				{
					if(m_hitConn.isPressed)
						return;

					m_hitConn.isHit = false;
				}

				m_hitNode = null;
				m_hitEntry = null;
				m_hitConn = null;

				// The end connection is cleared on every move, so the link preview snaps to a
				// connection only while the cursor is over one.
				m_endConn = null;

				// Manual-Level Hit Test, front to back: the node drawn last is on top
				for(int i = m_renderedNodes.Count - 1; i >= 0; i--)
				{
					RenderedNode r = (RenderedNode) m_renderedNodes[i];

					// see if we're on this nodebox
					if(r.NodeBox.Contains(e.X,e.Y))
					{
						m_hitRect = r.NodeBox;

						// see if we're on entries
						for(int i2 = 0; i2 < r.EntryExpanders.Count; i2++)
						{
							RenderedExpander re = (RenderedExpander) r.EntryExpanders[i2];
							if(re.ExpanderBox.Contains(e.X,e.Y))
							{
								m_hitRect = re.ExpanderBox;
								m_hitEntry = re.Entry;
								break;
							}
						}

						// see if we're on connections
						for(int i2 = 0; i2 < r.Connections.Count; i2++)
						{
							RenderedConnection rc = (RenderedConnection) r.Connections[i2];
							if(rc.ConnectionBox.Contains(e.X,e.Y))
							{
								m_hitRect = rc.ConnectionBox;
								m_hitConn = rc.Connection;

								// Hovering a connection marks it as the link's end only while a
								// link is being dragged; this includes the start connection
								// itself, which OnMouseUp does not link.
								if(m_newLinkMode)
									m_endConn = m_hitConn;

								break;
							}
						}

						// set hit node
						m_hitNode = r.Node;
						break;
					}
				}
			}

			// The cursor is tracked in world units so the preview line is drawn under the same
			// transform as the touch points.
			if(m_newLinkMode)
				m_curLinkPoint = TranslateToCartesian(e.X,e.Y,this.HorizontalScroll,this.VerticalScroll);

			base.OnMouseMove(e);
			this.Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// presses are ignored while panning or while a new link is being dragged
			if(!m_panningMode && !m_newLinkMode)
			{
				// A press on empty space changes no state here; OnMouseUp then clears the
				// selection.
				if(m_hitNode != null)
				{
					// The pressed node's position in the z-order is looked up from its collection
					// index and passed to BringToFront.
					m_zorder.BringToFront(m_zorder.IndexOf(m_nodes.IndexOf(m_hitNode)));

					m_hitNode.isPressed = true;

					// A press on an expander marks the entry as pressed instead of the node, which
					// gives the expander its pressed look.
					if(m_hitEntry != null)
					{
						m_hitEntry.isPressed = true;
						m_hitNode.isPressed = false;
					}

					// A press on a connection starts link dragging; any other press on the node,
					// including one on an expander, starts a move from the node's current
					// location.
					if(m_hitConn != null)
					{
						m_hitNode.isPressed = false;
						m_startConn = m_hitConn;
						m_newLinkMode = true;
					}
					else
					{
						// enable movemode
						m_moveMode = true;
						m_oldNodeLoc = m_hitNode.NodeLocation;
					}
				}
			}

			base.OnMouseDown(e);
			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing ends one pan stroke: the anchor is cleared and the current scroll becomes
			// the base for the next stroke and for Escape.
			if(m_panningMode)
			{
				m_panPoint = PointF.Empty;

				m_oldHScroll = m_hscroll;
				m_oldVScroll = m_vscroll;
			}

			if(m_moveMode)
			{
				// Clearing the drag state lets the next press start fresh; the node keeps its new
				// location.
				m_movePoint = PointF.Empty;
				m_oldNodeLoc = PointF.Empty;
				m_moveMode = false;
			}

			if(m_newLinkMode)
			{
				// Released over another connection, the drag links the start connection to it;
				// the start and end are then cleared.
				if(m_startConn != null && m_endConn != null && m_endConn != m_startConn)
					m_startConn.Links.Add(new FlowChartConnectionLink(m_endConn));
				m_endConn = m_startConn = null;
				m_newLinkMode = false;
			}

			// A release over a node selects it and deselects any other node; with an expander hit,
			// the release also toggles that entry.
			if(m_hitNode != null)
			{
				if(m_selNode != null && m_selNode != m_hitNode)
					m_selNode.isSelected = false;

				m_hitNode.isPressed = false;
				m_hitNode.isSelected = true;
				m_selNode = m_hitNode;

				if(m_hitEntry != null)
				{
					if(m_hitEntry.Expanded)
						m_hitEntry.Collapse();
					else
						m_hitEntry.Expand();

					m_hitEntry.isPressed = false;
				}
			}
			else
			{
				// A release with no node under the cursor clears the selection and all of that
				// node's flags.
				if(m_selNode != null)
				{
					m_selNode.isHit = false;
					m_selNode.isPressed = false;
					m_selNode.isSelected = false;
					m_selNode = null;
				}
			}

			base.OnMouseUp(e);
			this.Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// adjust zoom
			if(e.Delta < 0)
				m_zoom *= 0.9f;
			else if(e.Delta > 0)
				m_zoom *= 1.1f;

			// Zoom is clamped to the range 1/32 to 8 after stepping.
			if(m_zoom < 0.03125f)
				m_zoom = 0.03125f;

			if(m_zoom > 8.0f)
				m_zoom = 8.0f;

			base.OnMouseWheel(e);
			this.Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(m_panningMode)
			{
				// Escape restores the scroll saved at the start of panning or at the last mouse
				// release during it.
				if(e.KeyCode == Keys.Escape)
				{
					m_hscroll = m_oldHScroll;
					m_vscroll = m_oldVScroll;
					base.Invalidate();
				}
			}
			else
			{
				// A held Space sends repeated key-downs; once panning is on they fall into the
				// branch above, so the saved scroll is not overwritten.
				if(e.KeyCode == Keys.Space)
				{
					// enable panning
					m_panningMode = true;
					m_oldHScroll = m_hscroll;
					m_oldVScroll = m_vscroll;
				}
			}

			base.OnKeyDown (e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Releasing any key ends panning, not only Space.
			if(m_panningMode)
			{
				m_panPoint = PointF.Empty;

				// disable panning
				m_panningMode = false;

				m_oldHScroll = 0f;
				m_oldVScroll = 0f;
			}

			base.OnKeyUp (e);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The amounts are screen pixels, because the scroll is applied after the zoom.
		/// </summary>
		public void ScrollBy(float hamt, float vamt)
		{
			m_hscroll += hamt;
			m_vscroll += vamt;
			
			this.Invalidate();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Converts a mouse point into world coordinates. It removes the scroll and the half-size
		/// origin and divides by the zoom. Example: on a 400x300 client with scroll (10,0) and
		/// zoom 2, the mouse point (230,150) maps to (10,0).
		/// </summary>
		private PointF TranslateToCartesian(int x, int y, float hscr, float vscr)
		{
			float ox = this.ClientRectangle.Width / 2f;
			float oy = this.ClientRectangle.Height / 2f;

			float xt = x;
			float yt = y;

			// take out the scroll amount
			xt -= hscr;
			yt -= vscr;

			// take out the origin
			xt -= ox;
			yt -= oy;

			return new PointF(xt / m_zoom,yt / m_zoom);
		}
		#endregion

		#region Virtual Methods
		protected virtual void PrepareGraphics(Graphics g, Rectangle r)
		{
			Matrix m = new Matrix();
			// Appending the scale and then both translations gives screen = world × zoom + half
			// the client size + scroll, which TranslateToCartesian reverses.
			m.Scale(m_zoom,m_zoom,MatrixOrder.Append);

			float ox = this.ClientRectangle.Width / 2;
			float oy = this.ClientRectangle.Height / 2;

			m.Translate(ox,oy,MatrixOrder.Append);
			m.Translate(m_hscroll,m_vscroll,MatrixOrder.Append);

			g.Transform = m;

			g.SmoothingMode = SmoothingMode.AntiAlias;

			// save this off for comparison later
			m_nodesRendered = new Region();
			m_nodesNegative = new Region(r);
			// The same matrix is kept for hit boxes and culling during this paint.
			m_matrix = m;
		}

		protected virtual void DrawBackdrop(Graphics g, Rectangle r)
		{
			// The gradient runs top to bottom from a lightened to a darkened backdrop colour; the
			// plain fill is used only when m_bgGradient is off.
			if(m_bgGradient)
			{
				Color clrTop = ColorTools.CalculateColor(m_bgColor,Color.White,200);
				Color clrBot = ColorTools.CalculateColor(m_bgColor,Color.Black,235);
			
				using(Brush b = new LinearGradientBrush(r,clrTop,clrBot,LinearGradientMode.Vertical))
					g.FillRectangle(b,r);
			}
			else
			{
				using(Brush b = new SolidBrush(m_bgColor))
					g.FillRectangle(b,r);
			}

			// A 2-pixel border is drawn over the fill at the client edges.
			using(Pen p = new Pen(m_borderColor,2))
				g.DrawRectangle(p,r);
		}

		protected virtual void DrawNodes(Graphics g, Rectangle r)
		{
			// pass 1 - iterate through nodes in z-order and prerender
			for(int i = 0; i < m_zorder.Count; i++ )
			{
				FlowChartNode node = m_nodes[m_zorder[i]];
				m_rendNode = new RenderedNode();
				m_rendNode.Node = node;
				
				// render ourselves
				this.DrawNode(g,r,node);

				// save state
				m_renderedNodes.Add(m_rendNode);
			}

			// pass 2 - iterate through nodes in any order and render linkages
			for(int i = 0; i < m_zorder.Count; i++ )
			{
				// Links are drawn only after every visible node, so they lie on top of all nodes.
				// Culled nodes keep touch points from an earlier paint, because DrawNode returns
				// before laying out their connections.
				FlowChartNode node = m_nodes[m_zorder[i]];
				this.RenderLinkages(g,r,node);
			}

			// render new link
			if(m_newLinkMode && m_startConn != null)
			{
				Pen p = new Pen(Color.FromArgb(128,Color.Black),2);
				p.DashStyle = DashStyle.DashDotDot;

				// With an end connection hovered, the preview snaps to its touch point; otherwise
				// it ends at the last recorded cursor point, if one has been recorded.
				if(m_endConn != null)
					// render to end connection
					g.DrawLine(p,m_startConn.TouchPoint,m_endConn.TouchPoint);
				else
				{
					if(m_curLinkPoint != PointF.Empty)
					{
						// render to cursor
						g.DrawLine(p,m_startConn.TouchPoint,m_curLinkPoint);
					}
				}
				p.Dispose();
			}
		}

		protected virtual void DrawNode(Graphics g, Rectangle r, FlowChartNode node)
		{
			// Nodes whose pixel bounds miss the inset client area are skipped entirely, so they
			// get no hit boxes and their touch points are not updated.
			if(this.PreCullNode(g,r,node))
				return;

			PointF loc = node.NodeLocation;
			SizeF siz = node.NodeSize;
			RectangleF rt = new RectangleF(loc,siz);

			// Each corner arc starts at the node's edge and bulges out by 15, so the outline's
			// bounds are NodeSize plus 15 each way. Example: location (0,0) and size 100x50 give
			// bounds from (0,0) to (115,65).
			GraphicsPath path = new GraphicsPath();
			path.AddArc(loc.X,loc.Y,15,15,180,90);
			path.AddArc(loc.X + siz.Width,loc.Y,15,15,270,90);
			path.AddArc(loc.X + siz.Width,loc.Y + siz.Height,15,15,0,90);
			path.AddArc(loc.X,loc.Y + siz.Height,15,15,90,90);
			path.CloseFigure();

			// manual hittest rendering
			Rectangle r2 = Rectangle.Round(path.GetBounds());
			// r2 is the world bounds used to lay out the text, icon and connection bars; NodeBox
			// is the same outline under the paint transform, in pixels, for hit testing.
			m_rendNode.NodeBox = Rectangle.Round(path.GetBounds(m_matrix));

			Brush fill = null;

			if(node.Gradient)
			{
				Color clrTop = ColorTools.CalculateColor(node.BackColor,Color.White,192);
				Color clrBot = ColorTools.CalculateColor(node.BackColor,Color.Black,192);
			
				// A pressed node swaps the gradient ends so it looks pushed in.
				if(node.isPressed)
					fill = new LinearGradientBrush(r2,clrBot,clrTop,LinearGradientMode.ForwardDiagonal);
				else
					fill = new LinearGradientBrush(r2,clrTop,clrBot,LinearGradientMode.ForwardDiagonal);
			}
			else
			{
				fill = new SolidBrush(node.BackColor);
			}

			g.FillPath(fill,path);

			Pen border = new Pen(node.BorderColor,node.BorderSize);

			// The selected node is shown by a dashed border.
			if(node.isSelected)
				border.DashStyle = DashStyle.Dash;

			g.DrawPath(border,path);
			fill.Dispose();
			border.Dispose();

			// render our textual representation
			this.RenderNodeText(g,r2,node);

			// render icon
			this.RenderNodeIcon(g,r2,node);

			// render connections
			this.RenderConnections(g,r2,node);

			// Region ops
			m_nodesRendered.Union(path);
			m_nodesNegative.Exclude(path);
			path.Dispose();
		}

		protected virtual void RenderNodeText(Graphics g, Rectangle r, FlowChartNode node)
		{
			// adjust for padding
			Rectangle r2 = Rectangle.FromLTRB(r.Left + 20,r.Top + 20,r.Right - 20,r.Bottom - 20);

			// measure string
			SizeF siz = StringTools.MeasureDisplayString(g,node.Text,node.Font);
			int w = (int) siz.Width;
			int h = (int) siz.Height;
			// The title's box starts at the inset's top-left and is one measured line tall; a
			// title wider than the inset gets the full inset width instead of its own.
			Brush fore = new SolidBrush(node.ForeColor);

			// see if title is wider than available space
			if(w > r2.Width)
			{
				// draw at badsize
				g.DrawString(
					node.Text,
					node.Font,
					fore,
					RectangleF.FromLTRB(r2.Left,r2.Top,r2.Right,r2.Top + h),
					StringFormat.GenericTypographic);
			}
			else
			{
				// draw at exact size
				g.DrawString(
					node.Text,
					node.Font,
					fore,
					RectangleF.FromLTRB(r2.Left,r2.Top,r2.Left + w,r2.Top + h),
					StringFormat.GenericTypographic);
			}
			fore.Dispose();

			// render entries
			Rectangle r3 = Rectangle.FromLTRB(r2.Left,r2.Top + h + 1,r2.Right,r2.Bottom);
			// Entries start one unit below the title and use the inset's width down to its bottom.
			this.RenderNodeEntries(g,r3,node);
		}

		protected virtual void RenderNodeEntries(Graphics g, Rectangle r, FlowChartNode node)
		{
			int count = node.Entries.Count;

			if(count > 0)
			{
				// Entries are clipped to their area, replacing any earlier clip; the clip is reset
				// at the end.
				g.SetClip(r,CombineMode.Replace);
				
				StringFormat sf = StringFormat.GenericTypographic;
				sf.Alignment = StringAlignment.Near;
				sf.Trimming = StringTrimming.EllipsisWord;

				// top is the running y position; each visible entry advances it by its title
				// height plus 2, and an expanded one also by its description height plus 2.
				int top = r.Top;

				for(int i = 0; i < count; i++)
				{
					FlowChartNodeEntry entry = node.Entries[i];

					// Hidden entries take no space and get no expander hit box.
					if(entry.Visible)
					{
						Font f2 = new Font(entry.Font,FontStyle.Bold);
						Brush fore = new SolidBrush(entry.ForeColor);

						SizeF siz = StringTools.MeasureDisplayString(g,entry.Text,f2);
						int w = (int) siz.Width;
						int h = (int) siz.Height;

						// Entry titles are indented 12 units to leave room for the expander, and
						// their width is capped at the full area width.
						if(w > r.Width)
							w = r.Width;

						Rectangle r2 = Rectangle.FromLTRB(
							r.Left + 12,
							top,
							r.Left + 12 + w,
							top + h);

						g.DrawString(
							entry.Text,
							f2,
							fore,
							RectangleF.FromLTRB(r2.Left,r2.Top,r2.Right,top + h),
							sf);

						// render expander
						Rectangle r3 = Rectangle.FromLTRB(
							r.Left + 1,
							top + h / 2 - 4,
							r.Left + 9,
							top + 10);

						// The expander spans x from 1 to 9 and y from the title's middle less 4
						// down to top + 10, so its height depends on the title height. Example: a
						// 12-unit title gives y from top + 2 to top + 10.
						this.RenderExpander(g,r3,entry.Expanded,entry.isPressed,entry.ForeColor);

						// manual hittest rendering
						GraphicsPath path = new GraphicsPath();
						// Its hit box is the expander rectangle under the paint transform, in
						// pixels.
						path.AddRectangle(r3);

						RenderedExpander rex = new RenderedExpander();
						rex.Entry = entry;
						rex.ExpanderBox = Rectangle.Round(path.GetBounds(m_matrix));
						path.Dispose();

						m_rendNode.EntryExpanders.Add(rex);

						top += h + 2;

						if(entry.Expanded)
						{
							siz = StringTools.MeasureDisplayString(g,entry.Description,entry.Font);
							w = (int) siz.Width;
							h = (int) siz.Height;

							int w2 = w;
							int h2 = h;

							// Estimates the wrapped description's size: each pass removes one
							// line's width and roughly doubles the height, stopping near three
							// lines. Example: h = 10, width 250 and 100 units available give w2 =
							// 150, h2 = 21, then w2 = 50, h2 = 43. Since 250 exceeds 100, the
							// width then becomes the area width less 25, here 89.
							while(w2 > r.Width - 14 && h2 <= h * 3 + 3)
							{
								w2 -= r.Width - 14;
								h2 += h2 + 1;
							}

							if(w > r.Width - 14)
								w2 = r.Width - 25; // OVERHANG

							r2 = Rectangle.FromLTRB(
								r.Left + 12,
								top,
								r.Left + 12 + w2,
								top + h2);

							RectangleF rf2 = RectangleF.FromLTRB(r2.Left,r2.Top,r2.Right,r2.Bottom);

							g.DrawString(
								entry.Description,
								entry.Font,
								fore,
								rf2,
								sf);

							top += h2 + 2;
						}
						f2.Dispose();
						fore.Dispose();

					}

				}

				g.ResetClip();
			}
		}

		protected virtual void RenderExpander(Graphics g, Rectangle r, bool expanded, bool pressed, Color c)
		{
			// Black is special-cased to a grey gradient; any other colour runs from itself to a
			// darker shade of itself.
			Color color = ColorTools.CalculateColor(c,Color.Black,64);
			Pen clean = new Pen(color,1);

			GraphicsPath path = new GraphicsPath();
			// The four lines stop one unit short of each corner, so closing the figure cuts the
			// corners diagonally.
			path.AddLine(r.Left + 1,r.Top,r.Left + r.Width - 1,r.Top);
			path.AddLine(r.Left + r.Width,r.Top + 1,r.Left + r.Width,r.Top + r.Height - 1);
			path.AddLine(r.Left + r.Width - 1,r.Top + r.Height,r.Left + 1,r.Top + r.Height);
			path.AddLine(r.Left,r.Top + r.Height - 1,r.Left,r.Top + 1);
			path.CloseFigure();

			Rectangle r2 = Rectangle.Round(path.GetBounds());

			Color topc = c;
			Color botc = topc;

			if(c == Color.Black)
			{
				topc = Color.Gainsboro;
				botc = Color.DarkGray;
			}
			else
			{
				botc = ColorTools.CalculateColor(topc,Color.Black,165);
			}

			// The minus and plus strokes use the rectangle inset by one, while the fill uses the
			// full outline's bounds.
			r.Inflate(-1,-1);

			using(Brush b = pressed ? new LinearGradientBrush(r2,botc,topc,LinearGradientMode.Vertical) : new LinearGradientBrush(r2,topc,botc,LinearGradientMode.Vertical))
				g.FillPath(b,path);

			g.DrawPath(clean,path);

			// Antialiasing is off for the one-unit minus and plus strokes and is then restored to
			// the AntiAlias set by PrepareGraphics.
			g.SmoothingMode = SmoothingMode.Default;

			g.DrawLine(clean,r.Left + 1,r.Top + r.Height / 2,r.Left + r.Width - 1,r.Top + r.Height / 2);

			// A collapsed entry shows a plus; an expanded one shows only the minus.
			if(!expanded)
				g.DrawLine(clean,r.Left + r.Width / 2,r.Top + 1,r.Left + r.Width / 2,r.Top + r.Height - 1);

			g.SmoothingMode = SmoothingMode.AntiAlias;
			clean.Dispose();
			path.Dispose();
		}

		/// <summary>
		/// Draws nothing here; being virtual, it can be overridden to draw inside the node bounds.
		/// </summary>
		protected virtual void RenderNodeIcon(Graphics g, Rectangle r, FlowChartNode node)
		{
		}

		protected virtual void RenderConnections(Graphics g, Rectangle r, FlowChartNode node)
		{
			int count = node.Connections.Count;

			FlowChartNodeConnection conn = null;

			// The side arrays are indexed 0 Top, 1 Bottom, 2 Left, 3 Right. connCounts counts
			// connections per side; renderedConns first counts those with text, then serves as the
			// slot cursor in the second loop.
			bool[] collapsed = new bool[4];
			int[] renderedConns = new int[4];
			int[] connCounts = new int[4];

			if(count > 0)
			{
				// count how many connections we need
				for(int i = 0; i < count; i++)
				{
					conn = node.Connections[i];

					switch(conn.Side)
					{
						case FlowChartNodeSide.Top:
							connCounts[0]++;

							if(conn.Text != String.Empty)
								renderedConns[0]++;

							break;

						case FlowChartNodeSide.Bottom:
							connCounts[1]++;

							if(conn.Text != String.Empty)
								renderedConns[1]++;

							break;

						case FlowChartNodeSide.Left:
							connCounts[2]++;

							if(conn.Text != String.Empty)
								renderedConns[2]++;

							break;

						case FlowChartNodeSide.Right:
							connCounts[3]++;

							if(conn.Text != String.Empty)
								renderedConns[3]++;

							break;
					}
				}

				// A side where no connection has text is collapsed to a semicircle; its
				// connections get no slot and no hit box, so a drag can neither start nor end on
				// them.
				if(renderedConns[0] == 0)
					collapsed[0] = true;

				if(renderedConns[1] == 0)
					collapsed[1] = true;

				if(renderedConns[2] == 0)
					collapsed[2] = true;

				if(renderedConns[3] == 0)
					collapsed[3] = true;

				// render connection chunks
				Rectangle topr = this.RenderConnectionBar(g,r,FlowChartNodeSide.Top,node,connCounts[0],collapsed[0]);
				Rectangle botr = this.RenderConnectionBar(g,r,FlowChartNodeSide.Bottom,node,connCounts[1],collapsed[1]);
				Rectangle lefr = this.RenderConnectionBar(g,r,FlowChartNodeSide.Left,node,connCounts[2],collapsed[2]);
				Rectangle rigr = this.RenderConnectionBar(g,r,FlowChartNodeSide.Right,node,connCounts[3],collapsed[3]);

				// set screen coords now that we have correct counts
				// render connection texts, if any
				renderedConns[0] = 0;
				renderedConns[1] = 0;
				renderedConns[2] = 0;
				renderedConns[3] = 0;
				
				for(int i = 0; i < count; i++)
				{
					conn = node.Connections[i];

					switch(conn.Side)
					{
						case FlowChartNodeSide.Top:
							
							if(connCounts[0] > 0 && !collapsed[0])
							{
								int wid = topr.Width / connCounts[0];

								Rectangle r2 = Rectangle.FromLTRB(
									topr.Left + wid * renderedConns[0],
									topr.Top,
									topr.Left + wid * renderedConns[0] + wid,
									topr.Bottom);

								this.RenderConnectionBox(g,r2,conn);

								conn.TouchPoint = new PointF(r2.Left + r2.Width / 2,r2.Top);

								renderedConns[0]++;
							}
							else
							{
								// On a collapsed side every connection shares one touch point, the
								// middle of the bar's outer edge.
								conn.TouchPoint = new PointF(topr.Left + topr.Width / 2,topr.Top);
							}

							break;

						case FlowChartNodeSide.Bottom:

							if(connCounts[1] > 0 && !collapsed[1])
							{
								int wid = botr.Width / connCounts[1];

								Rectangle r2 = Rectangle.FromLTRB(
									botr.Left + wid * renderedConns[1],
									botr.Top,
									botr.Left + wid * renderedConns[1] + wid,
									botr.Bottom);

								this.RenderConnectionBox(g,r2,conn);

								conn.TouchPoint = new PointF(r2.Left + r2.Width / 2,r2.Bottom);

								renderedConns[1]++;
							}
							else
							{
								conn.TouchPoint = new PointF(botr.Left + botr.Width / 2,botr.Bottom);
							}

							break;

						// Left and Right connections are laid out down their bars, as Top and Bottom
						// are along theirs.
						case FlowChartNodeSide.Left:
						case FlowChartNodeSide.Right:

							// When the side is expanded, bar is narrowed to the connection's slot
							// so the touch point lands at that slot's middle; on a collapsed side
							// it stays the whole bar.
							int side = (conn.Side == FlowChartNodeSide.Left) ? 2 : 3;
							Rectangle bar = (side == 2) ? lefr : rigr;

							if(connCounts[side] > 0 && !collapsed[side])
							{
								int hgt = bar.Height / connCounts[side];

								bar = Rectangle.FromLTRB(
									bar.Left,
									bar.Top + hgt * renderedConns[side],
									bar.Right,
									bar.Top + hgt * renderedConns[side] + hgt);

								this.RenderConnectionBox(g,bar,conn);

								renderedConns[side]++;
							}

							conn.TouchPoint = new PointF((side == 2) ? bar.Left : bar.Right,bar.Top + bar.Height / 2);

							break;
					}
				}
			}
		}

		/// <summary>
		/// Draws a connection's text in its slot of the bar and records the slot as its hit box.
		/// </summary>
		private void RenderConnectionBox(Graphics g, Rectangle r, FlowChartNodeConnection conn)
		{
			this.RenderConnectionText(g,r,conn);

			// manual hittest rendering
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(r);

			RenderedConnection rcon = new RenderedConnection();
			rcon.Connection = conn;
			// Converted to pixels with the paint transform so OnMouseMove can compare it with raw
			// mouse coordinates.
			rcon.ConnectionBox = Rectangle.Round(path.GetBounds(m_matrix));
			path.Dispose();

			m_rendNode.Connections.Add(rcon);
		}

		protected virtual void RenderConnectionText(Graphics g, Rectangle r, FlowChartNodeConnection conn)
		{
			// measure string
			SizeF siz = StringTools.MeasureDisplayString(g,conn.Text,conn.Font);
			// The text box is capped at the slot width and centred in the slot; its height stays
			// the measured height even if the slot is shorter.
			int w = (int) siz.Width;
			int h = (int) siz.Height;

			// see if connection is wider than available space
			if(w > r.Width)
			{
				w = r.Width;
			}

			StringFormat sf = StringFormat.GenericTypographic;
			sf.Alignment = StringAlignment.Near;
			sf.Trimming = StringTrimming.Character;

			// draw centered at location
			using(Brush fore = new SolidBrush(conn.ForeColor))
			g.DrawString(
				conn.Text,
				conn.Font,
				fore,
				RectangleF.FromLTRB(r.Left + r.Width / 2 - w / 2f,r.Top + r.Height / 2 - h / 2f,r.Left + r.Width / 2 + w / 2f,r.Top + r.Height / 2 + h / 2f),
				sf);
		}

		protected virtual Rectangle RenderConnectionBar(Graphics g, Rectangle r, FlowChartNodeSide side, FlowChartNode node, int count, bool collapse)
		{
			// A side with no connections draws nothing and returns Rectangle.Empty.
			if(count > 0)
			{
				GraphicsPath path = new GraphicsPath();

				// width - 14, 10 up, 10 down, height - 20
				switch(side)
				{
					case FlowChartNodeSide.Top:
						
						// Collapsed, the top is a 20-unit half circle centred on the top edge; a 0
						// to 180 degree sweep in GDI+'s downward y gives the half inside the node.
						if(collapse)
						{
							path.AddArc(r.Left + r.Width / 2 - 10,r.Top - 10,20,20,0,180);
							path.CloseFigure();
						}
						else
						{
							// Expanded, the top bar starts 16 units in from each end and drops
							// about 20 units into the node through 10-unit corner arcs.
							path.AddLine(r.Left + 16,r.Top,r.Left + r.Width - 16,r.Top);
							path.AddArc(r.Left + r.Width - 26,r.Top + 10,10,10,0,90);
							path.AddArc(r.Left + 16,r.Top + 10,10,10,90,90);
							path.AddLine(r.Left + 16,r.Top + 10,r.Left + 16,r.Top);
						}

						break;

					case FlowChartNodeSide.Bottom:

						if(collapse)
						{
							path.AddArc(r.Left + r.Width / 2 - 10,r.Top + r.Height - 20,20,20,180,180);
							path.CloseFigure();
						}
						else
						{
							path.AddLine(r.Left + r.Width - 16,r.Top + r.Height,r.Left + 16,r.Top + r.Height);
							path.AddArc(r.Left + 16,r.Top + r.Height - 20,10,10,180,90);
							path.AddArc(r.Left + r.Width - 26,r.Top + r.Height - 20,10,10,270,90);
							path.AddLine(r.Left + r.Width - 16,r.Top + r.Height - 10,r.Left + r.Width - 16,r.Top + r.Height);
						}

						break;

					case FlowChartNodeSide.Left:

						if(collapse)
						{
							path.AddArc(r.Left,r.Top + r.Height / 2 - 10,20,20,270,180);
							path.CloseFigure();
						}
						else
						{
							path.AddLine(r.Left,r.Top + 16,r.Left,r.Top + r.Height - 16);
							path.AddArc(r.Left,r.Top + r.Height - 26,10,10,90,-90);
							path.AddArc(r.Left,r.Top + 16,10,10,0,-90);
							path.AddLine(r.Left + 10,r.Top + 16,r.Left,r.Top + 16);
						}

						break;

					case FlowChartNodeSide.Right:

						if(collapse)
						{
							path.AddArc(r.Left + r.Width - 20,r.Top + r.Height / 2 - 10,20,20,90,180);
							path.CloseFigure();
						}
						else
						{
							path.AddLine(r.Left + r.Width,r.Top + 16,r.Left + r.Width,r.Top + r.Height - 16);
							path.AddArc(r.Left + r.Width - 10,r.Top + r.Height - 26,10,10,90,90);
							path.AddArc(r.Left + r.Width -10,r.Top + 16,10,10,180,90);
							path.AddLine(r.Left + r.Width - 10,r.Top + 16,r.Left + r.Width,r.Top + 16);
						}

						break;
				}

				// The bar path's world bounds serve both as the gradient box and as the value
				// returned for slot layout.
				Rectangle r2 = Rectangle.Round(path.GetBounds());

				Brush fill = null;

				if(node.Gradient)
				{
					Color clrTop = ColorTools.CalculateColor(node.ConnectionColor,Color.White,200);
					Color clrBot = ColorTools.CalculateColor(node.ConnectionColor,Color.Black,200);

					fill = new LinearGradientBrush(r2,clrTop,clrBot,LinearGradientMode.ForwardDiagonal);
				}
				else
				{
					fill = new SolidBrush(node.ConnectionColor);
				}

				g.FillPath(fill,path);

				if(count > 1)
				{
					Pen pw = new Pen(Color.FromArgb(128,Color.White),1);
					Pen pb = new Pen(Color.FromArgb(128,Color.Black),1);

					// The dividers split the bar's width into count equal parts, or for the Left and
					// Right bars their height, as the connections are laid out. Example: a
					// 120-pixel bar with 3 connections gets lines at 40 and 80.
					bool down = (side == FlowChartNodeSide.Left || side == FlowChartNodeSide.Right);
					int wid = (down ? r2.Height : r2.Width) / count;

					// draw out dividers
					for(int i = 0; i < count - 1; i++)
					{
						int x = r2.Left + wid * (i + 1);
						int y = r2.Top + wid * (i + 1);

						if(down)
						{
							// Each divider is a half-transparent black line followed, one unit
							// further on, by a half-transparent white one.
							g.DrawLine(pb,r2.Left,y,r2.Right,y);
							g.DrawLine(pw,r2.Left,y + 1,r2.Right,y + 1);
						}
						else
						{
							g.DrawLine(pb,x,r2.Top,x,r2.Bottom);
							g.DrawLine(pw,x + 1,r2.Top,x + 1,r2.Bottom);
						}
					}
					pw.Dispose();
					pb.Dispose();
				}

				using(Pen p = new Pen(node.BorderColor,1))
					g.DrawPath(p,path);
				fill.Dispose();
				path.Dispose();

				return r2;
			}
			else
				return Rectangle.Empty;
		}

		protected virtual void RenderLinkages(Graphics g, Rectangle r, FlowChartNode node)
		{
			for(int i = 0; i < node.Connections.Count; i++)
			{
				// first render any connections the connection has
				this.RenderConnectionLinks(g,r,node.Connections[i]);
			}
		}

		protected virtual void RenderConnectionLinks(Graphics g, Rectangle r, FlowChartNodeConnection conn)
		{
			// for each link,
			for(int i = 0; i < conn.Links.Count; i++)
			{
				// render a curved line to the connection point
				FlowChartConnectionLink link = conn.Links[i];

				// calc out curves
				PointF c1 = PointF.Empty;
				PointF c2 = PointF.Empty;

				// Both ends are world touch points set when the two nodes were last laid out.
				PointF p1 = conn.TouchPoint;
				PointF p2 = link.DestinationConnection.TouchPoint;

				// calc out distances
				float dx = Math.Abs(p1.X - p2.X);
				float dy = Math.Abs(p1.Y - p2.Y);

				// Each control point sits one third of the distance along the axis its side faces,
				// pushed outward, so the curve leaves and enters perpendicular to the bar.
				// Example: p1 (0,0) on Right and p2 (90,60) on Left give dx = 90, c1 = (30,0) and
				// c2 = (60,60).
				switch(conn.Side)
				{
					case FlowChartNodeSide.Top:
						c1 = new PointF(p1.X,p1.Y - dy / 3f);
						break;
					case FlowChartNodeSide.Bottom:
						c1 = new PointF(p1.X,p1.Y + dy / 3f);
						break;
					case FlowChartNodeSide.Left:
						c1 = new PointF(p1.X - dx / 3f,p1.Y);
						break;
					case FlowChartNodeSide.Right:
						c1 = new PointF(p1.X + dx / 3f,p1.Y);
						break;
				}

				switch(link.DestinationConnection.Side)
				{
					case FlowChartNodeSide.Top:
						c2 = new PointF(p2.X,p2.Y - dy / 3f);
						break;
					case FlowChartNodeSide.Bottom:
						c2 = new PointF(p2.X,p2.Y + dy / 3f);
						break;
					case FlowChartNodeSide.Left:
						c2 = new PointF(p2.X - dx / 3f,p2.Y);
						break;
					case FlowChartNodeSide.Right:
						c2 = new PointF(p2.X + dx / 3f,p2.Y);
						break;
				}

				// craft an arrowhead
				GraphicsPath path = new GraphicsPath();
				path.AddLine(-1,0,1,0);
				path.AddLine(1,0,0,1);
				path.AddLine(0,1,-1,0);
				path.CloseFigure();

				Pen pne = new Pen(link.LineColor,2);
				// The arrow cap marks the destination end and the round cap the source connection.
				pne.EndCap = LineCap.ArrowAnchor;
				pne.StartCap = LineCap.RoundAnchor;

				// render the connection
				g.DrawBezier(pne,conn.TouchPoint,c1,c2,link.DestinationConnection.TouchPoint);
				pne.Dispose();
				path.Dispose();
			}
		}

		/// <summary>
		/// Returns true, meaning skip, when the node's transformed bounds do not meet the screen
		/// rectangle. The bounds use NodeLocation and NodeSize only, without the 15-unit corner
		/// arcs.
		/// </summary>
		protected bool PreCullNode(Graphics g, Rectangle r, FlowChartNode node)
		{
			// world bounds of node
			RectangleF nr = new RectangleF(node.NodeLocation,node.NodeSize);
			Region nReg = new Region(nr);
			nReg.Transform(m_matrix);
			RectangleF nRegB = nReg.GetBounds(g);
			nReg.Dispose();

			// actual screen bounds
			RectangleF r0 = RectangleF.FromLTRB(r.Left,r.Top,r.Right,r.Bottom);

			// see if we're entirely contained
			bool isContained = r0.Contains(nRegB);
			bool isAdjacent = r0.IntersectsWith(nRegB);

			if(isContained || isAdjacent)
				return false;
			else
				return true;
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Z-order holds indices into Nodes, so when a node is removed the stored indices above
		/// it move down by one.
		/// </summary>
		private void m_nodes_NodeAdded(object sender,FlowChartNodeEventArgs e)
		{
			m_zorder.Add(m_nodes.IndexOf(e.Node));
		}

		private void m_nodes_NodeRemoved(object sender,FlowChartNodeEventArgs e)
		{
			int index = m_nodes.IndexOf(e.Node);
			// A node that is not in the chart changes nothing.
			if(index < 0)
				return;
			// A removed node that was selected is dropped from the selection, so SelectedNode does
			// not keep referring to it.
			if(m_selNode == e.Node)
				m_selNode = null;
			m_zorder.Remove(index);
			// Example: removing index 1 turns stored indices 2 and 3 into 1 and 2.
			for(int i = 0; i < m_zorder.Count; i++)
				if(m_zorder[i] > index)
					m_zorder[i]--;
		}
		#endregion
	}
}
