using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 综合报告-数据库处理
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// Figures for one media source on one date. The class is private and nested, so only code
        /// inside ColligateData can create or read it.
        /// </summary>
        private class IntegratedSourceDay
        {
            /// <summary>
            ///天数
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            ///媒体来源
            /// </summary>
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int cpv { get; set; }
            public int requestcount { get; set; }
            public int invitecount { get; set; }
            public int successcount { get; set; }
            /// <summary>
            ///对话量分布
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string area { get; set; }
            public int bossnum { get; set; }
            public DateTime date { get; set; }
            public int newspapernum { get; set; }
            public int pagevisit { get; set; }
            public int turnvolume { get; set; }
            public int uvreal { get; set; }
            public int wapuv { get; set; }
            // Accessor pairs that the report pieces call and no copy of this class held, written from their callers.
            private int m_BuyUserPower;
            public void SetBuyUserPower(int value) { m_BuyUserPower = value; }
            public int GetBuyUserPower() { return m_BuyUserPower; }
            private int m_BuyUsers;
            public void SetBuyUsers(int value) { m_BuyUsers = value; }
            public int GetBuyUsers() { return m_BuyUsers; }
            private int m_NewUserPower;
            public void SetNewUserPower(int value) { m_NewUserPower = value; }
            public int GetNewUserPower() { return m_NewUserPower; }
            private int m_NewUsers;
            public void SetNewUsers(int value) { m_NewUsers = value; }
            public int GetNewUsers() { return m_NewUsers; }
            private int m_NoVisitorsPower;
            public void SetNoVisitorsPower(int value) { m_NoVisitorsPower = value; }
            public int GetNoVisitorsPower() { return m_NoVisitorsPower; }
            private int m_NoVisitorsUsers;
            public void SetNoVisitorsUsers(int value) { m_NoVisitorsUsers = value; }
            public int GetNoVisitorsUsers() { return m_NoVisitorsUsers; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int Amount { get; set; }
            public int Effective_Amount { get; set; }
            public int Effective_HF { get; set; }
            public int Effective_LQ { get; set; }
            public DateTime MarkDate { get; set; }
            public string Position { get; set; }
            public int SIP_Amount { get; set; }
            public int Time { get; set; }
        }
        private partial class IntegratedSource
        {
            /// <summary>
            /// These figures sit in private fields, so only code inside IntegratedSource can read
            /// or set them.
            /// </summary>
            private int cpvValue;
            private int requestCountValue;
            private int inviteCountValue;
            private int successCountValue;
            private Dictionary<int, int> turnEffectValue;

            /// <summary>
            ///媒体来源
            /// </summary>
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
        }
    }
}
