/*
 * Holds the audit record for one download-history request: the request's last-modify date and
 * downloaded row and file counts, start, end and system times, HTTP success and response status,
 * client and server file counts, parse and database-save flags, exception text and next step.
 * Newtonsoft.Json writes most properties under the Chinese names in their JsonProperty attributes,
 * while L, Z and SumUp carry JsonIgnore and are never serialized. The constructor puts every
 * string property at empty, the counts at zero and the flags at false, but leaves the three
 * DateTime properties at DateTime.MinValue until a caller sets them.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace EllaTec.Codes.JsonEntity.SwtDownHistory
{
    /// <summary>
    /// 下载记录表 操作审计
    /// </summary>
    public class DownHistoryProcessAuditInfo
    {

        /// <summary>
        /// Act
        /// </summary>
        [DisplayName("ACT")]
        public string Act { get; set; }

        /// <summary>
        /// The three request values are kept as strings, so they are written as JSON strings
        /// whatever number or date they hold, and their empty DisplayName gives no caption.
        /// </summary>
        [DisplayName("")]
        [JsonProperty(propertyName: "最后修改日期")]
        public string RequestData_LastModifyDate { get; set; }
        [DisplayName("")]
        [JsonProperty(propertyName: "已下载行数")]
        public string RequestData_DownloadedRowsCount { get; set; }
        [DisplayName("")]
        [JsonProperty(propertyName: "已下载文件数")]
        public string RequestData_DownloadedFilesCount { get; set; }

        /// <summary>
        /// 是否使用了加速包
        /// </summary>
        [DisplayName("")]
        public bool IsCdnHttp { get; set; }
        /// <summary>
        /// 请求开始时间(发送请求之前)
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 请求结束时间(解析响应数据并保存完成后)
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 系统时间
        /// </summary>
        [DisplayName("系统时间")]
        public DateTime STime { get; set; }

        /// <summary>
        /// 请求是否成功
        /// </summary>
        [DisplayName("请求是否成功")]
        public bool HttpIsSucces { get; set; }

        /// <summary>
        /// Response
        /// </summary>
        [DisplayName("[r]")]
        [JsonProperty(propertyName: "响应状态")]
        public string R { get; set; }
        /// <summary>
        /// 当前文件数
        /// </summary>
        [DisplayName("Client Count")]
        [JsonProperty(propertyName: "当前文件数")]
        public int F { get; set; }

        /// <summary>
        /// 服务器文件总数
        /// </summary>
        [DisplayName("Server Count")]
        [JsonProperty(propertyName: "服务器文件总数")] 
        public int FC { get; set; }

        /// <summary>
        /// ContentLength
        /// </summary>
        [DisplayName("ContentLength")]
        [JsonProperty(propertyName: "ContentLength")]
        public string G { get; set; }

        /// <summary>
        /// L
        /// </summary>
        [DisplayName("")]
        [JsonIgnore]
        public string L { get; set; }

        /// <summary>
        /// Z
        /// </summary>
        [DisplayName("")]
        [JsonIgnore]
        public string Z { get; set; }


        /// <summary>
        /// 响应数据解析完成
        /// </summary>
        [DisplayName("响应数据解析完成")]
        [JsonProperty(propertyName: "解析完成")]
        public bool ResponseParsingCompleted { get; set; } = false;
        /// <summary>
        /// 响应数据入库完成
        /// </summary>
        [DisplayName("响应数据入库完成")]
        [JsonProperty(propertyName: "入库完成")]
        public bool DatabaseOperationCompleted { get; set; } = false;

        /// <summary>
        /// 是否有异常
        /// </summary>
        [DisplayName("是否有异常")]
        [JsonProperty(propertyName: "异常")]
        public string HisException { get; set; }

        /// <summary>
        /// 下一步
        /// </summary>
        [DisplayName("下一步")]
        [JsonProperty(propertyName: "下一步")]
        public string NextStep { get; set; }


        /// <summary>
        /// Marked JsonIgnore, so SumUp stays on the object but is left out of serialized JSON.
        /// </summary>
        [DisplayName("")]
        [JsonIgnore]
        public string SumUp { get; set; }

        /// <summary>
        /// Setting defaults here means a freshly created record serializes with empty strings
        /// instead of nulls for every string property.
        /// </summary>
        public DownHistoryProcessAuditInfo()
        {
            // Each assignment yields the assigned value, so this chain gives Act, R, G, L, Z and
            // SumUp the same string.Empty.
            this.Act = 
            this.R = 
            this.G = 
            this.L = 
            this.Z = 
            this.SumUp  = string.Empty;
            // F is the client file count and FC the server file count, so both start at zero
            // before any response is read.
            this.F = 0;
            this.FC = 0;
            this.RequestData_DownloadedRowsCount = string.Empty;
            this.RequestData_DownloadedFilesCount = string.Empty;
            this.RequestData_LastModifyDate = string.Empty;
            // The four flags already default to false, so a record only reports success, parsing
            // or saving once a caller sets them to true.
            this.IsCdnHttp = false;
            this.HttpIsSucces = false;
            this.ResponseParsingCompleted = false;
            this.DatabaseOperationCompleted = false;
            // The chained assignment sets NextStep to empty first and then copies that value into
            // HisException.
            this.HisException = this.NextStep = string.Empty;
        }
    }
}
