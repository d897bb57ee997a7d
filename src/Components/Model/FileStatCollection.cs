/*
 * Wraps CollectionBase's inner list so that it holds FileStat entries. Add throws on null or on an
 * entry the list already Contains, and Remove throws on null or on an absent entry. Lookups by
 * name scan the list in order and return -1 or null when nothing matches. Sort uses the list's
 * default comparer, so once there are two or more entries, FileStat must implement IComparable.
 */
using System;
using System.Collections;

namespace MeldeLia.Tools.Developer.Components.Model
{
	public class FileStatCollection : CollectionBase
	{
		public void Add(FileStat aFileStat)
		{
			if (aFileStat == null) { 
				throw new System.Exception(this.GetType().FullName + 
					string.Format(".Add(): aFileStat is null")); 
			}
			if (this.InnerList.Contains(aFileStat)) {
				throw new System.Exception(this.GetType().FullName +
					string.Format(".Add(): {0} is already in the collection", 
					aFileStat.GetType().Name)); 
			}
			this.InnerList.Add(aFileStat);
		}

		public int IndexOf(FileStat aFileStat)
		{
			return InnerList.IndexOf(aFileStat);
		}

		public int IndexOf(string aFileStatName)
		{
			int index = -1;
			int i = 0;
			// The loop stops at the first entry whose Name equals aFileStatName by ordinal
			// comparison, so if two entries are named A.cs, the lower index is returned.
			while (index == -1 && i < Count)
			{
				FileStat lFileStat = this[i];
				if (lFileStat.Name == aFileStatName)
				{
					index = i; 
				}
				else
				{
					i++; 
				}
			}
			return index;
		}

		public FileStat Find(string aFileStatName)
		{
			int index = IndexOf(aFileStatName);
			if (index != -1)
			{
				return this[index];
			}
			else
			{
				return null;
			}
		}

		public void Remove(FileStat aFileStat)
		{
			if (aFileStat == null) {
				throw new System.Exception(this.GetType().FullName +
					string.Format(".Remove(): aFileStat is null"));
			}
			if (!this.InnerList.Contains(aFileStat)) {
				throw new System.Exception(this.GetType ().FullName +
					string.Format(".Remove(): {0} not in the collection",
					aFileStat.GetType().Name)); 
			}
			this.InnerList.Remove(aFileStat);
		}

		public void Sort()
		{
			this.InnerList.Sort();
		}

		public FileStat this[int aIndex]
		{
			get
			{
				return (FileStat)this.InnerList[aIndex]; 
			}
		}

		public FileStat this[string aFileStatName]
		{
			get
			{
				return this.Find(aFileStatName); 
			}
		}
	}
}
