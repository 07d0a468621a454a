using System;
using System.Collections.Generic;

namespace EvroTra.RTF.Contents
{
	/// <summary>
	/// Provides a collection of <see cref="RtfTab"/> objects
	/// and methods with which you view and edit the collection.
	/// </summary>
	public class RtfTabCollection : ICollection<RtfTab>
	{
		#region Fields

		/// <summary>
		/// Holds all the tabs.
		/// </summary>
		private List<RtfTab> tabs;
		
		#endregion

		#region Constructors
		
		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		internal RtfTabCollection()
		{
			this.tabs = new List<RtfTab>();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of the tabs 
		/// in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return this.tabs.Count;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="RtfTab"/> at specified index.
		/// </summary>
		public RtfTab this[int index]
		{
			get
			{
				return this.tabs[index];
			}
			set
			{
				this.tabs[index] = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a tab to the collection.
		/// </summary>
		/// <param name="rtfTab">Specifies the tab to add to
		/// this collection.</param>
		public void Add(RtfTab rtfTab)
		{
			//	Validate that the tab is valid.
			this.ValidateTab(rtfTab);

			//	Add the tab to the collection.
			this.tabs.Add(rtfTab);
		}

		/// <summary>
		/// Adds an range of tabs to this collection.
		/// </summary>
		/// <param name="rtfTabs">Specifies the tabs 
		/// to be added to this collection.</param>
		public void AddRange(RtfTab[] rtfTabs)
		{
			foreach (RtfTab rtfTab in rtfTabs)
				this.Add(rtfTab);
		}
		
		/// <summary>
		/// Removes all tabs from the collection.
		/// </summary>
		public void Clear()
		{
			this.tabs.Clear();
		}

		/// <summary>
		/// Validate that the passed tab is
		/// valid to add to this collection.
		/// </summary>
		/// <param name="rtfTab">Specifies the tab to be validated</param>
		private void ValidateTab(RtfTab rtfTab)
		{
			//	Make sure the passed tab is not null.
			if (rtfTab == null)
				throw new ArgumentNullException("rtfTab");

			//	Make sure the new tab doesn't match any existing tab.
			foreach (RtfTab tab in this.tabs)
				if (tab.Position == rtfTab.Position)
					throw new InvalidOperationException("rtfTab position already added");
		}

		#endregion

		#region Interface Methods

		#region ICollection<RtfTab> Members

		bool ICollection<RtfTab>.IsReadOnly
		{
			get { return false; }
		}

		bool ICollection<RtfTab>.Remove(RtfTab item)
		{
			return false;
		}

		/// <summary>
		/// Determines whether the collection contains a specific tab.
		/// </summary>
		/// <param name="rtfTab">Specifies the tab to locate</param>
		/// <returns>True if the tab is found.</returns>
		public bool Contains(RtfTab rtfTab)
		{
			return this.tabs.Contains(rtfTab);
		}

		/// <summary>
		/// Copies the tabs of this collection to an array.
		/// </summary>
		/// <param name="array">The target array to 
		/// wich all tabs of this collection should be copied.</param>
		/// <param name="arrayIndex">The index of the target array where
		/// this method starts copying the tabs.</param>
		public void CopyTo(RtfTab[] array, int arrayIndex)
		{
			this.tabs.CopyTo(array, arrayIndex);
		}
		#endregion

		#endregion

		#region IEnumerable<RtfTab> Members

		public IEnumerator<RtfTab> GetEnumerator()
		{
			return this.tabs.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.tabs.GetEnumerator();
		}

		#endregion
	}
}
