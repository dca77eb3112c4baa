/*
 * Holds a display switch, off by default, and four URL strings that all start empty.
 */
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModBaiduRobotIcon
    {
        public bool IconDisplay { get; set; } = false;
        public string IconUrl { get; set; } = "";
        public string IconInhoverUrl { get; set; } = "";
        public string IconBackUrl { get; set; } = "";
        public string IconMsgUrl { get; set; } = "";
    }
}
