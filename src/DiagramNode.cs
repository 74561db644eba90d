using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using DraleRen.Collections;
using System.Drawing.Drawing2D;

namespace DraleRen.Forms
{
	///<summary>
	/// Represents a single element in a DiagramControl.
	///</summary>
	[DefaultProperty("Text")]
	public partial class DiagramNode
	{
		Point	pos;
		Size	size;
		Color	backcolor;
		Color	forecolor;
		Color	linkcolor;
		DashStyle  linkstyle;
		DiagramLinkDirection	linkdir;
		string	text;
		string	desc ;
		
		/// <summary>
		/// Starts collapsed, so this node's width counts as 1 until Expand succeeds.
		/// </summary>
		bool	expanded = false;
		/// <summary>
		/// Root nodes keep depth 0. AddChild sets a child's depth to one more than this node's, but
		/// not its descendants' depths.
		/// </summary>
		internal int	depth = 0;
		internal Rectangle tranRect;
		
		internal int	height = 0;
		int		hwidth = 0;
		int		vwidth = 0;
		Icon		icon;
		CategoryList2	children;
		CategoryList2	siblings;
		DiagramNode	parent;
		object		tag;
		
		/// <summary>
		/// Cleared whenever Position changes, so it is rebuilt for the new location.
		/// </summary>
		Rectangle	cacheRect = Rectangle.Empty;

		public DiagramNode () {
			Construct("New Node", "", new Point(0, 0), new Size (80, 24), 
				Color.Silver, Color.Black);
		}

		public DiagramNode (string text) {
			Construct (text, "", new Point(0, 0), new Size (80, 24), 
				Color.Silver, Color.Black);
		}
		
		public DiagramNode (string text, string desc) {
			Construct (text, desc, new Point(0, 0), new Size (80, 24),
				Color.Silver, Color.Black);
		}
		
		public DiagramNode (string text, string desc, Point pos) {
			Construct (text, desc, pos, new Size (80, 24), 
				Color.Silver, Color.Black);
		}
		
		public DiagramNode (string text, string desc, Point pos, Size size) {
			Construct (text, desc, pos, size, Color.Silver, Color.Black);
		}
		
		public DiagramNode (string text, string desc, Point pos, 
				Size size, Color bg) {
			Construct (text, desc, pos, size, bg, Color.Black);
		}
		
		public DiagramNode (string text, string desc, Point pos, 
				Size size, Color bg, Color fg) {
			Construct (text, desc, pos, size, bg, fg);
		}
	
		void Construct (string text, string desc, Point pos, Size size, 
				Color bg, Color fg) {
			this.text	= text;
			this.desc	= desc;
			this.pos	= pos;
			this.size	= size;
			this.backcolor	= bg;
			this.forecolor	= fg;
			// Every new node gets a red, solid link in both directions.
			this.linkcolor	= Color.Red;
			this.linkstyle	= DashStyle.Solid;
			this.linkdir	= DiagramLinkDirection.Both;
		}
		
		/// <summary>
		/// The copy is detached: parent, children and siblings stay null. Link settings take
		/// constructor defaults, and icon and tag stay null.
		/// </summary>
		public DiagramNode Clone () {
			DiagramNode node = new DiagramNode ();
			node.pos	= this.pos;
			node.size	= this.size;
			node.backcolor	= this.backcolor;
			node.forecolor	= this.forecolor;
			node.text	= this.text;
			node.desc	= this.desc;
			node.children	= null;
			node.siblings	= null;
			node.parent	= null;
			node.expanded	= this.expanded;
			return node;
		}
		
		///<summary>
		/// Fired when this node is collapsed.
		///</summary>
		public event EventHandler Collapsed;

		///<summary>
		/// Fires when this node is expanded.
		///</summary>
		public event EventHandler Expanded;

		void OnCollapsed() {
			// Raised with null event args, so handlers must not read the second argument.
			if (Collapsed != null)
				Collapsed (this, null);
		}
		
