/*
 * Defines the data model behind an owner-drawn list view: items with their sub items, columns, the
 * two collections that hold items and columns, and a designer type converter for each model class.
 * Each collection keeps a reference to its owning ExtendedListView and subscribes to the internal
 * Changed event of every element it takes in. When a held element reports a change, the collection
 * calls the owner's InternalRedraw. Add, Remove, RemoveAt and Clear raise a Before event, change
 * the inner list, then raise an After event carrying the affected index; only the column
 * collection lets a Before handler cancel the change. Setting Owner passes the collection to the
 * view's matching Attach method.
 */
#region Namespaces
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using DraleRen.Collections;
using DraleRen.Forms.ListViews;
#endregion

namespace DraleRen.Forms
{
	#region ExtendedListViewException
	/// <summary>
	/// Thrown by the item collection's typed indexer when the item being assigned already has its
	/// ListView set.
	/// </summary>
	public class ExtendedListViewException : System.Exception
	{
		#region ExtendedListViewException(string)
		public ExtendedListViewException(string msg) : base(msg)
		{
		}
		#endregion
	}
	#endregion

	#region ListView Collections
	#region ItemCollectionEventArgs
	/// <summary>
	/// Carries the item about to be added or removed; deriving from CancelEventArgs gives handlers
	/// a Cancel flag to set.
	/// </summary>
	internal class ItemCollectionEventArgs : CancelEventArgs
	{
		ExtendedListItem m_item;

		public ItemCollectionEventArgs(ExtendedListItem item)
		{
			m_item = item;
		}

		public ExtendedListItem Item
		{
			get{return m_item;}
		}
	}
	#endregion

	#region SubItemCollectionEventArgs
	/// <summary>
	/// Pairs a sub item with the item that holds it, inheriting the item and the Cancel flag from
	/// ItemCollectionEventArgs.
	/// </summary>
	internal class SubItemCollectionEventArgs : ItemCollectionEventArgs
	{
		ExtendedListSubItem m_subitem;

		public SubItemCollectionEventArgs(ExtendedListItem item, ExtendedListSubItem subitem) : base(item)
		{
			m_subitem = subitem;
		}

		public ExtendedListSubItem SubItem
		{
			get{return m_subitem;}
		}
	}
	#endregion

	#region ColumnCollectionEventArgs
	/// <summary>
	/// Carries the column for the column collection's Before events; that collection reads Cancel
	/// back after the handlers run and skips the change when it is true.
	/// </summary>
	internal class ColumnCollectionEventArgs : CancelEventArgs
	{
		ExtendedListColumn m_col;

		public ColumnCollectionEventArgs(ExtendedListColumn col)
		{
			m_col = col;
		}

		public ExtendedListColumn Column
		{
			get{return m_col;}
		}
	}
	#endregion

	#region IndexEventArgs
	/// <summary>
	/// Carries the position an After event refers to: the index the inner list returned on add, or
	/// the position the element held before removal.
	/// </summary>
	internal class IndexEventArgs : EventArgs
	{
		int m_index;

		public IndexEventArgs(int index)
		{
			m_index = index;
		}

		public int Index
		{
			get{return m_index;}
		}
	}
	#endregion

	#region ExtendedListItemCollection
	/// <summary>
	/// Holds list items in an ArrayList and ties them to the owning view. An item added through Add
	/// or placed through the typed indexer has its Changed event hooked to item_Changed. An item
	/// taken out through Remove, RemoveAt, Clear or replacement is unhooked. The IList members
	/// implemented explicitly work on the inner list directly, without events or hooking.
	/// </summary>
	public class ExtendedListItemCollection : IList
	{
		/// <summary>
		/// The view to redraw; while it is null, item changes cause no redraw.
		/// </summary>
		ExtendedListView m_owner;
		ArrayList m_list;
		/// <summary>
		/// One delegate, made in the constructor and used for every subscribe and unsubscribe on
		/// held items.
		/// </summary>
		EventHandler m_evtHndl;

		/// <summary>
		/// Notifications for the owning view: Before events fire ahead of the list change, After
		/// events follow it with the affected index.
		/// </summary>
		internal event ItemCollectionEventHandler BeforeAdd;
		internal event ItemCollectionEventHandler BeforeRemove;
		internal event CancelEventHandler BeforeClear;
		internal event IndexEventHandler AfterAdd;
		internal event IndexEventHandler AfterRemove;
		internal event EventHandler AfterClear;

		/// <summary>
		/// Each On method checks for subscribers before raising, because invoking a null event
		/// field would throw a NullReferenceException.
		/// </summary>
		private void OnBeforeAdd(ExtendedListItem item)
		{
			if (this.BeforeAdd != null)
				this.BeforeAdd(this, new ItemCollectionEventArgs(item));
		}

