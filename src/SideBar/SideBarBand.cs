namespace DraleRen.Forms.SideBar
{
	using System.Collections;

	/// <summary>
	/// A band of a sidebar: a header button and, while selected, its items.
	/// </summary>
	public class SideBarBand
	{
		private string text = "SideBarBand";
		private bool selected = false;
		private int scrolledItems = 0;
		private SideBarItemCollection items = new SideBarItemCollection();

		public SideBarBand()
		{
		}

		public SideBarBand(string text)
		{
			this.text = text;
		}

		public string Text
		{
			get {return text;}
			set {text = value;}
		}

		public bool Selected
		{
			get {return selected;}
			set {selected = value;}
		}

		/// <summary>
		/// How many items are scrolled out of view above the first one shown.
		/// </summary>
		public int ScrolledItems
		{
			get {return scrolledItems;}
			set {scrolledItems = value;}
		}

		public SideBarItemCollection Items
		{
			get {return items;}
		}
	}

	public class SideBarBandCollection : CollectionBase
	{
		public int Add(SideBarBand band)
		{
			return List.Add(band);
		}

		public SideBarBand this[int index]
		{
			get {return (SideBarBand)List[index];}
		}
	}
}
