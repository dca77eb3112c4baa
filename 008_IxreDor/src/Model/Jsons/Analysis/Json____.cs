/*
 * Plain data holders for message-analysis results. Each class wraps private fields in get/set
 * properties that do no checking or conversion. AnalysisMsgHaveValue groups AnalysisMsgForType
 * records, each of which counts messages for a chat type and hour. The output classes hold an int
 * array with a type, a count per hour, and a count per type name.
 */
using System;
using System.Collections.Generic;

namespace IxreDor.Model.Jsons.Analysis
{
    public class AnalysisMsgForType
    {
        /// <summary>
        /// These int fields read as 0 until set, and the setters accept any value, including a
        /// negative or out-of-range hour.
        /// </summary>
        private int chatType;
        private int hour;
        private int count;

        public int ChatType
        {
            get
            {
                return this.chatType;
            }
            set
            {
                this.chatType = value;
            }
        }

        public int Hour
        {
            get
            {
                return this.hour;
            }
            set
            {
                this.hour = value;
            }
        }

        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }
    }
    public class AnalysisMsgHaveValue
    {
        /// <summary>
        /// Starts null. Nothing here creates the list, so a caller must assign one before adding
        /// records.
        /// </summary>
        private List<AnalysisMsgForType> analysisMsgData;

        public List<AnalysisMsgForType> AnalysisMsgData
        {
            get
            {
                return this.analysisMsgData;
            }
            set
            {
                this.analysisMsgData = value;
            }
        }
    }
    public class AnalysisMsg_json_output
    {
        /// <summary>
        /// Null until set. This class does not fix the array's length or what each element means.
        /// </summary>
        private int[] data;
        private int type;

        public int[] Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        public int Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }
    }
    public class ArchiveAnalysis_json_output
    {
        /// <summary>
        /// Like the other count and hour pairs here, both fields default to 0 and are stored
        /// unchecked.
        /// </summary>
        private int count;
        private int hour;

        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public int Hour
        {
            get
            {
                return this.hour;
            }
            set
            {
                this.hour = value;
            }
        }
    }
    public class MsgAnalysisForPie_json_output
    {
        private int count;
        /// <summary>
        /// Null until set. No check ties it to any list of known type names.
        /// </summary>
        private string typeName;

        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public string TypeName
        {
            get
            {
                return this.typeName;
            }
            set
            {
                this.typeName = value;
            }
        }
    }
}
