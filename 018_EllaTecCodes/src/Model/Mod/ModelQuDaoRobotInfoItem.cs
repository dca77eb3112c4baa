/*
 * Holds robot settings whose defaults are set by initializers and the constructor, plus a private
 * string that is only written and read through a setter and getter pair.
 */
using System;

namespace EllaTec.Codes.Model.Mod
{
	public partial class ModelQuDaoRobotInfoItem
	{
        /// <summary>渠道机器人名称</summary>
        public string RobotName { get; set; } = "";
        public bool IsOpenCheck { get; set; }
        /// <summary>机器人接待前访客最少的消息数</summary>
        public int MinVisitorMsgCount { get; set; }

		public string qudaorobottype { get; set; }

		public string qudaorobotstate { get; set; }

		public bool isallowkfmsg { get; set; }

		public int visitormsgcountlimit { get; set; }

		public string releasedqudaorobot { get; set; }

		/// <summary>
		/// Starts null and can only be reached through SetQuDaoRobotString and GetQuDaoRobotString.
		/// </summary>
		private string QuDaoRobotString { get; set; }

		/// <summary>
		/// The message flag starts true and the count limit at zero, while qudaorobotstate gets no
		/// default and stays null.
		/// </summary>
		public ModelQuDaoRobotInfoItem()
		{
			qudaorobottype = string.Empty;
			isallowkfmsg = true;
			visitormsgcountlimit = 0;
			releasedqudaorobot = "";
		}

		public void SetQuDaoRobotString(string info)
		{
			try
			{
				QuDaoRobotString = info;
			}
			catch (Exception)
			{
			}
		}

		public string GetQuDaoRobotString()
		{
			try
			{
				return QuDaoRobotString;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
