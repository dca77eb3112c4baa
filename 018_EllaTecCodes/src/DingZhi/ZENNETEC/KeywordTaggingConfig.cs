/*
 * Holds three settable string lists as configuration data: automobile keywords, electromobile
 * keywords and versions.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public class KeywordTaggingConfig
    {
        public List<string> AutomobileKeywords { get; set; }
        public List<string> ElectromobileKeywords { get; set; }
        public List<string> Versions { get; set; }
        /// <summary>
        /// Each list starts empty rather than null, so items can be added at once.
        /// </summary>
        public KeywordTaggingConfig()
        {
            AutomobileKeywords = new List<string>();
            ElectromobileKeywords = new List<string>();
            Versions = new List<string>();
        }
    }
}
