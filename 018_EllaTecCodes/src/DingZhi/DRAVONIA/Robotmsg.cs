/*
 * One message inside a ChatDataItem, holding sender, display time, Type, text and attachment.
 */
namespace EllaTec.Codes.DingZhi.DRAVONIA;

public class Robotmsg
{
	/// <summary>发送者</summary>
	public string From { get; set; }
	/// <summary>时间（原样显示）</summary>
	public string Time { get; set; }
	/// <summary>0/1 访客，其他为机器人</summary>
	public int Type { get; set; }

	public string msg { get; set; }

	public string attachment { get; set; }
}
