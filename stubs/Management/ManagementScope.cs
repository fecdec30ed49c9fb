// Stand-in for the System.Management classes that name where and what a WMI query asks
// (ConnectionOptions, ManagementScope, ObjectQuery); Mono has the classes but no provider behind
// them. The only scope the code names is \\localhost, this machine, which Provider.cs answers.
namespace System.Management
{
    internal class ConnectionOptions
    {
    }

    internal class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
        }
    }

    internal class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            this.QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }
}
