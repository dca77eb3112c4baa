/*
 * Declares two timeout constants, two static flags and a static ReaderWriterLock for DaoRobot.
 */
using System.Threading;
namespace EllaTec.Codes.Dal
{
	public partial class DaoRobot
	{
		public const int TuoGuanRobotInvokeInterfaceTimeOut = 30;
		public const int ChangeHuanJieDataTimeOut = 30;
		private static bool firstFlag;
		private static bool secondFlag;
		/// <summary>
		/// Static, so every DaoRobot instance shares this one lock.
		/// </summary>
		private static ReaderWriterLock robotLock;
	}
}
