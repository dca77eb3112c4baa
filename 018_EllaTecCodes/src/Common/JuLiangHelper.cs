/*
 * Tells whether a visitor belongs to the app by checking two identifiers for a fixed prefix.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using Dapper;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Common;

/**
 * 是否聚聊应用
 */
public class JuLiangHelper
{
	public const string JuLiangVisitorIdentityPrefix = "LRJULIANG_";

	public static bool IsJuLiangAppVisitorByPrefix(string cid, string sid)
	{
		bool result = false;
		try
		{
			if (!result)
			{
				// Upper-casing first makes the prefix check case-insensitive, so "lrjuliang_7"
				// also matches; sid is tested only when cid did not match.
				if (!string.IsNullOrEmpty(cid) && cid.ToUpper().StartsWith("LRJULIANG_"))
				{
					result = true;
				}
			}
			if (!result)
			{
				if (!string.IsNullOrEmpty(sid) && sid.ToUpper().StartsWith("LRJULIANG_"))
				{
					result = true;
				}
			}
		}
		catch
		{
		}
		return result;
	}
}
