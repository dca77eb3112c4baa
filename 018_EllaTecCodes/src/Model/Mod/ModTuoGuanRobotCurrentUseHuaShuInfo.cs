/*
 * Partial class whose constructor gives each listed member a starting value.
 */
namespace EllaTec.Codes.Model.Mod
{
	public partial class ModTuoGuanRobotCurrentUseHuaShuInfo
	{








		/// <summary>
		/// The ID strings start as string.Empty instead of null, and the numeric and flag members
		/// start at zero or false.
		/// </summary>
		public ModTuoGuanRobotCurrentUseHuaShuInfo()
		{
			CurrentHuaShuJuBenType = 0;
			CurrentIsQuDaoHuaShu = false;
			CurrentQuDaoKind = 0;
			CurrentHuaShuType = 0;
			CurrentHuaShuDataID = string.Empty;
			CurrentGetInfoID = string.Empty;
			CurrentGetPhoneID = string.Empty;
			CurrentPhoneObtainedID = string.Empty;
		}
	}
}
