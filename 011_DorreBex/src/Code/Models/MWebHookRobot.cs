using System;
using DorreBex.Plugin.MimeVelHook.Models;

namespace DorreBex.Code.Models
{
    /// <summary>
    /// A group robot as the server stores it (lr/api/robothooks): the robot of Plugin/MimeVelHook with its record fields.
    /// </summary>
    public class MWebHookRobot : WebHookRobot
    {
        public string ID { get; set; }
        public string SiteID { get; set; }
        public DateTime CreatedTime { get; set; }
        /// <summary>1 = in use; the page lists only robots in use and not deleted.</summary>
        public int RobotStatus { get; set; }
        public bool IsDeleted { get; set; }
    }
}
