using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DraleRen.Forms
{
	public class PaletteViewer : Control
	{
		private Color[] palette;
		private int tileSize = 10;
		private int tileWidth = 10;
		private GridBorderStyle gridBorderStyle = GridBorderStyle.Groove;
		private Color gridBorderColor = Color.Black;
		/// <summary>
		/// Spacing between tiles. Each grid style overwrites it (1 solid, 2 groove, 3 sunken or
		/// raised) before tiles are placed, so DrawGrid must run before DrawTiles in a paint.
		/// </summary>
		private int bdrWid = 1;

		public PaletteViewer()
		{
			SetStyle(ControlStyles.ResizeRedraw |
					ControlStyles.UserPaint |
					ControlStyles.UserMouse |
					ControlStyles.AllPaintingInWmPaint |
					ControlStyles.DoubleBuffer,
					true);

			// Default palette of 256 entries with red rising from 0 to 255 and green and blue at
			// zero; the alpha is the default, fully opaque.
			palette = new Color[256];

			for(int i=0;i<256;i++)
			{
				palette[i] = Color.FromArgb(i, 0, 0);
			}
		}

		/// <summary>
		/// The colours shown, one tile each.
		/// </summary>
		public Color[] Palette
		{
			get { return palette; }
			set { palette = value; Invalidate(); }
		}

		public Int32 TileSize
		{
			get { return tileSize; }
			set { tileSize = value; }
		}

		public Int32 TileWidth
		{
			get { return tileWidth; }
			set { tileWidth = value; }
		}

		public GridBorderStyle GridBorderStyle
		{
			get { return gridBorderStyle; }
			set { gridBorderStyle = value; }
		}

		public Color GridBorderColor
		{
			get { return gridBorderColor; }
			set { gridBorderColor = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = base.ClientRectangle;

			// Order matters: the background fills the whole client area, the grid sets bdrWid, and
			// then tiles are placed using that width.
			DrawBackground(g, r);
			DrawGrid(g, r);
			DrawTiles(g, r);

			base.OnPaint (e);
		}

		private void DrawBackground(Graphics g, Rectangle r)
		{
			GraphicsContainer c = g.BeginContainer(r, r, GraphicsUnit.Pixel);
			g.FillRectangle(Brushes.Silver, r);
			ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
			g.EndContainer(c);
		}

		private void DrawGrid(Graphics g, Rectangle r)
		{
			// As in DrawTiles, there is no grid without a palette and a tile width.
			if((palette == null) || (tileWidth <= 0))
				return;

			GraphicsContainer c = g.BeginContainer(r, r, GraphicsUnit.Pixel);

			switch(gridBorderStyle)
			{
				case GridBorderStyle.Solid:
					DrawSolid(g, r);
					break;
				case GridBorderStyle.SunkenSmall:
					DrawSunken(g, r, false);
					break;
				case GridBorderStyle.SunkenLarge:
					DrawSunken(g, r, true);
					break;
				case GridBorderStyle.RaisedSmall:
					DrawRaised(g, r, false);
					break;
				case GridBorderStyle.RaisedLarge:
					DrawRaised(g, r, true);
					break;
				case GridBorderStyle.Groove:
					DrawGrooved(g, r);
					break;
			}

			g.EndContainer(c);
		}

		private void DrawTiles(Graphics g, Rectangle r)
		{
			GraphicsContainer c = g.BeginContainer(r, r, GraphicsUnit.Pixel);

			// A zero tileWidth would divide by zero when counting rows, so nothing is drawn in
			// that case.
			if((palette != null) && (palette.Length > 0)
				&& (tileWidth > 0))
			{
				Int32 rows;
				Int32 col, row;

				// calculate the number of rows we've got to draw

				rows = (Int32)Math.Ceiling((Double)palette.Length / (Double)tileWidth);

				// draw each tile

				for(row=0;row<rows;row++)
				{
					for(col=0;col<tileWidth && (tileWidth*row)+col < palette.Length;col++)
					{
						// Tile origin is col*(tileSize+bdrWid)+2; the 2 keeps it inside the sunken
						// 3D border. With tileSize 10 and bdrWid 2, column 3 starts at x=38.
						using(SolidBrush b = new SolidBrush(palette[(tileWidth*row)+col]))
							g.FillRectangle(b,
								(tileSize * col) + (col*bdrWid) + 2,
								(tileSize * row) + (row*bdrWid) + 2,
								tileSize,
								tileSize);
					}
				}
			}

			g.EndContainer(c);
		}

		private void DrawSolid(Graphics g, Rectangle r)
		{
			Int32 rows;
			Int32 x, y;

			// set the border width

			bdrWid = 1;

			Pen p = new Pen(gridBorderColor, 1F);

			// draw the columns

			for(x=1;x<tileWidth;x++)
			{
				// draw a column
				g.DrawLine(p,
					(tileSize * x) + (x * bdrWid) + 1, r.Top + 2,
					(tileSize * x) + (x * bdrWid) + 1, r.Top + r.Height - 2);
			}

			// calculate the number of rows

			rows = (palette.Length / tileWidth) + ((palette.Length % tileWidth)>0?1:0);

			// draw the rows

			for(y=1;y<rows;y++)
			{
				// Only draws a row line whose position lies inside the client height.
				if((tileSize * y) + 2 < r.Top + r.Height && (tileSize * y) + 2 > r.Top)
				{
				g.DrawLine(p,
					(r.Left + 2), (tileSize * y) + (y * bdrWid) + 1,
					(r.Left + r.Width - 2), (tileSize * y) + (y * bdrWid) + 1);
				}
			}
			p.Dispose();
		}

		private void DrawSunken(Graphics g, Rectangle r, Boolean large)
		{
			bdrWid = 3;

			// a sunken tile is shaded on its top and left edges and lit on its bottom and right
			DrawBevels(g, r, Color.Gray, Color.White, large);
		}

		private void DrawRaised(Graphics g, Rectangle r, Boolean large)
		{
			bdrWid = 3;

			DrawBevels(g, r, Color.White, Color.Gray, large);
		}

		/// <summary>
		/// Draws the lines between tiles: in each gap the bottom or right edge of the tile before
		/// and the top or left edge of the tile after; large bevels also fill the middle of the
		/// gap with the bottom and right colour.
		/// </summary>
		private void DrawBevels(Graphics g, Rectangle r, Color topLeft, Color bottomRight, Boolean large)
		{
			Pen tlPen = new Pen(topLeft, 1F);
			Pen brPen = new Pen(bottomRight, 1F);

			Int32 x, y, z;

			for(x=1;x<tileWidth;x++)
			{
				// z is the column just left of tile x
				z = (tileSize * x) + (x * bdrWid) + 1;

				g.DrawLine(brPen, z - 2, r.Top + 2, z - 2, r.Top + r.Height - 2);
				if(large)
					g.DrawLine(brPen, z - 1, r.Top + 2, z - 1, r.Top + r.Height - 2);
				g.DrawLine(tlPen, z, r.Top + 2, z, r.Top + r.Height - 2);
			}

			Int32 rows = (Int32)Math.Ceiling((Double)palette.Length / (Double)tileWidth);

			for(y=1;y<rows;y++)
			{
				z = (tileSize * y) + (y * bdrWid) + 1;

				g.DrawLine(brPen, r.Left + 2, z - 2, r.Left + r.Width - 2, z - 2);
				if(large)
					g.DrawLine(brPen, r.Left + 2, z - 1, r.Left + r.Width - 2, z - 1);
				g.DrawLine(tlPen, r.Left + 2, z, r.Left + r.Width - 2, z);
			}
			tlPen.Dispose();
			brPen.Dispose();
		}

		private void DrawGrooved(Graphics g, Rectangle r)
		{
			bdrWid = 2;

			Int32 x;
			Int32 y;
			Int32 z;
			Pen lightPen = new Pen(Color.White, 1F);
			Pen darkPen = new Pen(Color.Gray, 1F);

			// draw the grid columns

			for(x=0;x<tileWidth;x++)
			{
				// calculate z - the next x value

				z = x + 1;

				// Each groove is a light line on the left of a tile and a dark line on its right;
				// with tileSize 10 and bdrWid 2, column 1 gets light at x=13 and dark at x=24.
				g.DrawLine(lightPen,
					(tileSize * x) + (x * bdrWid) + 1, r.Top + 2,
					(tileSize * x) + (x * bdrWid) + 1, r.Top + r.Height - 2);

				g.DrawLine(darkPen,
					(tileSize * z) + (x * bdrWid) + 2, r.Top + 2,
					(tileSize * z) + (x * bdrWid) + 2, r.Top + r.Height - 2);
			}

			// calculate the number of rows

			Int32 rows = ((Int32)Math.Ceiling((Double)palette.Length / (Double)tileWidth)) + 1;

			// draw the grid rows

			for(y=0;y<rows-1;y++)
			{
				// calculate z - the next y value

				z = y + 1;

				g.DrawLine(lightPen,
					(r.Left + 2), (tileSize * y) + (y * bdrWid) + 1,
					(r.Left + r.Width - 2), (tileSize * y) + (y * bdrWid) + 1);

				g.DrawLine(darkPen,
					(r.Left + 2), (tileSize * z) + (y * bdrWid) + 2,
					(r.Left + r.Width - 2), (tileSize * z) + (y * bdrWid) + 2);
			}
			lightPen.Dispose();
			darkPen.Dispose();
		}
	}
}
