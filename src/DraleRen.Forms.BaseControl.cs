using System.ComponentModel;
using System.Windows.Forms;
using DraleRen.Collections;
using DraleRen.Forms.ListViews;

namespace DraleRen.Forms
{
	#region BaseControl
	/// <summary>
	/// Base class for owner-drawn controls that support suspended painting.
	/// </summary>
	public abstract class BaseControl : Control
	{
		/// <summary>
		/// Nesting depth of BeginUpdate calls; painting resumes only when this returns to zero.
		/// </summary>
		protected short m_updateCount = 0;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BaseControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// UserPaint with Opaque leaves all drawing, background included, to the control's own
			// paint code, and DoubleBuffer draws offscreen first to avoid flicker.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw |
				ControlStyles.Selectable | ControlStyles.UserMouse |
				ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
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

		/// <summary>
		/// Suspends painting of this control
		/// </summary>
		public void BeginUpdate()
		{
			BeginUpdateInternal();
		}

		/// <summary>
		/// Enables painting of this control and updates the display immediately.
		/// </summary>
		public void EndUpdate()
		{
			EndUpdateInternal(true);
		}

		protected virtual void BeginUpdateInternal()
		{
			// A count at or below zero restarts the nesting at one.
			if (m_updateCount <= 0)
				m_updateCount = 1;
			else
				m_updateCount++;

			this.Cursor = Cursors.WaitCursor;
		}

		protected virtual void EndUpdateInternal( bool forceRedraw )
		{
			// Extra EndUpdate calls are clamped, so the count never goes below zero.
			if( m_updateCount <= 0 )
				m_updateCount = 0;
			else
				m_updateCount--;

			// Only the outermost EndUpdate restores the cursor and repaints; two BeginUpdate calls
			// need two EndUpdate calls.
			if( m_updateCount == 0 )
			{
				if( forceRedraw )
				{
					this.Cursor = Cursors.Default;
					this.Invalidate();
				}
			}
		}
	}
	#endregion
}
