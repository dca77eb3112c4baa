/*
 * Fetches operator and department data for one pool item from its remote host over HTTP and parses
 * the XML it gets back. Both methods send the same request: the item's SN as a post key, and its
 * SiteId minus its first three characters as operator_id. They read the body only when the retkind
 * response header equals OperatorList. InitOperatorData appends operators and departments to the
 * lists held by the passed item, while GetLatestOperatorData collects only operators into a new
 * list it returns. Each method logs any exception through ErrorLog instead of rethrowing, and
 * closes the response reader in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 数据访问连接类
    /// </summary>
    public class DaoSwtBasicOperator
    {
        /// <summary>
        /// 数据初始化
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InitOperatorData(ModSwtPoolSyncItem swtitem)
        {
            // Declared outside the try so the finally block can close it even when the request or
            // the parsing throws.
            StreamReader reader = null;
            try
            {   //初始化基本信息
                wwHttp h = new wwHttp();
                h.PostMode = 2; h.Timeout = 60000; h.KeepAlive = true;
                // The operator_id below comes from SiteId.Remove(0, 3), so a SiteId of "abc123"
                // sends operator_id=123; a SiteId shorter than three characters makes Remove
                // throw, and the catch only logs it.
                h.AddPostKey("SN", swtitem.SN);
                // SN、operator_id
                reader = h.GetUrlStream(swtitem.Host + "/OperatorDataChangeDk/DataImportJson?operator_id=" + swtitem.SiteId.Remove(0, 3));
                // Turns a failure flagged on h into an exception, so parsing is skipped and the
                // shared catch logs the message.
                if (h.Error) throw new Exception(h.ErrorMsg);

                string Type = h.Headers["retkind"];   //添加的数据群组

                // Any other retkind value leaves the item's lists untouched, and the method
                // returns without logging anything.
                if (Type == "OperatorList")
                {   //这里只存储操作员列表和部门列表
                    MemoryStream strmOutStream = h.jieya_Stream(reader, false);
                    // An empty decoded stream is skipped, so nothing is added.
                    if (strmOutStream.Length > 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With a null resolver, the loader does not fetch external DTDs or
                        // entities that the response refers to.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(strmOutStream); strmOutStream.Close();
                        // Entries are read from the children of the document's first child's first
                        // child. The chain of null checks makes a shallower document add nothing
                        // instead of throwing.
                        if (xmlDoc != null && xmlDoc.FirstChild != null && xmlDoc.FirstChild.FirstChild != null && xmlDoc.FirstChild.FirstChild.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode xnode in xmlDoc.FirstChild.FirstChild.ChildNodes)
                            {
                                // Two kinds of sibling nodes share this level: item nodes become
                                // operators and OpeType nodes become departments. Nodes with any
                                // other name are ignored.
                                if (xnode.Name == "item")
                                {   //添加数据
                                    ModSwtOperatorStatesItem item = new ModSwtOperatorStatesItem();
                                    // Child names not matched below are ignored, so a missing
                                    // field keeps the new item's default value.
                                    foreach (XmlNode subitem in xnode.ChildNodes)
                                    {
                                        string node_value = subitem.InnerText;
                                        switch (subitem.Name)
                                        {
                                            case "OpeName":
                                                item.OperatorName = node_value;
                                                break;
                                            case "OpeType":
                                                item.ServerKind = node_value;
                                                break;
                                        }
                                    }
                                    // Appends to the item's existing list; nothing in this method
                                    // clears it first.
                                    swtitem.SwtOperatorList.Add(item);
                                }
                                else if (xnode.Name == "OpeType")
                                {
                                    ModSwtDeptmentItem item = new ModSwtDeptmentItem();
                                    foreach (XmlNode subitem in xnode.ChildNodes)
                                    {
                                        string node_value = subitem.InnerText;
                                        switch (subitem.Name)
                                        {
                                            case "OpeName":
                                                item.Name = node_value;
                                                break;
                                            case "Rcv":
                                                // Rcv supplies the numeric department ID through
                                                // ToInt. Position is stored in Lng and MaxaCount in
                                                // MaxoCount.
                                                item.ID = node_value.ToInt();
                                                break;
                                            case "Notes":
                                                item.Note = node_value;
                                                break;
                                            case "Position":
                                                item.Lng = node_value;
                                                break;
                                            case "MaxaCount":
                                                item.MaxoCount = node_value.ToInt();
                                                break;
                                        }
                                    }
                                    swtitem.SwtDeptmentList.Add(item);
                                    //强制添加一个部门0
                                    if (!swtitem.SwtDeptmentList.GetList().Any(x => x.ID == 0))
                                    {
                                        var deptitem = new ModSwtDeptmentItem();
                                        deptitem.ID = 0;
                                        deptitem.Name = "测试部门";
                                        deptitem.Note = null;
                                        deptitem.Lng = "22:22:22";
                                        deptitem.MaxoCount = 0;
                                        swtitem.SwtDeptmentList.Add(deptitem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, "DaoSwtBasicOperator.InitOperatorData"); }
            finally { if (reader != null) { reader.Close(); } }
        }
        /// <summary>
        /// 获取当前坐席状态信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<ModSwtOperatorStatesItem> GetLatestOperatorData(ModSwtPoolSyncItem swtitem)
        {
            StreamReader reader = null;
            // Created before the try, so the caller always gets a list and never null. It is empty
            // after a failed request or a different retkind, or holds the operators parsed before
            // an exception.
            List<ModSwtOperatorStatesItem> result = new List<ModSwtOperatorStatesItem>();
            try
            {   //初始化基本信息
                wwHttp h = new wwHttp();
                h.PostMode = 2; h.Timeout = 60000; h.KeepAlive = true;
                h.AddPostKey("SN", swtitem.SN);
                // SN、operator_id
                reader = h.GetUrlStream(swtitem.Host + "/OperatorDataChangeDk/DataImportJson?operator_id=" + swtitem.SiteId.Remove(0, 3));
                if (h.Error) throw new Exception(h.ErrorMsg);

                string Type = h.Headers["retkind"];   //添加的数据群组

                // Same request and header check as InitOperatorData, but only item nodes are read
                // here; OpeType department nodes are passed over.
                if (Type == "OperatorList")
                {   //这里只存储操作员列表
                    MemoryStream strmOutStream = h.jieya_Stream(reader, false);
                    if (strmOutStream.Length > 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(strmOutStream); strmOutStream.Close();
                        if (xmlDoc != null && xmlDoc.FirstChild != null && xmlDoc.FirstChild.FirstChild != null && xmlDoc.FirstChild.FirstChild.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode xnode in xmlDoc.FirstChild.FirstChild.ChildNodes)
                            {
                                if (xnode.Name == "item")
                                {   //添加数据
                                    ModSwtOperatorStatesItem item = new ModSwtOperatorStatesItem();
                                    foreach (XmlNode subitem in xnode.ChildNodes)
                                    {
                                        string node_value = subitem.InnerText;
                                        switch (subitem.Name)
                                        {
                                            case "OpeName":
                                                item.OperatorName = node_value;
                                                break;
                                            case "OpeType":
                                                item.ServerKind = node_value;
                                                break;
                                        }
                                    }
                                    // Operators go only to the returned list; swtitem's own lists
                                    // are left unchanged.
                                    result.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, "DaoSwtBasicOperator.GetLatestOperatorData"); }
            finally { if (reader != null) { reader.Close(); } }
            return result;
        }
    }
}
