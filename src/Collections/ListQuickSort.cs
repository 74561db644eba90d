using System;
using System.Collections;
using System.Windows.Forms;
using DraleRen.Forms;

namespace DraleRen.Collections
{
	/// <summary>
	/// Sorts an array of row indexes by the text values of one column, compared as the column's
	/// SortStyle says; the values themselves are not moved.
	/// </summary>
	public class ListQuickSort
	{
		private int sortColumn = -1;
		private SortOrder sortOrder = SortOrder.Ascending;
		private SortStyle sortStyle = SortStyle.Lexical;
		private IComparer comparer = null;

		public int SortColumn
		{
			get { return sortColumn; }
			set { sortColumn = value; }
		}

		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set { sortOrder = value; }
		}

		public SortStyle SortStyle
		{
			get { return sortStyle; }
			set { sortStyle = value; }
		}

		/// <summary>
		/// Compares the text values for SortStyle.Custom.
		/// </summary>
		public IComparer Comparer
		{
			get { return comparer; }
			set { comparer = value; }
		}

		/// <summary>
		/// Reorders rows so that values[rows[0]], values[rows[1]], ... follow the sort order.
		/// </summary>
		public void Sort(int[] rows, string[] values)
		{
			QuickSort(rows, values, 0, rows.Length - 1);
		}

		private void QuickSort(int[] rows, string[] values, int lo, int hi)
		{
			while (lo < hi)
			{
				string pivot = values[rows[(lo + hi) / 2]];
				int i = lo, j = hi;
				while (i <= j)
				{
					while (Compare(values[rows[i]], pivot) < 0) i++;
					while (Compare(values[rows[j]], pivot) > 0) j--;
					if (i <= j)
					{
						int t = rows[i];
						rows[i] = rows[j];
						rows[j] = t;
						i++;
						j--;
					}
				}
				// recurse into the smaller part and loop on the larger one
				if (j - lo < hi - i)
				{
					QuickSort(rows, values, lo, j);
					lo = i;
				}
				else
				{
					QuickSort(rows, values, i, hi);
					hi = j;
				}
			}
		}

		/// <summary>
		/// Values that do not parse as the style asks sort before those that do, and by text
		/// among themselves.
		/// </summary>
		private int Compare(string a, string b)
		{
			int result;
			switch (sortStyle)
			{
				case SortStyle.Numeric:
					double da, db;
					result = CompareParsed(double.TryParse(a, out da), double.TryParse(b, out db), da.CompareTo(db), a, b);
					break;
				case SortStyle.DateTime:
				case SortStyle.Date:
				case SortStyle.Time:
					DateTime ta, tb;
					bool pa = DateTime.TryParse(a, out ta), pb = DateTime.TryParse(b, out tb);
					if (sortStyle == SortStyle.Date)
						result = ta.Date.CompareTo(tb.Date);
					else if (sortStyle == SortStyle.Time)
						result = ta.TimeOfDay.CompareTo(tb.TimeOfDay);
					else
						result = ta.CompareTo(tb);
					result = CompareParsed(pa, pb, result, a, b);
					break;
				case SortStyle.Custom:
					if (comparer != null)
					{
						result = comparer.Compare(a, b);
						break;
					}
					goto default;
				default:
					result = string.Compare(a, b, StringComparison.CurrentCulture);
					break;
			}
			return (sortOrder == SortOrder.Descending) ? -result : result;
		}

		private static int CompareParsed(bool pa, bool pb, int parsed, string a, string b)
		{
			if (pa && pb)
				return parsed;
			if (pa != pb)
				return pa ? 1 : -1;
			return string.Compare(a, b, StringComparison.CurrentCulture);
		}
	}
}
