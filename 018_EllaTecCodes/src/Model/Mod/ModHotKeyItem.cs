/*
 * Holds a command tied to a hotkey code, with an optional description and display name.
 */
namespace EllaTec.Codes.Model.Mod
{
	public class ModHotKeyItem
	{
		public string Command { get; set; }

		public string Description { get; set; }

		public string HotKeyName { get; set; }

		public string HotKeyCode { get; set; }

		/// <summary>
		/// Description and name default to null when the caller leaves them out.
		/// </summary>
		public ModHotKeyItem(string command, string hotKeyCode, string description = null, string hotKeyName = null)
		{
			Command = command;
			HotKeyCode = hotKeyCode;
			Description = description;
			HotKeyName = hotKeyName;
		}
	}
}
