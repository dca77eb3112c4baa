namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Holds one icon's display state. The icon can be shown at most once per instance.
    /// </summary>
    public partial class ModBaiduRobotIcon
    {
        public ModBaiduRobotIcon()
        {
            this.IconDisplay = false;
            HasShownIcon = false;
        }

        public bool HasShownIcon;

        private bool iconDisplay;

    }
}
