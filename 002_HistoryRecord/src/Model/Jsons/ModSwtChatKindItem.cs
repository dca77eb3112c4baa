/*
 * Describes one kind entry by icon index, name and integer ID.
 */
using System;

namespace HistoryRecord.Model.Jsons
{
    public class ModSwtChatKindItem
    {
        public Int32 IconIndex { get; set; }
        public String Name { get; set; }
        public Int32 ID { get; set; }
    }
}
