/*
 * Orders items by the value of one property, described by a PropertyDescriptor. It compares those
 * values with Comparer<>.Default, built by reflection for the property's declared type, and
 * multiplies the result by 1 or -1 for the sort direction. For BatchSearchAction items, a property
 * tagged with column index 1 or 2 is first compared on IsUnique or HasSkeleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Mirilix.Framework.Support.Search
{
	public class PropertyComparer<T> : IComparer<T>
	{
		private readonly IComparer comparer;

		private PropertyDescriptor property;

		private int columnIndex;

		private int directionFactor;

		public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
		{
			this.SetProperty(property);
			// Closes the generic Comparer over the property type and reads its static Default
			// property, producing a non-generic IComparer for boxed values.
			Type type = typeof(Comparer<>).MakeGenericType(new Type[]
			{
				property.PropertyType
			});
			this.comparer = (IComparer)type.InvokeMember("Default", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty, null, null, null);
			this.SetDirection(direction);
		}

		public int Compare(T x, T y)
		{
			if (x is BatchSearchAction)
			{
				BatchSearchAction batchSearchAction = x as BatchSearchAction;
				BatchSearchAction batchSearchAction2 = y as BatchSearchAction;
				switch (this.columnIndex)
				{
				// When only one of the two items is unique, that flag decides, with false before
				// true in ascending order; when both match, control falls through to the property
				// value comparison.
				case 1:
					if (batchSearchAction.IsUnique ^ batchSearchAction2.IsUnique)
					{
						return this.directionFactor * batchSearchAction.IsUnique.CompareTo(batchSearchAction2.IsUnique);
					}
					break;
				case 2:
					if (batchSearchAction.HasSkeleton ^ batchSearchAction2.HasSkeleton)
					{
						return this.directionFactor * batchSearchAction.HasSkeleton.CompareTo(batchSearchAction2.HasSkeleton);
					}
					break;
				}
			}
			return this.directionFactor * this.comparer.Compare(this.property.GetValue(x), this.property.GetValue(y));
		}

		private void SetProperty(PropertyDescriptor descriptor)
		{
			this.property = descriptor;
			this.UpdateColumnIndex();
		}

		private void UpdateColumnIndex()
		{
			// Matches by attribute equality and checks index 1 before 2; any other property gets
			// -1, which disables the BatchSearchAction special cases.
			if (this.property.Attributes.Contains(new ColumnIndexAttribute(1)))
			{
				this.columnIndex = 1;
				return;
			}
			if (this.property.Attributes.Contains(new ColumnIndexAttribute(2)))
			{
				this.columnIndex = 2;
				return;
			}
			this.columnIndex = -1;
		}

		private void SetDirection(ListSortDirection direction)
		{
			// Every result is multiplied by this factor, so for Descending a comparer result of 1
			// becomes -1.
			this.directionFactor = ((direction == ListSortDirection.Ascending) ? 1 : -1);
		}

		public void SetPropertyAndDirection(PropertyDescriptor descriptor, ListSortDirection direction)
		{
			this.SetProperty(descriptor);
			this.SetDirection(direction);
		}
	}
}
