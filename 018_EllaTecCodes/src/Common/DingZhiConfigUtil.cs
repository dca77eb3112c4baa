/*
 * Loads per-site customization entries from a JSON array file beside the executable and finds one
 * entry by site id. IsExists fills the static array that GetConfigToken searches, so it must run
 * first; before that, lookups search an empty array and return null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using Dapper;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Common;

/**
 * 站点定制配置 json,返回true表示开启定制配置,并加载定制信息
 */
public class DingZhiConfigUtil
{
	private static string JSON = Application.StartupPath + "/dingzhiconfig.json";

	private static JArray itemsArray = new JArray();

	//是否启用定制内容
	public static bool IsExists()
	{
		bool flag = false;
		try
		{
			if (File.Exists(JSON))
			{
				string json = File.ReadAllText(JSON);
				// A parse failure is logged below, returns false and keeps any array loaded by an
				// earlier call.
				itemsArray = JArray.Parse(json);
				if (itemsArray != null)
					flag = itemsArray.Count > 0;
				else
					flag = false;
				if (flag)
				{
					return true;
				}
			}
		}
		catch (Exception e)
		{
			ErrorLog.AddErrorLog(e, "DzConfig.IsExists");
		}
		return flag;
	}

	//获取站点定制信息
	public static JToken GetConfigToken(string siteid)
	{
		try
		{
			// Recursive filter on each siteid value; no match gives null, and several matches make
			// SelectToken throw, which is logged and also gives null.
			return itemsArray.SelectToken("$..[?(@['siteid'] == '" + siteid + "')]");
		}
		catch (Exception e)
		{
			ErrorLog.AddErrorLog(e, "GetConfigToken");
		}
		return null;
	}

	public static bool EnablePlaySoundLogging()
	{
		bool flag;
		return flag = false;
	}
}
