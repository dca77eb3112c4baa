/*
 * Holds the outcome of an offline-message request: a success flag, error text and the returned
 * messages.
 */
using System.Collections.Generic;

namespace ZalneZo.Model
{
    /// <summary>
    /// 异步消息请求结果
    /// </summary>
    internal class AsycOfflineMsgResult
    {
        public bool Success { get; set; }
        public string Error { get; set; }
        public List<ModelOfflineMsg> List { get; set; }
    }
}
