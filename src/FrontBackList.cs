using System;
using System.Collections;

namespace DraleRen.Forms
{
	/// <summary>
	/// Integer list whose order is the drawing order: index 0 is drawn first (back), the last index
	/// is drawn last (front). Only the typed int members do anything; the IList members return
	/// fixed values.
	/// </summary>
	internal class FrontBackList : IList
	{
		private int[] m_list;
		private int m_count;
		private int m_capacity;

		public FrontBackList()
		{
			m_list = new Int32[10];
			m_count = 0;
			m_capacity = 10;
		}

		// IList

		/// <summary>
		/// Returns false.
		/// </summary>
		public bool IsReadOnly								{ get { return false; } }
		/// <summary>
		/// These object-based IList members never store or find anything, so callers must use the
		/// typed int overloads.
		/// </summary>
		int IList.Add(object item)							{ return -1; }
		void IList.Insert(int index, object item)			{ return; }
		object IList.this[int index]						{ get { return null; } set { return; } }
		void IList.Remove(object value)						{ return; }
		bool IList.Contains(object value)					{ return false; }
		int IList.IndexOf(object value)						{ return 0; }

		// ICollection

		/// <summary>
		/// Returns false.
		/// </summary>
		public bool IsFixedSize								{ get { return false; } }
		/// <summary>
		/// Returns false.
		/// </summary>
		public bool IsSynchronized							{ get { return false; } }
		/// <summary>
		/// Indicates the number of elements in the inner list.
		/// </summary>
		public int Count									{ get { return m_count; } }
		/// <summary>
		/// Currently does nothing!
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo(Array array, int index)			{ return; }
		/// <summary>
		/// Always returns null.
		/// </summary>
		public object SyncRoot								{ get { return null; } }

		// IEnumerable

		public IEnumerator GetEnumerator()					{ return null; }

		// accessors

		/// <summary>
		/// Gets and sets values at a specified index.
		/// </summary>
		public int this[int index]
		{
			get { return m_list[index]; }
			set { m_list[index] = value; }
		}

		/// <summary>
		/// Clears all list elements.
		/// </summary>
		public void Clear()
		{
			// Only the count is reset; old values stay in the array and are overwritten by later
			// adds.
			m_count = 0;
		}

		/// <summary>
		/// Adds a value onto the end of the inner list.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>The index of the newly added item or -1 if failed.</returns>
		public int Add(int value)
		{
			if (m_list == null) throw new NullReferenceException("The inner list is null. Invalid class initialization.");
			// Expand must run before the write, because when the count equals the capacity the
			// next slot would be past the end of the array.
			Expand();
			m_list[m_count] = value;
			m_count ++;
			return m_count - 1;
		}

		/// <summary>
		/// Removes a value from the inner list.
		/// </summary>
		/// <param name="value"></param>
		public void Remove(int value)
		{
			// Only the first match is removed, so a value held twice leaves one copy in the list.
			for (int i = 0; i < m_count; i ++)
				if (m_list[i] == value)
				{
					RemoveAt(i);
					break;
				}
		}

		/// <summary>
		/// Removes an element at a specified index.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			if (m_list == null) throw new NullReferenceException("The inner list is null. Invalid class initialization.");
			// The index is not range-checked. A negative index or one at or beyond the count makes
			// Array.Copy throw.
			int[] tempList = new int[m_capacity];
			Array.Copy(m_list, 0, tempList, 0, index);
			Array.Copy(m_list, index + 1, tempList, index, m_count - index - 1);
			m_list = tempList;
			m_count --;
		}

		/// <summary>
		/// Inserts an element into the inner list, preserving all other items.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert(int index, int value)
		{
			if (m_list == null) throw new NullReferenceException("The inner list is null. Invalid class initialization.");
			// Expand first so there is a free slot. Otherwise shifting the tail by one would run
			// past the array when it is full.
			Expand();
			int[] tempList = new int[m_list.Length];
			Array.Copy(m_list, 0, tempList, 0, index);	
			tempList[index] = value;	
			// For example, inserting 9 at index 1 into [4,5,6] gives [4,9,5,6].
			Array.Copy(m_list, index, tempList, index + 1, m_count - index);
			m_list = tempList;
			m_count ++;
		}

		/// <summary>
		/// Returns the index of a specified value in the inner list.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>The index of specified value in the inner list or -1 if not found.</returns>
		public int IndexOf(int value)
		{
			for (int i = 0; i < m_count; i ++)
				if (m_list[i] == value) return i;
			return -1;
		}

		/// <summary>
		/// Sends an element to the back of the list, preserving all other items.
		/// </summary>
		/// <param name="index"></param>
		public void SendToBack(int index)
		{
			// Out-of-range indexes are ignored without error, and the count never changes.
			if (index >= 0 && index < m_count)
			{
				int[] tempList = new int[m_capacity];
				// The chosen item goes to slot 0, the items before it shift up one, and the items
				// after it stay where they are. For example, with [4,5,6,7] and index 2 the result
				// is [6,4,5,7].
				tempList[0] = m_list[index];
				Array.Copy(m_list, 0, tempList, 1, index);
				Array.Copy(m_list, index + 1, tempList, index + 1, m_count - index - 1);
				m_list = tempList;
			}
		}

		/// <summary>
		/// Brings an element to the front of the list, preserving all other items.
		/// </summary>
		/// <param name="index"></param>
		public void BringToFront(int index)
		{
			// Out-of-range indexes are ignored without error.
			if (index >= 0 && index < m_count)
			{
				int[] tempList = new int[m_capacity];
				Array.Copy(m_list, 0, tempList, 0, index);
				Array.Copy(m_list, index + 1, tempList, index, m_count - index - 1);
				// The chosen item goes to the last used slot, and the items after it shift down
				// one. For example, with [4,5,6,7] and index 1 the result is [4,6,7,5].
				tempList[m_count - 1] = m_list[index];
				m_list = tempList;
			}
		}

		/// <summary>
		/// Expands (doubles) the inner list capacity when it is full.
		/// </summary>
		private void Expand()
		{
			// Capacity doubles, so from 10 it grows to 20, then 40, and so on.
			if (m_count == m_capacity)
			{
				// expand to double
				int[] tempList = new Int32[m_capacity * 2];				
				Array.Copy(m_list, 0, tempList, 0, m_capacity);				
				m_list = tempList;
				m_capacity *= 2;
			}
		}
	}
}
