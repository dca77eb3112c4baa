namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// This uses a different numbering from EnumOtherAppName, where SyvoNo is 0, so do not
    /// mix the two.
    /// </summary>
    public enum EnumExeName
    {
        EllaTec=1,
        HistoryRecord_History=2,
        HistoryRecord_LeavingMessage=3,
        CymeRia=4,
        ObdaNor=5,
        IxreDor=6,
        LRKYJConfig=7,
        ZalneZo=8,
        SyvoNo=9,
        TalleRel=10,
        ZenteTo=11,
    }
}
