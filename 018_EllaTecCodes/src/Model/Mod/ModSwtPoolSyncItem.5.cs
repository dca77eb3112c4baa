/*
 * Holds the state of one account session: login type, host and credential strings, site times,
 * permission flags, a numeric State and per-platform card and reply lists. Most members are plain
 * auto-properties that callers set and read. Two computed properties derive their values from
 * other members. IsAdmin reads the login result's named rights, so SwtLoginResult must be assigned
 * before it is read. StateName combines the started flag with State.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Mod;

public partial class ModSwtPoolSyncItem
{
	/// <summary>
	/// Returns the SwpqVZpKy0 field unchanged. StateName checks it before State, so while it is
	/// false every state reads as not started.
	/// </summary>
	public bool IsSwtItemStart()
	{
		return SwpqVZpKy0;
	}

    public EllaTec.Codes.Model.Enum.EnumLoginType LoginType { get; set; }

    public string Host { get; set; }

    public string WebShowHost { get; set; }

    public string ID { get; set; }

    public string SiteId { get; set; }

    public string UserID { get; set; }

    public string Password { get; set; }

    public string SN { get; set; }

    public bool IsWxLogin { get; set; }

    public string TuoGuanTime { get; set; }

    public DateTime SiteLoginTime { get; set; }

    public DateTime SiteLostConnectionTime { get; set; }

    public string SiteSysMsg { get; set; }

    public string HistoryURL { get; set; }

    public int MaxChatCid { get; set; }

    public string AccountLoginCode { get; set; }

    public string GeRenQrCode { get; set; }

    /// <summary>
    /// False when PurviewNew is null, lacks the "S100" key, or maps it to anything but 1; for
    /// example, a value of 2 is not admin.
    /// </summary>
    public bool IsAdmin
	{
		get
		{
			// IsAdmin reads SwtLoginResult on every call, so it needs a login result to be set
			// before it is asked; HasFlag makes it true whenever the S100 bit is among the rules.
			// The login result carries no OperatorRules and the enum no S100 bit: the admin right is read from the
			// named rights of the login (PurviewNew, the table SwtPurviewUtil.CheckOperatorPurview reads by name).
			return SwtLoginResult.PurviewNew != null && SwtLoginResult.PurviewNew.TryGetValue("S100", out int s100) && s100 == 1;
		}
	}

	public bool BdtgPermission { get; set; }

	public bool BdnmPermission { get; set; }

	public string BdnmAuthData { get; set; }

	public bool BdtgWriteSendMsgFlag { get; set; }

	public bool WeiboPermission { get; set; }

	/// <summary>
	/// Only 1, 2 and 3 get their own labels in StateName; any other number, including 0 or a
	/// negative, shows as not logged in.
	/// </summary>
	public int State { get; set; }

	public string StateName
	{
		get
		{
			string result;
			// The started check wins over State: with State 1 but the item not started, the label
			// is "未启动" (not started).
			if (IsSwtItemStart())
			{
				// States 1 and 2 share the logged-in label "已登录", while 3 means the administrator
				// is offline.
				if (1 == State || 2 == State)
				{
					result = "已登录";
				}
				else if (3 == State)
				{
					result = "管理员离线";
				}
				else
				{
					result = "未登录";
				}
			}
			else
			{
				result = "未启动";
			}
			return result;
		}
	}

    public bool IsAutoLevelState { get; set; }

    public List<string> ChatlistNode_Show { get; set; }

    public string Lng { get; set; }

    public DateTime BindAccountTime { get; set; }

    public DateTime AutoLevelTime { get; set; }

    public int MinuteDownHisCount { get; set; }

	public bool IsShowFormError { get; set; }

    public DateTime LastHeartbeatTime { get; set; }


    /// <summary>
    /// This raw string map sits beside the typed SwtRobotSettings, and nothing here keeps the two
    /// in step.
    /// </summary>
    public Dictionary<string, string> SwtRobotSettingInfo { get; set; }

    public ModSwtRobotSettingsInfo SwtRobotSettings { get; set; }

    public EllaTec.Codes.JsonEntity.DouYin.DouYinAuth DouYinAuth { get; set; }

    public ModDouyinMiniCardList ModDouyinMiniCardList { get; set; }

    public ModDouyinKfundCardList ModDouyinKfundCardList { get; set; }

    public ModDouyinQCardList ModDouyinQCardList { get; set; }

    public ModDouyinQuickReplyList ModDouyinQRCardList { get; set; }

    public ModKwaiKfCardList ModKwaiKfCardList { get; set; }

    public ModJuKfCardList ModJuKfCardList { get; set; }

    public ModJuQCardList ModJuQCardList { get; set; }

    public ModXiaoHSCardList ModXiaoHSCardList { get; set; }

    public ModXiaoHSCardByKosList ModXiaoHSCardByKosList { get; set; }

    public ModXiaoHSLiuZiList ModXiaoHSLiuZiList { get; set; }

    public ModXiaoHSLiuZiByKosList ModXiaoHSLiuZiByKosList { get; set; }

    public ModXiaoHSLuoDiList ModXiaoHSLuoDiList { get; set; }

    public ModXiaoHSJykList ModXiaoHSJykList { get; set; }

    public ModXiaoHSJykByKosList ModXiaoHSJykByKosList { get; set; }
}
