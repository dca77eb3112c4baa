using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {

        /// <summary>
        /// 웹채팅 상담(페이지별)
        /// </summary>
        private partial class TalkPageChat
        {
            #region 필드
            /// <summary>
            /// 페이지
            /// </summary>
            public string talkpage { get { return vb; } set { vb = value; } }
            /// <summary>
            /// 방문고객
            /// </summary>
            public int visitorcount { get { return vd; } set { vd = value; } }
            /// <summary>
            /// 대화수
            /// </summary>
            public int talkcount { get { return ve; } set { ve = value; } }
            /// <summary>
            /// 구매
            /// </summary>
            public int pcount { get { return vf; } set { vf = value; } }
            /// <summary>
            /// 유입
            /// </summary>
            public int hcount { get { return vg; } set { vg = value; } }
            /// <summary>
            /// 유입/구매
            /// </summary>
            public int jcount { get { return vh; } set { vh = value; } }
            /// <summary>
            /// 된 평가 수
            /// </summary>
            public int fknocount { get { return vi; } set { vi = value; } }
            /// <summary>
            /// 온 평가수
            /// </summary>
            public int kfnocount { get { return vj; } set { vj = value; } }
            /// <summary>
            /// 평가 실패 
            /// </summary>
            public int kfnotaccepted { get { return vk; } set { vk = value; } }
            /// <summary>
            /// 상담 
            /// </summary>
            public Dictionary<int, int> turneffect { get { return vl; } set { vl = value; } }
            #endregion

            #region 생성자
            /// <summary>
            /// 생성자
            /// </summary>
            public TalkPageChat() { }
            #endregion
        }

        /// <summary>
        /// 웹채팅 상담(지역, 날짜별)
        /// </summary>
        private class AreaChatDay
        {
            #region 필드
            /// <summary>
            /// 날짜
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            /// 지역
            /// </summary>
            public string area { get; set; }
            /// <summary>
            /// 방문고객
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 대화수
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 구매
            /// </summary>
            public int pcount { get; set; }
            /// <summary>
            /// 유입
            /// </summary>
            public int hcount { get; set; }
            /// <summary>
            /// 유입/구매
            /// </summary>
            public int jcount { get; set; }
            /// <summary>
            /// 된 평가 수
            /// </summary>
            public int fknocount { get; set; }
            /// <summary>
            /// 온 평가수
            /// </summary>
            public int kfnocount { get; set; }
            /// <summary>
            /// 평가 실패 
            /// </summary>
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// 상담 
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            #endregion

            #region 생성자
            /// <summary>
            /// 생성자
            /// </summary>
            public AreaChatDay() { }
            #endregion
        }

        /// <summary>
        /// 웹채팅 상담(지역별)
        /// </summary>
        private class AreaChat
        {
            #region 필드
            /// <summary>
            /// 지역
            /// </summary>
            public string area { get; set; }
            /// <summary>
            /// 방문고객
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 대화수
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 구매
            /// </summary>
            public int pcount { get; set; }
            /// <summary>
            /// 유입
            /// </summary>
            public int hcount { get; set; }
            /// <summary>
            /// 유입/구매
            /// </summary>
            public int jcount { get; set; }
            /// <summary>
            /// 된 평가 수
            /// </summary>
            public int fknocount { get; set; }
            /// <summary>
            /// 온 평가수
            /// </summary>
            public int kfnocount { get; set; }
            /// <summary>
            /// 평가 실패 
            /// </summary>
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// 상담 
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            #endregion

            #region 생성자
            /// <summary>
            /// 생성자
            /// </summary>
            public AreaChat() { }
            #endregion
        }

        /// <summary>
        /// 웹채팅 상담(본부, 날짜별)
        /// </summary>
        private class DepartmentChatDay
        {
            #region 필드
            /// <summary>
            /// 날짜
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            /// 본부
            /// </summary>
            public int department { get; set; }
            /// <summary>
            /// 방문고객
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 대화수
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 구매
            /// </summary>
            public int pcount { get; set; }
            /// <summary>
            /// 유입
            /// </summary>
            public int hcount { get; set; }
            /// <summary>
            /// 유입/구매
            /// </summary>
            public int jcount { get; set; }
            /// <summary>
            /// 된 평가 수
            /// </summary>
            public int fknocount { get; set; }
            /// <summary>
            /// 온 평가수
            /// </summary>
            public int kfnocount { get; set; }
            /// <summary>
            /// 평가 실패 
            /// </summary>
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// 상담 
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            #endregion

            #region 생성자
            /// <summary>
            /// 생성자
            /// </summary>
            public DepartmentChatDay() { }
            #endregion
        }

        /// <summary>
        /// 웹채팅 상담(본부별)
        /// </summary>
        private partial class DepartmentChat
        {
            /// <summary>
            /// These fields are declared here with no initializer, so each int starts at 0 until
            /// something assigns it. Code in other parts of this partial class that reads them
            /// before assigning will see 0, not a missing value, so a zero count cannot be told
            /// apart from an unset one.
            /// </summary>
            private int ws, wt, wu, wv, ww, wx, wy, wz, xa;
            /// <summary>
            /// Starts as null, not as an empty dictionary, because nothing here creates it. Any
            /// code that reads or adds to it must first assign a Dictionary&lt;int, int&gt;, or the
            /// call will throw a NullReferenceException. Duplicate int keys are not allowed, so
            /// repeated keys must be combined through the indexer instead of passed to Add.
            /// </summary>
            private Dictionary<int, int> xb;
        }
    }
}
