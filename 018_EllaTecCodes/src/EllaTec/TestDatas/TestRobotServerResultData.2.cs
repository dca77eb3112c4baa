/*
 * Picks and adjusts a test TestRobotServerResultData for a single step change. It starts from the
 * no-site test data and switches to the ApSiteID test data when apSiteID equals one of three
 * configured site IDs. It takes the item at index 0 and either stamps the requested change kind on
 * it or derives the script data ID and table type from currentHuaShuKind. Finally it increments
 * the item's visitor message count. All edits are made on the object taken from the test data, not
 * on a copy.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.TestDatas
{
    public partial class TestRobotServerResultData
    {
        /// <summary>
        /// 如果ApSiteID属于巨本错误的情况，那么就循环指定，否则随机
        /// Just_ChangeHuanJieKind 指定的情况下不循环，例如：apsiteID，那么第一条指定为指定方式
        /// </summary>
        /// <param name="currentHuaShuKind"></param>
        /// <returns></returns>
        public static TestRobotServerResultData CreateTestRobotServerResultData_ForChangeHuaShuBySingleHuanJie(
            int currentHuaShuKind,
            string apSiteID,
            int just_ChangeHuanJieKind, string maxHuaShuHuanJieCiShu)
        {

            var testData = Get_NoSiteID_TestData();

            // By default the usable count is one less than the number of test items, e.g. 6 items
            // give 5.
            var provideNum = testData.Count - 1;

            var maxHuaShuHuanJieCiShu_Int = 0;

            var parseResult = Int32.TryParse(maxHuaShuHuanJieCiShu, out maxHuaShuHuanJieCiShu_Int);
            // A non-numeric or zero maximum falls back to that count; any other parsed value, even
            // a negative one, replaces it.
            if (!parseResult || maxHuaShuHuanJieCiShu_Int == 0) maxHuaShuHuanJieCiShu_Int = provideNum;

            {
                provideNum = maxHuaShuHuanJieCiShu_Int;
            }

            var siteID01 = Get_TuoGuanRobot_ZuiDuoHuaShuHuanJieCiShu();
            var siteID02 = Get_TuoGuanRobot_OfSharedMuliHuaShu_ZuiDuo();
            var siteID03 = Get_TuoGuanRobot_ZuiDuoJiBenErrHuanJieCiShu();

            // A match on any of the three site IDs switches to a new list copied from the ApSiteID
            // test data; the copy holds the same item objects.
            if (apSiteID == siteID01 || apSiteID == siteID02 || apSiteID == siteID03)
            {
                var temp = Get_ApSiteID_TestData();
                testData = new List<TestRobotServerResultData>(temp);

                // The fixed seed 10 makes the draw below the same on every call, because a fresh
                // Random is created each time.
                System.Random ro = new Random(10);

                // The loop body runs at most once, since every path ends in break: a caller-set
                // kind other than Normal is kept, otherwise a draw above 0.5 picks
                // WhenNoEnoughData and any other draw picks WhenCurrentFaYanErr.
                for (int i = 0; i < 10; i++)
                {
                    if (just_ChangeHuanJieKind != (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_Normal)
                    {
                        break;
                    }

                    var result = ro.NextDouble();

                    //随机获取数据
                    if (result > 0.5)
                    {
                        just_ChangeHuanJieKind = (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData;
                    }
                    else
                    {
                        just_ChangeHuanJieKind = (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenCurrentFaYanErr;
                    }

                    break;
                }
                // Matched sites always use 5 as the count, whatever maximum was passed.
                provideNum = 5;
            }

            //=====================
            var currentProvideNum = 0;
            // currentProvideNum is 0, so this always takes the first item, but provideNum must be
            // nonzero because 0 % 0 throws DivideByZeroException; e.g. one no-site item with no
            // maximum gives 1 - 1 = 0.
            var robotServerResult = testData[currentProvideNum % provideNum];

            // A requested kind other than Normal is written straight onto the item, with
            // currentHuaShuKind as its log type, and the script-type logic is skipped.
            if (just_ChangeHuanJieKind != (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_Normal)
            {
                robotServerResult.ChangeHuanJieKind = (EnumChangeHuanJieKind)just_ChangeHuanJieKind;

                robotServerResult.RobotRunResult_HuaShuData.HuaShuLogType = currentHuaShuKind;
                currentProvideNum += 1;
            }
            else
            {
                // This Random is unseeded, so the draw can differ between calls.
                System.Random ro = new Random();

                // Only when currentHuaShuKind is None does the first pass draw a kind, and the
                // second pass then breaks because the kind is no longer Normal; for any other
                // script type the first pass breaks at once.
                for (int i = 0; i < 2; i++)
                {
                    if ((EnumChangeHuanJieKind)just_ChangeHuanJieKind != EnumChangeHuanJieKind.Old_ChangeHuanJieKind_Normal || currentHuaShuKind != (int)EnumRobotHuaShuType.None)
                        break;

                    var result = ro.NextDouble();

                    //随机获取数据
                    if (result > 0.5)
                    {
                        just_ChangeHuanJieKind = (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData;
                    }
                    else
                    {
                        just_ChangeHuanJieKind = (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenCurrentFaYanErr;
                    }
                }

                // An undefined kind maps to WhenNoEnoughData; otherwise currentHuaShuKind decides
                // the update, and an undefined script type leaves the item unchanged.
                if (just_ChangeHuanJieKind != (int)EnumChangeHuanJieKind.Old_ChangeHuanJieKind_Normal &&
                    !Enum.IsDefined(typeof(EnumChangeHuanJieKind), just_ChangeHuanJieKind))
                {
                    { robotServerResult.ChangeHuanJieKind = EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData; }
                } else
                if (Enum.IsDefined(typeof(EnumRobotHuaShuType), currentHuaShuKind))
                {
                    // For None the item's kind becomes WhenNoEnoughData, whatever kind was drawn
                    // into the local variable above.
                    if (currentHuaShuKind == (int)EnumRobotHuaShuType.None)
                    {
                        { robotServerResult.ChangeHuanJieKind = EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenNoEnoughData; }
                    } else if (currentHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_TD)
                    {
                        // TD, PH and ZT copy the info, get-phone and phone-obtained IDs from the
                        // item's own script data and set the matching table type.
                        var resultTeMp = robotServerResult.RobotRunResult_HuaShuData.GetInfoID;
                        {
                            robotServerResult.CurrentUseHuaShuDataID = resultTeMp;
                            } { robotServerResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_TD; }
                    } else if (currentHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_PH)
                    {
                        var resultTeMp = robotServerResult.RobotRunResult_HuaShuData.GetPhoneID;
                        {
                            robotServerResult.CurrentUseHuaShuDataID = resultTeMp;
                            } { robotServerResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_PH; }
                    } else if (currentHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_ZT)
                    {
                        var resultTeMp = robotServerResult.RobotRunResult_HuaShuData.PhoneObtainedID;
                        {
                            robotServerResult.CurrentUseHuaShuDataID = resultTeMp;
                            } { robotServerResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_ZT; }
                    } else if (currentHuaShuKind == (int)EnumRobotHuaShuType.HuaShuTableType_QuDao)
                    {
                        // For channel scripts the item's FenZhiQudaoKind picks the ID: TD, TDPH
                        // and TDPHZT select the info, get-phone and phone-obtained IDs, and any
                        // other kind keeps the current ID.
                        var resultTeMp = robotServerResult.RobotRunResult_HuaShuData.FenZhiQudaoKind;
                        {
                            robotServerResult.TuoGuanRobot_CurrentQuDaoKind = (EnumHuaShuQuDao)resultTeMp; } {
                            robotServerResult.CurrentHuaShuTableType = EnumHuaShuTableType.HuaShuTableType_QuDao;

                            var currentGetInfoID = robotServerResult.RobotRunResult_HuaShuData.GetInfoID;
                            var currentGetPhoneID = robotServerResult.RobotRunResult_HuaShuData.GetPhoneID;
                            var currentPhoneObtainedID = robotServerResult.RobotRunResult_HuaShuData.PhoneObtainedID;

                            if (resultTeMp == (int)EnumRobotHuaShuQuDaoKind.TD)
                                robotServerResult.CurrentUseHuaShuDataID = currentGetInfoID;
                            else if (resultTeMp == (int)EnumRobotHuaShuQuDaoKind.TDPH)
                                robotServerResult.CurrentUseHuaShuDataID = currentGetPhoneID;
                            else if (resultTeMp == (int)EnumRobotHuaShuQuDaoKind.TDPHZT)
                                robotServerResult.CurrentUseHuaShuDataID = currentPhoneObtainedID;
                        }
                    }
                }
            }

            #region==========算法消息计次==========

            // The count goes up by one and is then held at a minimum of 1, e.g. 0 becomes 1, 3
            // becomes 4, and -5 becomes -4 and is then reset to 1.
            robotServerResult.CurrentVisitorMsgCount++;

            if (robotServerResult.CurrentVisitorMsgCount <= 1)
            {
                robotServerResult.CurrentVisitorMsgCount = 1;
            }

            #endregion

            return robotServerResult;
        }

        /// <summary>
        /// DaoRobot.Change_HuaShuData_ByHuanJieInterface reads index 0 of this shared static list,
        /// so the list must hold an item before that call.
        /// </summary>
        public static List<TestRobotServerResultData> TestRobotServerResultDataList = new List<TestRobotServerResultData>();

    }
}
