/*
 * Nested helper classes of ModSwtPoolSyncItem that keep values such as a chat item, owner, message
 * text or URL in fields, so that one parameterless method can run against them later. The work
 * covers sending an auto-answer or hosted image message, gating a customer-service message-limit
 * check, filtering visitor messages, and downloading an image and shrinking it. ImageThumbnailTask
 * reads the site id through imgState.sendState.owner, so that chain must be filled in before
 * DownloadAndCompress runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Diagnostics;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        private sealed partial class ej
        {
            /// <summary>
            /// 发送自动应答消息
            /// </summary>
            internal void SendAutoAnswerMsg()
            {
                // The visitor id, the session id and both Bilibili ids come from afr.chatItem, so
                // its SwtVisitorInfo and BilibiliTGInfo must be set before this call; the 2 is
                // passed as a fixed argument.
                DaoBilibiliAdvert.SendMessage(afr.aez.aeu, afr.chatItem.SwtVisitorInfo.VisitorID, afr.chatItem.SessionID, afr.chatItem.BilibiliTGInfo.BilibiliZNZXSGUid, afr.chatItem.BilibiliTGInfo.BilibiliZNZXSGSid, 2, autoAnswerMsgID, afr.aez.text);
            }
        }

        private sealed class KfMsgLimitCheck
        {
            public JObject joParam;
            public string isNeedNoriceQuDaoRobotKFMsgLimit;
            public ModSwtPoolSyncItem.ed parent;

            /// <summary>
            /// 判断是否需要限制客服消息
            /// </summary>
            internal void CheckKfMsgLimit()
            {
                // Nothing else runs unless this call returns true for joParam and the site and
                // user ids.
                bool flag = Dao360TGServerPlus.MXy628EnS6(joParam, parent.aez.aeu.SiteId, parent.aez.aeu.UserID);
                if (!flag)
                {
                    return;
                }

                // Compared as an exact string, so null or any value other than "1" skips the
                // check.
                if (isNeedNoriceQuDaoRobotKFMsgLimit == "1")
                {
                    int status = (int)parent.chatItem.Status;
                    // Only statuses 3 to 9 qualify; for example, status 2 or status 10 skips the
                    // check.
                    if (status >= 3 && status < 10)
                    {
                        try
                        {
                            if (EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew(parent.chatItem))
                            {
                                Dao360TGServerPlus.IsAllowKFMsgCheck(parent.chatItem);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private sealed class VideoMsgState
        {
            public string videoId;
        }

        private sealed class VisitorMsgFilter
        {
            public ModChatItem chatItem;

            /// <summary>
            /// 是否为托管机器人切换之后的访客消息
            /// </summary>
            internal bool IsVisitorMsgAfterShift(ModChatMsgItem msg)
            {
                List<EnumMsgSource> visitorSources = new List<EnumMsgSource>();
                visitorSources.Add(EnumMsgSource.Visitor);
                visitorSources.Add(EnumMsgSource.LeaveMsg);
                visitorSources.Add(EnumMsgSource.LeaveTelephone);
                // The time test is inclusive, so a message stamped exactly at
                // LastTuoGuanRobotShiftTime still counts as after the shift.
                return visitorSources.Contains(msg.MsgSource) && msg.MsgTime >= chatItem.LastTuoGuanRobotShiftTime;
            }
        }

        private sealed class TuoGuanSendState
        {
            public ModSwtPoolSyncItem owner;
            public ModChatItem chatitem;
        }

        private sealed class TuoGuanImgSendState
        {
            public string imgMsg;
            public TuoGuanSendState sendState;

            /// <summary>
            /// 托管发送图片消息
            /// </summary>
            internal void SendImgMsg()
            {
                CommonTask.SendSwtMsgTuoGuan(sendState.owner, sendState.chatitem, imgMsg, null);
            }
        }

        private sealed class ImageThumbnailTask
        {
            public string imgurl;
            public TuoGuanImgSendState imgState;

            /// <summary>
            /// 下载图片，图片过大时生成缩略图
            /// </summary>
            internal void DownloadAndCompress()
            {
                bool isDebug = SystemPara.IsDebug;
                if (isDebug)
                {
                    // In debug mode the worker waits ten seconds before downloading.
                    Thread.Sleep(10000);
                }
                ErrorLog.AddLogOneDay("开始下载图片");

                //开始计时
                Stopwatch totalTimeSpan = new Stopwatch();
                totalTimeSpan.Start();

                // The local name is the URL's last '/' segment, so a/b/c.png gives c.png, which is
                // then appended to the site's big-image folder.
                string savePath = imgurl.Split('/')[imgurl.Split('/').Length - 1];
                savePath = SystemPara.DownLoadBigImagePath(imgState.sendState.owner.SiteId) + savePath;
                // A file that already exists is reused instead of being downloaded again, and site
                // 167420 never downloads, so for it only files already on disk are processed.
                if (!File.Exists(savePath) && imgState.sendState.owner.SiteId != "167420")
                {
                    FileUtil.DownloadFileWithBreakPoint(imgurl, savePath, null, "");
                }

                // 停止计时
                totalTimeSpan.Stop();
                ErrorLog.AddLogOneDay(string.Format("下载图片结束，文件：{0}，耗时：{1}ms", savePath, totalTimeSpan.Elapsed.TotalSeconds));

                // Stops here if the download produced no file.
                if (!File.Exists(savePath))
                {
                    return;
                }

                totalTimeSpan.Restart();
                FileInfo fileInfo = new FileInfo(savePath);
                Image img = Image.FromFile(savePath);
                // The size is rounded up to whole KB, so a thumbnail is made above 1024 KB or when
                // either side exceeds 500 px; for example, a 600x400 image of 300 KB gets one, but
                // a 400x400 image of exactly 1024 KB does not.
                if (Math.Ceiling(fileInfo.Length / 1024d) > 1024d || img.Width > 500 || img.Height > 500)
                {
                    // The thumbnail sits beside the original with a small_ prefix, so c.png
                    // becomes small_c.png.
                    string thumbPath = savePath.Replace(fileInfo.Name, "small_" + fileInfo.Name);
                    ImageUtil.MakeThumbnail(img, thumbPath);
                }
                else
                {
                    // The image is disposed here only when no thumbnail is needed; in the other
                    // branch it is passed to MakeThumbnail.
                    img.Dispose();
                }

                totalTimeSpan.Stop();
                ErrorLog.AddLogOneDay(string.Format("压缩图片耗时：{0}ms", totalTimeSpan.Elapsed.TotalSeconds));
            }
        }

        private sealed partial class er
        {
            public string oldCity;
            public ModChatItem chatItem;
        }
    }
}
