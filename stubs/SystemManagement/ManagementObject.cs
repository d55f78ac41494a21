// Stand-in for System.Management's WMI query win32_logicaldisk.deviceid="<root>", which Mono does
// not implement: the VolumeSerialNumber of the volume holding the root, made from the device
// number of its mount in /proc/self/mountinfo.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly string deviceId;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public ManagementObject(string path)
        {
            this.deviceId = path.Split('"')[1];
        }

        public object this[string propertyName]
        {
            get { return this.properties[propertyName]; }
        }

        public void Get()
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(this.deviceId) ? "/" : this.deviceId);

            // Fields: id, parent id, major:minor, root of the mount, mount point, ...
            var mount = File.ReadAllLines("/proc/self/mountinfo")
                .Select(line => line.Split(' '))
                .Where(fields => root.StartsWith(fields[4], StringComparison.Ordinal))
                .OrderBy(fields => fields[4].Length)
                .Last();

            var device = mount[2].Split(':').Select(uint.Parse).ToArray();
            this.properties["VolumeSerialNumber"] = ((device[0] << 20) | device[1]).ToString("X8");
        }
    }
}
