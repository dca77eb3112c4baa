/*
 * One schema object as read from an sqlite_master row, plus a text description and a category
 * saying how two databases differ on it.
 */
using System;

namespace ChatSQL0020Upgrader.Models
{
    public class DataBaseDifference
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string Tbl_name { get; set; }

        public int Rootpage { get; set; }

        public string Sql { get; set; }

        public string Description { get; set; }

        public EnumDifferenceCategory Category { get; set; }
    }
}
