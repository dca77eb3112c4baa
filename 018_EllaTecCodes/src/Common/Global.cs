namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The event-name text table that CommonTask.4 logs with (moved out of the repo like the hidden strings):
    /// each text answers a placeholder made from its name.
    /// </summary>
    public static class Global
    {
        public static class INFO_Pub
        {
            public static class Event_name
            {
                public const string GetPayNotice = "#Global.INFO_Pub.Event_name.GetPayNotice";
            }
        }
    }
}
