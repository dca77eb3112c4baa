/*
 * Copies visitor fields of this model into an LrVisitor record and saves it through SaveIntoJsonDB
 * under EM. It returns false only when VisitorID is empty.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;

namespace EllaTec
{
    public partial class ModWeiboInfo
    {
        public bool SaveVisitorToJsonDB(string EM, string User)
        {
            // Without an ID the record would have no _id key, so nothing is saved.
            if (this.VisitorID.IsNullOrEmpty())
            {
                return false;
            }
            // The custom name CName wins over LastOName whenever it is non-empty.
            var user = this.LastOName;
            if (!this.CName.IsNullOrEmpty())
            {
                user = this.CName;
            }
            LrVisitor mod = new LrVisitor
            {
                _id = this.VisitorID,
                Archive=this.AdminNote,
                Name = user,
                Remark = this.ChatType,
                Type = this.VisitorType,
                VisitorCount = this.VisiteCounts,
                ChatType = this.ChatType,
                IP = this.IsPushAccount ? "推送账号" : "访客",
                Kind = this.Kind,
                LastMsg = this.MsgContent
            };
            // True is returned once this call comes back; its result is only held in dd.
            var dd = mod.SaveIntoJsonDB(EM);
            return true;
        }
    }
}
