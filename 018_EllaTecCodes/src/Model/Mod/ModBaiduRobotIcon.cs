namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Holds one icon's display state. The icon can be shown at most once per instance.
    /// </summary>
    public class ModBaiduRobotIcon
    {
        public ModBaiduRobotIcon()
        {
            this.IconDisplay = false;
            HasShownIcon = false;
        }

        public bool HasShownIcon;

        private bool iconDisplay;

        public bool IconDisplay
        {
            get
            {
                return this.iconDisplay;
            }
            set
            {
                var tmpval = value;
                if (tmpval)
                {
                    // Once the icon has been shown, later true assignments are ignored, so the
                    // icon stays hidden after being turned off.
                    if (!this.HasShownIcon)
                    {
                        this.iconDisplay = true;
                        this.HasShownIcon = true;
                    }
                }
                else
                {
                    // Turning the icon off does not reset HasShownIcon.
                    this.iconDisplay = false;
                }
            }
        }
    }
}
