/*
 * Exposes values to the .NET component model through delegates. GetSetInvoker wraps a required
 * getter and an optional setter for one value. EntityBridgePropertyDescription, a
 * PropertyDescriptor, fetches the EntityBridge's invoker under its own name on every call,
 * forwards reads and writes to it, and raises the value-changed event after each write.
 */
using System;
using System.ComponentModel;

namespace Braranex.SDK.Dynamic.Model
{
      /// <summary>
      /// Reads and writes one dynamic property of an EntityBridge through the delegates it is given.
      /// </summary>
      public class GetSetInvoker : IDisposable
      {
            private Func<object> _getter;
            private Action<object> _setter;

            public GetSetInvoker(Type propertyType, Func<object> getter, Action<object> setter)
            {
                  if (getter == null) throw new ArgumentNullException("getter");

                  PropertyType = propertyType ?? typeof(object);
                  _getter = getter;
                  _setter = setter;
            }

            public Type PropertyType { get; private set; }

            public bool IsReadOnly { get { return _setter == null; } }

            public object Get() { return _getter(); }

            public void Set(object value)
            {
                  if (_setter == null) throw new InvalidOperationException("The property is read only");
                  _setter(value);
            }

            /// <summary>
            /// Drops both delegates; afterwards IsReadOnly reports true and Set throws the
            /// read-only error.
            /// </summary>
            public void Dispose()
            {
                  _getter = null;
                  _setter = null;
            }
      }

      /// <summary>
      /// Describes one key of an EntityBridge to the type descriptor, reading and writing it through
      /// the bridge's invoker for that key.
      /// </summary>
      public class EntityBridgePropertyDescription : PropertyDescriptor
      {
            public EntityBridgePropertyDescription(string key) : base(key, null) { }

            /// <summary>
            /// The invoker is looked up on every call rather than cached. A component that is not
            /// an EntityBridge throws InvalidCastException.
            /// </summary>
            private GetSetInvoker invoker(object component) { return ((EntityBridge)component)[Name]; }

            public override Type ComponentType { get { return typeof(EntityBridge); } }

            /// <summary>
            /// Always reported as writable and of type object, whatever the invoker says. Writing a
            /// key whose invoker has no setter throws its InvalidOperationException.
            /// </summary>
            public override bool IsReadOnly { get { return false; } }

            public override Type PropertyType { get { return typeof(object); } }

            public override bool CanResetValue(object component) { return false; }

            public override object GetValue(object component) { return invoker(component).Get(); }

            /// <summary>
            /// The event is raised only after Set returns, so a failed write raises none.
            /// </summary>
            public override void SetValue(object component, object value) { invoker(component).Set(value); OnValueChanged(component, EventArgs.Empty); }

            public override void ResetValue(object component) { }

            public override bool ShouldSerializeValue(object component) { return false; }
      }
}
