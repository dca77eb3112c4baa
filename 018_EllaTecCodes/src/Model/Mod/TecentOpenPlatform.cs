/*
 * Holds an enabled flag and a list of Token records, defaulting to disabled and empty.
 */
using System.Collections.Generic;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 腾讯开放平台设定对象
    /// </summary>
    public class TecentOpenPlatform
    {
        /// <summary>
        /// 是否启用开放平台
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// 腾讯OpenID记录数组
        /// </summary>
        public List<Token> TecentTokens { get; set; }

        public TecentOpenPlatform()
        {
            IsEnabled = false;
            // Starting with an empty list lets callers add or enumerate without checking for null.
            TecentTokens = new List<Token>();
        }
    }
}