		void OnExpanded() {
			if (Expanded != null)
				Expanded (this, null);
		}
		
		/// <summary>
		/// Reads the field directly, so it throws until a child has been added or Children has been
		/// read.
		/// </summary>
		public ArrayList this [string cat] {
			get { return children [cat]; }
		}
		public DiagramNode this [string cat, int index] {
			get {
				ArrayList list = children [cat];
				return (DiagramNode) list [index];
			}
		}
		
		public DiagramNode this [int index] {
			get { return (DiagramNode) children [index]; }
		}
		
		///<summary>
		/// The position of this node, in diagram coordinates.
		///</summary>
		[Category("Behavior")]
		public Point Position {
			get { return pos; }
			set { pos = value; cacheRect = Rectangle.Empty; }
		}

		///<summary>
		/// The size of this node, in diagram units.
		///</summary>
		[Category("Behavior")]
		public Size Size {
			get { return size; }
			set { size = value; }
		}

		///<summary>
		/// The background color of this diagram node.
		///</summary>
		[Category("Color")]
		public Color BackColor {
			get { return backcolor; }
			set { backcolor = value; }
		}

		///<summary>
		/// The text color of this diagram node.
		///</summary>
		[Category("Color")]
		public Color ForeColor {
			get { return forecolor; }
			set { forecolor = value; }
		}

		///<summary>
		/// The color of the link between parent and children.
		///</summary>
		public Color LinkColor {
			get { return linkcolor; }
			set { linkcolor = value; }
		}
		
		///<summary>
		/// The style (i.e. dashed) of the link between parent and children.
		///</summary>
		public DashStyle LinkStyle {
			get { return linkstyle; }
			set { linkstyle = value; }
		}

		///<summary>
		/// The direction of the link between parent and children.
		///</summary>
		public DiagramLinkDirection LinkDirection {
			get { return linkdir; }
			set { linkdir = value; }
		}
		
		///<summary>
		/// The text on this node.
		///</summary>
		[Category("Appearance")]
		[DefaultValue("New Node")]
		public string Text {
			get { return text; }
			set { text = value; }
		}
		
		///<summary>
		/// A description of this node.
		///</summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string Description {
			get { return desc; }
			set { desc = value; }
		}
		
		///<summary>
		/// The icon associated with this node.
		///</summary>
		public Icon Icon {
			get { return icon; }
			set { icon = value; }
		}
		
		///<summary>
		/// Use these to dynamically add and remove children from this node.
		///</summary>
		public CategoryList2 Children {
			get {
				// Created on first read, so callers never get null here.
				if (children == null)
					children = new CategoryList2 ();
				return children;
			}
		}
		
		public CategoryList2 Siblings {
			get {
				if (siblings == null)
					siblings = new CategoryList2 ();
				return siblings;
			}
		}
				
		///<summary>
		/// Returns the parent of this node, if any.
		///</summary>
		public DiagramNode Parent {
			get { return parent; }
			set{ parent = value; }
		}
		
		///<summary>
		/// Returns whether or not this node is expanded.
		///</summary>
		public bool IsExpanded {
			get { return expanded; }
		}

		public object Tag {
			get { return tag; }
			set { tag = value; }
		}

		///<summary>
		/// Add a child node to this node.
		///</summary>
		///<param name="child">The child to add.</param>
		public int AddChild (DiagramNode child) {
			// All children added without a category share "Default", which keeps auto-layout in
			// one group.
			return AddChild (child, "Default");
		}
		
