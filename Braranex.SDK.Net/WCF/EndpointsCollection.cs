/*
 * Collects endpoint definitions (address, name, binding and optional endpoint behaviors) keyed by
 * endpoint name. It exposes them as a sequence that ServiceHostFactory.CreateNew walks to add each
 * endpoint to a host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Braranex.SDK.Net.WCF
{
    public class EndpointsCollection : IEnumerable<EndpointsCollection.EndPointSettings>
    {

        /// <summary>
        /// Keyed by name, so names must be unique and non-null: Dictionary.Add throws
        /// ArgumentException on a duplicate and ArgumentNullException on null.
        /// </summary>
        private Dictionary<string, EndPointSettings> internalDictionary = new Dictionary<string, EndPointSettings>();

        /// <summary>
        /// Stores null behaviors, which CreateNew treats as none.
        /// </summary>
        public void AddEndpoint(Uri uri, String name, Binding binding)
        {
            internalDictionary.Add(name, new EndPointSettings(uri, name, binding, null));
        }

        public void AddEndpoint(Uri uri, String name, Binding binding, IEndpointBehavior[] endpointBehaviors)
        {
            internalDictionary.Add(name, new EndPointSettings(uri, name, binding, endpointBehaviors));
        }

        public class EndPointSettings
        {
            public Uri EndpointUri { get; set; }
            public String EndpointName { get; set; }
            public Binding EndpointBinding { get; set; }
            public IEndpointBehavior[] EndpointBehaviors { get; set; }

            /// <summary>
            /// Leaves EndpointBehaviors null.
            /// </summary>
            public EndPointSettings(Uri uri, String name, Binding binding)
            {
                EndpointUri = uri;
                EndpointName = name;
                EndpointBinding = binding;
            }

            public EndPointSettings(Uri uri, String name, Binding binding, IEndpointBehavior[] endpointBehaviors)
            {
                EndpointUri = uri;
                EndpointName = name;
                EndpointBinding = binding;
                EndpointBehaviors = endpointBehaviors;
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// Yields the stored settings in dictionary order, which is not guaranteed to match the
        /// order they were added, so the endpoint order on a host is not guaranteed either.
        /// </summary>
        public IEnumerator<EndPointSettings> GetEnumerator()
        {
            return this.internalDictionary.Values.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.internalDictionary.Values.GetEnumerator();
        }

        #endregion IEnumerable Members
    }

}
