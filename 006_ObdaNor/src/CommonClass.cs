/*
 * Builds a per-site file path under the user's Documents folder.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace ObdaNor
{
	class CommonClass
	{
		#region 获取数据保存目录
		/// <summary>
		/// A null argument formats as an empty segment, so 5 and a.db give
		/// Documents\LR_Data\5\a.db.
		/// </summary>
		public static string GetDataPath(object webSiteId,object dbFileFullName) { 
			string strp= System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)+
			                             string.Format("\\LR_Data\\{0}\\{1}",webSiteId,dbFileFullName);
			return strp;
		}
		#endregion
	}
}
