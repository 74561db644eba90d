using System.Drawing;

namespace DraleRen.Forms
{
	/// <summary>
	/// A directed line from the connection that owns it to DestinationConnection.
	/// </summary>
	public class FlowChartConnectionLink
	{
		#region Private Members

		private Color						m_lineColor;
		private bool						m_visible;
		private object						m_tag;
		private FlowChartNodeConnection		m_destConn;

		internal FlowChartNodeConnection	owner;

		#endregion

		#region Constructors

		public FlowChartConnectionLink(FlowChartNodeConnection destConn)
		{
			// With no color given, the line is black.
			Construct(Color.Black, destConn);
		}

		public FlowChartConnectionLink(Color lineColor, FlowChartNodeConnection destConn)
		{
			Construct(lineColor, destConn);
		}

		private void Construct(Color lineColor, FlowChartNodeConnection destConn)
		{
			m_lineColor = lineColor;
			m_destConn = destConn;
			// A new link is drawn, so it starts visible.
			m_visible = true;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Indicate the connection's color.
		/// </summary>
		public Color LineColor
		{
			get { return m_lineColor; }
			set { m_lineColor = value; }
		}

		/// <summary>
		/// Indicates whether the linking of the connection is visible.
		/// </summary>
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		/// <summary>
		/// Can be used by the user to store timely information related to the object.
		/// </summary>
		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }		
		}

		/// <summary>
		/// Gets and sets the connection's destination (point in direct relevance to the 
		/// TouchPoint.
		/// </summary>
		public FlowChartNodeConnection DestinationConnection
		{
			get { return m_destConn; }
			// The destination can be replaced at any time; nothing is raised.
			set { m_destConn = value; }
		}

		#endregion
	}
}
