/*
 * Exposes a string-keyed table of GetSetInvoker accessors as runtime properties through
 * ICustomTypeDescriptor, so code that inspects properties via TypeDescriptor sees one property per
 * key. The indexer adds and replaces entries, GetProperties turns the current keys into property
 * descriptors, and Dispose releases every stored accessor. All three share the _values dictionary,
 * which Dispose sets to null, so entries should be added and read before disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Braranex.SDK.Dynamic.Model
{
      public class EntityBridge : ICustomTypeDescriptor, IDisposable
      {


            #region Methods


            public GetSetInvoker this[string key]
            {
                  get
                  {
                        // Reading an unknown key yields null rather than throwing, so callers must
                        // check the result.
                        if (_values.ContainsKey(key))
                              return _values[key];

                        return null;
                  }
                  set
                  {
                        // The value is checked before the key, so a call with both a null value
                        // and an empty key reports the value.
                        if (value == null) throw new ArgumentNullException("Il valore passato all'entità non può essere nullo");

                        if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("La chiave della lista non può essere ne nulla ne vuota");

                        // Assigning to an existing key replaces its accessor, and the replaced one
                        // is released here, since Dispose will no longer reach it.
                        if (_values.ContainsKey(key))
                        {
                              // Passing the same instance back for a key keeps it alive; only a
                              // different, replaced accessor is disposed.
                              if (_values[key] != value) _values[key].Dispose();
                              _values[key] = value;
                        }
                        else
                              _values.Add(key, value);
                  }
            }

            public AttributeCollection GetAttributes()
            {
                  throw new NotImplementedException();
            }

            public string GetClassName()
            {
                  // Returns a fixed name rather than the runtime type name, so subclasses also
                  // report "EntityBridge".
                  return "EntityBridge";
            }

            public string GetComponentName()
            {
                  throw new NotImplementedException();
            }

            public TypeConverter GetConverter()
            {
                  throw new NotImplementedException();
            }

            public EventDescriptor GetDefaultEvent()
            {
                  throw new NotImplementedException();
            }

            /// <summary>
            /// No property is marked as default, and no editor is supplied below.
            /// </summary>
            public PropertyDescriptor GetDefaultProperty()
            {
                  return null;
            }

            public object GetEditor(Type editorBaseType)
            {
                  return null;
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                  throw new NotImplementedException();
            }

            public EventDescriptorCollection GetEvents()
            {
                  throw new NotImplementedException();
            }

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                  // The attributes filter is ignored: each key becomes one descriptor, in
                  // dictionary enumeration order, whatever is passed.
                  var propertyDescriptorList = new List<EntityBridgePropertyDescription>();

                  foreach (string key in _values.Keys)
                  {
                        propertyDescriptorList.Add(new EntityBridgePropertyDescription(key));
                  }

                  return new PropertyDescriptorCollection(propertyDescriptorList.ToArray());
            }

            public PropertyDescriptorCollection GetProperties()
            {
                  return GetProperties(null);
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                  // The bridge owns every descriptor, since the values live in its own dictionary.
                  return this;
            }

            public void Dispose()
            {
                  // A second call finds nothing left to release.
                  if (_values == null) return;

                  foreach (var item in _values.Values)
                  {
                        item.Dispose();
                  }

                  _values = null;

                  GC.SuppressFinalize(this);
            }

            #endregion

            #region Instance field properties and indexers

            /// <summary>
            /// Maps each property name to the accessor that reads and writes it; entries are
            /// disposed when replaced and in Dispose.
            /// </summary>
            private Dictionary<string, GetSetInvoker> _values = new Dictionary<string, GetSetInvoker>();

            #endregion






      }

}
