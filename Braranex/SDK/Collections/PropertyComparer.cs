using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Braranex.SDK.Collections
{
	/// <summary>
	/// <p>
	/// Class used to provide an IComparer implementation over an IList object.
	/// </p>
	/// <p>
	/// Allows an IList object to be sorted through multiple properties, not only one.<br />
	/// Like so: Please sort by Property1, then by Property2, etc.
	/// </p>
	/// </summary>
	public class PropertyComparer<T> : IBindingComparer<T>, IComparer<T>, IComparer
	{
		protected IList<PropertyCompareInfo> _properties;

		public int MyProperty { get; set; }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PropertyComparer()
			: this(null)
		{ }

		/// <summary>
		/// Constructor accepting the list of properties to sort by, in order.
		/// </summary>
		/// <param name="properties"></param>
		public PropertyComparer(IList<PropertyCompareInfo> properties)
		{
			if (properties == null)
				properties = new List<PropertyCompareInfo>();

			_properties = properties;
		}

		/// <summary>
		/// Properties from the IList object to be sorted by.
		/// </summary>
		public IList<PropertyCompareInfo> Properties { get { return _properties; } }

		/// <summary>
		/// Compares two objects looking at the defined properties.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public int Compare(T x, T y)
		{
			// Records of different runtime types are rejected before any key is read, so every key
			// is looked up on one type for both records.
			if (x.GetType() != y.GetType())
				throw new ArgumentException("Can't compare " + x.GetType() + " with " + y.GetType());

			int result = 0;

			// With no keys the loop is skipped and every pair compares equal.
			for(int i = 0; i < _properties.Count; i++)
			{
				string propertyName = _properties[i].PropertyName;
				bool desc = _properties[i].Direction == ListSortDirection.Descending;

				object propertyValueX;
				object propertyValueY;
				{
					// Public instance properties are searched first and public fields second. A
					// name matching neither throws, even on the first key.
					PropertyInfo properyInfo = x.GetType().GetProperty(propertyName);
					if (properyInfo != null)
					{
						propertyValueX = properyInfo.GetValue(x, null);
					}
					else
					{
						FieldInfo fieldInfo = x.GetType().GetField(propertyName);
						if (fieldInfo != null)
							propertyValueX = fieldInfo.GetValue(x);
						else
							throw new Exception("Field or Property " + propertyName + " not found in " + x.GetType().ToString());
					}
				}
				{
					PropertyInfo properyInfo = y.GetType().GetProperty(propertyName);
					if (properyInfo != null)
					{
						propertyValueY = properyInfo.GetValue(y, null);
					}
					else
					{
						FieldInfo fieldInfo = y.GetType().GetField(propertyName);
						if (fieldInfo != null)
							propertyValueY = fieldInfo.GetValue(y);
						else
							throw new Exception("Field or Property " + propertyName + " not found in " + y.GetType().ToString());
					}
				}

				// Handle nulls gracefully: against a value that is not text, such as a number or a
				// date, a null sorts before it.
				if (propertyValueX == null && propertyValueY != null && !(propertyValueY is string))
					return desc ? 1 : -1;
				if (propertyValueY == null && propertyValueX != null && !(propertyValueX is string))
					return desc ? -1 : 1;
				if (propertyValueX == null)
					propertyValueX = propertyValueX ?? String.Empty;
				// Null values compare as empty text, so a null and "" tie on this key, and a null
				// sorts before any non-empty string.
				if (propertyValueY == null)
					propertyValueY = propertyValueY ?? String.Empty;

				IComparable propertyComparableX = propertyValueX as IComparable;
				IComparable propertyComparableY = propertyValueY as IComparable;

				// The check runs after null substitution, so a missing value never raises here.
				// Only a present value whose type lacks IComparable does.
				if (propertyComparableX == null)
					throw new ArgumentException("Property '" + propertyName + "' of type " + propertyValueX.GetType() + " is not IComparable");
				if (propertyComparableY == null)
					throw new ArgumentException("Property '" + propertyName + "' of type " + propertyValueY.GetType() + " is not IComparable");

				// Descending is applied by negating the ascending result. Returning on the first
				// non-zero result makes later keys act only as tie-breakers, so with keys Name
				// then Age, ("Ann", 30) comes before ("Ann", 40).
				result = propertyComparableX.CompareTo(propertyValueY) * (desc ? -1 : 1);
				if (result != 0)
					return result;
			}

			return result;
		}


		public bool Equals(T xVal, T yVal)
		{
		  return xVal.Equals(yVal);
		}

		public int GetHashCode(T obj)
		{
		  return(obj.GetHashCode());
		}


		int IComparer.Compare(object x, object y)
		{
			// Records not assignable to T compare as equal instead of raising an error.
			if (typeof(T).IsAssignableFrom(x.GetType()) && typeof(T).IsAssignableFrom(y.GetType()))
				return Compare((T)x, (T)y);
			return 0;
		}
	}
}
