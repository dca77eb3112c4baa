namespace EllaTec.Codes.DingZhi.DRAVONIA;

/// <summary>
/// One canned reply; attachment travels beside the text and may be absent.
/// </summary>
public class Robotmsg
{
	public string msg { get; set; }

	public string attachment { get; set; }
}
