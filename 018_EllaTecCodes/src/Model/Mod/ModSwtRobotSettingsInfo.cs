/*
 * Holds speech settings with public setters; a new instance starts with every flag off and the
 * count at zero.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod
{
	public class ModSwtRobotSettingsInfo
	{
		public bool repeatspeech { get; set; }

		public int repeatspeechcount { get; set; }

		public bool talkstopgetinfo { get; set; }

		public bool isstopspeechkeys { get; set; }

		public List<string> stopspeechkeys { get; set; }

		public ModSwtRobotSettingsInfo()
		{
			repeatspeech = false;
			repeatspeechcount = 0;
			talkstopgetinfo = false;
			isstopspeechkeys = false;
			// Starts empty rather than null, so keys can be added or iterated at once.
			stopspeechkeys = new List<string>();
		}
	}
}
