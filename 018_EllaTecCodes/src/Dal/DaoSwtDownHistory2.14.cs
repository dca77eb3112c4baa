/*
 * Wraps a domain list cache and a process-wide lock whose helpers share one static monitor.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal;

public partial class DaoSwtDownHistory2
{
	public class FunctionGroupDomainCache2
	{
		public bool IsGroupDomain { get; set; } = false;

		public List<string> TotalDomains { get; set; } = new List<string>();
	}

	public class LockHistoryClass
	{
		private static object LockFlag = new object();

		public static void LockFlagEnter()
		{
			// Must be paired with LockFlagExit on the same thread.
			Monitor.Enter(LockFlag);
		}

		public static void LockFlagExit()
		{
			Monitor.Exit(LockFlag);
		}

		public static bool LockFlagTryEnter()
		{
			// A -1 timeout waits without limit, so this blocks until the lock is free, then
			// releases it at once, leaving the caller holding nothing.
			var ret = Monitor.TryEnter(LockFlag, -1);
			if (ret)
			{
				Monitor.Exit(LockFlag);
			}
			return ret;
		}
	}
}
