/*
 * Plain data row for chat reports: an hour label, eight integer counts and a max timestamp.
 */
using System;
using Newtonsoft.Json;

namespace CymeRia.Code.ReportModel
{
	public class Chat
	{
		/// <summary>
		/// Newtonsoft.Json leaves max out of both serialized output and deserialization.
		/// </summary>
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

		public int cc
		{
			get;
			set;
		}

		public int gcc
		{
			get;
			set;
		}

		public int bcc
		{
			get;
			set;
		}

		public int ecc
		{
			get;
			set;
		}

		public int vnm
		{
			get;
			set;
		}

		public int snm
		{
			get;
			set;
		}

		public int sna
		{
			get;
			set;
		}
	}
}
