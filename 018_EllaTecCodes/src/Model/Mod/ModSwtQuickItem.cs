/*
 * Holds one entry of a tree of items with a title, code, HTML body, key binding, owning site and
 * user, and its position in the tree through ParentId, ParentIdNew and Level. A new item sets
 * GroupCloseOpenStatus from a global system setting. GetJson copies a fixed subset of the
 * properties into a fresh JObject for each call. ModSwtQuickList stores these items and later
 * rewrites Order and GroupCloseOpenStatus in place.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtQuickItem
    {
        /// <summary>0 为没有文本的叶子节点</summary>
        public int IsValid { get; set; }
        public int IsDel { get; set; }
        public int ImageId { get; set; }
        public int NodeType { get; set; }
        public string BackgroundImg { get; set; } = "";
        public string CompanyId { get; set; } = "";

        /// <summary>
        /// Each backing field below is hidden from the debugger's variable view. Its property only
        /// reads and writes the field, with no checks, so null and any int are accepted.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int k2lnlwLKbi;
        public int ID
        {
            get
            {
                return k2lnlwLKbi;
            }
            set
            {
                k2lnlwLKbi = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string xdonPoZYV6;
        public string Title
        {
            get
            {
                return xdonPoZYV6;
            }
            set
            {
                xdonPoZYV6 = value;
            }
        }
        /// <summary>
        /// ParentIdNew and ParentId are stored separately and serialized under different keys
        /// ("ParentIdNew" and "parentid"). Nothing here keeps the two in step.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int dEanSxZYHi;
        public int ParentIdNew
        {
            get
            {
                return dEanSxZYHi;
            }
            set
            {
                dEanSxZYHi = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int xuJnLsA0dA;
        public int ParentId
        {
            get
            {
                return xuJnLsA0dA;
            }
            set
            {
                xuJnLsA0dA = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string CJenpAd0MD;
        public string Code
        {
            get
            {
                return CJenpAd0MD;
            }
            set
            {
                CJenpAd0MD = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int kAGn39d7W3;
        public int Modifiers
        {
            get
            {
                return kAGn39d7W3;
            }
            set
            {
                kAGn39d7W3 = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int MyMnwayq1s;
        public int Keys
        {
            get
            {
                return MyMnwayq1s;
            }
            set
            {
                MyMnwayq1s = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mw9nqYFcnn;
        public string Html
        {
            get
            {
                return mw9nqYFcnn;
            }
            set
            {
                mw9nqYFcnn = value;
            }
        }
        /// <summary>
        /// Level is set by the caller and is not derived from the parent links.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int MWdnxIVGCj;
        public int Level
        {
            get
            {
                return MWdnxIVGCj;
            }
            set
            {
                MWdnxIVGCj = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string nw5nWLBqRD;
        public string SiteId
        {
            get
            {
                return nw5nWLBqRD;
            }
            set
            {
                nw5nWLBqRD = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string UyWnydcgg7;
        public string BelongToUser
        {
            get
            {
                return UyWnydcgg7;
            }
            set
            {
                UyWnydcgg7 = value;
            }
        }
        /// <summary>
        /// The constructor gives this a starting value of 0 or 1.
        /// ModSwtQuickList.UpdateGroupCloseOpenStatus can later store any int here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int xtRncS9QX3;
        public int GroupCloseOpenStatus
        {
            get
            {
                return xtRncS9QX3;
            }
            set
            {
                xtRncS9QX3 = value;
            }
        }
        /// <summary>
        /// This is nullable, and null means it was never set. GetJson does not write it, and it
        /// does not write Order, IsValid, IsDel, ImageId, NodeType, BackgroundImg or CompanyId
        /// either.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? yrwnfMFGbE;
        public bool? IsEndNode
        {
            get
            {
                return yrwnfMFGbE;
            }
            set
            {
                yrwnfMFGbE = value;
            }
        }
        /// <summary>
        /// Display order that the page sets (CefAsyncQuick "SetQuickReplyOrder" through ModSwtQuickList.SetQuickOrder).
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// BelongToUser starts as "" rather than null, so ModSwtQuickList.Add compares owners by
        /// value. Title, Code, Html and SiteId stay null until they are assigned.
        /// </summary>
        public ModSwtQuickItem()
        {
            BelongToUser = "";
            // If the default-open setting is true, the status is 1, and if it is false, the status
            // is 0. The setting is read once, when the item is built.
            GroupCloseOpenStatus = ((!EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.SystemParaSetting_Quick_DefaultOpen) ? 0 : 1);
        }
        /// <summary>
        /// The keys mix lowercase names ("id", "title", "parentid") with names that keep their
        /// property case ("ParentIdNew", "BelongToUser"). Code that reads this JSON must use
        /// exactly these spellings.
        /// </summary>
        public JObject GetJson()
        {
            JObject jObject = new JObject();
            try
            {
                jObject.Add("id", ID);
                jObject.Add("title", Title);
                jObject.Add("parentid", ParentId);
                jObject.Add("ParentIdNew", ParentIdNew);
                jObject.Add("code", Code);
                jObject.Add("modifiers", Modifiers);
                jObject.Add("keys", Keys);
                jObject.Add("html", Html);
                jObject.Add("level", Level);
                jObject.Add("siteid", SiteId);
                jObject.Add("BelongToUser", BelongToUser);
                jObject.Add("GroupCloseOpenStatus", GroupCloseOpenStatus);
            }
            catch (Exception ex)
            {
                string text = ex.Message;
            }
            // If an Add throws partway through, the object is returned holding only the keys added
            // before the failure.
            return jObject;
        }
    }
}
