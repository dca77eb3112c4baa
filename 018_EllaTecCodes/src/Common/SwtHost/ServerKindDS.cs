using System.Data;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The typed data set of the server line list (server.xml, namespace http://tempuri.org/ServerKindDS.xsd) that
    /// SwtServerHostUtil and CheckDataUtil read: the designer file stands nowhere in the repo; written with the two tables
    /// and the columns those readers use (ServerList: siteid, isHttps, defaultWebUrl; ServerKind: Description, Url).
    /// </summary>
    public class ServerKindDS : DataSet
    {
        public DataTable ServerList { get; }
        public DataTable ServerKind { get; }

        public ServerKindDS()
        {
            DataSetName = "ServerKindDS";
            Namespace = "http://tempuri.org/ServerKindDS.xsd";
            ServerList = new DataTable("ServerList");
            ServerList.Columns.Add("siteid", typeof(string));
            ServerList.Columns.Add("isHttps", typeof(bool));
            ServerList.Columns.Add("defaultWebUrl", typeof(string));
            ServerKind = new DataTable("ServerKind");
            ServerKind.Columns.Add("Description", typeof(string));
            ServerKind.Columns.Add("Url", typeof(string));
            Tables.Add(ServerList);
            Tables.Add(ServerKind);
        }
    }
}
