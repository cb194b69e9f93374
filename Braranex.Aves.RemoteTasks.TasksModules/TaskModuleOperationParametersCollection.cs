/*
 * Holds operation parameters as a case-insensitive string-to-string map and converts them to and
 * from an XML string. The typed SetValue overloads format their value with the invariant culture
 * and pass it to the string SetValue, which adds the key or overwrites it. GetValue and
 * GetBoolValue return the caller's default when a key is absent. Serialize writes every pair under
 * an items element, and LoadFromSerializedValue clears the map and rebuilds it from that same
 * shape. The explicit IDictionary and ICollection members pass straight through to the inner
 * dictionary and keep its stricter add and lookup rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.SDK;
using System.Xml.Linq;
using System.Globalization;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	[Serializable()]
	public class TaskModuleOperationParametersCollection : ITaskModuleOperationParametersCollection, IDictionary<string, string>
	{

		/// <summary>
		/// OrdinalIgnoreCase makes "Timeout" and "TIMEOUT" the same entry, so the last value set
		/// under either spelling wins.
		/// </summary>
		private Dictionary<string, string> ungroupedItems = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		#region ITaskOperationParametersCollection

		public void SetValue(String key, int value)
		{
			// The invariant culture keeps stored text independent of the host locale, so an
			// Italian-culture machine writes 1.5 as "1.5" rather than "1,5", and true as "True".
			SetValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public void SetValue(String key, long value)
		{
			SetValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public void SetValue(String key, bool value)
		{
			SetValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public void SetValue(String key, decimal value)
		{
			SetValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public void SetValue(String key, double value)
		{
			SetValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public void SetValue(string key, string value)
		{
			// A value already stored under the key is replaced, so unlike the explicit IDictionary
			// Add this never throws on a duplicate key; a null key still throws from the
			// dictionary.
			if (ungroupedItems.ContainsKey(key))
			{
				ungroupedItems[key] = value;
			}
			else
			{
				ungroupedItems.Add(key, value);
			}
		}

		public void SetValuesRange(TaskModuleOperationParameter[] parameters)
		{
			// Null elements are skipped, but a null array throws. Entries with the same key are
			// applied in order, so the later one wins.
			foreach (TaskModuleOperationParameter par in parameters)
				if(par != null)
				SetValue(par.Key, par.Value);
		}


		public string GetValue(string key, string defaultValue)
		{
			if (!ungroupedItems.ContainsKey(key))
				return defaultValue;

			// A key stored with a null value returns null here, not defaultValue.
			return ungroupedItems[key];
		}


		public bool GetBoolValue(string key, bool defaultValue)
		{
			if (!ungroupedItems.ContainsKey(key))
				return defaultValue;

			String value = ungroupedItems[key];

			bool Result = defaultValue;
			// Boolean.TryParse accepts "True"/"false" in any case, so values written by
			// SetValue(key, bool) read back. Text such as "1" or "yes" fails to parse and yields
			// defaultValue.
			if (!Boolean.TryParse(value, out Result))
				return defaultValue;

			return Result;

		}

		/// <summary>
		/// Serializza la collezione in una stringa
		/// </summary>
		/// <returns></returns>
		public String Serialize()
		{
			XElement Container = new XElement("moduleOperationParameters");

			XElement Items = new XElement("items");
			foreach (KeyValuePair<string, string> item in ungroupedItems)
			{
				XElement Item = new XElement("item");
				Item.Add( new XAttribute("key",item.Key));
				// XAttribute rejects a null value, so NotNull puts String.Empty in its place;
				// after a round trip through LoadFromSerializedValue such an entry therefore reads
				// back as "" instead of null.
				Item.Add(new XAttribute("value", item.Value.NotNull(String.Empty)));
				Items.Add(Item);
			}
			
			// An empty groups element is written to keep the document shape, and
			// LoadFromSerializedValue does not read it.
			XElement Groups = new XElement("groups");

			Container.Add(Items);
			Container.Add(Groups);

			// SaveOptions.None produces indented XML; LoadFromSerializedValue reads it back the
			// same way.
			return Container.ToString( SaveOptions.None );
		}

		/// <summary>
		/// Carica la collezione da una stringa serializzata
		/// </summary>
		/// <param name="serializedValue"></param>
		public void LoadFromSerializedValue(String serializedValue)
		{
			if (serializedValue.IsEmpty())
				throw new ArgumentException("Serialized value cannot be null");

			// XElement.Parse throws on malformed XML, so a bad string fails before any existing
			// entries are touched.
			XElement Container = XElement.Parse(serializedValue);

			if( Container == null  || !Container.Name.LocalName.Equals("moduleOperationParameters") )
				throw new ArgumentException("Serialized value cannot be null");

			// Existing entries are cleared only after the root name check passes. An exception
			// later in the loop, for example a missing items element or a missing key or value
			// attribute, leaves the map partly filled.
			ungroupedItems.Clear();

			XElement Items = Container.Element("items");
			foreach (XElement Item in Items.Elements("item"))
			{
				// Loading goes through SetValue, so two items whose keys differ only by case
				// collapse into one, and the later item wins.
				this.SetValue(Item.Attribute("key").Value, Item.Attribute("value").Value);
			}
			
		}

		/// <summary>
		/// Effettua la copia dei parametri corrente 
		/// </summary>
		/// <param name="collection"></param>
		public void CopyTo(ref ITaskModuleOperationParametersCollection collection)
		{
			// Because the argument is passed by ref, a null target is replaced with a new
			// collection that the caller receives. An existing target is merged into: matching
			// keys are overwritten and its other keys are kept.
			if (collection == null)
				collection = new TaskModuleOperationParametersCollection();


			foreach (KeyValuePair<string, string> item in ungroupedItems)
			{
				collection.SetValue(item.Key, item.Value);
			}
			return;
		}

		#endregion

		#region IDictionary<string,string> Members

		ICollection<string> System.Collections.Generic.IDictionary<string, string>.Keys
		{
			get { return ungroupedItems.Keys; }
		}

		ICollection<string> System.Collections.Generic.IDictionary<string, string>.Values
		{
			get { return ungroupedItems.Values; }
		}

		bool System.Collections.Generic.IDictionary<string, string>.ContainsKey(string key)
		{
			return ungroupedItems.ContainsKey(key);
		}

		void System.Collections.Generic.IDictionary<string, string>.Add(string key, string value)
		{
			// Unlike SetValue, this Add throws when the key already exists, compared ignoring
			// case.
			ungroupedItems.Add(key, value);
		}

		bool System.Collections.Generic.IDictionary<string, string>.Remove(string key)
		{
			return ungroupedItems.Remove(key);
		}

		bool System.Collections.Generic.IDictionary<string, string>.TryGetValue(string key, out string value)
		{
			return ungroupedItems.TryGetValue(key, out value);
		}

		string System.Collections.Generic.IDictionary<string, string>.this[string key]
		{
			get
			{
				// Throws KeyNotFoundException for a missing key, whereas GetValue returns a
				// default.
				return ungroupedItems[key];
			}
			set
			{
				ungroupedItems[key] = value;
			}
		}

		#endregion

		#region ICollection<KeyValuePair<string,string>> Members

		void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item)
		{
			ungroupedItems.Add( item.Key,item.Value );
		}

		void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.Clear()
		{
			ungroupedItems.Clear();
		}

		bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item)
		{
			return ((ICollection<KeyValuePair<string, string>>)ungroupedItems).Contains(item);
		}

		void System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, string>>)ungroupedItems).CopyTo(array, arrayIndex);
		}

		int System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.Count
		{
			get { return ungroupedItems.Count; }
		}

		bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.IsReadOnly
		{
			// The inner Dictionary reports false, so callers see the collection as writable.
			get { return ((ICollection<KeyValuePair<string, string>>)ungroupedItems).IsReadOnly; }
		}

		bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item)
		{
			return ((ICollection<KeyValuePair<string, string>>)ungroupedItems).Remove(item);
		}

		#endregion

		#region IEnumerable<KeyValuePair<string,string>> Members

		IEnumerator<KeyValuePair<string, string>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>.GetEnumerator()
		{
			return this.ungroupedItems.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ungroupedItems.GetEnumerator();
		}
		#endregion

	}
}
