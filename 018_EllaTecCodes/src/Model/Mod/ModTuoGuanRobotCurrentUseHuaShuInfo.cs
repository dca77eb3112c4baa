namespace EllaTec.Codes.Model.Mod
{
	public class ModTuoGuanRobotCurrentUseHuaShuInfo
	{
		public int CurrentHuaShuJuBenType
		{
			get;
			set;
		}

		public bool CurrentIsQuDaoHuaShu
		{
			get;
			set;
		}

		public int CurrentQuDaoKind
		{
			get;
			set;
		}

		public int CurrentHuaShuType
		{
			get;
			set;
		}

		public string CurrentHuaShuDataID
		{
			get;
			set;
		}

		public string CurrentGetInfoID
		{
			get;
			set;
		}

		public string CurrentGetPhoneID
		{
			get;
			set;
		}

		public string CurrentPhoneObtainedID
		{
			get;
			set;
		}

		/// <summary>
		/// The IDs start as empty strings rather than null, so callers can compare or concatenate
		/// them before any script is chosen; the numbers start at 0 and the flag at false.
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
