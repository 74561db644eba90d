using System.Drawing;
using System.Xml;

namespace DraleRen.Forms
{
	/// <summary>
	/// FlowChartNodeEntry Class
	/// Use this class in the FlowChartNodeEntryCollection of the FlowChartNode class.
	/// Represents a single entry value.
	/// </summary>
	public class FlowChartNodeEntry
	{
		#region Private Members

		private string			m_text;
		private	string			m_desc;
		private Color			m_color;
		private Font			m_font;
		private bool			m_expanded;
		private bool			m_visible;
		private object			m_tag;

		/// <summary>
		/// The node whose entry collection holds this entry. It is set by that collection's Add and
		/// cleared by its Remove.
		/// </summary>
		internal FlowChartNode	owner;

		internal bool			isHit = false;
		internal bool			isSelected = false;
		internal bool			isPressed = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new FlowChartNodeEntry object.
		/// </summary>
		public FlowChartNodeEntry()
		{
			// setup initial node
			string entryText = "FlowChartNodeEntry" + (++m_inst);
			string entryDesc = string.Empty;
			Color entryFontColor = Color.FloralWhite;
			Font entryFont = new Font("Verdana", 7.0f, FontStyle.Regular);
			bool expanded = false;

			Construct(entryText, entryDesc, entryFontColor, entryFont, expanded);
		}

		/// <summary>
		/// Creates a new FlowChartNodeEntry object with specified title.
		/// </summary>
		/// <param name="text"></param>
		public FlowChartNodeEntry(string text)
		{
			// setup initial node
			string entryText = text;
			string entryDesc = string.Empty;
			Color entryFontColor = Color.FloralWhite;
			Font entryFont = new Font("Verdana", 7.0f, FontStyle.Regular);
			bool expanded = false;

			Construct(entryText, entryDesc, entryFontColor, entryFont, expanded);
		}

		/// <summary>
		/// Creates a new FlowChartNodeEntry object with specified title and description.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="desc"></param>
		public FlowChartNodeEntry(string text, string desc)
		{
			// setup initial node
			string entryText = text;
			string entryDesc = desc;
			Color entryFontColor = Color.FloralWhite;
			Font entryFont = new Font("Verdana", 7.0f, FontStyle.Regular);
			bool expanded = false;

			Construct(entryText, entryDesc, entryFontColor, entryFont, expanded);
		}

		/// <summary>
		/// Creates a new FlowChartNodeEntry object with specified title, description, and color.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="desc"></param>
		/// <param name="color"></param>
		public FlowChartNodeEntry(string text, string desc, Color color)
		{
			// setup initial node
			string entryText = text;
			string entryDesc = desc;
			Color entryFontColor = color;
			Font entryFont = new Font("Verdana", 7.0f, FontStyle.Regular);
			bool expanded = false;

			Construct(entryText, entryDesc, entryFontColor, entryFont, expanded);
		}

		/// <summary>
		/// Creates a new FlowChartNodeEntry object with specified title, description, color,
		/// font, and whether the entry is expanded.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="desc"></param>
		/// <param name="color"></param>
		/// <param name="font"></param>
		/// <param name="expanded"></param>
		public FlowChartNodeEntry(string text, string desc, Color color, Font font, bool expanded)
		{
			// The font is stored as passed; unlike the other constructors, no new font is made
			// here.
			Construct(text, desc, color, font, expanded);
		}

		/// <summary>
		/// Leaves every field at its default: null text and font, Visible false, and not expanded.
		/// </summary>
		public FlowChartNodeEntry(XmlElement xmlEl)
		{
		}

		/// <summary>
		/// Private member used to construct an entry by the constructors.
		/// </summary>
		private void Construct(string text, string desc, Color color, Font font, bool expanded)
		{
			m_text =  text;
			m_desc = desc;
			m_color = color;
			m_font = font;
			m_expanded = expanded;
			// Every construction path sets visible; only the XmlElement constructor skips this.
			m_visible = true;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Indicates the text of the FlowChartNodeEntry.
		/// </summary>
		public string Text
		{
			get { return m_text; } 
			// None of the entry setters raise events, so a node's listeners are not told about
			// entry changes.
			set { m_text = value; }
		}

		/// <summary>
		/// Indicates the description of the FlowChartNodeEntry.
		/// </summary>
		public string Description
		{
			get { return m_desc; }
			set { m_desc = value; }
		}

		/// <summary>
		/// Indicates the color of the entry.
		/// </summary>
		public Color ForeColor
		{
			get { return m_color; }
			set { m_color = value; }
		}

		/// <summary>
		/// Indicates the font of the FlowChartNodeEntry.
		/// </summary>
		public Font Font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		/// <summary>
		/// Indicates whether the FlowChartNodeEntry is expanded.
		/// </summary>
		public bool Expanded
		{
			// Read-only; change it only through Expand and Collapse.
			get { return m_expanded; }
		}

		/// <summary>
		/// Indicates whether the FlowChartNodeEntry is visible.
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
		
		public void Expand()
		{
			m_expanded = true;
		}

		public void Collapse()
		{
			m_expanded = false;
		}

		#endregion
		
		#region Private Members

		/// <summary>
		/// Counts up across every default-named entry for the life of the process.
		/// </summary>
		private static int m_inst = 0;

		#endregion
	}
}
