namespace ZalneZo
{
    // The collection settings that MisaTo.13 sends with each XHS request ("collect-url", "collect-type") are not in the
    // first commit and nothing in the start data carries them: they stay empty until something sets them.
    public partial class PublicData
    {
        public CollectSettings CollectConfig = new CollectSettings();

        public class CollectSettings
        {
            public string Url = "";
            public string Type = "";
        }
    }
}