		///<summary>
		/// Add a child to this node, in a certain category.
		///</summary>
		///<remarks>
		/// If you intend to use the auto-layout mechanisms, you should probably
		/// add all children to one single category.  Otherwise, the layouts
		/// will only work on a per-category basis, and you'll have different
		/// categories all overlaying on top of each other.
		///</remarks>
		///<returns>The index of the child</returns>
		public int AddChild (DiagramNode child, string cat) {
			if (children == null)
				children = new CategoryList2 ();
			child.parent	= this;
			child.depth	= depth + 1;
			
			// hwidth and vwidth must rise before the parent recount, because that recount reads
			// this node's Width() and VWidth(). While this node is collapsed, both still report 1.
			hwidth		+= child.Width ();
			vwidth		+= child.VWidth ();

			UpdateParentWidth ();
			UpdateParentVWidth ();

			// Checked before the add, so only the first child raises height, on this node and
			// every ancestor.
			if (children.Count == 0)
				IncHeight ();

			return children.Add (cat, child);
		}
		
		public int AddSibling (DiagramNode sib, string cat) {
			if (siblings == null)
				siblings = new CategoryList2 ();
			// The sibling takes this node's parent, not this node. Widths and height are left
			// unchanged.
			sib.parent	 = parent;
			return siblings.Add (cat, sib);
		}

		///<summary>
		/// Remove the child at a given index.
		///</summary>
		///<returns>A clone of the child removed</returns>
		public DiagramNode RemoveChildAt (int index) {
			// An index at or past Count returns null. Children must already exist.
			if (children.Count > index) {
				DiagramNode child = (DiagramNode) children [index];
				// The returned clone has no parent or children.
				DiagramNode clone = child.Clone ();
				
				if (child.Width() > 0) {
					hwidth = hwidth - child.Width ();
					vwidth = vwidth - child.VWidth ();
					UpdateParentWidth ();
					UpdateParentVWidth ();
				}
				
				children.Remove (index);
				// The last child gone lowers height again, as the first one raised it.
				if (children.Count == 0)
					DecHeight ();
				return clone;
			}
			else
				return null;
		}
		
		///<summary>
		/// Remove the sibling at a given index.
		///</summary>
		///<returns>A clone of the sibling removed</returns>
		public DiagramNode RemoveSiblingAt (int index) {
			if (siblings.Count > index) {
				DiagramNode node = (DiagramNode) siblings [index];
				DiagramNode clone = node.Clone ();
				
				siblings.Remove (index);
				
				return clone;
			}
			else
				return null;
		}

		///<summary>
		/// Remove a specific child node. (Not yet supported).
		///</summary>
		public void RemoveChild (DiagramNode node) {
		}

		///<summary>
		/// Expand this node to show its children.
		///</summary>
		public void Expand () {
			Expand (false);
		}

		///<summary>
		/// Expand this node to show its childer.
		///</summary>
		///<param name="force">Expand this node even if it has no children.</param>
		public void Expand (bool force) {
			if (!expanded) {
				// Without force, a node with no children stays collapsed. A change makes ancestors
				// recount, since Width switches between 1 and hwidth.
				if ((children != null && children.Count > 0) || force) {
					expanded = true;
					UpdateParentWidth ();
					UpdateParentVWidth ();
					OnExpanded ();
				}
			}
		}

		///<summary>
		/// Collapse this node to hide its children.
		///</summary>
		public void Collapse () {
			Collapse (false);
		}
		
		///<summary>
		/// Collapse this node to hide its children.
		///</summary>
		///<param name="force">Collapse this node even if it has no children.</param>
		public void Collapse (bool force) {
			if (expanded) {
				if ((children != null && children.Count > 0) || force) {
					expanded = false;
					UpdateParentWidth ();
					UpdateParentVWidth ();
					OnCollapsed ();
				}
			}
		}

		///<summary>
		/// Expand this node and all of its children.
		///</summary>
		public void ExpandAll () {
			// Expands top down. Leaves stay collapsed because Expand is called without force.
			Expand ();
			if (children != null) {
				foreach (DiagramNode node in children) {
					if(node != null)
						node.ExpandAll ();
				}
			}
		}

