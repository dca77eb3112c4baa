/*
 * Pairs a message text with a type string.
 */
using System;

namespace HistoryRecord.Model.Jsons
{
    public class Message_output
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }
}
