/*
 * Pulls a search phrase out of a referring search-engine URL and turns loosely typed values into
 * long, bool, int, string or decimal with fixed defaults. GetSearchKey cleans the URL, passes it
 * through GetSearchURL, then tries a fixed series of regular expressions in order; the first one
 * that matches decides how the captured value is URL-decoded and returned. Encodings come from
 * GetEncoding1 or GetEncoding, from an encoding name captured in the URL, or from a fixed name.
 * The Check_ converters return 0, false or "" on null, empty or unconvertible input, and the ones
 * with a try block log the exception through ErrorLog first.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace EllaTec.Codes.Common
{
	public partial class CheckDataUtil
	{
		//先检查页面是否需要自动跳转，如果有自动跳转则取出跳转后的地址，如果没有则查找有没有Search Key
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string GetSearchKey(string _url)
		{
		
			try
			{
				if (string.IsNullOrEmpty(_url))
				{
					return null;
				}
				// Removes five fixed fragments everywhere in the URL before any pattern is tried,
				// so none of the later patterns ever sees them.
				_url = (string)((string)((string)((string)((string)((string)_url).Replace((string)qs6i9uFDkMuvUhyReFgp(145290), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(143566), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214294), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214300), "")).Replace((string)qs6i9uFDkMuvUhyReFgp(214306), "");
				string searchKeyBaidu;
				Regex r;
				Match m;
				try
				{
					// baiduClick is passed to Regex.Replace as a pattern, so any regex
					// metacharacters in it are read as regex syntax; an invalid pattern throws and
					// the empty catch leaves _url unchanged.
					string baiduClick = (string)qs6i9uFDkMuvUhyReFgp(484806);

					if (!string.IsNullOrEmpty(_url) && !string.IsNullOrEmpty(baiduClick))
					{
						// The first branch is a substring test on the lower-cased values and the
						// second a case-insensitive one; either way the same
						// replacement is applied.
						if (_url.ToLower().Contains(baiduClick.ToLower()))
						{
							_url = (string)Regex.Replace(_url, baiduClick, (string)qs6i9uFDkMuvUhyReFgp(9786),System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						}
						else if (_url.IndexOf(baiduClick, StringComparison.OrdinalIgnoreCase) > -1)
						{
							_url = (string)Regex.Replace(_url, baiduClick, (string)qs6i9uFDkMuvUhyReFgp(9786),System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						}
					}
				}
				catch { }

				// From here on _url is whatever GetSearchURL returns; a null or empty result ends
				// the method with null.
				_url = (string)GetSearchURL(_url);
				if (string.IsNullOrEmpty(_url)) return null;
				// Only URLs containing one of three fixed markers try this first pattern; if it
				// fails, or GetEncoding1 returns null, control falls through to the general
				// pattern below.
				if (_url.Contains((string)qs6i9uFDkMuvUhyReFgp(484888)) || _url.Contains((string)qs6i9uFDkMuvUhyReFgp(484932)) || _url.Contains((string)qs6i9uFDkMuvUhyReFgp(484978)))
				{
					r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485008), RegexOptions.IgnoreCase);
					m = (Match)r.Match(_url);
					if (m.Success)//匹配google key
					{
						searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
						Encoding enc = (Encoding)GetEncoding1(searchKeyBaidu);
						// Decodes twice so a value that was encoded twice comes back as text, e.g.
						// "%2541" becomes "%41" and then "A".
						if (enc != null) return (string)System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(searchKeyBaidu, enc));
					}
				}
				// Once this pattern matches, every path in the branch returns, so none of the
				// later engine patterns is tried for such a URL.
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485062), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配google key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					// An empty key on a URL that holds a fixed marker gives a fixed result string
					// instead of an empty decode.
					if (string.IsNullOrEmpty(searchKeyBaidu) && _url.IndexOf((string)qs6i9uFDkMuvUhyReFgp(485642)) > -1)
					{
						return (string)qs6i9uFDkMuvUhyReFgp(114520);
					}
					// Looks for an encoding name elsewhere in the URL and decodes the key with it.
					r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485660), RegexOptions.IgnoreCase);
					m = (Match)r.Match(_url);
					if (m.Success)
					{
						Encoding e1 = (Encoding)GetEncoding1(m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value);
						string searchKey = (string)System.Web.HttpUtility.UrlDecode(searchKeyBaidu, e1);
						// Accepts that decode only if re-encoding reproduces the raw key, ignoring
						// case because UrlEncode writes lower-case hex; with UTF-8 named,
						// "%E4%B8%AD" decodes to one character and re-encodes to "%e4%b8%ad",
						// which counts as equal.
						if (string.Compare(System.Web.HttpUtility.UrlEncode(searchKey, e1), searchKeyBaidu, true) == 0)//如果转换前后字符相等返回转换的字符
						{
							return searchKey;
						}
					}
					// Used when no encoding name is found or the round trip fails: a double decode
					// with the encoding GetEncoding picks from the raw key.
					return (string)System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)GetEncoding(searchKeyBaidu)));//尝试将不匹配的百度字符转换
				}
				// When the URL holds this marker, the method always returns here: the decoded key
				// if the pattern matches, otherwise a fixed string.
				if (_url.IndexOf((string)qs6i9uFDkMuvUhyReFgp(485706)) > -1)
				{
					r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485726), RegexOptions.IgnoreCase);
					m = (Match)r.Match(_url);
					if (m.Success)//匹配google key
					{
						searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
						r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485660), RegexOptions.IgnoreCase);
						m = (Match)r.Match(_url);
						if (m.Success)
						{
							string enStr = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
							// One captured encoding name is swapped for another before it reaches
							// GetEncoding1.
							if (enStr.Equals((string)qs6i9uFDkMuvUhyReFgp(484444), StringComparison.OrdinalIgnoreCase))
								enStr = (string)qs6i9uFDkMuvUhyReFgp(484456);
							Encoding enc = (Encoding)GetEncoding1(enStr);
							if (enc != null) return (string)System.Web.HttpUtility.UrlDecode(searchKeyBaidu, enc);
						}
						// Reached when no encoding name is captured or GetEncoding1 returns null;
						// decodes once with the encoding GetEncoding picks from the key.
						return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)GetEncoding(searchKeyBaidu));
					}
					return (string)qs6i9uFDkMuvUhyReFgp(114520);
				}
				// The remaining patterns are tried strictly in order and the first match wins, so
				// moving a block changes which engine claims an ambiguous URL.
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485796), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 windows.realplayer.yahoo的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)GetEncoding(searchKeyBaidu));
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(486512), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 Yandex的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					// This match is decoded by StringUtil.CommonDecode, not HttpUtility.UrlDecode.
					string result = (string)StringUtil.CommonDecode(searchKeyBaidu);
					return result;
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(486658), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 sm.cn的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;

					// Decodes with one fixed encoding; if Above65520 reports true for that text,
					// the key is decoded again with a second fixed encoding.
					string smResult = (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484456)));
					if (smResult.Length > 0 && Above65520(smResult))//判断是否被urlEncode
					{
						return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504)));
					}

					return smResult;
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(486868), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 seznam.cz的key
				{
					// This pattern's value is read from a different named group than the other
					// patterns use.
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(101492)].Value;

					string seznamResult = (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484456)));
					if (seznamResult.Length > 0 && Above65520(seznamResult))//判断是否被urlEncode
					{
						return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(484504)));
					}

					return seznamResult;
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(487032), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 rambler的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					r = new Regex((string)qs6i9uFDkMuvUhyReFgp(485660), RegexOptions.IgnoreCase);
					m = (Match)r.Match(_url);
					if (m.Success)
					{
						Encoding e1 = (Encoding)GetEncoding1(m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value);
						if (e1 != null) return (string)System.Web.HttpUtility.UrlDecode(searchKeyBaidu, e1);
					}
					// Falls back to a fixed encoding when no usable encoding name is found in the
					// URL.
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(487096)));
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(487112), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 go.mail.ru的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)GetEncoding(searchKeyBaidu));
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(487726), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 baidu的searchKey
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					// From here down, most matches are decoded with a fixed encoding name, not one
					// guessed from the key.
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(487878)));
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(487900), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 soso
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(487096)));
				}
				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(488110), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 youdao
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(488698)));
				}

				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(488714), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 aol sb1key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;

					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)qs6i9uFDkMuvUhyReFgp(325864)));
				}

				r = new Regex((string)qs6i9uFDkMuvUhyReFgp(488822), RegexOptions.IgnoreCase);
				m = (Match)r.Match(_url);
				if (m.Success)//匹配 QIHU的key
				{
					searchKeyBaidu = (string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value;
					// An encoding name captured from the URL goes straight to
					// Encoding.GetEncoding; an unknown name throws ArgumentException, and the
					// outer catch turns that into null.
					r = new Regex((string)qs6i9uFDkMuvUhyReFgp(489104), RegexOptions.IgnoreCase);
					m = (Match)r.Match(_url);
					if (m.Success)//如果是超链接，强制转码
					{
						return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)System.Text.Encoding.GetEncoding((string)m.Groups[(string)qs6i9uFDkMuvUhyReFgp(250142)].Value));
					}
					return (string)System.Web.HttpUtility.UrlDecode((string)searchKeyBaidu, (System.Text.Encoding)GetEncoding(searchKeyBaidu));
				}
			}
			catch {

			}

			// Reached when no pattern matches or any step above throws.
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long Check_Long(object _o)
        {
            // Stays 0 for null, empty text, or any value whose text Convert.ToInt64 rejects.
            long returnvalue = 0;
            try
            {
                if (_o == null) return returnvalue;
                // Only a boxed Int64 is unboxed directly; a boxed Int32 42 goes through its text
                // "42" and still gives 42, while a decimal 3.7 gives "3.7", which throws
                // FormatException and yields 0.
                if (_o.GetType() == typeof(Int64))
                {
                    returnvalue = (Int64)_o;
                }
                else if (string.IsNullOrEmpty(_o.ToString()))
                {
                    returnvalue = 0;
                }
                else
                    returnvalue = Convert.ToInt64(_o.ToString());
            }
            catch(System.Exception ex)
            {
                // The log entry joins a fixed prefix, the exception text, the runtime type name
                // and the value's text, with a fixed separator between the last three parts.
                ErrorLog.AddLog(string.Concat(new string[] { (string)qs6i9uFDkMuvUhyReFgp(489150), ex.ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.GetType().ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.ToString() }));
                returnvalue = 0;
            }

            return returnvalue;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Check_Bool(object _o)
        {
            bool returnvalue=false;
            try
            {
                if (_o == null) return returnvalue;
                // The empty-text check runs before the bool check; a bool's ToString is never
                // empty, so a bool value still reaches the unboxing branch.
                if (string.IsNullOrEmpty(_o.ToString()))
                {
                    returnvalue = false;
                }
                else if (_o.GetType() == typeof(bool))
                {
                    returnvalue = (bool)_o;
                }
                else
                    returnvalue = Convert.ToBoolean(_o.ToString());
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddLog(string.Concat(new string[] { (string)qs6i9uFDkMuvUhyReFgp(489176), ex.ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.GetType().ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.ToString() }));
                returnvalue = false;
            }

            return returnvalue;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int Check_Int(object _o)
		{
			// No try block here: every conversion failure goes through int.TryParse and gives 0
			// without being logged.
			int _v = 0;
			if (_o == null) return _v;
			if (_o.GetType() == typeof(Int32))
			{
				_v = (Int32)_o;
			}
			else
			{
				// Other types go through their text, so a long 5 gives 5, while a long above
				// Int32.MaxValue or a double 3.5 fails TryParse and gives 0.
				string aaabl = _o.ToString();
				int a;
				if (string.IsNullOrEmpty(aaabl))
				{
					_v = 0;
				}
				else if(!int.TryParse(aaabl,out a))
				{
					_v = 0;
				}
				else
				{
					_v = a;
				}
			}
			return _v;
		
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsInteger(string s)
        {
            try
            {
                // Returns whether the pattern matches s; a null s makes Regex.IsMatch throw
                // ArgumentNullException, which the catch turns into false.
                string reg = (string)qs6i9uFDkMuvUhyReFgp(489202);
                return Regex.IsMatch(s, reg);
            }
            catch { return false; }
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string Check_String(object _o)
        {
           // Never returns null: a null object and an object whose ToString is null or empty both
           // give "".
           string _v="";
            if (_o == null) return _v;
            if (string.IsNullOrEmpty(_o.ToString()))
                _v = "";
            else
                _v = _o.ToString();
			return _v;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static decimal Check_Decimal(object _o)
        {
           // Stays 0 for null, empty text, or any text Convert.ToDecimal rejects or cannot fit in
           // a decimal.
           decimal _v=0.0M;
            try
            {
                if (_o == null) return _v;
                if (string.IsNullOrEmpty(_o.ToString()))
                {
                    _v = 0.0M;
                }
                else if (_o.GetType() == typeof(decimal))
                {
					_v = (decimal)_o;
                }
                else
                    _v = Convert.ToDecimal(_o.ToString());
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddLog(string.Concat(new string[] { (string)qs6i9uFDkMuvUhyReFgp(489216), ex.ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.GetType().ToString(), (string)qs6i9uFDkMuvUhyReFgp(95570), _o.ToString() }));
                _v = 0.0M;
            }
			return _v;
		}
	}
}
