/*
 * A Windows Forms control that shows one bitmap centred in its client area at a zoom factor. It
 * adds scroll bars when the zoomed image overflows, applies a channel filter chosen by the mode,
 * can draw a checkerboard behind the image, and lets the user drag an overlay rectangle. Each
 * paint runs in a fixed order: PrepareGraphics builds the shared transform m_matrix from the zoom
 * and scroll values, DrawImage and DrawOverlays both read that transform, and DrawBorder finishes.
 * Property setters and the wheel handler change state, call OnResize to lay out the bars again,
 * then Invalidate. The mouse handlers track dragging through two flags that OnMouseUp clears.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DraleRen.Forms
{
	/// <summary>
	/// ImageViewer control to display images.
	/// </summary>
	public class ImageViewer : Control
	{
		private Bitmap image;
		private Size imageSize;
		/// <summary>
		/// Overlay rectangle in client pixels, set only by the mouse handlers; zooming or scrolling
		/// does not move it with the image.
		/// </summary>
		private Rectangle curOverlayRect;
		private Point ptOvrStart;
		private Point ptOvrEnd;
		/// <summary>
		/// Last mouse position while moving the overlay, so each move offsets the rectangle by the
		/// change since the previous event.
		/// </summary>
		private Point ptLastLoc;
		private HScrollBar hscr;
		private VScrollBar vscr;
		/// <summary>
		/// Rebuilt on every paint by PrepareGraphics; DrawImage and DrawOverlays read it, so they
		/// must run after it in OnPaint.
		/// </summary>
		private Matrix m_matrix;
		private ImageViewerMode mode=ImageViewerMode.AlphaChannel;
		private float zoom=1.0f;
		/// <summary>
		/// The zoom range is 1/32 up to 50; both the Zoom setter and the wheel clamp to it.
		/// </summary>
		private float minZoom=0.03125f;
		private float maxZoom=50.0f;
		private Color bgColor=SystemColors.AppWorkspace;
		private Color curOverlay=Color.Yellow;
		private Color altOverlay=Color.Red;
		private Border3DStyle border3DStyle=Border3DStyle.Sunken;
		private BorderStyle borderStyle=BorderStyle.Fixed3D;
		private bool showOverlays=false;
		private bool drawOverlay=false;
		private bool moveOverlay=false;

		public ImageViewer()
		{
			this.SetStyle(ControlStyles.DoubleBuffer 
				| ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.UserMouse 
				| ControlStyles.ResizeRedraw 
				| ControlStyles.UserPaint, true);
			hscr=new HScrollBar();
			vscr=new VScrollBar();
			hscr.Parent=this;
			// SmallChange truncates the zoom, so a zoom of 2.7 gives a step of 2.
			hscr.SmallChange=(int)zoom;
			vscr.Parent=this;
			vscr.SmallChange=(int)zoom;
			// Scrolling only repaints; PrepareGraphics reads the new bar values on the next paint.
			vscr.ValueChanged+=new EventHandler(OnScroll);
			hscr.ValueChanged+=new EventHandler(OnScroll);
			this.mode=ImageViewerMode.ColorChannels | ImageViewerMode.Checkerboard;
		}

		protected void OnScroll(object sender,EventArgs e) { this.Invalidate(); }

		#region Properties
		public ImageViewerMode Mode
		{
			get { return mode; }
			set 
			{ 
				mode=value; 
				this.Invalidate(); 
			}
		}

		public Bitmap Image
		{
			get { return image; }
			set
			{
				image=value;
				// The size is cached for layout and overlays; a null image gives Size.Empty, so
				// UpdateScrollBars hides both bars.
				imageSize=(image!=null)?image.Size:Size.Empty;
				// OnResize lays out the scroll bars again for the new size.
				this.OnResize(EventArgs.Empty);
				this.Invalidate();
			}
		}

		public float Zoom
		{
			get { return zoom; }
			set 
			{ 
				// The value is clamped, so setting 100 stores 50, and the view is recentred by
				// putting both bars back to 0.
				zoom=value;
				if(zoom>maxZoom) zoom=maxZoom;
				if(zoom<minZoom) zoom=minZoom;
				hscr.SmallChange=(int)zoom;
				vscr.SmallChange=(int)zoom;
				hscr.Value=0;
				vscr.Value=0;
				// OnResize resets the bar lengths before it lays the bars out again.
				this.OnResize(EventArgs.Empty); 
				this.Invalidate(); 
			}
		}

		public bool ShowOverlays
		{
			get { return showOverlays; }
			set 
			{
				showOverlays=value; 
				this.Invalidate(); 
			}
		}
		#endregion

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The bars are inset 2 pixels from every edge to sit inside the border, and they are
			// reset to full length here because UpdateScrollBars shortens them.
			hscr.Width=ClientRectangle.Width-4;
			vscr.Height=ClientRectangle.Height-4;
			vscr.Location=new Point(ClientRectangle.Width-vscr.Width-2,ClientRectangle.Top+2);
			hscr.Location=new Point(ClientRectangle.Left+2,ClientRectangle.Height-hscr.Height-2);
			this.UpdateScrollBars();
		}

		void UpdateScrollBars()
		{
			// Example: an image 1000 wide at zoom 1 in a client 604 wide overflows by 400, so
			// Minimum is -200 and the reachable values run from -200 to 200 plus the vertical
			// bar's width.
			if(imageSize.Width*zoom>(ClientRectangle.Width-4))
			{
				hscr.Visible=true;
				// The image is centred: value 0 is the centred view, and each side scrolls half the
				// overflow, negative values toward the left or top edge. The right and bottom also
				// scroll past the other bar, and a bar stops LargeChange - 1 short of Maximum.
				hscr.Minimum=-((int)(imageSize.Width*zoom)-ClientRectangle.Width+4)/2;
				hscr.Maximum=-hscr.Minimum+vscr.Width+hscr.LargeChange-1;
				hscr.Show();
				// The vertical bar is shortened so the two bars do not overlap in the corner; this
				// relies on OnResize having just restored its full height.
				vscr.Height-=hscr.Height;
			}
			else hscr.Hide();
			if(imageSize.Height*zoom>(ClientRectangle.Height-4))
			{
				vscr.Visible=true;
				vscr.Minimum=-((int)(imageSize.Height*zoom)-ClientRectangle.Height+4)/2;
				vscr.Maximum=-vscr.Minimum+hscr.Height+vscr.LargeChange-1;
				vscr.Show();
				// The horizontal bar's Maximum has already been set, so shortening it here only
				// changes its drawn length.
				hscr.Width-=vscr.Width;
			}
			else vscr.Hide();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The image and overlays use the client area shrunk by 2 pixels so they stay inside
			// the border, while the background and border use the full area.
			Graphics g=e.Graphics;
			Rectangle r=ClientRectangle;
			this.PrepareGraphics(g,r);
			this.DrawBackground(g,r);
			r.Inflate(-2,-2);
			this.DrawImage(g,r);
			DrawOverlays(g,r);
			r=ClientRectangle;
			this.DrawBorder(g,r);
			base.OnPaint (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press inside the overlay starts moving it; anywhere else starts drawing a new one.
			if(image!=null && showOverlays && e.Button==MouseButtons.Left)
			{
				// curOverlayRect starts empty, so the first press always begins drawing a new
				// overlay.
				if(curOverlayRect.Contains(e.Location))
				{
					moveOverlay=true;
					ptLastLoc=e.Location;
				}
				else
				{
					drawOverlay=true;
					ptOvrStart=ptOvrEnd=e.Location;
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(drawOverlay)
			{
				ptOvrEnd=e.Location;
				// The corners are normalised so that dragging up or left still gives a positive
				// size; starting at (50,40) and ending at (10,60) gives left 10, top 40, right 50,
				// bottom 60.
				curOverlayRect=Rectangle.FromLTRB(Math.Min(ptOvrStart.X,ptOvrEnd.X),Math.Min(ptOvrStart.Y,ptOvrEnd.Y),
					Math.Max(ptOvrStart.X,ptOvrEnd.X),Math.Max(ptOvrStart.Y,ptOvrEnd.Y));
				this.Invalidate();
			}
			else if(moveOverlay)
			{
				// Moving is not limited, so the overlay can be dragged off the image or out of the
				// control.
				curOverlayRect.Offset(e.X-ptLastLoc.X,e.Y-ptLastLoc.Y);
				ptLastLoc=e.Location;
				this.Invalidate();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Both drag states end on any button release.
			this.drawOverlay=false;
			this.moveOverlay=false;
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel (e);
			if(image!=null)
			{
				// Wheel zoom steps by 10% each way and stays within minZoom and maxZoom. Unlike
				// the Zoom property, it leaves the scroll values as they are; the scroll bars are
				// laid out again.
				if(e.Delta>0) zoom*=1.1f;
				else if(e.Delta<0) zoom*=0.9f;
				if(zoom>maxZoom) zoom=maxZoom;
				if(zoom<minZoom) zoom=minZoom;
				this.OnResize(EventArgs.Empty);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Scale first, then the translations are appended, so an image point p maps to p*zoom +
		/// (width/2, height/2) - (hscroll, vscroll). At zoom 2 in a 400x300 client with both bars
		/// at 0, the point (-50,-25) maps to (100,100).
		/// </summary>
		private void PrepareGraphics(Graphics g,Rectangle r)
		{
			int width=this.ClientRectangle.Width;
			int height=this.ClientRectangle.Height;
			m_matrix=new Matrix();
			m_matrix.Scale(zoom,zoom,MatrixOrder.Append); 
			m_matrix.Translate(width/2,height/2,MatrixOrder.Append);
			m_matrix.Translate(-hscr.Value,-vscr.Value,MatrixOrder.Append);
		}

		private void DrawBackground(Graphics g,Rectangle r)
		{
			// Only the exact Checkerboard value takes the first case, but both cases draw the same
			// fill and dotted lines along the client's x=0 and y=0 edges.
			switch(mode)
			{
				case ImageViewerMode.Checkerboard:
					using(SolidBrush b=new SolidBrush(bgColor)) g.FillRectangle(b,r);
					Pen p=new Pen(Color.Black); p.DashStyle=DashStyle.Dot;
					g.DrawLine(p,0,r.Top,0,r.Bottom);
					g.DrawLine(p,r.Left,0,r.Right,0);
					p.Dispose();
					break;
				default:
					using(SolidBrush b=new SolidBrush(bgColor)) g.FillRectangle(b,r);
					Pen p2=new Pen(Color.Black); p2.DashStyle=DashStyle.Dot;
					g.DrawLine(p2,0,r.Top,0,r.Bottom);
					g.DrawLine(p2,r.Left,0,r.Right,0);
					p2.Dispose();
					break;
			}
		}

		/// <summary>
		/// Fills r with 8-pixel tiles in alternating white and gainsboro, a pair per step, swapping
		/// the order on odd rows. Callers use it under the zoom transform, so the tiles scale with
		/// the image. The counts round up (a width of 17 gives 3 columns, so tiles at 0, 8, 16 and
		/// 24), and the clip trims the overflow.
		/// </summary>
		private void DrawCheckerBox(Graphics g,Rectangle r)
		{
			g.SetClip(r);
			int xWidth=r.Width/8+1;
			int yHeight=r.Height/8+1;
			SolidBrush b=new SolidBrush(Color.Gainsboro);
			SolidBrush w=new SolidBrush(Color.White);
			for(int y=0;y<yHeight;y++)
			{
				for(int x=0;x<xWidth;x+=2)
				{
					if((y%2)==0)
					{
						g.FillRectangle(w,x*8+r.Left,y*8+r.Top,8,8	);
						g.FillRectangle(b,x*8+8+r.Left,y*8+r.Top,8,8);
					}
					else
					{
						g.FillRectangle(b,x*8+r.Left,y*8+r.Top,8,8	);
						g.FillRectangle(w,x*8+8+r.Left,y*8+r.Top,8,8);
					}
				}
			}
			g.ResetClip();
			b.Dispose();
			w.Dispose();
		}

		private void DrawBorder(Graphics g,Rectangle r)
		{
			// Any other border style draws nothing.
			if(borderStyle==BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(g,r,border3DStyle);
			else if(borderStyle==BorderStyle.FixedSingle)
				ControlPaint.DrawBorder(g,r,Color.Black,ButtonBorderStyle.Solid);
		}

		private void DrawImage(Graphics g,Rectangle r)
		{
			try 
			{
				if(image!=null)
				{
					// The image is drawn from a fresh copy so the channel filters never change the
					// stored bitmap. A copy is made on every paint and let go after it.
					Bitmap bm=this.CopyBitmap(image);
                    // The switch matches the mode exactly, so any combined value, such as the
                    // constructor's ColorChannels | Checkerboard, falls to the default case and is
                    // decoded bit by bit through the RGB flags.
                    switch (mode)
					{
					 
                            case ImageViewerMode.ColorChannels:
                                GetColorOnly(ref bm);
                                break;
						case ImageViewerMode.AlphaChannel:
							GetAlphaOnly(ref bm);
							break;
						case ImageViewerMode.Checkerboard:
							break;
						default:
							GetColorChannels(ref bm,((byte)mode&(byte)RGB.Red)!=0,((byte)mode&(byte)RGB.Green)!=0,((byte)mode&(byte)RGB.Blue)!=0);
							break;
					}
					g.Transform=m_matrix;
					// The frame encloses the centred image with a one-pixel margin; for a width of
					// 100 it runs from x=-51 to x=50.
					Rectangle img=new Rectangle(-bm.Width/2-1,-bm.Height/2-1,bm.Width+1,bm.Height+1);
					if((mode&ImageViewerMode.Checkerboard)!=0)
						this.DrawCheckerBox(g,img);
					// At a zoom of exactly 1 the interpolation mode is left as it was.
					if(zoom>1.0f) g.InterpolationMode=InterpolationMode.NearestNeighbor;
					else if(zoom<1.0f) g.InterpolationMode=InterpolationMode.Bilinear;
					g.DrawImage(bm,-bm.Width/2,-bm.Height/2);
					g.DrawRectangle(Pens.Black,img);
					bm.Dispose();
					// Resetting the transform makes the overlay and border drawing that follows
					// work in client pixels.
					g.Transform=new Matrix();
				}
			}
			catch
			{
				// Any exception while filtering or drawing replaces the image area with a white
				// box crossed in red.
				g.FillRectangle(new SolidBrush(Color.White),r);
				Pen p=new Pen(new SolidBrush(Color.Red),3.0f);
				g.DrawRectangle(p,r);
				g.DrawLine(p,r.Left,r.Top,r.Left+r.Width,r.Top+r.Height);
				g.DrawLine(p,r.Left,r.Top+r.Height,r.Left+r.Width,r.Top);
			}
		}

		private void DrawOverlays(Graphics g,Rectangle r)
		{
			if(image!=null && this.showOverlays)
			{
				// The image frame sits on the image as drawn, in zoomed screen pixels. The width and
				// height labels show those zoomed sizes.
				Point[] corner={new Point(-imageSize.Width/2,-imageSize.Height/2)};
				// The image's top-left corner goes through the same matrix as the image, so the
				// frame matches the zoomed and scrolled image on screen.
				m_matrix.TransformPoints(corner);
				Rectangle imgRect=new Rectangle(corner[0].X,corner[0].Y,(int)(imageSize.Width*zoom),(int)(imageSize.Height*zoom));
				SolidBrush curBrush=new SolidBrush(curOverlay);
				HatchBrush curHatch=new HatchBrush(HatchStyle.ForwardDiagonal,Color.FromArgb(32,curOverlay),Color.FromArgb(64,curOverlay));

				SolidBrush altBrush=new SolidBrush(altOverlay);
				HatchBrush altHatch=new HatchBrush(HatchStyle.ForwardDiagonal,Color.FromArgb(32,altOverlay),Color.FromArgb(64,altOverlay));
				
				SolidBrush clrBrush=new SolidBrush(Color.Silver);
				// When the overlay differs from the frame, the image area outside the overlay is
				// hatched in the alternate colour, and silver ticks 24 pixels long and size labels
				// mark the bottom-right corner.
				if (imgRect!=curOverlayRect)
				{
					Region clip= new Region(imgRect);
					clip.Exclude(curOverlayRect);
				
					using(Pen pen=new Pen(altBrush,1.0f)) g.DrawRectangle(pen,imgRect);
					g.FillRegion(altHatch,clip);
					clip.Dispose();
					using(Pen pen=new Pen(clrBrush,1.0f))
					{
						g.DrawLine(pen,imgRect.X+imgRect.Width,
							imgRect.Y+imgRect.Height,
							imgRect.X+imgRect.Width,
							imgRect.Y+imgRect.Height+24);
						g.DrawLine(pen,imgRect.X+imgRect.Width,
							imgRect.Y+imgRect.Height,
							imgRect.X+imgRect.Width+24,
							imgRect.Y+imgRect.Height);
					}
					string w=imgRect.Width.ToString("D");
					string h=imgRect.Height.ToString("D");
					g.DrawString(w,this.Font,clrBrush,imgRect.X+imgRect.Width+4,imgRect.Y+imgRect.Height-this.Font.Height-2);
					// The height label is shifted left by about 9 pixels per digit so it ends near
					// the corner.
					g.DrawString(h,this.Font,clrBrush,imgRect.X+imgRect.Width-9*h.Length,imgRect.Y+imgRect.Height+2);
					using(Pen pen=new Pen(curBrush,1.0f)) g.DrawRectangle(pen,curOverlayRect);
					imgRect.Inflate(-1,-1);
					g.FillRectangle(curHatch,curOverlayRect);
					g.DrawString("Overlay",this.Font,curBrush,curOverlayRect.X+3,curOverlayRect.Y+3);
				}
				else
				{
					// When the overlay equals the image frame, only the current-colour frame and
					// hatch are drawn.
					using(Pen pen=new Pen(curBrush,1.0f)) g.DrawRectangle(pen,imgRect);
					imgRect.Inflate(-1,-1);
					g.FillRectangle(curHatch,imgRect);
					g.DrawString("Overlay",this.Font,curBrush,curOverlayRect.X+3,curOverlayRect.Y+3);
				}
				curBrush.Dispose(); curHatch.Dispose(); altBrush.Dispose(); altHatch.Dispose(); clrBrush.Dispose();
			}
		}

		/// <summary>
		/// Enlarges by the integer part of the zoom, filling a square block per source pixel; at
		/// zoom 3 each pixel becomes a 3x3 block.
		/// </summary>
		private Bitmap ScaleImage()
		{
			Bitmap bmp=new Bitmap(image.Width*(int)zoom,image.Height*(int)zoom);
			Graphics g=Graphics.FromImage(bmp);
			SolidBrush b;
			for(int y=0;y<image.Height;y++)
			{
				for(int x=0;x<image.Width;x++)
				{
					b=new SolidBrush(image.GetPixel(x,y));
					g.FillRectangle(b,x*(int)zoom,y*(int)zoom,(int)zoom,(int)zoom);
				}
			}
			return bmp;
		}

		/// <summary>
		/// 32bpp ARGB bitmaps are copied through locked pixel data, 4 bytes per pixel row by row;
		/// any other format goes through the Bitmap copy constructor.
		/// </summary>
		private Bitmap CopyBitmap(Bitmap image)
		{
			PixelFormat px=image.PixelFormat;
			if(px==PixelFormat.Format32bppArgb)
			{
				Bitmap img=new Bitmap(image.Width,image.Height,px);
				GraphicsUnit units=GraphicsUnit.Pixel;
				RectangleF rectf=image.GetBounds(ref units); 
				Rectangle rect=Rectangle.Round(rectf);
				BitmapData bmpData=image.LockBits(rect, ImageLockMode.ReadWrite, px);
				BitmapData newData=img.LockBits(rect, ImageLockMode.ReadWrite, px);

				unsafe
				{
					//get the address of the first pixel
					byte* pixOld=(byte*)bmpData.Scan0;
					byte* pixNew=(byte*)newData.Scan0;

					for(int y=0;y<bmpData.Height;y++)
					{
						//cycle through the pixels in the current row
						for(int x=0;x<bmpData.Width;x++)
						{
							*(pixNew++)=*(pixOld++);
							*(pixNew++)=*(pixOld++);
							*(pixNew++)=*(pixOld++);
							*(pixNew++)=*(pixOld++);
						}
						//because we are unsafe, we have to increment pointers ourselves
					}
				}
				image.UnlockBits(bmpData);
				img.UnlockBits(newData);
				return img;
			}
			else return new Bitmap(image);
		}

		/// <summary>
		/// Sets the alpha byte, the fourth byte of each pixel in memory, to 255 so the colours show
		/// fully opaque; bitmaps in other formats are left unchanged.
		/// </summary>
		unsafe private void GetColorOnly(ref Bitmap bmp)
		{
			PixelFormat px=bmp.PixelFormat;
			if(px==PixelFormat.Format32bppArgb)
			{
				GraphicsUnit units=GraphicsUnit.Pixel;
				RectangleF rectf=bmp.GetBounds(ref units); 
				Rectangle rect=Rectangle.FromLTRB((int)rectf.Left,(int)rectf.Top,(int)rectf.Right,(int)rectf.Bottom);
				BitmapData bmpData=bmp.LockBits(rect, ImageLockMode.ReadWrite, px);

				//get the address of the first pixel
				byte* pix=(byte*)bmpData.Scan0;

				//cycle through pixels in the image
				for(int y=0;y<bmpData.Height;y++)
				{
					//cycle through the pixels in the current row
					for(int x=0;x<bmpData.Width;x++)
					{
						*(pix+3)=255;
						pix+=4;
					}
					//because we are unsafe, we have to increment pointers ourselves
				}
				bmp.UnlockBits(bmpData);
			}
		}

		/// <summary>
		/// Writes each pixel's alpha into its blue, green and red bytes and makes it opaque,
		/// turning transparency into grey; an alpha of 128 becomes grey (128,128,128).
		/// </summary>
		unsafe private void GetAlphaOnly(ref Bitmap bmp)
		{
			PixelFormat px=bmp.PixelFormat;
			if(px==PixelFormat.Format32bppArgb)
			{
				GraphicsUnit units=GraphicsUnit.Pixel;
				RectangleF rectf=bmp.GetBounds(ref units); 
				Rectangle rect=Rectangle.FromLTRB((int)rectf.Left,(int)rectf.Top,(int)rectf.Right,(int)rectf.Bottom);
				BitmapData bmpData=bmp.LockBits(rect, ImageLockMode.ReadWrite, px);

				//get the address of the first pixel
				byte* pix=(byte*)bmpData.Scan0;

				//cycle through pixels in the image
				for(int y=0;y<bmpData.Height;y++)
				{
					//cycle through the pixels in the current row
					for(int x=0;x<bmpData.Width;x++)
					{
						byte a=*(pix+3);
						*(pix++)=a;
						*(pix++)=a;
						*(pix++)=a;
						*(pix++)=255;
					}
					//because we are unsafe, we have to increment pointers ourselves
				}
				bmp.UnlockBits(bmpData);
			}
		}

		/// <summary>
		/// Pixel bytes lie in blue, green, red, alpha order, so unselected channels are zeroed at
		/// offsets 0 to 2 and the alpha is forced to 255.
		/// </summary>
		unsafe private void GetColorChannels(ref Bitmap bmp,bool red,bool green,bool blue)
		{
			PixelFormat px=bmp.PixelFormat;
			if(px==PixelFormat.Format32bppArgb)
			{
				GraphicsUnit units=GraphicsUnit.Pixel;
				RectangleF rectf=bmp.GetBounds(ref units); 
				Rectangle rect=Rectangle.FromLTRB((int)rectf.Left,(int)rectf.Top,(int)rectf.Right,(int)rectf.Bottom);
				BitmapData bmpData=bmp.LockBits(rect, ImageLockMode.ReadWrite, px);

				//get the address of the first pixel
				byte* pix=(byte*)bmpData.Scan0;
		
				//cycle through pixels in the image
				for(int y=0;y<bmpData.Height;y++)
				{
					//cycle through the pixels in the current row
					for(int x=0;x<bmpData.Width;x++)
					{
						if(!(blue)) *pix=0;
						if(!(green)) *(pix+1)=0;
						if(!(red)) *(pix+2)=0;
						*(pix+3)=255;
						pix+=4;
					}
					//because we are unsafe, we have to increment pointers ourselves
				}
				bmp.UnlockBits(bmpData);
			}
		}

		#region Unsafe pixel data private struct
		private struct pixel
		{ 
			public byte alpha, red, green, blue;
		}
		unsafe private pixel* PixelAt(int x, int y,int width,int* pBase,int strucSize)
		{
			return (pixel*)(pBase+y*width+x*strucSize);
		}
		#endregion
	}
}
