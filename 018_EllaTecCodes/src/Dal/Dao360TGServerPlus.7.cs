/*
 * Decides whether a chat's channel robot can be released, or already has been, by comparing the
 * chat's BaiduRobotIcon state with __SourcePluginLoader.SYMBOL_ROBOT. The two release-check
 * overloads gate on IsSupportQuDaoRobotRelease, IsCanRelease and a minimum visitor message count.
 * That count comes from PublicClass.GetCurrentQuDaoSidVisitorMsgCount or, when that call returns
 * false, from the chat's message list. The other two methods gate on IsUseQuDaoRobot and compare
 * ReleasedSourcePlugin or ServerSourcePlugin instead. Every method returns false when a check
 * fails or an exception is caught.
 */
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Properties;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common.SwtBusiness;

namespace EllaTec.Codes.Dal
{
	public partial class Dao360TGServerPlus
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckIsCanReleaseQuDaoZhiNengKFRobot(ModChatItem chatItem, ref string noCanReleaseLimitType, ref int visitorMsgCountLimit)
		{
            bool result = false;
			// Both ref outputs are reset first, so a caller sees an empty reason and a zero limit
			// on every path that leaves early.
			noCanReleaseLimitType = string.Empty;
			visitorMsgCountLimit = 0;
			try
			{
				bool flag = chatItem.IsSupportQuDaoRobotRelease;
				if (flag)
				{
					bool flag2 = chatItem.BaiduRobotIcon != null;
					if (flag2)
					{
						bool flag3 = !string.IsNullOrEmpty(chatItem.BaiduRobotIcon.SourcePlugin);
						if (flag3)
						{
							bool flag4 = chatItem.BaiduRobotIcon.SourcePlugin == __SourcePluginLoader.SYMBOL_ROBOT;
							if (flag4)
							{
								result = chatItem.BaiduRobotIcon.IsCanRelease;
								if (result)
								{
									visitorMsgCountLimit = chatItem.BaiduRobotIcon.VisitorMsgCountLimit;
									// A negative limit is clamped to 0 only in the ref output; the
									// next test reads the raw property, so a negative limit skips
									// the count check and leaves release allowed.
									if (visitorMsgCountLimit < 0)
									{
										visitorMsgCountLimit = 0;
									}
									bool flag5 = chatItem.BaiduRobotIcon.VisitorMsgCountLimit > 0;
									if (flag5)
									{
										int num = 0;
										// The helper's result says whether it supplied a count; on
										// false, num is recounted locally below.
										bool currentQuDaoSidVisitorMsgCount = PublicClass.GetCurrentQuDaoSidVisitorMsgCount(chatItem, ref num);
										if (!currentQuDaoSidVisitorMsgCount)
										{
											// Counts messages from visitor-side sources: visitor,
											// leave message, leave telephone and evaluate.
											num = ((ModChatMsgList)chatItem.MsgList).GetCountByExpression((ModChatMsgItem x) => x.MsgSource == EnumMsgSource.Visitor || x.MsgSource == EnumMsgSource.LeaveMsg || x.MsgSource == EnumMsgSource.LeaveTelephone || x.MsgSource == EnumMsgSource.Evaluate || x.MsgSource == EnumMsgSource.LeaveMsg || x.MsgSource == EnumMsgSource.LeaveTelephone);
										}
										// With a limit of 3, a count of 2 blocks release and
										// records the message-count reason, while a count of 3
										// allows it.
										bool flag6 = num < chatItem.BaiduRobotIcon.VisitorMsgCountLimit;
										if (flag6)
										{
											result = false;
											noCanReleaseLimitType = ResDisplay.Check_KF_ShouHouYuanGongFaGei_GuKe_XiaoXi;
										}
									}
								}
								else
								{
									// The robot symbol is the reason reported when IsCanRelease
									// itself is false, which distinguishes it from the
									// message-count reason.
									noCanReleaseLimitType = __SourcePluginLoader.SYMBOL_ROBOT;
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any exception, including a null chatItem, gives false with the outputs reset as
				// on entry.
				result = false;
				noCanReleaseLimitType = string.Empty;
				visitorMsgCountLimit = 0;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckIsCanReleaseQuDaoZhiNengKFRobot(ModChatItem chatItem)
		{
            bool result = false;
			try
			{
				bool flag = chatItem.IsSupportQuDaoRobotRelease;
				if (flag)
				{
					bool flag2 = chatItem.BaiduRobotIcon != null;
					if (flag2)
					{
						bool flag3 = !string.IsNullOrEmpty(chatItem.BaiduRobotIcon.SourcePlugin);
						if (flag3)
						{
							bool flag4 = chatItem.BaiduRobotIcon.SourcePlugin == __SourcePluginLoader.SYMBOL_ROBOT;
							if (flag4)
							{
								result = chatItem.BaiduRobotIcon.IsCanRelease;
								// Applies the same gate as the overload above, without reporting a
								// reason or limit.
								bool flag5 = result && chatItem.BaiduRobotIcon.VisitorMsgCountLimit > 0;
								if (flag5)
								{
									int num = 0;
									bool currentQuDaoSidVisitorMsgCount = PublicClass.GetCurrentQuDaoSidVisitorMsgCount(chatItem, ref num);
									if (!currentQuDaoSidVisitorMsgCount)
									{
										num = ((ModChatMsgList)chatItem.MsgList).GetCountByExpression((ModChatMsgItem x) => x.MsgSource == EnumMsgSource.Visitor || x.MsgSource == EnumMsgSource.LeaveMsg || x.MsgSource == EnumMsgSource.LeaveTelephone || x.MsgSource == EnumMsgSource.Evaluate || x.MsgSource == EnumMsgSource.LeaveMsg || x.MsgSource == EnumMsgSource.LeaveTelephone);
									}
									bool flag6 = num < chatItem.BaiduRobotIcon.VisitorMsgCountLimit;
									if (flag6)
									{
										result = false;
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsHasReleasedQuDaoZhiNengKFRobot(ModChatItem chatItem)
        {
            bool result = false;
            try
            {
                bool flag = chatItem != null;
                if (flag)
                {
                    bool flag2 = chatItem.IsUseQuDaoRobot;
                    if (flag2)
                    {
                        // BaiduRobotIcon is not checked for null here, so a null icon throws and
                        // is caught, giving false.
                        string text = chatItem.BaiduRobotIcon.ReleasedSourcePlugin;
                        bool flag3 = !string.IsNullOrEmpty(text) && text == __SourcePluginLoader.SYMBOL_ROBOT;
                        if (flag3)
                        {
                            result = true;
                            // Confirming the release also clears the pending flag on the icon.
                            chatItem.BaiduRobotIcon.IsReleasePending = false;
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckQuDaoZhiNengKFRobotStateByServerData(ModChatItem chatItem)
		{
			bool result = false;
			try
			{
				bool flag = chatItem != null;
				if (flag)
				{
					bool flag2 = chatItem.IsUseQuDaoRobot;
					if (flag2)
					{
						bool flag3 = chatItem.BaiduRobotIcon != null;
						if (flag3)
						{
							bool flag4 = !string.IsNullOrEmpty(chatItem.BaiduRobotIcon.SourcePlugin);
							if (flag4)
							{
								// The presence test reads SourcePlugin, but the match is made
								// against the server-reported ServerSourcePlugin.
								bool flag5 = chatItem.BaiduRobotIcon.ServerSourcePlugin == __SourcePluginLoader.SYMBOL_ROBOT;
								if (flag5)
								{
									result = true;
								}
							}
						}
					}
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
	}
}
