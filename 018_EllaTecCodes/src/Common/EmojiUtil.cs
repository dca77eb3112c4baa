/*
 * Rewrites escape-marked emoji codes in text into HTML image tags that point at PNG files under
 * the given host, logging each replacement.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Common;

/// emoji转图片
public class EmojiUtil
{
	/// emoji转图片
	public static bool EmojiToImageString(string host, string text, out string newText)
	{
		bool flag = false;
		newText = text;
		try
		{
			string value = "d";
			// Matches the escape character U+001B, then one or more lowercase letters, then a
			// literal pipe, for example ESC followed by "ab|".
			MatchCollection matchCollection = Regex.Matches(text, string.Format("{0}(?:n|a|b|c|d|e|f|g|h|i|j|k|l|m|o|p|q|r|s|t|u|v|w|x|y|z)+\\|", '\u001B'));
			foreach (Match match in matchCollection)
			{
				if (!match.Success)
				{
					continue;
				}
				flag = true;
				value = match.Groups[1].Value;
				string imgUrl = host + "/favorites/img/minemoji_old/dsc_" + value + ".png";
				string imgTag = "<img height=\"19\" width=\"20\" style=\"margin-right:4px;\" src=\"" + imgUrl + "\" aria-hidden=\"true\" alt=\"dsc_png\">";
				// Replace swaps every occurrence of the matched text at once, so a repeated marker
				// is fully handled on its first match.
				newText = newText.Replace(match.Groups[0].Value, imgTag);
				ErrorLog.AddLogOneDay("emoji.替换：" + match.Groups[0].Value + " -> " + imgTag);
			}
		}
		catch (Exception e)
		{
			ErrorLog.AddErrorLog(e, "Media.EmojiToImageString");
		}
		return flag;
	}
}
