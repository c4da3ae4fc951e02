// Stand-in for WMI (System.Management), which Mono does not implement. It holds only the members
// that CsCommunications.GetMacAddress calls, and answers Win32_NetworkAdapterConfiguration from
// the machine's real network adapters, loopback left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Any class other than Win32_NetworkAdapterConfiguration throws NotSupportedException
            // here, while the real ManagementClass queries whichever WMI class the path names.
            if (className != "Win32_NetworkAdapterConfiguration")
                throw new NotSupportedException(className);
            return new ManagementObjectCollection(NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new ManagementObject(new Dictionary<string, object>
                {
                    ["IPEnabled"] = n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Count > 0,
                    ["MacAddress"] = string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")))
                })).ToList());
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            // An unknown property name throws KeyNotFoundException from the dictionary, where
            // System.Management throws ManagementException.
            get { return properties[propertyName]; }
        }

        public void Dispose()
        {
        }
    }
}
