/*
 * Data row for the combined report: an hour label, six integer counts, a string-keyed count map
 * and a max timestamp kept out of JSON.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CymeRia.Code.ReportModel
{
	public class Colligate
	{
		[JsonIgnore]
		public DateTime max
		{
			get;
			set;
		}

		public string hour
		{
			get;
			set;
		}

		public int vc
		{
			get;
			set;
		}

		public int uv
		{
			get;
			set;
		}

		public int pv
		{
			get;
			set;
		}

		public int rc
		{
			get;
			set;
		}

		public int ic
		{
			get;
			set;
		}

		public int ec
		{
			get;
			set;
		}

		/// <summary>
		/// Starts null; callers must assign a dictionary before adding entries.
		/// </summary>
		public Dictionary<string, int> sidkind
		{
			get;
			set;
		}
	}
}
