/*
 * Plain record of one message with id, time, session id, kind and text, filled through settable
 * properties or all at once by the five-argument constructor.
 */
using Newtonsoft.Json;
using System;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtHeartbeatMessageItem
    {
        public int Id { get; set; } = default;
        public DateTime Time { get; set; } = default;
        /// <summary>
        /// With the parameterless constructor, Sessionid and Text start as null, not empty.
        /// </summary>
        public string Sessionid { get; set; } = default;
        public int Kind { get; set; } = default;
        public string Text { get; set; } = default;
        public ModSwtHeartbeatMessageItem() {
        }
        public ModSwtHeartbeatMessageItem(int id, DateTime time, string session, int kind, string text) {
            Id = id;
            Time = time;
            Sessionid = session;
            Kind = kind;
            Text = text;
        }
    }
}
