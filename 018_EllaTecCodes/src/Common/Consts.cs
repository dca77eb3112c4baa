namespace EllaTec.Codes
{
    /// <summary>
    /// The constants ModSystemSettingInfo.3 reads (the holder stands nowhere in the repo): AllAppTypeOptionString is the
    /// "every app type / not set" option, "-1", the value the session filter tests for (ModSystemSettingInfo: Contains("-1"))
    /// and the settings' comments give for "unset".
    /// </summary>
    public static class Consts
    {
        public const string AllAppTypeOptionString = "-1";
    }
}
