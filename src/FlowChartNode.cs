using System;
using System.Drawing;

namespace DraleRen.Forms
{
	/// <summary>
	/// Event data that carries the node a change or add/remove event refers to.
	/// </summary>
	internal class FlowChartNodeEventArgs : EventArgs
	{
		public FlowChartNode Node;

		public FlowChartNodeEventArgs(FlowChartNode node)
		{
			Node = node;
		}
	}

	/// <summary>
	/// FlowChartNode class: Use this class to create chart entry nodes that can 
	/// be linked to other nodes.
	/// </summary>
	public class FlowChartNode
	{
		#region Private Members

		private string							m_text;
		private ContentAlignment				m_textAlign;
		private Font							m_font;
		private Color							m_bgColor;
		private Color							m_fgColor;
		private Color							m_borderColor;
		private float							m_borderSize;
		private bool							m_gradient;
		private SizeF							m_size;
		private PointF							m_location;
		private bool							m_visible;
		private bool							m_locked;
		private bool							m_fixedSize;
		
		private	FlowChartNodeEntryCollection	m_entries;
		private FlowChartNodeConnectionCollection	m_connections;
		private Color							m_connColor;

		private	object							m_tag;

		/// <summary>
		/// Hit, selection and press state, set outside the public API; none of them raise events.
		/// </summary>
		internal bool							isHit = false;
		internal bool							isSelected = false;
		internal bool							isPressed = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new empty node.
		/// </summary>
		public FlowChartNode()
		{
			// setup initial node
			string nodeText = "FlowChartNode" + (++m_inst);
			ContentAlignment nodeAlign = ContentAlignment.TopLeft;
			Font nodeFont = new Font("Verdana", 9.0f, FontStyle.Bold);
			Color nodeColor = Color.FloralWhite;
			Color bgColor = Color.LightSteelBlue;
			Color borderColor = Color.Black;
			float borderSize = 2.0f;
			bool gradient = true;
			SizeF nodeSize = new SizeF(200.0f, 160.0f);
			// Centred on the origin, as the text-only constructors place it.
			PointF nodeLocation = new PointF(-100.0f, -80.0f);

			Construct(nodeText, nodeAlign, 
				nodeFont, nodeColor, bgColor, borderColor, borderSize, 
				gradient, nodeSize, nodeLocation);
		}

		/// <summary>
		/// Creates a new node setting the node's text.
		/// </summary>
		public FlowChartNode(string text)
		{
			// setup initial node
			string nodeText = text;
			ContentAlignment nodeAlign = ContentAlignment.TopLeft;
			Font nodeFont = new Font("Verdana", 9.0f, FontStyle.Bold);
			Color nodeColor = Color.FloralWhite;
			Color bgColor = Color.LightSteelBlue;
			Color borderColor = Color.Black;
			float borderSize = 2.0f;
			bool gradient = true;
			SizeF nodeSize = new SizeF(200.0f, 160.0f);
			PointF nodeLocation = new PointF(-100.0f, -80.0f);

			Construct(nodeText, nodeAlign, 
				nodeFont, nodeColor, bgColor, borderColor, borderSize, 
				gradient, nodeSize, nodeLocation);
		}

		/// <summary>
		/// Creates a new node setting the node's text and size and location.
		/// </summary>
		public FlowChartNode(string text, SizeF size, PointF location)
		{
			// setup initial node
			string nodeText = text;
			ContentAlignment nodeAlign = ContentAlignment.TopLeft;
			Font nodeFont = new Font("Verdana", 9.0f, FontStyle.Bold);
			Color nodeColor = Color.FloralWhite;
			Color bgColor = Color.LightSteelBlue;
			Color borderColor = Color.Black;
			float borderSize = 2.0f;
			bool gradient = true;
			SizeF nodeSize = size;
			PointF nodeLocation = location;

			Construct(nodeText, nodeAlign, 
				nodeFont, nodeColor, bgColor, borderColor, borderSize, 
				gradient, nodeSize, nodeLocation);
		}

