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
            // TalkPageChat's properties stand in ChatData.18.cs; the copies here read backing fields that exist nowhere.

            #region 생성자
            /// <summary>
            /// 생성자
            /// </summary>
            public TalkPageChat() { }
            #endregion
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int allscore { get; set; }
            public string areaname { get; set; }
            public int b2score { get; set; }
            public int babyscore { get; set; }
            public int eyescore { get; set; }
            public int onehundredpeaces { get; set; }
            public int peaceacescore { get; set; }
            public int raidset { get; set; }
            public int whalescore { get; set; }
            public int winscore { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int ACTIVITY_GROUP { get; set; }
            public string Area { get; set; }
            public DateTime Date { get; set; }
            public int GANG_GROUP { get; set; }
            public int MYSERVER_GROUP { get; set; }
            public int PET_GROUP { get; set; }
            public int PUBLIC_GROUP { get; set; }
            public int ROUTINE_GROUP { get; set; }
            public int SCENETEAM_GROUP { get; set; }
            public int Team { get; set; }
            public DateTime date { get; set; }
            public string day { get; set; }
            public int num_hw { get; set; }
            public int num_other { get; set; }
            public int num_prison { get; set; }
            public int num_turn1 { get; set; }
            public int num_turn2 { get; set; }
            public int num_turn3 { get; set; }
            public int num_turn4 { get; set; }
            public int num_turn5 { get; set; }
            public int num_turn6 { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int TalkAttachment { get; set; }
            public int TalkAudio { get; set; }
            public int TalkNumber { get; set; }
            public int TalkNumberAndGroup { get; set; }
            public int TalkPic { get; set; }
            public int TalkText { get; set; }
            public int TalkVote { get; set; }
            public int talkFile { get; set; }
            // The times and client ids that ChatData.10 adds row by row; no copy of this class held them.
            private readonly List<DateTime> m_times = new List<DateTime>();
            private readonly HashSet<string> m_clients = new HashSet<string>();
            public void AddTime(DateTime time) { m_times.Add(time); }
            public void AddClient(string client) { m_clients.Add(client); }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string day { get; set; }
            public int num_hw { get; set; }
            public int num_other { get; set; }
            public int num_prison { get; set; }
            public int num_turn1 { get; set; }
            public int num_turn2 { get; set; }
            public int num_turn3 { get; set; }
            public int num_turn4 { get; set; }
            public int num_turn5 { get; set; }
            public int num_turn6 { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public DateTime Date { get; set; }
            public System.DateTime Def_DateStart { get; set; }
            public int Def_DepartmentID { get; set; }
            public int Def_TurnNumAccepted { get; set; }
            public int Def_turnNumAccept { get; set; }
            public int Def_turnNumPass { get; set; }
            public int Department_Id { get; set; }
            public int confeCount { get; set; }
            public int holdCount { get; set; }
            public int transCount { get; set; }
            public int useCount { get; set; }
            public int usetime { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int GetResult { get; set; }
            // Accessor pairs that the report pieces call and no copy of this class held, written from their callers.
            private System.DateTime m_Date;
            public void SetDate(System.DateTime value) { m_Date = value; }
            public System.DateTime GetDate() { return m_Date; }
            private int m_DepartmentId;
            public void SetDepartmentId(int value) { m_DepartmentId = value; }
            public int GetDepartmentId() { return m_DepartmentId; }
            private int m_DllCountAcces;
            public void SetDllCountAcces(int value) { m_DllCountAcces = value; }
            public int GetDllCountAcces() { return m_DllCountAcces; }
            private int m_DllCountDirAdmitted;
            public void SetDllCountDirAdmitted(int value) { m_DllCountDirAdmitted = value; }
            public int GetDllCountDirAdmitted() { return m_DllCountDirAdmitted; }
            private int m_DllCountDirPass;
            public void SetDllCountDirPass(int value) { m_DllCountDirPass = value; }
            public int GetDllCountDirPass() { return m_DllCountDirPass; }
            private int m_DllCountDirRefused;
            public void SetDllCountDirRefused(int value) { m_DllCountDirRefused = value; }
            public int GetDllCountDirRefused() { return m_DllCountDirRefused; }
            private int m_DllCountEntering;
            public void SetDllCountEntering(int value) { m_DllCountEntering = value; }
            public int GetDllCountEntering() { return m_DllCountEntering; }
            private int m_DllCountExam;
            public void SetDllCountExam(int value) { m_DllCountExam = value; }
            public int GetDllCountExam() { return m_DllCountExam; }
            private int m_DllCountINdPass;
            public void SetDllCountINdPass(int value) { m_DllCountINdPass = value; }
            public int GetDllCountINdPass() { return m_DllCountINdPass; }
            private int m_DllCountIndAdmitted;
            public void SetDllCountIndAdmitted(int value) { m_DllCountIndAdmitted = value; }
            public int GetDllCountIndAdmitted() { return m_DllCountIndAdmitted; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public DateTime DateTime { get; set; }
            public int allCount { get; set; }
            public int confirmCount { get; set; }
            public int delayCount { get; set; }
            public int departmentid { get; set; }
            public int forwardCount { get; set; }
            public int processedCount { get; set; }
            public int rejectCount { get; set; }
            public int revocationCount { get; set; }
            public int sendCount { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int Department_Id { get; set; }
            public int GetResult { get; set; }
            public int dllCountAcces { get; set; }
            public int dllCountDirAdmitted { get; set; }
            public int dllCountDirPass { get; set; }
            public int dllCountDirRefused { get; set; }
            public int dllCountEntering { get; set; }
            public int dllCountExam { get; set; }
            public int dllCountINdPass { get; set; }
            public int dllCountIndAdmitted { get; set; }
        }
    }
}
