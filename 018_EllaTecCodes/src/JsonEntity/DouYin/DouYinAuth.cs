/*
 * Authentication reply shape: a total count, a success flag, error text, and a data list that
 * starts empty.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.DouYin
{
	/// <summary>
	/// 抖音鉴权返回
	/// </summary>
	public class DouYinAuth
	{
		public int total { get; set; }

		public bool success { get; set; }

		public string error { get; set; }

		public List<DouYinAuthData> data { get; set; } = new List<DouYinAuthData>();
	}
}
