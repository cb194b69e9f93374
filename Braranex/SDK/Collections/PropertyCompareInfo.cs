using System.Collections.Generic;
using System.ComponentModel;

namespace Braranex.SDK.Collections
{
	/// <summary>
	/// One sort key of a PropertyComparer: a property (or field) name and its direction.
	/// </summary>
	public class PropertyCompareInfo
	{
		public PropertyCompareInfo(string propertyName, ListSortDirection direction)
		{
			PropertyName = propertyName;
			Direction = direction;
		}

		public string PropertyName { get; set; }

		public ListSortDirection Direction { get; set; }
	}

	/// <summary>
	/// A comparer that sorts a bound list by the properties it lists, in order.
	/// </summary>
	public interface IBindingComparer<T> : IComparer<T>
	{
		IList<PropertyCompareInfo> Properties { get; }
	}
}
