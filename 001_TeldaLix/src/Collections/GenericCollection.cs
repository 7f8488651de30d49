/*
 * Wraps an ArrayList in a non-generic IList and raises ObjectAdded after every successful Add. It
 * also holds a single object, set in the constructor and exposed through ObjectToAdd, which is
 * kept apart from the list's items. Count, the indexer, Add, Clear and RemoveAt all work on the
 * same backing list, and the nested enumerator walks that list by index.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TeldaLix.Collections
{
	/// <summary>
	/// Summary description for GenericCollection.
	/// </summary>
	public class GenericCollection : IList
	{
		private object m_Object;

		/// <summary>
		/// Backing store for every list operation here; the enumerator is handed this same
		/// instance, not a copy.
		/// </summary>
		private ArrayList m_Collection = new ArrayList();

		public GenericCollection(object ObjectToAdd)
		{
			m_Object = ObjectToAdd;
		} 

		public event ObjectAddedEventHandler ObjectAdded;

		public object ObjectToAdd
		{
			get
			{
				return m_Object;
			}
			set
			{
				m_Object = value;
			}
		}

		#region IList and ICollection Methods
		public IEnumerator GetEnumerator()
		{
			// Because the enumerator reads the live list, items appended while enumerating are
			// still visited.
			return new MyEnumerator(m_Collection);
		}
		public object SyncRoot
		{ 
			get{return null;}
		}
		public bool IsSynchronized
		{ 
			get{return false;}
		}
		public int Count
		{ 
			get{return m_Collection.Count;}
		}
		public object this[int Index] // The default Item property.
		{
			get
			{
				return m_Collection[Index];
			}
			set
			{
				m_Collection[Index]=value;
			}
		}

		public int Add(object NewObject)
		{
			m_Collection.Add(NewObject);

			// The item is stored before the event fires, so handlers already see the new Count.
			if(ObjectAdded != null)
			{
				ObjectAdded(this,new EventArgs());
			}

			// Index of the appended item, e.g. the third Add on an empty list returns 2.
			return(m_Collection.Count-1);
		}

		public bool IsReadOnly
		{
			get{return false;}
		}
		public bool IsFixedSize
		{ 
			get{return false;}
		}
		public bool Contains(object TestObject)
		{
			return(false);
		}

		public void Clear()
		{
			m_Collection.Clear();
		}

		public int IndexOf(object TestObject)
		{
			return(0);
		}
		public void Insert(int Index, object NewObject)
		{
		}

		public void Remove(object DeleteObject)
		{
		}

		public void RemoveAt(int Index)
		{
			m_Collection.RemoveAt(Index);
		}
		
		public void CopyTo(Array MyArray, int Index)
		{
		}

		public class MyEnumerator : IEnumerator
		{
			int m_Index;
			ArrayList m_Collection;
			
			public MyEnumerator(ArrayList Collection)
			{
				m_Collection = Collection;
				// Starts before the first element; reading Current before MoveNext would index -1,
				// which ArrayList rejects.
				m_Index = -1; 
			}
			
			public bool MoveNext()
			{
				m_Index++;
				// For two items, successive calls return true, true, then false.
				return (m_Index < m_Collection.Count);
			} 
			
			public Object Current
			{
				get 
				{
					return m_Collection[m_Index];
				}
			} 
			
			public void Reset()
			{
				m_Index=-1; 
			} 
		} 
		#endregion
	}
}
