using System;
using System.Drawing;

namespace DraleRen.Forms
{
	internal class FlowChartNodeConnectionEventArgs : EventArgs
	{
		public FlowChartNodeConnection Connection;

		public FlowChartNodeConnectionEventArgs(FlowChartNodeConnection connection)
		{
			Connection = connection;
		}
	}

	/// <summary>
	/// FlowChartNodeConnection Class
	/// </summary>
	public class FlowChartNodeConnection
	{
		#region Private Members

		private string							m_text;
		private Color							m_fgColor;
		private Font							m_font;
		private FlowChartNodeSide				m_side;
		/// <summary>
		/// No constructor sets this, so it starts at (0, 0) until SetTouch or the setter assigns
		/// it.
		/// </summary>
		private PointF							m_touchPoint;

		private	FlowChartConnectionLinkCollection m_links;		

		/// <summary>
		/// The node this connection sits on; it is set by the connection collection's Add.
		/// </summary>
		internal FlowChartNode					owner;

		internal bool							isHit = false;
		internal bool							isSelected = false;
		internal bool							isPressed = false;

		#endregion

		#region Constructors

		public FlowChartNodeConnection()
		{
			// With no side given, the connection anchors to the top side with black text.
			Construct(string.Empty, Color.Black, FlowChartNodeSide.Top);
		}

		public FlowChartNodeConnection(string text)
		{
			Construct(text, Color.Black, FlowChartNodeSide.Top);
		}

		public FlowChartNodeConnection(FlowChartNodeSide side)
		{
			Construct(string.Empty, Color.Black, side);
		}

		public FlowChartNodeConnection(string text, Color fgColor, FlowChartNodeSide side)
		{
			Construct(text, fgColor, side);
		}

		private void Construct(
			string text, Color fgColor, FlowChartNodeSide side)
		{
			m_text = text;
			m_fgColor = fgColor;
			m_side = side;			
			// Every construction path creates a new bold 10-point Verdana font.
			m_font = new Font("Verdana", 10.0f, FontStyle.Bold);
		}

		#endregion
		
		#region Public Properties

		/// <summary>
		/// Indicates the connection's title.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>
		/// Indicates the label's text color.
		/// </summary>
		public Color ForeColor
		{
			get { return m_fgColor; }
			set { m_fgColor = value; }
		}

		/// <summary>
		/// Indicates the label's font.
		/// </summary>
		public Font Font
		{
			get { return m_font; }
			set { m_font = value; }
		}		

		/// <summary>
		/// Gets and sets the node side for the connection.
		/// </summary>
		public FlowChartNodeSide Side
		{
			get { return m_side; }
			// Changing the side does not move the touch point or raise TouchPointChanged.
			set { m_side = value; }
		}

		/// <summary>
		/// Gets and sets the node's touch point to be used in the actual connection.
		/// </summary>
		public PointF TouchPoint
		{
			get { return m_touchPoint; }
			set { m_touchPoint = value; }
		}

		/// <summary>
		/// Gets the node's FlowChartConnectionLink objects.
		/// </summary>
		public FlowChartConnectionLinkCollection Links
		{
			get 
			{ 
				// Created lazily, and its owner is never assigned here, so links added through it
				// get a null owner.
				if (m_links == null)				
					m_links = new FlowChartConnectionLinkCollection();
				return m_links; 
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Puts the touch point in the middle of the owner node's side, on the outline as the
		/// chart draws it (15 pixels past NodeSize on the right and bottom), until the chart lays
		/// it out when it paints the node; a link to a node not yet painted ends there.
		/// </summary>
		internal void SetTouch()
		{
			RectangleF r = new RectangleF(owner.NodeLocation, owner.NodeSize);
			r.Width += 15;
			r.Height += 15;

			switch (m_side)
			{
				case FlowChartNodeSide.Top:
					m_touchPoint = new PointF(r.Left + r.Width / 2, r.Top);
					break;
				case FlowChartNodeSide.Bottom:
					m_touchPoint = new PointF(r.Left + r.Width / 2, r.Bottom);
					break;
				case FlowChartNodeSide.Left:
					m_touchPoint = new PointF(r.Left, r.Top + r.Height / 2);
					break;
				case FlowChartNodeSide.Right:
					m_touchPoint = new PointF(r.Right, r.Top + r.Height / 2);
					break;
			}

			OnTouchPointChanged();
		}

		#endregion

		#region Events

		internal event FlowChartNodeConnectionEventHandler TouchPointChanged;

		/// <summary>
		/// Internal, so code inside the assembly raises this after moving the touch point; the
		/// property setter does not raise it.
		/// </summary>
		internal void OnTouchPointChanged()
		{
			if (TouchPointChanged != null) 
				TouchPointChanged(this, new FlowChartNodeConnectionEventArgs(this));
		}

		#endregion
	}
}
