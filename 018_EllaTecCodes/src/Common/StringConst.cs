namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The marker that the page's editor puts into banner (marquee/video/audio) tags, which PeldetraManager.FilterEditorBanner
    /// removes. The holder stands nowhere in the repo and the marker is out of it: a placeholder made from its name.
    /// </summary>
    public static class StringConst
    {
        public const string EditorHtmlBannerString = "#EditorHtmlBannerString";
    }
}
