namespace DraleRen.Forms.SideBar
{
	using System.Collections;

	/// <summary>
	/// An item of a sidebar band: an image from the sidebar's image list and a caption.
	/// </summary>
	public class SideBarItem
	{
		private string text = "SideBarItem";
		private int imageIndex = -1;
		private bool toggle = false;

		/// <summary>
		/// Raised when the item is clicked.
		/// </summary>
		public event SideBarClickEventHandler Click;

		public SideBarItem()
		{
		}

		public SideBarItem(string text, int imageIndex)
		{
			this.text = text;
			this.imageIndex = imageIndex;
		}

		public string Text
		{
			get {return text;}
			set {text = value;}
		}

		/// <summary>
		/// Index into the image list that the sidebar's ItemSize picks; -1 for none.
		/// </summary>
		public int ImageIndex
		{
			get {return imageIndex;}
			set {imageIndex = value;}
		}

		/// <summary>
		/// A toggle item stays marked as the sidebar's CurrentItem once clicked.
		/// </summary>
		public bool Toggle
		{
			get {return toggle;}
			set {toggle = value;}
		}

		/// <summary>
		/// Raises Click for this item.
		/// </summary>
		public void InvokeClick()
		{
			if(Click != null)
				Click(this, new SideBarClickEventArgs(this));
		}
	}

	public class SideBarItemCollection : CollectionBase
	{
		public int Add(SideBarItem item)
		{
			return List.Add(item);
		}

		public SideBarItem this[int index]
		{
			get {return (SideBarItem)List[index];}
		}
	}
}
