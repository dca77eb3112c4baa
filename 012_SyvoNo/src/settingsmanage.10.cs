/*
 * Sends four account-change requests (password update, password reset, user update and a flag
 * setting) to the server at LRPara.SWT_INTERNAL_SERVER, each method following the same sequence.
 * Each builds an inner JSON object of its fields, passes its text through LRPoint.EnString, and
 * wraps the result as "info" beside an "act" name. It then posts the wrapper with
 * HttpUtil.SendHttpPost and reads "resultcode" from the reply. Every method returns a new JObject
 * holding "success" and "msg". ResetPwd, UpdateUser and UpdateUserWX also read
 * LRPara.ACCOUNTUSERID and LRPara.ACCOUNTSN, so those must be set before they are called.
 */
using ObdaNor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
	public partial class SettingsManage
	{
		/// <summary>
		/// Sends phone, old password and new password. Unlike the other three methods, it includes
		/// no adminphone or sn fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public JObject UpdatePwd(string phone, string oldpwd, string newpwd)
		{
			string text = "";
			bool success = false;
			JObject jObject = new JObject();
			try
			{
				JObject jObject2 = new JObject();
				jObject2.Add("act", "updatepwd");
				JObject jObject3 = new JObject();
				jObject3.Add("phone", phone);
				jObject3.Add("oldpwd", oldpwd);
				jObject3.Add("newpwd", newpwd);
				// The same action string goes into both "act" and the second argument of EnString.
				// Changing one without the other sends a mismatched pair.
				jObject2.Add("info", LRPoint.EnString(jObject3.ToString(), "updatepwd", EnumLrPointKey.NewSwtKey));
				string s = jObject2.ToString();
				string lRPara = LRPara.SWT_INTERNAL_SERVER;
				string text2 = HttpUtil.SendHttpPost(lRPara, s, false);
				// A reply of exactly "0" is treated as a failed connection. This is the only path
				// that puts text into "msg"; server rejections and exceptions leave it empty.
				if (text2 == "0")
				{
					text = "网络异常，无法连接登录服务器！";
				}
				else
				{
					// A reply that is not a JSON object makes this cast or the parse throw. The
					// catch then returns success false.
					JObject jObject4 = (JObject)JsonConvert.DeserializeObject(text2);
					// If "resultcode" is missing, the indexer yields null and ToString throws,
					// which is caught below. A numeric code still compares as text:
					// {"resultcode":0} gives "0" and succeeds, while 2 gives "2" and is only
					// logged.
					string a = jObject4["resultcode"].ToString();
					if (a != "0")
					{
						MyDeBug.debug("SettingsManage-UpdatePwd:r=" + jObject4["resultcode"].ToString());
					}
					else
					{
						success = true;
					}
				}
				jObject.Add("success", success);
				jObject.Add("msg", text);
			}
			catch (Exception ex)
			{
				// The caller still gets the same two keys, so it can test "success" without
				// checking for an exception.
				jObject.Add("success", success);
				jObject.Add("msg", text);
				MyDeBug.debug("SettingsManage-UpdatePwd:" + ex.ToString());
			}
			return jObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JObject ResetPwd(string phone, string pwd)
		{
			string text = "";
			bool success = false;
			JObject jObject = new JObject();
			try
			{
				JObject jObject2 = new JObject();
				jObject2.Add("act", "resetpwd");
				JObject jObject3 = new JObject();
				// Adminphone and sn come from the shared LRPara values, not from parameters.
				jObject3.Add("adminphone", LRPara.ACCOUNTUSERID);
				jObject3.Add("sn", LRPara.ACCOUNTSN);
				jObject3.Add("phone", phone);
				jObject3.Add("pwd", pwd);
				jObject2.Add("info", LRPoint.EnString(jObject3.ToString(), "resetpwd", EnumLrPointKey.NewSwtKey));
				string s = jObject2.ToString();
				string lRPara = LRPara.SWT_INTERNAL_SERVER;
				string text2 = HttpUtil.SendHttpPost(lRPara, s, false);
				if (text2 == "0")
				{
					text = "网络异常，无法连接登录服务器！";
				}
				else
				{
					JObject jObject4 = (JObject)JsonConvert.DeserializeObject(text2);
					string a = jObject4["resultcode"].ToString();
					// 0.ToString() produces "0", so this is the same text comparison UpdatePwd
					// makes.
					if (a != 0.ToString())
					{
						MyDeBug.debug("SettingsManage-ResetPwd:r=" + jObject4["resultcode"].ToString());
					}
					else
					{
						success = true;
					}
				}
				jObject.Add("success", success);
				jObject.Add("msg", text);
			}
			catch (Exception ex)
			{
				jObject.Add("success", success);
				jObject.Add("msg", text);
				MyDeBug.debug("SettingsManage-ResetPwd:" + ex.ToString());
			}
			return jObject;
		}

		/// <summary>
		/// Sends both oldphone and phone along with uname, so the caller must supply the current
		/// value as well as the new one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public JObject UpdateUser(string oldphone, string phone, string uname)
		{
			string text = "";
			bool success = false;
			JObject jObject = new JObject();
			try
			{
				JObject jObject2 = new JObject();
				jObject2.Add("act", "updateuser");
				JObject jObject3 = new JObject();
				jObject3.Add("adminphone", LRPara.ACCOUNTUSERID);
				jObject3.Add("sn", LRPara.ACCOUNTSN);
				jObject3.Add("oldphone", oldphone);
				jObject3.Add("phone", phone);
				jObject3.Add("uname", uname);
				jObject2.Add("info", LRPoint.EnString(jObject3.ToString(), "updateuser", EnumLrPointKey.NewSwtKey));
				string s = jObject2.ToString();
				string lRPara = LRPara.SWT_INTERNAL_SERVER;
				string text2 = HttpUtil.SendHttpPost(lRPara, s, false);
				if (text2 == "0")
				{
					text = "网络异常，无法连接登录服务器！";
				}
				else
				{
					JObject jObject4 = (JObject)JsonConvert.DeserializeObject(text2);
					string a = jObject4["resultcode"].ToString();
					if (a != 0.ToString())
					{
						MyDeBug.debug("SettingsManage-UpdateUser:r=" + jObject4["resultcode"].ToString());
					}
					else
					{
						success = true;
					}
				}
				jObject.Add("success", success);
				jObject.Add("msg", text);
			}
			catch (Exception ex)
			{
				jObject.Add("success", success);
				jObject.Add("msg", text);
				MyDeBug.debug("SettingsManage-UpdateUser:" + ex.ToString());
			}
			return jObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JObject UpdateUserWX(string phone, int iswxverify)
		{
			string text = "";
			bool success = false;
			JObject jObject = new JObject();
			try
			{
				JObject jObject2 = new JObject();
				jObject2.Add("act", "setuser_wxverify");
				JObject jObject3 = new JObject();
				jObject3.Add("adminphone", LRPara.ACCOUNTUSERID);
				jObject3.Add("sn", LRPara.ACCOUNTSN);
				jObject3.Add("phone", phone);
				// iswxverify is added as a JSON number rather than a string. The server therefore
				// receives, for example, 1 rather than "1".
				jObject3.Add("iswxverify", iswxverify);
				jObject2.Add("info", LRPoint.EnString(jObject3.ToString(), "setuser_wxverify", EnumLrPointKey.NewSwtKey));
				string s = jObject2.ToString();
				string lRPara = LRPara.SWT_INTERNAL_SERVER;
				string text2 = HttpUtil.SendHttpPost(lRPara, s, false);
				if (text2 == "0")
				{
					text = "网络异常，无法连接登录服务器！";
				}
				else
				{
					JObject jObject4 = (JObject)JsonConvert.DeserializeObject(text2);
					string a = jObject4["resultcode"].ToString();
					if (a != 0.ToString())
					{
						MyDeBug.debug("SettingsManage-UpdateUserWX:r=" + jObject4["resultcode"].ToString());
					}
					else
					{
						success = true;
					}
				}
				jObject.Add("success", success);
				jObject.Add("msg", text);
			}
			catch (Exception ex)
			{
				jObject.Add("success", success);
				jObject.Add("msg", text);
				// The log prefix names the method, which tells the four otherwise identical
				// failure paths apart.
				MyDeBug.debug("SettingsManage-UpdateUserWX:" + ex.ToString());
			}
			return jObject;
		}
	}
}
