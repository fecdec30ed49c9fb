// Stand-in for the System.Management classes that carry WMI answers (ManagementObject and its
// collection, PropertyDataCollection, PropertyData, ManagementException); Mono has the classes but
// no provider behind them. An instance is a set of named values, filled by Provider.cs.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    internal class ManagementObject
    {
        // WMI property names are not case-sensitive.
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return this.GetPropertyValue(propertyName); }
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            if (!this.Values.TryGetValue(propertyName, out value))
            {
                throw new ManagementException("Not found");
            }
            return value;
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }
    }

    internal class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return this.instances.GetEnumerator();
        }
    }

    internal class PropertyDataCollection
    {
        private readonly ManagementObject owner;

        internal PropertyDataCollection(ManagementObject owner)
        {
            this.owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(this.owner.GetPropertyValue(propertyName)); }
        }
    }

    internal class PropertyData
    {
        internal PropertyData(object value)
        {
            this.Value = value;
        }

        public object Value { get; private set; }
    }

    internal class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
