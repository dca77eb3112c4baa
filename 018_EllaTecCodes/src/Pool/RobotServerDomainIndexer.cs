/*
 * Maps string keys to string values and falls back to a default host from the SWT_LRROBOT_HOST app
 * setting for missing keys. Each indexer read and write is logged through ErrorLog.AddLogOneDay.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Pool
{
	public class RobotServerDomainIndexer
	{
		private Dictionary<string, string> items;

		private string defaultValue;

		public string this[string key]
		{
			get
			{
				string ret = String.Empty;
				try
				{
					string innerValue;
					// A null key makes TryGetValue throw, so the catch returns the default instead
					// of failing.
					Boolean found = items.TryGetValue(key, out innerValue);
					if (found)
					{
						ErrorLog.AddLogOneDay("[key:" + key + "] value :" + innerValue);
						ret = innerValue;
					}
					else
					{
						ErrorLog.AddLogOneDay("[key:" + key + "] exception :" + defaultValue);
						ret = defaultValue;
					}
				}
				catch
				{
					ErrorLog.AddLogOneDay("[key:" + key + "] exception :" + defaultValue);
					ret = defaultValue;
				}
				return ret;
			}
			set
			{
				// Adds or overwrites, so a repeated key replaces its earlier value; a null key
				// throws here, unlike in the getter.
				Boolean exists = items.ContainsKey(key);
				if (exists)
				{
					items[key] = value;
				}
				else
				{
					items.Add(key, value);
				}
				ErrorLog.AddLogOneDay("[key:" + key + "] value :" + value);
			}
		}
		
		public override string ToString()
		{
			return defaultValue;
		}
		
		public RobotServerDomainIndexer()
		{
			items = new Dictionary<string, string>();
			// The ?? fallback keeps the default non-null when the setting is missing.
			defaultValue = System.Configuration.ConfigurationManager.AppSettings["SWT_LRROBOT_HOST"] ?? String.Empty;
		}
	}
}
