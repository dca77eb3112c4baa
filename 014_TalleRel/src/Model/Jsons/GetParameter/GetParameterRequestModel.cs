/*
 * Data shapes for a parameter lookup: a request naming a site and its keys, and a result with a
 * success flag, error text and items.
 */
using System.Collections.Generic;

namespace TalleRel.Model.Jsons.GetParameter
{
    public class GetParameterRequestModel
    {
        public string siteid { get; set; }

        /// <summary>
        /// Several keys can be asked for in one request.
        /// </summary>
        public string[] keys { get; set; }
    }

    public class GetParameterResult
    {
        public bool success { get; set; }

        public string error { get; set; }

        public List<SetFristMessageModel> list { get; set; }
    }

    /// <summary>
    /// 首条消息设置（getpara 返回的 list 项）
    /// </summary>
    public class SetFristMessageModel
    {
        public string firstmsg { get; set; }
    }
}
