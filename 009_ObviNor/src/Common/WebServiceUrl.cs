using System.Configuration;

namespace ObviNor.Common
{
    /// <summary>
    /// Addresses of the form-system server. The host comes from the appSettings key "LrApiHost"
    /// (App.config), by default the code's own host.
    /// </summary>
    public static class WebServiceUrl
    {
        public static string LrApiHost = ConfigurationManager.AppSettings["LrApiHost"] ?? "http://lrapi.example";

        public static string GetGroupList => LrApiHost + "/LrApi/GetGroupList.aspx";
        public static string AddGroupItem => LrApiHost + "/LrApi/AddGroupItem.aspx";
        public static string UpdateGroupItem => LrApiHost + "/LrApi/UpdateGroupItem.aspx";
        public static string DelGroupItem => LrApiHost + "/LrApi/DelGroupItem.aspx";
        public static string GetGroupSubList => LrApiHost + "/LrApi/GetGroupSubList.aspx";
        public static string AddGroupSubItem => LrApiHost + "/LrApi/AddGroupSubItem.aspx";
        public static string UpdateGroupSubItem => LrApiHost + "/LrApi/UpdateGroupSubItem.aspx";
        public static string DelGroupSubItem => LrApiHost + "/LrApi/DelGroupSubItem.aspx";
    }
}
