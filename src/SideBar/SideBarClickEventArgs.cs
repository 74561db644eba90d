namespace DraleRen.Forms.SideBar
{
	using System;

	/// <summary>
	/// Event data carrying the sidebar item that was clicked
	/// </summary>
	public class SideBarClickEventArgs : EventArgs
	{
		/// <summary>
		/// The clicked item is fixed at construction and can only be read afterwards.
		/// </summary>
		private SideBarItem m_item;

		public SideBarClickEventArgs(SideBarItem item)
		{
			m_item = item;
		}

		public SideBarItem Item
		{
			get {return m_item;}
		}
	}
}
