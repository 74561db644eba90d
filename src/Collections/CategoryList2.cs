using System.Collections;

namespace DraleRen.Collections
{
	/// <summary>
	/// A list of items that each belong to a named category. Items keep one overall order, the
	/// order they were added in, and each category keeps its own list in the same order.
	/// </summary>
	public class CategoryList2 : IEnumerable
	{
		private ArrayList items = new ArrayList();
		private ArrayList cats = new ArrayList();
		private Hashtable lists = new Hashtable();

		/// <summary>
		/// Adds an item under a category and returns its overall index.
		/// </summary>
		public int Add(string cat, object item)
		{
			ArrayList list = (ArrayList)lists[cat];
			if (list == null)
			{
				list = new ArrayList();
				lists[cat] = list;
			}
			list.Add(item);
			cats.Add(cat);
			return items.Add(item);
		}

		/// <summary>
		/// The items of a category, or null when it has none.
		/// </summary>
		public ArrayList this[string cat]
		{
			get { return (ArrayList)lists[cat]; }
		}

		/// <summary>
		/// An item by its overall index.
		/// </summary>
		public object this[int index]
		{
			get { return items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Removes the item at an overall index from the list and from its category.
		/// </summary>
		public void Remove(int index)
		{
			ArrayList list = (ArrayList)lists[cats[index]];
			list.Remove(items[index]);
			if (list.Count == 0)
				lists.Remove(cats[index]);
			items.RemoveAt(index);
			cats.RemoveAt(index);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
