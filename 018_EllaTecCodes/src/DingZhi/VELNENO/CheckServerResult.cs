namespace EllaTec.Codes.DingZhi.VELNENO
{
    /// <summary>
    /// The checked answer of the VELNENO reply service (VELNENOBusinessUtil.GetMsg/GetMsgList): whether the reply held a
    /// usable result, and its text ("nochildmsg" when no try gave one).
    /// </summary>
    public class CheckServerResult
    {
        public bool HaveValidResult { get; set; }

        public string ResultString { get; set; }
    }
}