		///<summary>
		/// Collapse this node and all of its children.
		///</summary>
		public void CollapseAll () {
			// Collapses bottom up: every descendant is collapsed before this node itself.
			if (children != null) {
				foreach (DiagramNode node in children) {
					if (node != null)
						node.CollapseAll ();
				}
			}
			Collapse ();
		}

		///<summary>
		/// The rectangle this node takes, centred on Position, at its own Size.
		///</summary>
		public Rectangle GetRect () {
			return GetRect (size.Width, size.Height);
		}

		///<summary>
		/// The rectangle of a width x height node centred on Position, as the mapper draws it.
		///</summary>
		public Rectangle GetRect (int width, int height) {
			if (cacheRect == Rectangle.Empty || cacheRect.Size != new Size (width, height))
				cacheRect = new Rectangle (pos.X - width / 2, pos.Y - height / 2, width, height);
			return cacheRect;
		}

		internal Rectangle GetTranRect () {
			// Rectangle.Empty marks a value not yet computed. The GetRect result is kept from the
			// first call on.
			if (tranRect == Rectangle.Empty)
				tranRect = GetRect ();
			return tranRect;
		}

		internal void SetDepth (int depth, bool full) {
			this.depth	= depth;
			// With full set, each descendant gets one more than its parent. Otherwise only this
			// node changes.
			if (full && children != null) {
				foreach (DiagramNode child in children)
					child.SetDepth (depth + 1, full);
			}
		}

		internal void IncHeight () {
			// Walks up to the root, adding one at each level.
			height++;
			if (parent != null)
				parent.IncHeight ();
		}

		internal void DecHeight () {
			height--;
			if (parent != null)
				parent.DecHeight ();
		}

		void UpdateParentWidth () {
			if (parent != null)
				parent.ResetWidth ();
		}

		/// <summary>
		/// Recounts from the children, then passes the change up to the root. A child of width 0 or
		/// 1 counts as one column. Example: children of width 1, 4 and 1 give hwidth 6.
		/// </summary>
		internal void ResetWidth () {
			if (children != null) {
				hwidth		= 0;
				if (children.Count > 1) {
					foreach (DiagramNode child in children) {
						if (child.Width () <= 1)
							hwidth ++;
						else if (child.Width () > 1)
							hwidth += child.Width ();
					}
				} else if (children.Count == 1) {
					// A single child counts its own width, as AddChild adds it, so a second child
					// added later makes 2.
					DiagramNode child = (DiagramNode) children [0];
					hwidth = child.Width ();
				}

				UpdateParentWidth ();
			}
		}

		void UpdateParentVWidth () {
			if (parent != null)
				parent.ResetVWidth ();
		}
		
		/// <summary>
		/// Same rules as ResetWidth, applied to vwidth and VWidth.
		/// </summary>
		internal void ResetVWidth () {
			if (children != null) {
				vwidth		= 0;
				if (children.Count > 1) {
					foreach (DiagramNode child in children) {
						if (child.VWidth () <= 1)
							vwidth ++;
						else if (child.VWidth () > 1)
							vwidth += child.VWidth ();
					}
				} else if (children.Count == 1) {
					DiagramNode child = (DiagramNode) children [0];
					vwidth = child.VWidth ();
				}

				UpdateParentVWidth ();
			}
		}

		internal int Width () {
			return Width (false);
		}

		/// <summary>
		/// A collapsed node always counts as 1, while getFull reports the expanded width anyway.
		/// Zero is reported as 1, so the result is never below 1.
		/// </summary>
		internal int Width (bool getFull) {
			if (expanded || getFull)
				return hwidth == 0 ? 1 : hwidth;
			else
				return 1;
		}

		internal int VWidth () {
			return VWidth (false);
		}

		internal int VWidth (bool getFull) {
			if (expanded || getFull)
				return vwidth == 0 ? 1 : vwidth;
			else
				return 1;
		}
	}
}
