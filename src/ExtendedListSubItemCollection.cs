/*
 * Keeps ExtendedListSubItem objects in order, passing each call to the List that CollectionBase
 * provides.
 */
using System.Collections;
using System.Windows.Forms;

namespace DraleRen.Forms
{
    public class ExtendedListSubItemCollection : CollectionBase
    {
        public ExtendedListSubItemCollection()
        {
        }

        public ExtendedListSubItem this[int index]
        {
            get
            {
                // The as cast gives null instead of throwing if an element is not an
                // ExtendedListSubItem.
                return List[index] as ExtendedListSubItem;
            }
            set
            {
                List[index] = value;
            }
        }

        public int Add(ExtendedListSubItem item)
        {
            // Returns the zero-based position of the appended item, for example 0 after the first
            // add.
            return List.Add(item);
        }

        public void Remove(ExtendedListSubItem item)
        {
            List.Remove(item);
        }

        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        public void Clear()
        {
            List.Clear();
        }
    }
}
