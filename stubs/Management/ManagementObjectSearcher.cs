// Stand-in for System.Management.ManagementObjectSearcher and ManagementClass, the two ways the
// code asks WMI for instances; Mono has the classes but no provider behind them. Both hand the
// query to Provider.cs, which answers it from this machine.
namespace System.Management
{
    internal class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.queryString = query.QueryString;
        }

        public ManagementObjectCollection Get()
        {
            return Provider.Query(this.queryString);
        }
    }

    internal class ManagementClass
    {
        private readonly string className;

        // The path is a class name, "Win32_LogicalDisk", or a full path ending in ":<class name>".
        public ManagementClass(string path)
        {
            this.className = path.Substring(path.LastIndexOf(':') + 1);
        }

        public ManagementObjectCollection GetInstances()
        {
            return Provider.Query("select * from " + this.className);
        }
    }
}