		private void OnBeforeRemove(ExtendedListItem item)
		{
			if (this.BeforeRemove != null)
				this.BeforeRemove(this, new ItemCollectionEventArgs(item));
		}

		private void OnBeforeClear()
		{
			if (this.BeforeClear != null)
				this.BeforeClear(this, new CancelEventArgs());
		}

		private void OnAfterAdd(int index)
		{
			if (this.AfterAdd != null)
				this.AfterAdd(this, new IndexEventArgs(index));
		}

		private void OnAfterRemove(int index)
		{
			if (this.AfterRemove != null)
				this.AfterRemove(this, new IndexEventArgs(index));
		}

		private void OnAfterClear()
		{
			if (this.AfterClear != null)
				this.AfterClear(this, new EventArgs());
		}

		/// <summary>
		/// Attached to every held item's Changed event, so a change in any one item repaints the
		/// whole owning view.
		/// </summary>
		private void item_Changed(object sender, EventArgs e)
		{
			if (m_owner != null)
				m_owner.InternalRedraw();
		}

		internal ExtendedListView Owner
		{
			get{return m_owner;}
			// Setting this also calls AttachItemCollectionEvents on the new value, so the value
			// must not be null.
			set
			{
				m_owner = value;
				m_owner.AttachItemCollectionEvents(this);
			}
		}

		/// <summary>
		/// Sets the capacity of the underling array list
		/// </summary>
		/// <param name="cap">The capacity</param>
		internal void SetCapacity(int cap)
		{
			// ArrayList throws ArgumentOutOfRangeException for a capacity below its current Count,
			// so this can presize before a bulk add but cannot shrink below the items held.
			m_list.Capacity = cap;
		}


		#region ExtendedListItemCollection()
		public ExtendedListItemCollection()
		{
			// Starts with room for 25 items; the ArrayList grows by itself past that.
			m_list = new ArrayList(25);
			m_evtHndl = new EventHandler(this.item_Changed);
		}
		#endregion

		#region IList Members
		#region this(int)
		/// <summary>
		/// Reads outside 0 to Count-1 return null instead of throwing, and writes outside that
		/// range are ignored without any error.
		/// </summary>
		public ExtendedListItem this[int index]
		{
			get
			{
				if (index >= 0 && index < m_list.Count)
					return m_list[index] as ExtendedListItem;
				else
					return null;
			}
			set
			{
				if (index >= 0 && index < m_list.Count)
				{
					ExtendedListItem item = value;
					// An item may sit in only one view at a time; an item whose ListView is
					// already set is refused before anything in the list changes.
					if (item.ListView != null)
						throw(new ExtendedListViewException("Cannot cross-populate list views with the same items. Aborting update."));
					item.ListView = m_owner;
					// The replaced item is let go, and the new one redraws on its changes as added ones do.
					ExtendedListItem old = (ExtendedListItem)m_list[index];
					// Unhooking the old item and clearing its ListView lets it be placed in
					// another view later without the check above refusing it.
					old.Changed -= m_evtHndl;
					old.ListView = null;
					item.Changed += m_evtHndl;
					m_list[index] = item;
				}
			}
		}
		#endregion

		#region Add(ExtendedListItem)
		/// <summary>
		/// Raises BeforeAdd, hooks the item's Changed event, appends, then raises AfterAdd with the
		/// new position; with 3 items held the returned index is 3. The same item can be added
		/// twice, and each copy hooks the handler again, so one change then triggers two redraws.
		/// </summary>
		public int Add(ExtendedListItem item)
		{
			this.OnBeforeAdd(item);
			item.Changed += m_evtHndl;
			int index = m_list.Add(item);
			this.OnAfterAdd(index);
			return index;
		}
		#endregion

		#region Remove(ExtendedListItem)
		public void Remove(ExtendedListItem item)
		{
			// The item is unhooked before the lookup, whether or not the list actually holds it.
			this.OnBeforeRemove(item);
			item.Changed -= m_evtHndl;
			// The position is read before removal so AfterRemove can report where the item was; an
			// item not held gives -1, ArrayList.Remove then does nothing, and -1 is reported. With
			// duplicates only the first copy goes.
			int index = m_list.IndexOf(item);
			m_list.Remove(item);
			this.OnAfterRemove(index);
		}
		#endregion

		#region RemoveAt(int)
		/// <summary>
		/// The index must name a held item, because the typed indexer returns null out of range and
		/// the fetched item is used at once.
		/// </summary>
		public void RemoveAt(int index)
		{
			ExtendedListItem item = this[index];
			this.OnBeforeRemove(item);
			item.Changed -= m_evtHndl;
			m_list.RemoveAt(index);
			this.OnAfterRemove(index);
		}
		#endregion

		#region Clear()
		public void Clear()
		{
			// Every held item is unhooked before the list is emptied, so cleared items no longer
			// repaint the view.
			this.OnBeforeClear();
			foreach (ExtendedListItem item in m_list)
				item.Changed -= m_evtHndl;
			m_list.Clear();
			this.OnAfterClear();
		}
		#endregion

