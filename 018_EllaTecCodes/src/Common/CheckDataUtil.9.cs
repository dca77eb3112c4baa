/*
 * Static string helpers for chat text: a fixed chain of case-insensitive regex rewrites, stripping
 * markup down to plain content, building system notice text from '|'-separated source strings,
 * composing a guest display name, and drawing a random integer. Every pattern, marker and literal
 * comes from qs6i9uFDkMuvUhyReFgp with a numeric key. Most methods catch every exception and fall
 * back either to the input or to an empty string. buildguestname,
 * MakePopStyleSystemNoticeHtmlForChatMain and GetRandom have no catch of their own.
 */
namespace EllaTec.Codes.Common
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Text.RegularExpressions;

	/// <summary>
	/// 数据检查操作类
	/// </summary>
	public partial class CheckDataUtil
	{
		/// <summary>
		/// Applies ten Regex.Replace calls in sequence, each on the previous output, so moving one
		/// can change what later patterns match; the last one deletes its matches. Null or empty
		/// input returns string.Empty, not null. Any exception discards the partial work and
		/// returns the original input.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ConvertDataToHtml(string itemContent)
		{
			string text = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(itemContent))
				{
					return text;
				}
				text = itemContent;
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103074), qs6i9uFDkMuvUhyReFgp(103102), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103108), qs6i9uFDkMuvUhyReFgp(9786), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103134), qs6i9uFDkMuvUhyReFgp(103158), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103164), qs6i9uFDkMuvUhyReFgp(103188), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103194), qs6i9uFDkMuvUhyReFgp(24254), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103224), qs6i9uFDkMuvUhyReFgp(103256), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103262), qs6i9uFDkMuvUhyReFgp(103292), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103298), qs6i9uFDkMuvUhyReFgp(103330), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103336), qs6i9uFDkMuvUhyReFgp(103366), RegexOptions.IgnoreCase);
				text = Regex.Replace(text, qs6i9uFDkMuvUhyReFgp(103372), "", RegexOptions.IgnoreCase);
			}
			catch
			{
				text = itemContent;
			}
			return text;
		}

		/// <summary>
		/// Trim with a char array removes any of those characters, not the whole substring, from
		/// both ends: "-_ab_-" trimmed with "-_" gives "ab", and "abcba" trimmed with "ab" gives
		/// "c". A null or empty argument returns strOriginal unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CleanStartEndChar(string strOriginal, string str)
		{
			string result;
			try
			{
				if (string.IsNullOrEmpty(strOriginal) || string.IsNullOrEmpty(str))
				{
					result = strOriginal;
				}
				else
				{
					result = strOriginal.Trim(str.ToCharArray());
				}
			}
			catch
			{
				result = strOriginal;
			}
			return result;
		}

		/// <summary>
		/// The input is decoded first, and markup is stripped only when one of two markers is
		/// present. The text is then HTML-decoded, three strings are folded into one replacement,
		/// edge characters are trimmed and four more strings are deleted. Because itemContent is
		/// reassigned at each step, the catch returns the partly processed value, not the original
		/// input.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CleanMsgHtmlOnlyLeftContent(string itemContent)
		{
			string text = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(itemContent))
				{
					return text;
				}
				// If decoding yields null or empty, that value is returned as is and the remaining
				// steps are skipped.
				itemContent = CommonUrlDecodeFunction(itemContent, 1);
				if (!string.IsNullOrEmpty(itemContent))
				{
					// These markers use the same keys that ConvertDataToHtml uses for two of its
					// replacement strings.
					if (itemContent.Contains(qs6i9uFDkMuvUhyReFgp(103158)) || itemContent.Contains(qs6i9uFDkMuvUhyReFgp(103188)))
					{
						itemContent = CleanMsgWithoutNoteAndStyleAndAcript(itemContent);
						itemContent = CleanSpaceBetweenLabel(itemContent);
						itemContent = Regex.Replace(itemContent, qs6i9uFDkMuvUhyReFgp(312074), "");
					}
					if (!string.IsNullOrEmpty(itemContent))
					{
						// Decoding runs before the Replace calls below, so those replacements act
						// on the decoded text.
						itemContent = System.Web.HttpUtility.HtmlDecode(itemContent);
						itemContent = (string)((string)((string)((string)itemContent).Replace((string)qs6i9uFDkMuvUhyReFgp(199940), qs6i9uFDkMuvUhyReFgp(24254))).Replace((string)qs6i9uFDkMuvUhyReFgp(364330), qs6i9uFDkMuvUhyReFgp(24254))).Replace((string)qs6i9uFDkMuvUhyReFgp(364346), qs6i9uFDkMuvUhyReFgp(24254));
						itemContent = CleanStartEndChar(itemContent, qs6i9uFDkMuvUhyReFgp(493552));
						itemContent = (string)((string)((string)((string)((string)itemContent).Replace((string)qs6i9uFDkMuvUhyReFgp(145290), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214294), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214300), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214306), "");
					}
				}
				text = itemContent;
			}
			catch
			{
				text = itemContent;
			}
			return text;
		}

		/// <summary>
		/// Applies only when sourceText holds both markers. The 130280 marker is removed, while the
		/// 129790 marker stays in the text, and the rest is split on '|'. Field 0 is the name and
		/// field 1 the flag; after removal, "Alice | X" gives name "Alice" and flag "X". The flag
		/// picks one of two message texts, and the name and message go into the result format. An
		/// empty name, a missing marker or any exception yields string.Empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAcceptChatFromWaitAnswerSystemMsgText(string sourceText)
		{
			string text = string.Empty;
			try
			{
				if (!string.IsNullOrEmpty(sourceText) && sourceText.Contains((string)qs6i9uFDkMuvUhyReFgp(129790)) && sourceText.Contains((string)qs6i9uFDkMuvUhyReFgp(130280)))
				{
					string[] array = ((string)sourceText).Replace((string)qs6i9uFDkMuvUhyReFgp(130280), "").Split(new char[1]
					{
						'|'
					});
					if (array != null && array.Length != 0)
					{
						string name = array[0].Trim();
						string flagText = string.Empty;
						string msgText;
						if (array.Length > 1)
						{
							flagText = array[1].Trim();
						}
						if (flagText == qs6i9uFDkMuvUhyReFgp(18296))
						{
							// The notice texts were fetched by proxies that stand nowhere (texts out of the repo): each is a
							// placeholder made from the proxy's name.
							msgText = "#L0N05lFROnHW6POfbCCr";
						}
						else
						{
							msgText = "#XqBV95FRlfqgedJ9Y7TP";
						}
						if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(msgText))
						{
							text = string.Format("#Pdk7OZFRBQ0sHD6n5f57", name, msgText);
						}
					}
				}
			}
			catch
			{
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Uses the same split scheme with marker 130442. Field 0 selects one of three transfer
		/// types, and fields 1 and 2 default to empty when absent. The third type passes
		/// secondValue before firstValue to its format. An unrecognised type leaves msgText empty,
		/// so the method returns string.Empty, as it does on any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAutoTransferSystemMsgText(string sourceText)
		{
			string text = string.Empty;
			try
			{
				if (!string.IsNullOrEmpty(sourceText) && sourceText.Contains((string)qs6i9uFDkMuvUhyReFgp(129790)) && sourceText.Contains((string)qs6i9uFDkMuvUhyReFgp(130442)))
				{
					string[] array = ((string)sourceText).Replace((string)qs6i9uFDkMuvUhyReFgp(130442), "").Split(new char[1]
					{
						'|'
					});
					if (array != null && array.Length != 0)
					{
						string transferType = array[0].Trim();
						string firstValue = string.Empty;
						string secondValue = string.Empty;
						string msgText;
						if (array.Length > 1)
						{
							firstValue = array[1].Trim();
						}
						if (array.Length > 2)
						{
							secondValue = array[2].Trim();
						}
						if (transferType == qs6i9uFDkMuvUhyReFgp(389020))
						{
							msgText = string.Format("#WZqahFFRWJ7Rlnpcyba9", firstValue);
						}
						else if (transferType == qs6i9uFDkMuvUhyReFgp(381852))
						{
							msgText = string.Format("#XEYJMuFRrWCarS7QCfxM", firstValue);
						}
						else if (transferType == qs6i9uFDkMuvUhyReFgp(387772))
						{
							msgText = string.Format("#F5GvVSFRYgFYNcwxBay7", secondValue, firstValue);
						}
						else
						{
							msgText = string.Empty;
						}
						if (!string.IsNullOrEmpty(msgText))
						{
							text = string.Format("#XrVDAdFRZg663oD9PHvF", msgText);
						}
					}
				}
			}
			catch
			{
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// 创建临时名称
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string buildguestname(string cname, string username, string id)
		{
			// Prefers username with cname placed between two literal strings, then cname alone,
			// then a prefix plus id; username "u" with an empty cname gives "u". string.Concat
			// treats a null id as empty, so with all three empty the result is the prefix alone.
			string result;
			if (!string.IsNullOrEmpty(username))
			{
				if (!string.IsNullOrEmpty(cname))
				{
					result = string.Concat(username, qs6i9uFDkMuvUhyReFgp(6106), cname, qs6i9uFDkMuvUhyReFgp(96092));
				}
				else
				{
					result = username;
				}
			}
			else if (!string.IsNullOrEmpty(cname))
			{
				result = cname;
			}
			else
			{
				result = string.Concat(qs6i9uFDkMuvUhyReFgp(101484), id);
			}
			return result;
		}

		/// <summary>
		/// Fills the format with time as argument 0 and text as argument 1. There is no catch, so a
		/// format error reaches the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string MakePopStyleSystemNoticeHtmlForChatMain(string time, string text)
		{
			return string.Format(qs6i9uFDkMuvUhyReFgp(493564), time, text);
		}

		/// <summary>
		/// Next excludes max: GetRandom(1, 5) yields 1 to 4, and GetRandom(3, 3) yields 3. A min
		/// greater than max throws ArgumentOutOfRangeException, which is not caught here. Each call
		/// seeds a new Random from GetRandomSeed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetRandom(int min, int max)
		{
			return new Random(GetRandomSeed()).Next(min, max);
		}

		/// <summary>
		/// Reads four bytes from the cryptographic provider and turns them into an Int32, which may
		/// be negative; Random accepts negative seeds. If anything throws, the seed stays 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int GetRandomSeed()
		{
			RNGCryptoServiceProvider rNGCryptoServiceProvider = null;
			int result = 0;
			try
			{
				byte[] buffer = new byte[4];
				rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
				rNGCryptoServiceProvider.GetBytes(buffer);
				result = BitConverter.ToInt32(buffer, 0);
				return result;
			}
			catch
			{
				return result;
			}
		}
	}
}
