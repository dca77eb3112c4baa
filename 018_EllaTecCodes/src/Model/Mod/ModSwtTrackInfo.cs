/*
 * Holds visitor track data. FormFeature and Fromhost start as empty strings, and TextUrl can be
 * written but not read.
 */
using System;

using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModSwtTrackInfo
    /// 功能：实现访客轨迹数据管理
    /// </summary>
    [Serializable]
    public partial class ModSwtTrackInfo
    {
        public string FormFeature { get; set; } = "";
        public string Fromhost { get; set; } = "";

        /// <summary>
        /// 轨迹位置TEXTURL
        /// </summary>
        public string TextUrl { set { textUrl = value; } }
        /// <summary>
        /// The TextUrl setter writes to this field.
        /// </summary>
        private string textUrl = "";
        private string timeText = "";
    }
}
