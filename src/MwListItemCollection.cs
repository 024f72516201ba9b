/*
 * Every insert, replace, remove or clear goes through an overridden Collection<object> hook. Each
 * hook changes the list first and then raises CollectionChanged, so a handler sees the list as it
 * stands after the change.
 */
using System;
using System.Collections.ObjectModel;

namespace Dratalin.HMI
{
	/// <summary>
	/// The items of an MwRadioGroup, one button each; CollectionChanged is raised after every
	/// change.
	/// </summary>
	public class MwListItemCollection : Collection<object>
	{
		public event EventHandler CollectionChanged;

		protected override void InsertItem(int index, object item)
		{
			base.InsertItem(index, item);
			OnCollectionChanged();
		}

		protected override void SetItem(int index, object item)
		{
			base.SetItem(index, item);
			OnCollectionChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			OnCollectionChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			OnCollectionChanged();
		}

		protected void OnCollectionChanged()
		{
			// The event field is null while no handler is subscribed.
			if (CollectionChanged != null)
			{
				CollectionChanged(this, EventArgs.Empty);
			}
		}
	}
}
