/*
 * A custom-painted vertical sidebar control that shows a collection of bands, each with a
 * clickable header, and lays out the items of the one selected band between the headers stacked
 * above it and those stacked below it. OnPaint draws the background, then the bands, then the
 * border. DrawBands rebuilds headerRects, iconRects, bandRect and the two arrow rectangles on each
 * paint, and the mouse handlers hit-test against whatever the last paint stored. Mouse move
 * records hover indices, and mouse down records the pressed header or item or scrolls the band by
 * one. Mouse up completes a band switch or item click only when the button is released inside the
 * rectangle that was pressed.
 */
namespace DraleRen.Forms.SideBar
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Diagnostics;
	using DraleRen.Forms.Helpers;

	public partial class SideBar : Control
	{
		// Various collections
		private SideBarBandCollection bands;
		/// <summary>
		/// One image list per item size; DrawBands picks the list matching itemSize, and a null
		/// list means items are drawn without images.
		/// </summary>
		private ImageList smallILst;
		private ImageList medILst;
		private ImageList largeILst;
		private ImageList xlargeILst;
		private SideBarBand lastBand = null;
		/// <summary>
		/// Indexed like the selected band's Items; null when no band's items were drawn, and
		/// entries for items scrolled off or cut off stay Rectangle.Empty.
		/// </summary>
		private System.Drawing.Rectangle[] iconRects;
		private System.Drawing.Rectangle[] headerRects;
		private System.Drawing.Rectangle bandRect;
		/// <summary>
		/// Rectangle.Empty means the arrow is not shown; the mouse handlers test for that before
		/// hit-testing.
		/// </summary>
		private System.Drawing.Rectangle upArrow;
		private System.Drawing.Rectangle dnArrow;

		// Custom Color Properties
		private BorderStyleEx borderStyle = BorderStyleEx.None; // <none> | fixed3d
		private Color bgGradEnd = SystemColors.Control;
		private Color bgGradStart = SystemColors.ControlDarkDark;
		private Color arrowFace = SystemColors.ControlLight;
		private Color arrowSel = SystemColors.ControlDark;
		private Color hatchColor1 = SystemColors.ControlDarkDark;
		private Color hatchColor2 = SystemColors.ControlLight;
		/// <summary>
		/// Alpha (out of 255) of the gradient laid over the hatch, so the hatch shows through it.
		/// </summary>
		private int hatchGradBlend = 96;
		/// <summary>
		/// Alpha applied to the fill colour of the rounded selection box.
		/// </summary>
		private int selBlend = 128;
		private bool useHatch = false;
		/// <summary>
		/// Pixel height of every band header; DrawBands stacks headers in multiples of it.
		/// </summary>
		private int headerHeight = 22;
		/// <summary>
		/// Inset applied by DrawBands so headers and items stay inside the border; kept in step
		/// with BorderStyle by its setter.
		/// </summary>
		private int borderSize = 0;
		private bool headerGrad = false;

		/// <summary>
		/// Index into iconRects of the item under a mouse-down, -1 for none; cleared only by a
		/// completed click or the next mouse-down.
		/// </summary>
		private int iconPress = -1;
		private int selIcon = -1;
		private int curIcon = -1; // If toggle set, set to active button order
		/// <summary>
		/// Side in pixels of the square icon; each item takes iconWid + txtH pixels of height.
		/// </summary>
		private int iconWid = 48;
		private int txtH = 35;
		SideBarItemSize itemSize = SideBarItemSize.Large;
		private int headerHit = -1;
		private int headerPress = -1; // Active button, -1 for none
		/// <summary>
		/// Band whose items are shown; stays -1 until a paint finds a band marked Selected or a
		/// header is clicked.
		/// </summary>
		private int selBand = -1;
		/// <summary>
		/// Band that curIcon belongs to, so the current-item highlight shows only while that band
		/// is selected.
		/// </summary>
		private int curIconBand = -1;

		private bool upArrowHit = false;
		private bool dnArrowHit = false;

		private int m_crnrSz = 8;

		public SideBar()
		{
			// Opaque with UserPaint and AllPaintingInWmPaint means no background is erased for the
			// control, which works because DrawBackground fills the whole client rectangle;
			// ResizeRedraw repaints so the layout is recomputed at the new size.
			SetStyle (ControlStyles.DoubleBuffer 
				| ControlStyles.ResizeRedraw
				| ControlStyles.Opaque 
				| ControlStyles.UserPaint
				| ControlStyles.AllPaintingInWmPaint, true);

			bands = new SideBarBandCollection();
		}

		#region Public Properties

		/// <summary>
		/// Determines whether to use gradients for header buttons or not
		/// </summary>
		[
		Description("Specifies whether to use gradients for header buttons or not."),
		Category("Appearance")
		]
		public bool HeaderGradient
		{
			get {return headerGrad;}
			set {headerGrad = value;}
		}

		[Browsable(false)]
		public bool VisualStyles
		{
			get {return false;}
		}

		[
		Description("Specifies the style of border to draw."),
		Category("Appearance")
		]
		public BorderStyleEx BorderStyle
		{
			get {return borderStyle;}
			set {borderStyle = value;
				// Fixed3D combined with Raised insets by 4 pixels, None by 0 and every other
				// value, plain Fixed3D included, by 1.
				if(borderStyle == (BorderStyleEx.Fixed3D | BorderStyleEx.Raised))
					borderSize = 4;
				else if(borderStyle == BorderStyleEx.None)
					borderSize = 0;
				else
					borderSize = 1;
				Invalidate();}
		}

		/// <summary>
		/// Allows the user to edit the selection of the Bands in this SideBar 
		/// </summary>
		[
		Description("The bands for this sidebar."),
		Category("Behavior"),
		Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public SideBarBandCollection Bands
		{
			get {return bands;}
		}

		[Category("Behavior")]
		public ImageList SmallImageList
		{
			get {return smallILst;}
			set {smallILst = value; }
		}

		[Category("Behavior")]
		public ImageList MediumImageList
		{
			get {return medILst;}
			set {medILst = value; }
		}
    
		[Category("Behavior")]
		public ImageList LargeImageList
		{
			get {return largeILst;}
			set {largeILst = value; }
		}
    
		[Category("Behavior")]
		public ImageList XLargeImageList
		{
			get {return xlargeILst;}
			set {xlargeILst = value; }
		}

		[Category("Behavior")]
		public SideBarItemSize ItemSize
		{
			get {return itemSize;}
			set 
			{
				// Values other than the four sizes leave iconWid as it was; DrawBands also uses
				// itemSize to choose the image list.
				itemSize = value;
				if(itemSize == SideBarItemSize.Small)
				{
					iconWid = 16;
				}
				else if(itemSize == SideBarItemSize.Medium)
				{
					iconWid = 32;
				}
				else if(itemSize == SideBarItemSize.Large)
				{
					iconWid = 48;
				}
				else if(itemSize == SideBarItemSize.XLarge)
				{
					iconWid = 64;
				}
				Invalidate();
			}
		}

		public int CurrentItem
		{
			get {return curIcon;}
			// The band recorded is whatever selBand is at that moment, -1 before the first paint;
			// CurrentItemBand can be set afterwards to point elsewhere.
			set {curIcon = value; curIconBand = selBand;}
		}
	
		public int CurrentItemBand
		{
			get {return curIconBand;}
			set {curIconBand = value;}
		}

		#endregion 

		#region Events
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle wrc = ClientRectangle; // client rect
			Graphics g = e.Graphics; // Graphics device
		
			// Order matters: the background is painted first, and the border last so it sits on
			// top of the headers.
			DrawBackground(g,wrc); // Draw background
			DrawBands(g,wrc); // Draw Bands. With items
			DrawBorder(g,wrc); // Draw border, if border is specified
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Headers are tested before items and each hit returns early, so the arrow hover flags
			// keep their old values while the pointer is over a header or item.
			headerHit = -1;
			selIcon = -1;
			// Process header hits
			if(headerRects != null)
			{
				for(int i=0;i<headerRects.Length;i++)
				{
					if(MouseInRect(e,headerRects[i]))
					{
						headerHit = i;
						Invalidate();
						return;
					}
				}
			}

			// Process icon hits
			if(iconRects != null)
			{
				for(int i2=0;i2<iconRects.Length;i2++)
				{
					if(MouseInRect(e,iconRects[i2]))
					{
						selIcon = i2;
						Invalidate();
						return;
					}
				}
			}

			// check up/down
			upArrowHit = false;
			// The Empty check is needed because MouseInRect on an empty rectangle matches the
			// point (0,0).
			if(upArrow!=Rectangle.Empty && MouseInRect (e,upArrow))
				upArrowHit = true;
			dnArrowHit = false;
			if(dnArrow!=Rectangle.Empty && MouseInRect (e,dnArrow))
				dnArrowHit = true;
			
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(headerRects != null)
			{
				headerPress = -1;
				for(int i=0;i<headerRects.Length;i++)
				{
					if(MouseInRect(e, headerRects[i]))
					{
						headerPress = i;
						Invalidate();
						return;
					}
				}
			}

			if(iconRects != null)
			{
				iconPress = -1;
				for(int i2=0;i2<iconRects.Length;i2++)
				{
					if(MouseInRect(e, iconRects[i2]))
					{
						iconPress = i2;
						Invalidate();
						return;
					}
				}
			}

			// Handle mouse up and down click-thru for up and down arrows

			if(upArrow!=Rectangle.Empty && MouseInRect(e, upArrow))
				bands[selBand].ScrolledItems--;
			// Arrows exist only after DrawBands has drawn the items of selBand, so selBand is a
			// valid index here; the up arrow only appears when ScrolledItems is above 0.
			if(dnArrow!=Rectangle.Empty && MouseInRect(e, dnArrow))
				bands[selBand].ScrolledItems++;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The click counts only if the release falls in the same header that was pressed;
			// headerRects come from the last paint.
			if(headerPress > -1 && MouseInRect(e, headerRects[headerPress]))
			{
				// With no band chosen yet, every band is cleared, since several may have been
				// marked Selected in code. Example: selBand 1, release on header 3 clears band 1,
				// sets selBand to 3 and marks band 3.
				if(selBand==-1)
				{
					foreach(SideBarBand sb in bands)
						sb.Selected = false;
				}
				else
					bands[selBand].Selected = false;

				selBand = headerPress;
				
				if(headerPress > -1 && headerPress < bands.Count)
					bands[headerPress].Selected = true;
				
				headerPress = -1;
				
				Invalidate();
			}
			else if(iconPress > -1 && MouseInRect(e, iconRects[iconPress]))
			{
				// The item's click is raised before a Toggle item becomes the current item of this
				// band.
				bands[selBand].Items[iconPress].InvokeClick();
				if(bands[selBand].Items[iconPress].Toggle)
				{
					curIcon = iconPress;
					curIconBand = selBand;
				}
				iconPress = -1;
				Invalidate();
			}
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			headerHit = -1;
			selIcon = -1;
			Invalidate();
			base.OnMouseLeave(e);
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Generic MouseInRect helper function
		/// </summary>
		protected bool MouseInRect(MouseEventArgs me, Rectangle rect)
		{
			// Both edges are inclusive: a header at Top 0 with height 22 covers Y 0 to 22, and the
			// next header starts at 22, so Y 22 hits the earlier header because it is tested
			// first.
			if(me.X >= rect.Left && me.X <= (rect.Left+rect.Width) 
				&& me.Y >= rect.Top && me.Y <= (rect.Top + rect.Height))
				return true; 
			else
				return false;
		}
		#endregion

		#region Rendering Functions

		private void RenderSelectionBox(Graphics g, Rectangle r, bool Selected)
		{
			// Draw Selection box
			Color c;
			// A pressed item uses the pressed colour; hover and the current item use the selection
			// colour.
			if(Selected)
				c = ColorTools.VSNetSelectionColor;
			else
				c = ColorTools.VSNetPressedColor;
			Color c2 = ColorTools.VSNetBorderColor;

			// Add in the blending to the selection rectangle
			c = Color.FromArgb(selBlend, c);

			// Draw the path
			GraphicsPath p = new GraphicsPath();
			// Four corner arcs of diameter m_crnrSz go bottom-right, bottom-left, top-left,
			// top-right, and GraphicsPath joins them with straight edges. With m_crnrSz 8 the
			// first arc starts at (Right, Bottom-4), which is where the closing right-edge line
			// ends, so the outline meets up.
			p.AddArc(r.Right - m_crnrSz, r.Bottom - m_crnrSz, m_crnrSz, m_crnrSz, 0, 90);
			p.AddArc(r.Left, r.Bottom - m_crnrSz, m_crnrSz, m_crnrSz, 90, 90);
			p.AddArc(r.Left, r.Top, m_crnrSz, m_crnrSz, 180, 90);
			p.AddArc(r.Right - m_crnrSz, r.Top, m_crnrSz, m_crnrSz, 270, 90);
			p.AddLine(r.Right, r.Top + m_crnrSz, r.Right, r.Bottom - (m_crnrSz/2));

			// Fill it
			using(Brush b = new SolidBrush(c))
			{
				g.FillPath(b,p);

				// Draw its outline
				using(Pen p2 = new Pen(c2))
				{
					g.DrawPath(p2,p);
				}
			}
			p.Dispose();
		}

		/// <summary>
		/// Draw background, for customization
		/// </summary>
		protected virtual void DrawBackground(Graphics g, Rectangle r)
		{
			// Overlay hatch fill
			if(useHatch)
			{
				// Hatch first, then a translucent diagonal gradient over it; without hatching the
				// gradient is drawn opaque from top-left (bgGradStart) to bottom-right
				// (bgGradEnd).
				using(Brush b = new HatchBrush(HatchStyle.DarkUpwardDiagonal,hatchColor1, hatchColor2))
					g.FillRectangle(b, r);
				using(Brush b = new LinearGradientBrush(r, Color.FromArgb(hatchGradBlend,bgGradStart),
					Color.FromArgb(hatchGradBlend,bgGradEnd), LinearGradientMode.ForwardDiagonal))
					g.FillRectangle(b, r);
			}
			else
				using(Brush b = new LinearGradientBrush(r, bgGradStart,
					bgGradEnd, LinearGradientMode.ForwardDiagonal))
					g.FillRectangle(b, r);
		}

		/// <summary>
		/// Draw border, for customization
		/// </summary>
		protected virtual void DrawBorder(Graphics g, Rectangle r)
		{
			// Draw a border
			if(borderStyle == BorderStyleEx.Fixed3D)
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
			else if(borderStyle == (BorderStyleEx.Fixed3D | BorderStyleEx.Raised))
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Raised);
			// The other styles but None take the one-pixel border that the setter sizes.
			else if(borderStyle != BorderStyleEx.None)
				g.DrawRectangle(Pens.Black,r.X,r.Y,r.Width-1,r.Height-1);
		}

		/// <summary>
		/// Draws the band headers, the bands before and at the selected one at the top and the
		/// rest at the bottom, then the selected band's items between them from ScrolledItems on,
		/// with up and down arrows when items are scrolled out of view.
		/// </summary>
		protected virtual void DrawBands(Graphics g, Rectangle r)
		{
			// Shrinks the layout area by the border inset; r is a copy, so the caller's rectangle
			// is unchanged.
			r.Inflate(-borderSize, -borderSize);
			headerRects = new Rectangle[bands.Count];
			iconRects = null;
			upArrow = dnArrow = Rectangle.Empty;

			// A band marked Selected in code is shown until a header is clicked.
			if(selBand == -1)
				for(int i=0;i<bands.Count;i++)
					if(bands[i].Selected)
						selBand = i;
			int sel = (selBand > -1 && selBand < bands.Count) ? selBand : bands.Count - 1;

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			for(int i=0;i<bands.Count;i++)
			{
				// Headers up to sel stack from the top, the rest from the bottom. Example: 4
				// bands, sel 1, r from 0 to 300: headers at 0, 22, 256 and 278.
				int y = (i <= sel) ? r.Top + i * headerHeight : r.Bottom - (bands.Count - i) * headerHeight;
				headerRects[i] = new Rectangle(r.Left, y, r.Width, headerHeight);
				// Pressed beats hover, which beats the plain colour.
				Color c = (i == headerPress) ? SystemColors.ControlDark : ((i == headerHit) ? SystemColors.ControlLight : SystemColors.Control);
				if(headerGrad)
					g.FillRectangle(new LinearGradientBrush(headerRects[i], ColorTools.CalculateColor(c, Color.White, 128), c, LinearGradientMode.Vertical), headerRects[i]);
				else
					g.FillRectangle(new SolidBrush(c), headerRects[i]);
				ControlPaint.DrawBorder3D(g, headerRects[i], (i == headerPress) ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
				g.DrawString(bands[i].Text, Font, SystemBrushes.ControlText, headerRects[i], sf);
			}
			// The space between the last top header and the first bottom header; in the example
			// above, 44 to 256.
			bandRect = Rectangle.FromLTRB(r.Left, r.Top + (sel + 1) * headerHeight, r.Right, r.Bottom - (bands.Count - 1 - sel) * headerHeight);
			// Nothing more is drawn when there are no bands or sel is only the fallback band, so
			// iconRects stays null.
			if(sel < 0 || sel != selBand)
				return;

			// the image list that matches the item size
			SideBarBand band = bands[selBand];
			// Small, and any size not matched below, use the small list.
			ImageList images = smallILst;
			if(itemSize == SideBarItemSize.Medium)
				images = medILst;
			else if(itemSize == SideBarItemSize.Large)
				images = largeILst;
			else if(itemSize == SideBarItemSize.XLarge)
				images = xlargeILst;

			// iconRects is indexed like Items; items out of view keep an empty rectangle
			iconRects = new Rectangle[band.Items.Count];
			int top = bandRect.Top + 8;
			for(int i=band.ScrolledItems;i<band.Items.Count;i++)
			{
				// Stops at the first item whose icon and text would cross the bottom and shows a
				// down arrow. Example: Large gives 83 pixels per item; with the band from 44 to
				// 256, items sit at 52 and 135, and the next would end at 301, so the loop breaks
				// there.
				if(top + iconWid + txtH > bandRect.Bottom)
				{
					dnArrow = new Rectangle(bandRect.Right - 20, bandRect.Bottom - 20, 16, 16);
					break;
				}
				SideBarItem item = band.Items[i];
				// The icon is centred horizontally; its hit and selection rectangle is 4 pixels
				// larger on every side.
				Rectangle icon = new Rectangle(bandRect.Left + (bandRect.Width - iconWid) / 2, top, iconWid, iconWid);
				iconRects[i] = Rectangle.Inflate(icon, 4, 4);
				if(i == iconPress)
					RenderSelectionBox(g, iconRects[i], false);
				else if(i == selIcon || (i == curIcon && selBand == curIconBand))
					RenderSelectionBox(g, iconRects[i], true);
				// Items with a missing list or an out-of-range image index show only their text.
				if(images != null && item.ImageIndex > -1 && item.ImageIndex < images.Images.Count)
					g.DrawImage(images.Images[item.ImageIndex], icon);
				g.DrawString(item.Text, Font, new SolidBrush(ForeColor),
					new RectangleF(bandRect.Left + 2, icon.Bottom + 6, bandRect.Width - 4, txtH - 8), sf);
				top += iconWid + txtH;
			}
			if(band.ScrolledItems > 0)
				upArrow = new Rectangle(bandRect.Right - 20, bandRect.Top + 4, 16, 16);
			// DrawArrow skips an arrow left at Rectangle.Empty.
			DrawArrow(g, upArrow, true, upArrowHit);
			DrawArrow(g, dnArrow, false, dnArrowHit);
		}

		private void DrawArrow(Graphics g, Rectangle r, bool up, bool hit)
		{
			if(r == Rectangle.Empty)
				return;
			g.FillRectangle(new SolidBrush(hit ? arrowSel : arrowFace), r);
			ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
			int cx = r.Left + r.Width / 2;
			int cy = r.Top + r.Height / 2;
			// Up flips the triangle: with d -2 the base is at cy+2 and the apex at cy-2, so it
			// points up.
			int d = up ? -2 : 2;
			g.FillPolygon(SystemBrushes.ControlText, new Point[] {
				new Point(cx - 4, cy - d), new Point(cx + 4, cy - d), new Point(cx, cy + d)});
		}
		#endregion	

	} 
}
