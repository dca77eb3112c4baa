namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The template-notice keys and notice ids that CommonTask.7 compares by name (ToString). It stood nowhere in the repo;
    /// written from its caller.
    /// </summary>
    public enum EnumSetting
    {
        templateNoticeInfoOpenTime,
        templateNoticeInfoTime,
        NotSendMsg,
        runDataPack,
        sendTratementFree
    }
}
