/*
 * Holds one cell's text, colors and editable flag, along with a small edit state. StartEdit opens
 * an edit only on editable cells. CompleteEdit stores new text only while an edit is open, so the
 * expected order is StartEdit followed by CompleteEdit or CancelEdit.
 */
using System.Drawing;
using DraleRen.Collections;

namespace DraleRen.Forms.ListViews
{
	public class DataListCell
	{
		private DataListRow					parent;
		private bool						editable	= true;
		private Color						bgColor		= SystemColors.Control;
		private Color						fgColor		= SystemColors.ControlText;
		private string						text		= "Data Cell";
		/// <summary>
		/// The IsEditing setter also changes this flag, skipping the editable check that StartEdit
		/// applies.
		/// </summary>
		private bool						isEditing	= false;
		
		
		public DataListCell()
		{
		}
		
		public DataListCell(string Text)
		{
			text				= Text;
		}
		
		public DataListCell(string Text, bool Editable)
		{
			text				= Text;
			editable			= Editable;
		}
		
		public DataListCell(string Text, bool Editable, Color BgColor, Color FgColor)
		{
			text				= Text;
			editable			= Editable;
			bgColor				= BgColor;
			fgColor				= FgColor;
		}


		public Color BgColor
		{
			get { return bgColor; }
			set { bgColor=value; }
		}
		
		public Color FgColor
		{
			get { return fgColor; }
			set { fgColor=value; }
		}

		public bool Editable
		{
			get { return editable; }
			set { editable=value; }
		}
		
		public bool IsEditing
		{
			get { return isEditing; }
			set { isEditing=value; }
		}
		
		public string Text
		{
			get { return text; }
			set { text=value; }
		}
		
		public DataListRow Parent
		{
			get { return parent; }
			set { parent=value; }
		}
		
		public void StartEdit()
		{
			if(editable)
				isEditing=true;
		}
		
		public void CancelEdit()
		{
			if(editable && isEditing)
				isEditing=false;
		}
		
		/// <summary>
		/// Does nothing unless the cell is both editable and editing; for example, a cell made
		/// non-editable mid-edit keeps its old text and stays in the editing state.
		/// </summary>
		public void CompleteEdit(string Text)
		{
			if(editable && isEditing)
			{
				text=Text;
				isEditing=false;
			}
		}
	}
}
