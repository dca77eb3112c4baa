#pragma warning disable CS8618
namespace HistoryRecord.Model.Jsons.HistoryFrm;

/// <summary>
/// Request body for revealing a masked phone number; properties serialize under these exact names.
/// </summary>
public class HttpGetHiddenTel_json_input
{
	public string endtick { get; set; }

	public string tel_id { get; set; }

	public string type { get; set; }

	/// <summary>客服自己的号码 (GetChat.16)</summary>
	public string mytel { get; set; }
}
