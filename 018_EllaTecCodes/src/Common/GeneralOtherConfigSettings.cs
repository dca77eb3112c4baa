namespace EllaTec.Codes.Common.Config
{
    /// <summary>
    /// The default alert sounds that a new seat's reminder settings take (ModSwtSetting.2): the holder stands nowhere in
    /// the repo, nor the sound files; written from that caller with only the members it reads. Nothing sets them:
    /// no default sound file is configured (the seat's own settings from the server still set theirs).
    /// </summary>
    public static class General_OtherConfigsettings
    {
        public static string notify_sound_visitR { get; set; } = "";
        public static string notify_sound_visitH { get; set; } = "";
        public static string notify_sound_MessageM { get; set; } = "";
        public static string notify_sound_visitT { get; set; } = "";
        public static string notify_sound_robot_group_newconsulter { get; set; } = "";
        public static string notify_sound_visitor_contact { get; set; } = "";
    }
}