		#region IsReadOnly
		/// <summary>
		/// This and the ICollection properties below forward to the inner ArrayList, which as
		/// created here is neither read-only, fixed size nor synchronized.
		/// </summary>
		public bool IsReadOnly
		{
			get{return m_list.IsReadOnly;}
		}
		#endregion

		#region IList.this[int]
		/// <summary>
		/// Untyped access for IList callers; it reads and writes the inner list directly, throws
		/// for a bad index as ArrayList does, and neither hooks, unhooks nor checks the ListView of
		/// an item.
		/// </summary>
		object IList.this[int index]
		{
			get{return m_list[index];}
			set{m_list[index] = value;}
		}
		#endregion

		#region IList.Insert(int, object)
		void IList.Insert(int index, object value)
		{
			// The exact type test means an instance of a class derived from ExtendedListItem is
			// not inserted, and no error is raised.
			if (value.GetType() == typeof(ExtendedListItem))
				m_list.Insert(index, value);
		}
		#endregion

		#region IList.Remove(object)
		void IList.Remove(object value)
		{
			if (value.GetType() == typeof(ExtendedListItem))
				m_list.Remove(value);
		}
		#endregion

		#region IList.Contains(object)
		/// <summary>
		/// A value of any other type reports false without searching the list.
		/// </summary>
		bool IList.Contains(object value)
		{
			if (value.GetType() == typeof(ExtendedListItem))
				return m_list.Contains(value);
			else
				return false;
		}
		#endregion

		#region IList.IndexOf(object)
		/// <summary>
		/// Returns -1 for a value of any other type, the same answer as for an item not found.
		/// </summary>
		int IList.IndexOf(object value)
		{
			if (value.GetType() == typeof(ExtendedListItem))
				return m_list.IndexOf(value);
			else
				return -1;
		}
		#endregion

		#region IList.Add(object)
		/// <summary>
		/// Returns -1 for a value of any other type instead of throwing, so callers must check the
		/// result.
		/// </summary>
		int IList.Add(object value)
		{
			if (value.GetType() == typeof(ExtendedListItem))
				return m_list.Add(value);
			else
				return -1;
		}
		#endregion
		#endregion

		#region ICollection Members
		#region IsFixedSize
		public bool IsFixedSize
		{
			get{return m_list.IsFixedSize;}
		}
		#endregion

		#region IsSynchronized
		public bool IsSynchronized
		{
			get{return m_list.IsSynchronized;}
		}
		#endregion

		#region Count
		public int Count
		{
			get{return m_list.Count;}
		}
		#endregion

		#region CopyTo(Array, int)
		/// <summary>
		/// Copies item references into the array, not copies of the items.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			m_list.CopyTo(array, index);
		}
		#endregion

		#region SyncRoot
		public object SyncRoot
		{
			get{return m_list.SyncRoot;}
		}
		#endregion
		#endregion

