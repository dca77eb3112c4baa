using System.Collections.Generic;

namespace HistoryRecord.Common.Extensions.Http
{
    /// <summary>
    /// A struct, so copies are independent; ds is a reference type, though, and copies share the
    /// same list.
    /// </summary>
    public struct HttpResult
    {
        /// <summary>
        /// http result  内容
        /// </summary>
        public string r;

        /// <summary>
        /// http 返回的 cid值
        /// </summary>
        public string contactid;

        /// <summary>
        /// http返回值中 o 的值
        /// </summary>
        public object otherdata;

        /// <summary>
        /// http 返回值中 err 的值
        /// </summary>
        public string err;

        /// <summary>
        /// http 返回值中 cmd 值
        /// </summary>
        public string cmd;

        /// <summary>
        /// http 返回值中 sid 值
        /// </summary>
        public string sid;

        /// <summary>
        /// http 返回值中 ds 列表值
        /// </summary>
        public List<string> ds;
    }
}
