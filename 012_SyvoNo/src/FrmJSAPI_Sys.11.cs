/*
 * Sets every field of this form to a fresh starting value when it is built, and declares a small
 * private record holding an integer id, a title and an integer parent id.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// Runs the base constructor first, then assigns the fields below, so none of them starts
        /// out null.
        /// </summary>
        public FrmJSAPI_Sys()
            : base()
        {
            this.datavalue = new OperatorsDS_Ext();
            this.save_friend_toswt = false;
            this.datalist = new JArray();
            this.pidnumber = 0;
            this.idnumber = 0;
            this.dataarry = new JArray();
            this.dictionary = new Dictionary<System.Int32, System.Int32>();
            this.jaflgnew = new JObject();
            // Unlike the counters above, ssss starts at 2 rather than 0.
            this.ssss = 2;
            this.jss = new JArray();
            this.jaflg = new JObject();
            this.parry = new JObject();
            this.parryid = new JObject();
        }

        //  创建一个快速回复
        private class QuickReply
        {
            public int id { get; set; }

            public string title { get; set; }

            public int parentid { get; set; }
        }
    }
}
