/*
 * Maps a chat-type code to a CSS hex colour through one string switch, and the integer overload
 * converts its argument with ToString and reuses that switch.
 */
namespace EllaTec.Codes.Common
{
	public class SwtChatTypeColorUtil
	{
		#region 方法
		public static string GetChatTypeColorByIndex(string index)
		{
			string colorIndex;

			// Matching is exact and case-sensitive, and null or any unlisted code falls to the
			// default colour.
			switch (index)
			{
				// An empty code has its own colour, distinct from the default one.
				case "":
					colorIndex = "#91CA00";
					break;
				case "PLAN_ADV":
					colorIndex = "#EBB71E";
					break;
				case "SHORT_ENTRY":
					colorIndex = "#00BEA0";
					break;
				case "PAGE_ENTRY":
					colorIndex = "#0096CB";
					break;
				case "PAGE_AD":
					colorIndex = "#2094F3";
					break;
				// SEARCH_KEYWORD and SEARCH_ENGINE share one colour.
				case "SEARCH_KEYWORD":
					colorIndex = "#215259";
					break;
				case "SEARCH_ENGINE":
					colorIndex = "#215259";
					break;
				case "EXTERNAL_REFER":
					colorIndex = "#65B7B1";
					break;
				case "OFFICAL_REFER":
					colorIndex = "#7FB35D";
					break;
				case "REINVITE":
					colorIndex = "#A0CF65";
					break;
				case "OTHER_CHAT_PORT":
					colorIndex = "#E2ABBF";
					break;
				case "BY_MANUAL":
					colorIndex = "#855893";
					break;
				case "PAGE_VIEW":
					colorIndex = "#DD174B";
					break;
				// This is three-digit shorthand hex, unlike the six-digit values elsewhere.
				case "BAIDU_PC":
					colorIndex = "#F60";
					break;
				case "BAIDU_MOBILE":
					colorIndex = "#FD9836";
					break;
				default:
					colorIndex = "#91B7E1";
					break;
			}

			return colorIndex;
		}

		public static string GetChatTypeColorByIndex(int index)
		{
			return GetChatTypeColorByIndex(index.ToString());
		}
		#endregion
	}
}