		/// <summary>
		/// Creates a new node setting the node's text and colors.
		/// </summary>
		public FlowChartNode(string text, Color fgColor, Color bgColor, Color borderColor)
		{
			// setup initial node
			string nodeText = text;
			ContentAlignment nodeAlign = ContentAlignment.TopLeft;
			Font nodeFont = new Font("Verdana", 9.0f, FontStyle.Bold);
			// The foreground color goes to the text color, while the passed background and border
			// colors are forwarded unchanged.
			Color nodeColor = fgColor;
			float borderSize = 2.0f;
			bool gradient = true;
			SizeF nodeSize = new SizeF(200.0f, 160.0f);
			PointF nodeLocation = new PointF(-100.0f, -80.0f);

			Construct(nodeText, nodeAlign, 
				nodeFont, nodeColor, bgColor, borderColor, borderSize, 
				gradient, nodeSize, nodeLocation);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Private member used to construct a node used by the constructors.
		/// </summary>
		private void Construct(string text, ContentAlignment textAlign, 
			Font font, Color fgColor, Color bgColor, Color borderColor, float borderSize, 
			bool gradient, SizeF size, PointF location)
		{
			m_text = text;
			m_textAlign = textAlign;
			m_font =  font;
			m_fgColor = fgColor;
			m_bgColor = bgColor;		
			m_borderColor = borderColor;
			m_borderSize = borderSize;
			m_gradient = gradient;
			m_size = size;
			m_location = location;
			// Every constructor gives the same defaults for connection color, visibility, lock and
			// fixed size. Only the arguments above vary.
			m_connColor = Color.Gainsboro;
			m_visible = true;
			m_locked = false;
			m_fixedSize = false;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Indicates the node's title.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			// Text raises TextChanged, while size, location and style setters raise their own
			// events. TextAlign and Font raise no event, so listeners are not told when they
			// change.
			set { m_text = value; OnTextChanged(); }
		}

		/// <summary>
		/// Indicates the label's text alignment.
		/// </summary>
		public ContentAlignment TextAlign
		{
			get { return m_textAlign; }
			set { m_textAlign = value; }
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
		/// Indicates the label's text color.
		/// </summary>
		public Color ForeColor
		{
			get { return m_fgColor; }
			set { m_fgColor = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates the chart's background color.
		/// </summary>
		public Color BackColor
		{
			get { return m_bgColor; }
			set { m_bgColor = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates the chart's border color.
		/// </summary>
		public Color BorderColor
		{
			get { return m_borderColor; }
			set { m_borderColor = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates the node's bounding thickness.
		/// </summary>
		public float BorderSize
		{
			get { return m_borderSize; }
			set { m_borderSize = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates whether a gradient is used for the node's lack of a bounding border.
		/// </summary>
		public bool Gradient
		{
			get { return m_gradient; }
			set { m_gradient = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates the node size.
		/// </summary>
		public SizeF NodeSize
		{
			get { return m_size; }
			set { m_size = value; OnSizeChanged(); }
		}

		/// <summary>
		/// Indicates the node's PointF starting location.
		/// </summary>
		public PointF NodeLocation
		{
			get { return m_location; }
			set { m_location = value; OnPositionChanged(); }
		}

		/// <summary>
		/// Indicates whether the node can be viewed.
		/// </summary>
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates whether the node can be manipulated.
		/// </summary>
		public bool Locked
		{
			get { return m_locked; }
			set { m_locked = value; OnStateChanged(); }
		}

		/// <summary>
		/// Indicates whether the node has a fixed size.
		/// </summary>
		public bool FixedSize
		{
			get { return m_fixedSize; }
			set { m_fixedSize = value; OnStateChanged(); }
		}

		/// <summary>
		/// Gets the node's FlowChartNodeEntry objects.
		/// </summary>
		public FlowChartNodeEntryCollection Entries
		{
			get 
			{ 
				// The collection is created on first access and its owner is set at that point, so
				// entries added through it get this node as their owner.
				if (m_entries == null) 
				{ 
					m_entries = new FlowChartNodeEntryCollection();
					m_entries.owner = this;					
				}
				return m_entries; 
			}
		}

		/// <summary>
		/// Gets the node's FlowChartNodeConnection objects.
		/// </summary>
		public FlowChartNodeConnectionCollection Connections
		{
			get 
			{ 
				if (m_connections == null) 
				{ 
					// Same lazy creation as Entries. Connections added through it get this node as
					// owner before SetTouch runs.
					m_connections = new FlowChartNodeConnectionCollection();
					m_connections.owner = this;
				}
				return m_connections; 
			}
		}

		/// <summary>
		/// Indicates the default color of the connection lines emitted from the node's 
		/// FlowChartNodeConnection objects.
		/// </summary>
		public Color ConnectionColor
		{
			get { return m_connColor; }
			// Raises no event.
			set { m_connColor = value; }
		}

		/// <summary>
		/// Can be used by the user to store timely information related to the object.
		/// </summary>
		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		#endregion

		#region Events

		internal event FlowChartNodeEventHandler PositionChanged;
		internal event FlowChartNodeEventHandler SizeChanged;
		internal event FlowChartNodeEventHandler StateChanged;
		internal event FlowChartNodeEventHandler TextChanged;

		private void OnPositionChanged()
		{
			// Every change event creates new event data that carries this node.
			if (PositionChanged != null) PositionChanged(this, new FlowChartNodeEventArgs(this));
		}

		private void OnSizeChanged()
		{
			if (SizeChanged != null) SizeChanged(this, new FlowChartNodeEventArgs(this));
		}

		private void OnStateChanged()
		{
			if (StateChanged != null) StateChanged(this, new FlowChartNodeEventArgs(this));
		}

		private void OnTextChanged()
		{
			if (TextChanged != null) TextChanged(this, new FlowChartNodeEventArgs(this));
		}
		
		#endregion
		
		#region Private Members

		/// <summary>
		/// Shared by every constructor that assigns a default name.
		/// </summary>
		private static int m_inst = 0;

		#endregion
		
	}
}
