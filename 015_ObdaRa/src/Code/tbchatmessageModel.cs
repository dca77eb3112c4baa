using System;

namespace ObdaRa.Code
{
    /// <summary>
    /// One row of table tbchatmessage (columns as in the CREATE TABLE text of DP_tbchatmessage).
    /// </summary>
    public class tbchatmessageModel
    {
        public string id { get; set; }
        public string chatid { get; set; }
        public DateTime datamonth { get; set; }
        public long msgtype { get; set; }
        public DateTime sendtime { get; set; }
        public string content { get; set; }
        public string name { get; set; }
        public long msgsource { get; set; }
        public long ticks { get; set; }
        public string param1 { get; set; }
        public string param2 { get; set; }
        public string param3 { get; set; }
        public string param4 { get; set; }
        public string param5 { get; set; }
        public string param6 { get; set; }
        public string param7 { get; set; }
        public string param8 { get; set; }
        public string param9 { get; set; }
        public string param10 { get; set; }
        public string param11 { get; set; }
        public string param12 { get; set; }
        public string param13 { get; set; }
        public string param14 { get; set; }
        public string param15 { get; set; }
    }
}
