using System.Configuration;

namespace ObviNor.Common
{
    /// <summary>
    /// Addresses of the form-system server. The host comes from the appSettings key "LrApiHost"
    /// (App.config), by default the code's own host.
    /// </summary>
    public static class WebServiceUrl
    {
        public static readonly string LrApiHost = ConfigurationManager.AppSettings["LrApiHost"] ?? "http://lrapi.example";

        public static readonly string GetGroupList = LrApiHost + "/LrApi/GetGroupList.aspx";
        public static readonly string AddGroupItem = LrApiHost + "/LrApi/AddGroupItem.aspx";
        public static readonly string UpdateGroupItem = LrApiHost + "/LrApi/UpdateGroupItem.aspx";
        public static readonly string DelGroupItem = LrApiHost + "/LrApi/DelGroupItem.aspx";
        public static readonly string GetGroupSubList = LrApiHost + "/LrApi/GetGroupSubList.aspx";
        public static readonly string AddGroupSubItem = LrApiHost + "/LrApi/AddGroupSubItem.aspx";
        public static readonly string UpdateGroupSubItem = LrApiHost + "/LrApi/UpdateGroupSubItem.aspx";
        public static readonly string DelGroupSubItem = LrApiHost + "/LrApi/DelGroupSubItem.aspx";
    }
}