		#region IEnumerable Members
		#region GetEnumerator()
		/// <summary>
		/// Enumerates the inner list directly, so adding or removing during a foreach makes the
		/// ArrayList enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_list.GetEnumerator();
		}
		#endregion
		#endregion
	}
	#endregion

	#region ExtendedListColumnCollection
	/// <summary>
	/// Holds columns in CollectionBase's inner list and follows the item collection's event
	/// pattern, except that a Before handler can cancel an add, remove or clear by setting Cancel.
	/// A change reported by a held column, or replacing a column, redraws the owner.
	/// </summary>
	public class ExtendedListColumnCollection : CollectionBase
	{
		/// <summary>
		/// Must be set before any held column changes or any column is replaced, since both paths
		/// call InternalRedraw on it directly.
		/// </summary>
		ExtendedListView m_owner;

		internal event ColumnCollectionEventHandler BeforeAdd;
		internal event ColumnCollectionEventHandler BeforeRemove;
		internal event CancelEventHandler BeforeClear;
		internal event IndexEventHandler AfterAdd;
		internal event IndexEventHandler AfterRemove;
		internal event EventHandler AfterClear;

		/// <summary>
		/// Returns true only when a handler set Cancel; with no handlers it returns false, so an
		/// unobserved collection never cancels.
		/// </summary>
		private bool OnBeforeAdd(ExtendedListColumn item)
		{
			if (this.BeforeAdd != null)
			{
				ColumnCollectionEventArgs e = new ColumnCollectionEventArgs(item);
				BeforeAdd(this, e);
				return e.Cancel;
			}
			else
				return false;
		}

		private bool OnBeforeRemove(ExtendedListColumn item)
		{
			if (this.BeforeRemove != null)
			{
				ColumnCollectionEventArgs e = new ColumnCollectionEventArgs(item);
				BeforeRemove(this, e);
				return e.Cancel;
			}
			else
				return false;
		}

		/// <summary>
		/// Same contract as OnBeforeAdd, using a plain CancelEventArgs because no single column is
		/// involved.
		/// </summary>
		private bool OnBeforeClear()
		{
			if (this.BeforeClear != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				BeforeClear(this, e);
				return e.Cancel;
			}
			else
				return false;
		}

		private void OnAfterAdd(int index)
		{
			if (this.AfterAdd != null)
				this.AfterAdd(this, new IndexEventArgs(index));
		}

		private void OnAfterRemove(int index)
		{
			if (this.AfterRemove != null)
				this.AfterRemove(this, new IndexEventArgs(index));
		}

		private void OnAfterClear()
		{
			if (this.AfterClear != null)
				this.AfterClear(this, new EventArgs());
		}

		private void item_Changed(object sender, EventArgs e)
		{
			m_owner.InternalRedraw();
		}

		/// <summary>
		/// Setting this also calls AttachColumnCollectionEvents on the new value, so the value must
		/// not be null.
		/// </summary>
		internal ExtendedListView Owner
		{
			get{return m_owner;}
			set
			{
				m_owner = value;
				m_owner.AttachColumnCollectionEvents(this);
			}
		}

		#region this[int]
		/// <summary>
		/// Like the item collection, reads out of range return null and writes out of range are
		/// ignored.
		/// </summary>
		public ExtendedListColumn this[int index]
		{
			get
			{
				if (index >= 0 && index < this.List.Count)
					return this.List[index] as ExtendedListColumn;
				else
					return null;
			}
			set
			{
				if (index >= 0 && index < this.List.Count)
				{
					((ExtendedListColumn)this.List[index]).Changed -= new EventHandler(this.item_Changed);
					// The old column is unhooked before the new one is hooked, so the replaced
					// column stops causing redraws; the new column must not be null, and no Before
					// or After event is raised for a replacement.
					value.Changed += new EventHandler(this.item_Changed);
					this.List[index] = value;
					// Redraws at once because replacing a column does not itself raise any
					// column's Changed event.
					m_owner.InternalRedraw();
				}
			}
		}
		#endregion

		#region Add(ExtendedListColumn)
		/// <summary>
		/// Returns -1 when a BeforeAdd handler cancels; otherwise the column is hooked and
		/// appended, and with two columns held the result is 2.
		/// </summary>
		public int Add(ExtendedListColumn item)
		{
			if (!OnBeforeAdd(item))
			{
				item.Changed += new EventHandler(this.item_Changed);
				int index = this.List.Add(item);
				OnAfterAdd(index);
				return index;
			}
			else
				return -1;
		}
		#endregion

		#region Remove(ExtendedListColumn)
		public void Remove(ExtendedListColumn item)
		{
			if (!OnBeforeRemove(item))
			{
				// Read before removal so AfterRemove gets the former position; CollectionBase's
				// List.Remove throws ArgumentException for a column it does not hold.
				int index = this.List.IndexOf(item);
				item.Changed -= new EventHandler(this.item_Changed);
				this.List.Remove(item);
				OnAfterRemove(index);
			}
		}
		#endregion

		#region RemoveAt(int)
		public void RemoveAt(int index)
		{
			// The column is fetched first so BeforeRemove can see it; the index must be in range
			// because the fetched column is used directly.
			ExtendedListColumn item = this[index];
			if (!OnBeforeRemove(item))
			{
				item.Changed -= new EventHandler(this.item_Changed);
				this.List.RemoveAt(index);
				OnAfterRemove(index);
			}
		}
		#endregion

		#region Clear()
		/// <summary>
		/// Unless BeforeClear is cancelled, every column is unhooked and removed, then AfterClear
		/// tells the view.
		/// </summary>
		public new void Clear()
		{
			// This method hides CollectionBase.Clear rather than overriding it, so a call made
			// through a CollectionBase reference runs the base Clear and skips these events and
			// the unhooking.
			if (!OnBeforeClear())
			{
				foreach (ExtendedListColumn item in this.List)
					item.Changed -= new EventHandler(this.item_Changed);
				this.List.Clear();
				OnAfterClear();
			}
		}
		#endregion
	}
	#endregion
	#endregion

	#region ExtendedListItem
	/// <summary>
	/// A row of the list: display text, colours, visibility, an optional image and a lazily made
	/// sub item collection. Setting Text, BgColor, FgColor, Visible or UseItemStyle raises Changed,
	/// which the holding collection turns into a redraw; Tag, Image and ImageIndex change without
	/// one.
	/// </summary>
	[TypeConverter(typeof(ExtendedListItemConverter))]
    [DesignTimeVisible(false)]
	public class ExtendedListItem : IDisposable
	{
		#region Disposed Variable
		/// <summary>
		/// A boolean value representing the state of the Dispose method.
		/// </summary>
		private bool	disposed	= false;

		#endregion

		#region Private Variables
		/// <summary>
		/// Shared by all items; raised only by the parameterless constructor and never lowered, so
		/// default names do not repeat. Three parameterless constructions name the third item
		/// "ExtendedListItem3".
		/// </summary>
		static int m_count = 0;
		string		m_text;
		object		m_tag;

		Image			m_image;
		/// <summary>
		/// Set to -1 by Construct, which every constructor calls.
		/// </summary>
		int				m_imgIndex;
		Color			m_bgcolor = Color.Transparent;
		Color			m_fgcolor = Color.Black;
		bool			m_visible = true;
		bool			m_useItemStyle = true;
		/// <summary>
		/// The view this item is placed in; the item collection's typed indexer sets it, refuses
		/// items where it is already set, and clears it on the item it replaces.
		/// </summary>
		internal ExtendedListView ListView;
		ExtendedListSubItemCollection m_subitems;

		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Subscribed by the item collection while the item is held in it.
		/// </summary>
		internal event EventHandler Changed;

		#region ExtendedListItem()
		/// <summary>
		/// Basic constructor
		/// </summary>
		public ExtendedListItem()
		{
			m_count++;
			Construct("ExtendedListItem" + m_count.ToString(),
				Color.Transparent,
				Color.Black,
				true,
				true,
				null);
		}
		#endregion

		#region ExtendedListItem(string)
		/// <summary>
		/// Allows you to set the display text of a <see cref="ExtendedListItem">ExtendedListItem</see>
		/// </summary>
		/// <param name="text">the value to set the <see cref="Text">Text</see> property to</param>
		public ExtendedListItem(string text)
		{
			Construct(text,
				Color.Transparent,
				Color.Black,
				true,
				true,
				null);
		}
		#endregion

		#region ExtendedListItem(string, bool)
		public ExtendedListItem(string text, bool visible)
		{
			Construct(text,
				Color.Transparent,
				Color.Black,
				visible,
				true,
				null);
		}
		#endregion

		#region ExtendedListItem(string, Color, Color, bool)
		/// <summary>
		/// Allows you to initialize most properties of a <see cref="ExtendedListItem">ExtendedListItem</see>
		/// </summary>
		/// <param name="text">the value to set the <see cref="Text">Text</see> property to</param>
		/// <param name="bgcolor">the value to set the <see cref="BgColor">BgColor</see> property to</param>
		/// <param name="fgcolor">the value to set the <see cref="FgColor">FgColor</see> property to</param>
		/// <param name="visible">the value to set the <see cref="Visible">Visible</see> property to</param>
		public ExtendedListItem(string text, Color bgcolor, Color fgcolor, bool visible)
		{
			Construct(text,
				bgcolor,
				fgcolor,
				visible,
				true,
				null);
		}
		#endregion

		#region ExtendedListItem(string, Color, Color, bool, bool)
		/// <summary>
		/// Allows you to initialize most properties of a <see cref="ExtendedListItem">ExtendedListItem</see>
		/// </summary>
		/// <param name="text">the value to set the <see cref="Text">Text</see> property to</param>
		/// <param name="bgcolor">the value to set the <see cref="BgColor">BgColor</see> property to</param>
		/// <param name="fgcolor">the value to set the <see cref="FgColor">FgColor</see> property to</param>
		/// <param name="visible">the value to set the <see cref="Visible">Visible</see> property to</param>
		/// <param name="useItemStyle">the value to set the <see cref="UseItemStyle">UseItemStyle</see> property to</param>
		public ExtendedListItem(string text, Color bgcolor, Color fgcolor, bool visible, bool useItemStyle)
		{
			Construct(text,
				bgcolor,
				fgcolor,
				visible,
				useItemStyle,
				null);
		}
		#endregion

		/// <summary>
		/// Shared method.
		/// </summary>
		private void Construct(string	text,
			Color	bgcolor,
			Color	fgcolor,
			bool	visible,
			bool	useItemStyle,
			Font	font)
		{
			// Every public constructor ends here; besides copying the arguments it sets the image
			// index to -1. No Changed event is raised, since nothing can have subscribed yet.
			m_text = text;
			m_bgcolor = bgcolor;
			m_fgcolor = fgcolor;
			m_visible = visible;
			m_useItemStyle = useItemStyle;
			m_imgIndex = -1;
		}

		/// <summary>
		/// Only records that disposal happened; the item's Image is not disposed here.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
		}
		#endregion

		/// <summary>
		/// Raised from the property setters after the new value is stored, so handlers see the
		/// updated state.
		/// </summary>
		private void OnChanged()
		{
			if (this.Changed != null)
				this.Changed(this, new EventArgs());
		}

		#region Properties
		#region Text
		[Description("The text for this item to be rendered")]
		public string Text
		{
			get{return m_text;}
			set
			{
				m_text = value;
				this.OnChanged();
			}
		}
		#endregion

		#region Tag
		/// <summary>
		/// Gets or sets user data associated with this item.
		/// </summary>
		[Browsable(false)]
		public object Tag
		{
			get{return m_tag;}
			set{m_tag = value;}
		}
		#endregion

		#region Image
		/// <summary>
		/// Gets or sets the image of this item.
		/// </summary>
		public System.Drawing.Image Image
		{
			get{return m_image;}
			set{m_image = value;}
		}
		#endregion

		#region ImageIndex
		/// <summary>
		/// Gets or sets the index of the image of this item.
		/// </summary>
		public int ImageIndex
		{
			get{return m_imgIndex;}
			set{m_imgIndex = value;}
		}
		#endregion

		#region BgColor
		/// <summary>
		/// Gets or sets the background color of this item.
		/// </summary>
		public Color BgColor
		{
			get{return m_bgcolor;}
			set
			{
				m_bgcolor = value;
				this.OnChanged();
			}
		}
		#endregion

		#region FgColor
		/// <summary>
		/// Gets or sets the foreground color of this item.
		/// </summary>
		public Color FgColor
		{
			get{return m_fgcolor;}
			set
			{
				m_fgcolor = value;
				this.OnChanged();
			}
		}
		#endregion

		#region Visible
		[Description("Determins whether this item is rendered or not.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool Visible
		{
			get{return m_visible;}
			set
			{
				m_visible = value;
				this.OnChanged();
			}
		}
		#endregion

		#region UseItemStyle
		[Description("If true, forces this item to override its sub item styles.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool UseItemStyle
		{
			get{return m_useItemStyle;}
			set
			{
				m_useItemStyle = value;
				this.OnChanged();
			}
		}
		#endregion

		#region SubItems
		[Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data")]
		[Description("The sub items contained within the item.")]
		public ExtendedListSubItemCollection SubItems
		{
			// Created on first read, so an item whose SubItems are never read holds no collection,
			// yet reading the property never yields null.
			get
			{
				// Lazy initialize ListSubItemCollection
				if ( m_subitems == null )
					m_subitems = new ExtendedListSubItemCollection();

				return m_subitems;
			}
		}
		#endregion
		#endregion
	}
	#endregion

	#region ExtendedListSubItem
	/// <summary>
	/// A single cell value with its own colours and font. It has no Changed event, so editing a sub
	/// item does not redraw the view by itself.
	/// </summary>
	[DesignTimeVisible(false)]
	[TypeConverter(typeof(ExtendedListSubItemConverter))]
	public class ExtendedListSubItem
	{
		/// <summary>
		/// Counts parameterless constructions only and feeds the default value text; the second
		/// such sub item gets the value ExtendedListSubItem2.
		/// </summary>
		static int m_count = 0;
		object		m_value;
		object		m_ctrlValue;
		Font		m_font;
		Color		m_bgcolor = Color.Transparent;
		Color		m_fgcolor = SystemColors.WindowText;
		bool		m_showValue = true;

		#region Constructors/Destructors
        
		#region ExtendedListSubItem()
		/// <summary>
		/// Basic constructor
		/// </summary>
		public ExtendedListSubItem()
		{
			// This constructor does not call Construct, so colours keep the field initializers and
			// Font and ControlValue stay null.
			m_count++;
			m_value = "ExtendedListSubItem" + m_count.ToString();
		}
		#endregion

		#region ExtendedListSubItem(object)
		/// <summary>
		/// Allows you to set the value of a <see cref="ExtendedListSubItem">ExtendedListSubItem</see>
		/// </summary>
		/// <param name="val">the value to set the <see cref="Value">Value</see> property to</param>
		public ExtendedListSubItem(object val)
		{
			Construct(val,
				null,
				Color.Transparent,
				SystemColors.WindowText,
				true,
				null);
		}
		#endregion

		#region ExtendedListSubItem(object, Color, Color)
		/// <summary>
		/// Allows you to initialize most properties of a <see cref="ExtendedListSubItem">ExtendedListSubItem</see>
		/// </summary>
		/// <param name="val">the value to set the <see cref="Value">Value</see> property to</param>
		/// <param name="bgcolor">the value to set the <see cref="BgColor">BgColor</see> property to</param>
		/// <param name="fgcolor">the value to set the <see cref="FgColor">FgColor</see> property to</param>
		public ExtendedListSubItem(object val, Color bgcolor, Color fgcolor)
		{
			Construct(val,
				null,
				bgcolor,
				fgcolor,
				true,
				null);
		}
		#endregion

		/// <summary>
		/// Shared method.
		/// </summary>
		private void Construct(object	val,
			object	ctrlVal,
			Color	bgcolor,
			Color	fgcolor,
			bool	showVal,
			Font	font)
		{
			// Every field is overwritten here, including the font, so the field initializers only
			// matter for the parameterless constructor.
			m_value = val;
			m_ctrlValue = ctrlVal;
			m_bgcolor = bgcolor;
			m_fgcolor = fgcolor;
			m_showValue = showVal;
			m_font = font;
		}
		#endregion
		
		#region Properties
		#region Value
		/// <summary>
		/// Gets or sets the value displayed in this sub item.
		/// </summary>
		public object Value
		{
			get{return m_value;}
			set{m_value = value;}
		}
		#endregion
		
		#region ControlValue
		/// <summary>
		/// Gets or sets the value to be displayed by the embedded control.
		/// </summary>
		public object ControlValue
		{
			get{return m_ctrlValue;}
			set{m_ctrlValue = value;}
		}
		#endregion
		
		#region BgColor
		/// <summary>
		/// Gets or sets the background color of this sub item.
		/// </summary>
		public Color BgColor
		{
			get{return m_bgcolor;}
			set{m_bgcolor = value;}
		}
		#endregion
		
		#region FgColor
		/// <summary>
		/// Gets or sets the foreground color of this sub item.
		/// </summary>
		public Color FgColor
		{
			get{return m_fgcolor;}
			set{m_fgcolor = value;}
		}
		#endregion
		
		#region Font
		/// <summary>
		/// Gets or sets the font used to display the value of this <see cref="ExtendedListSubItem"/>
		/// </summary>
		public Font Font
		{
			get{return m_font;}
			set{m_font = value;}
		}
		#endregion
		#endregion
	}
	#endregion

	#region ExtendedListColumn
	/// <summary>
	/// Settings for one column header and its cells. Setting BgColor, FgColor, Text, Width, Visible
	/// or Alignment raises Changed, which the column collection turns into a redraw;
	/// SelectionBlend, Tag, SortStyle, Comparer, Format, ControlType and ControlOnly change without
	/// one.
	/// </summary>
	[TypeConverter(typeof(ExtendedListColumnConverter))]
    [DesignTimeVisible(false)]
	public class ExtendedListColumn
	{
		/// <summary>
		/// Counts parameterless constructions across all columns; the first such column is titled
		/// ExtendedListColumn1 and the count is never lowered.
		/// </summary>
		static int m_count = 0;
		string			m_text;
		int				m_width = 60;
		Color			m_bgcolor = SystemColors.Control;
		Color			m_fgcolor = SystemColors.ControlText;
		int				m_selBlend = 64;
		object			m_tag;
		SortStyle		m_sortstyle = SortStyle.Lexical;
		/// <summary>
		/// Null until a caller assigns one.
		/// </summary>
		IComparer		m_comparer = null;
		bool			m_visible = true;
		ItemAlignment	m_itemAlign = ItemAlignment.Left;
		TextFormat		m_textFormat = TextFormat.Generic;
		EmbeddedControl	m_ctrlType = EmbeddedControl.None;
		bool			m_ctrlOnly = false;

		internal event EventHandler Changed;

		#region ExtendedListColumn()
		public ExtendedListColumn()
		{
			m_count++;
			m_text = "ExtendedListColumn" + m_count.ToString();
		}
		#endregion

		/// <summary>
		/// Raised from setters after the new value is stored, so the redraw it leads to sees the
		/// update.
		/// </summary>
		private void OnChanged()
		{
			if (this.Changed != null)
				this.Changed(this, new EventArgs());
		}
		
		#region BgColor
		[Description("The color of the column header button.")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "SystemColors.Control")]
		public Color BgColor
		{
			get{return m_bgcolor;}
			set
			{
				m_bgcolor = value;
				this.OnChanged();
			}
		}
		#endregion

		#region FgColor
		[Description("The color of the column text.")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "SystemColors.ControlText")]
		public Color FgColor
		{
			get{return m_fgcolor;}
			set
			{
				m_fgcolor = value;
				this.OnChanged();
			}
		}
		#endregion

		#region SelectionBlend
		[Description("The blending factor for thos columns selection highlighting.")]
		[Category("Appearanmce")]
		public int SelectionBlend
		{
			get{return m_selBlend;}
			set{m_selBlend = value;}
		}
		#endregion
		
		#region Text
		[Description("The label text for the columm.")]
		[Category("Appearanmce")]
		public string Text
		{
			get{return m_text;}
			set
			{
				m_text = value;
				this.OnChanged();
			}
		}
		#endregion
		
		#region Tag
		[Browsable(false)]
		public object Tag
		{
			get{return m_tag;}
			set{m_tag = value;}
		}
		#endregion
		
		#region Width
		[Description("The width of the column header.")]
		[Category("Appearance")]
		[DefaultValue(60)]
		public int Width
		{
			get{return m_width;}
			set
			{
				m_width = value;
				this.OnChanged();
			}
		}
		#endregion
		
		#region SortStyle
		[Description("The sorting style for this column.")]
		[Category("Sorting")]
		[DefaultValue(typeof(SortStyle), "SortStyle.Lexical")]
		public SortStyle SortStyle
		{
			get{return m_sortstyle;}
			set{m_sortstyle = value;}
		}
		#endregion

		#region Comparer
		[Browsable(false)]
		public IComparer Comparer
		{
			get{return m_comparer;}
			set{m_comparer = value;}
		}
		#endregion

		#region Visible
		[Description("Determines whether the column and the sub items in this column are rendered or not.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool Visible
		{
			get{return m_visible;}
			set
			{
				m_visible = value;
				this.OnChanged();
			}
		}
		#endregion

		#region Alignment
		[Description("Determines what side of the column header its contents are aligned.")]
		[Category("Appearance")]
		[DefaultValue(typeof(ItemAlignment), "ItemAlignment.Left")]
		public ItemAlignment Alignment
		{
			get{return m_itemAlign;}
			set
			{
				m_itemAlign = value;
				this.OnChanged();
			}
		}
		#endregion

		#region Format
		[Description("The format of the rendered values of each item in this column.")]
		[Category("Appearance")]
		[DefaultValue(typeof(TextFormat), "TextFormat.Generic")]
		public TextFormat Format
		{
			get{return m_textFormat;}
			set{m_textFormat = value;}
		}
		#endregion

		#region ControlType
		[Description("The type of embedded control for this column.")]
		[Category("Appearance")]
		[DefaultValue(typeof(EmbeddedControl), "None")]
		public EmbeddedControl ControlType
		{
			get{return m_ctrlType;}
			set{m_ctrlType = value;}
		}
		#endregion

		#region ControlOnly
		[Description("Determines whether only the control, or the control and other content are shown.")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ControlOnly
		{
			get{return m_ctrlOnly;}
			set{m_ctrlOnly = value;}
		}
		#endregion
	}
	#endregion

	#region ExtendedListItemConverter
	/// <summary>
	/// Lets the Windows Forms designer serialize an item as a call to its parameterless
	/// constructor. The descriptor is marked incomplete, so the serializer then writes the item's
	/// remaining properties as separate assignments.
	/// </summary>
	public class ExtendedListItemConverter : TypeConverter
	{
		#region CanConvertTo(ITypeDescriptorContext, Type)
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Allow conversion to InstanceDescriptor
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return(true);

			return(base.CanConvertTo(context, destinationType));
		}
		#endregion

		#region ConvertTo(ITypeDescriptorContext, CultureInfo, object, Type)
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Generate code for our ListItem object
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is ExtendedListItem) {
				// GetConstructor with an empty type array finds the public parameterless
				// constructor; if none existed, ci would be null and the base converter would
				// handle the request.
				ConstructorInfo	ci = typeof(ExtendedListItem).GetConstructor(new Type[0]);

				if (ci != null)
					return(new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, null, false));
			}

			return(base.ConvertTo(context, culture, value, destinationType));
		}
		#endregion
	}
	#endregion

	#region ExtendedListSubItemConverter
	/// <summary>
	/// Same scheme as the item converter: a sub item is recreated through its parameterless
	/// constructor and then has its properties set one by one.
	/// </summary>
	public class ExtendedListSubItemConverter : TypeConverter
	{
		#region CanConvertTo(ITypeDescriptorContext, Type)
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Allow conversion to InstanceDescriptor
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return(true);

			return(base.CanConvertTo(context, destinationType));
		}
		#endregion

		#region ConvertTo(ITypeDescriptorContext, CultureInfo, object, Type)
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Generate code for our ListSubItem object
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is ExtendedListSubItem) {
				ConstructorInfo	ci = typeof(ExtendedListSubItem).GetConstructor(new Type[0]);

				if (ci != null)
					return(new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, null, false));
			}

			return(base.ConvertTo(context, culture, value, destinationType));
		}
		#endregion
	}
	#endregion

	#region ExtendedListColumnConverter
	/// <summary>
	/// Same scheme as the item converter, applied to columns; any other destination type goes to
	/// the base TypeConverter.
	/// </summary>
	public class ExtendedListColumnConverter : TypeConverter
	{
		#region CanConvertTo(ITypeDescriptorContext, Type)
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Allow conversion to InstanceDescriptor
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return(true);

			return(base.CanConvertTo(context, destinationType));
		}
		#endregion

		#region ConvertTo(ITypeDescriptorContext, CultureInfo, object, Type)
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Generate code for our ListColumn object
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is ExtendedListColumn) {
				ConstructorInfo	ci = typeof(ExtendedListColumn).GetConstructor(new Type[0]);

				if (ci != null)
					return(new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, null, false));
			}

			return(base.ConvertTo(context, culture, value, destinationType));
		}
		#endregion
	}
	#endregion
}
