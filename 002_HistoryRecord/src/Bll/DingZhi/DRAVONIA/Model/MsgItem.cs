/*
 * Holds one chat message for JSON exchange through Newtonsoft.Json, and JsonProperty maps each
 * property to a lowercase key. Every field is a string except MsgTime, from which the numeric
 * msgtimestemp value is derived through TimestampHelper.
 */
using Newtonsoft.Json;
using System;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
  public class MsgItem
  {
    [Newtonsoft.Json.JsonProperty(PropertyName = "msgid")]
    public string MsgId { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "msgsource")]
    public string MsgSource { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "msgtype")]
    public string MsgType { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "msgoperator")]
    public string MsgOperator { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "operatormsgtype")]
    public string OperatorMsgType { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "msgcontent")]
    public string MsgContent { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "isleftcontact")]
    public string IsLeftContact { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "phoneinfo")]
    public string PhoneInfo { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "weixininfo")]
    public string WeiXinInfo { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "msgtime")]
    public DateTime MsgTime { get; set; }

    /// <summary>
    /// This has no setter and is recomputed from MsgTime on each read. It is written out when
    /// serializing but is never filled from JSON, so set MsgTime instead.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "msgtimestemp")]
    public long MsgTimestemp => TimestampHelper.DateTimeToUnix(this.MsgTime);

    [Newtonsoft.Json.JsonProperty(PropertyName = "attachment")]
    public string Attachment { get; set; }
  }
}
