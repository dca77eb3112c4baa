/*
 * Declares four private row types that ChatData's report code fills and reads: per-day and
 * whole-range rows keyed by a source string, and per-day and whole-range rows keyed by a talk page
 * string. Each type is a plain set of auto-properties with an empty constructor. A new instance
 * has every int at zero, every string and the turneffect dictionary null, and every DateTime at
 * DateTime.MinValue until a caller assigns it. Nothing here computes or checks values, so sums and
 * agreement between fields rest entirely with the code that sets them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// Holds one source's counters for one date. It repeats every property of SourceChat but
        /// does not inherit from it, so turning one into the other means copying each property by
        /// hand.
        /// </summary>
        private class SourceChatDay
        {
            /// <summary>
            /// Date this row belongs to; it stays DateTime.MinValue unless a caller sets it, so a
            /// zero-date row means it was never filled in.
            /// </summary>
            public DateTime sdate { get; set; }
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// Starts null, not empty, because the constructor does not create it; code that reads
            /// or adds keys must assign a dictionary first or it will throw.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// Does nothing, so every default listed above stays in place until the caller sets
            /// each property.
            /// </summary>
            public SourceChatDay()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int AddCount { get; set; }
            public int AngryCount { get; set; }
            public int AnswerCount { get; set; }
            public int HahaCount { get; set; }
            public int LikeCount { get; set; }
            public int LoveCount { get; set; }
            public int SadCount { get; set; }
            public string TalkPageURL { get; set; }
            public int WowCount { get; set; }
            public int allvip { get; set; }
            public int chatvip0 { get; set; }
            public int chatvip1 { get; set; }
            public int chatvip2 { get; set; }
            public int chatvip3 { get; set; }
            public int chatvip4 { get; set; }
            /// <summary>
            /// This type has several separate DateTime properties (sdate, curretday, targetDate,
            /// Time), and nothing here keeps them equal; a caller that reads one must know which
            /// one the writer set.
            /// </summary>
            public DateTime curretday { get; set; }
            public int dataguid { get; set; }
            public int newuser { get; set; }
            public int nochat { get; set; }
            public DateTime targetDate { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int SumChatCount { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string ChatObject { get; set; }
            /// <summary>
            /// Like the other DateTime fields, this defaults to DateTime.MinValue when unset.
            /// </summary>
            public DateTime Time { get; set; }
            public int f_attackallNum { get; set; }
            public int f_attackbuildhenceNum { get; set; }
            public int f_attackbuildingNum { get; set; }
            public int f_attackghostNum { get; set; }
            public int f_attackheroNum { get; set; }
            public int f_defenceNum { get; set; }
            public int f_senderNum { get; set; }
            public int f_totalNum { get; set; }
        }

        /// <summary>
        /// The whole-range form of SourceChatDay, with no date field, so one instance stands for
        /// one source over the full span of a report.
        /// </summary>
        private class SourceChat
        {
            public string source { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// Null until assigned, as in the day row; merging day rows into this needs a new
            /// dictionary before keys can be summed.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
            public SourceChat()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int AddCount { get; set; }
            public int AngryCount { get; set; }
            public int AnswerCount { get; set; }
            public int HahaCount { get; set; }
            public int LikeCount { get; set; }
            public int LoveCount { get; set; }
            public int SadCount { get; set; }
            public int SumChatCount { get; set; }
            public string TalkPageURL { get; set; }
            public int WowCount { get; set; }
        }

        /// <summary>
        /// Holds one talk page's counters for one date, plus score, timing and chat-type totals.
        /// Its key is the talkpage string together with sdate.
        /// </summary>
        private class TalkPageChatDay
        {
            public DateTime sdate { get; set; }
            public string talkpage { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// Null until a caller assigns a dictionary; the empty constructor does not create one.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            public TalkPageChatDay()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int AverInRoomLATime { get; set; }
            public int AverInRoomTalkTime { get; set; }
            public int AverInRoomTime { get; set; }
            public int AverSingleTurn { get; set; }
            public int AverTurnTime { get; set; }
            /// <summary>
            /// Day, datetime, turndate and sdate are four separate dates with no code linking them,
            /// so they may hold different values on one row.
            /// </summary>
            public DateTime Day { get; set; }
            public int LoginTotal { get; set; }
            public int Server { get; set; }
            public int TalkFreeTotal { get; set; }
            public int TotalNewMember { get; set; }
            public string areaname { get; set; }
            public int b2score { get; set; }
            public int babyscore { get; set; }
            public DateTime datetime { get; set; }
            public int eyescore { get; set; }
            public int onehundredpeaces { get; set; }
            public int peaceacescore { get; set; }
            public int raidset { get; set; }
            public int whalescore { get; set; }
            public int winscore { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int allscore { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int chatcallyouto { get; set; }
            public int chatconsult { get; set; }
            public int chatcount { get; set; }
            public int chatcourier { get; set; }
            public int chatjielon { get; set; }
            public int chatpublic { get; set; }
            public int chatredial { get; set; }
            public int chattudan { get; set; }
            public string dateseason { get; set; }
            public DateTime turndate { get; set; }
        }

        private partial class TalkPageChat
        {
            /// <summary>
            /// Because TalkPageChat is declared partial, its members can be spread over several
            /// declarations inside ChatData; these are its counters over the whole range, keyed by
            /// talkpage.
            /// </summary>
            public string talkpage { get; set; }
            public int visitorcount { get; set; }
            public int talkcount { get; set; }
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
            /// <summary>
            /// Starts null, like the dictionaries in the other three types.
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }
        }
    }
}
