using ZalneZo.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace ZalneZo
{
    public class MakeRightHtml
    {
        public static string MakeChatHtml(List<ModMakeChatHtml> chatDataList, string trails)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                if (chatDataList != null && chatDataList.Count > 0)
                {
                    sb.Append(@"<div id='divList'> ");

                    foreach (ModMakeChatHtml chat in chatDataList)
                    {
                        string content = chat.MsgContent;
                        if (content.StartsWith("encryption:"))
                        {
                            try
                            {
                                content = HttpUtility.UrlDecode(content);
                                string[] data = content.Split('|');
                                if (data.Length > 0)
                                {
                                    string[] dataOne = data[1].Split('&');
                                    string data1 = data[1];

                                    string cid = dataOne[dataOne.Length - 1].Replace("$cid=", "");
                                    string companyid = dataOne[dataOne.Length - 2].Replace("$companyid=", "");

                                    if (cid == "encryption")
                                    {
                                        if ((DateTime.Now - chat.CreateTime).TotalHours >= 24)
                                        {
                                            chat.MsgContent = "使用微信发送影片网址可以被预览， <strong>点此下载(￣  ￣”)</strong>";
                                        }
                                        else
                                        {
                                            chat.MsgContent = string.Format("<img style='width: 100px' src='{0}' />", HttpUtility.HtmlEncode(data1));
                                        }
                                    }
                                    else
                                    {
                                        StringBuilder sub = new StringBuilder();
                                        sub.Append(@"<style>#divwxMsg{ word-wrap: break-word;}.wxMsg{width: 250px;height: 138px;display: inline-block;position: relative;background: #fff;}</style> <div id='divwxMsg'>");
                                        sub.AppendFormat(@"<a class='wxMsg' href='{0}' target='_blank'><img style='width: 250px;height: 138px' src='{1}'/> </a> ", HttpUtility.HtmlEncode(data1), HttpUtility.HtmlEncode(companyid));
                                        sub.AppendFormat(@"<div><a href='{0}' target='_blank'><strong>下载我(￣  ￣”)</strong></a></div></div> ", HttpUtility.HtmlEncode(companyid));
                                        chat.MsgContent = sub.ToString();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else if (content.StartsWith("BackstageMAC:"))
                        {
                            try
                            {
                                StringBuilder sub = new StringBuilder();
                                sub.Append(@"<table border='0' cellpadding='2' cellspacing='1' style='width:100%;background:#FFF;margin-bottom:10px;'><tr><th align='center' colspan='2' style='background:#73c1e8'>沙盒配置文件</th></tr>");

                                chat.MsgContent = sub.ToString();
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        if (trails.Contains("[轨迹]"))
                        {
                            if (content.StartsWith("file/"))
                            {
                                StringBuilder sub = new StringBuilder();
                                sub.Append(@"<div style='background:#00cc66; padding:5px;color:white;border-radius:5px;max-width: 200px;word-wrap: break-word;'>图片信息</div>");
                                chat.MsgContent = sub.ToString();
                            }
                            else if (content.StartsWith("emotion/"))
                            {
                                StringBuilder sub = new StringBuilder();
                                sub.Append(@"<div style='background:#00cc66; padding:5px;color:white;border-radius:5px;max-width: 200px;word-wrap: break-word;'>表情信息</div>");
                                chat.MsgContent = sub.ToString();
                            }
                            else if (content.StartsWith("snapshot/"))
                            {
                                StringBuilder sub = new StringBuilder();
                                sub.Append(@"<div style='background:#00cc66; padding:5px;color:white;border-radius:5px;max-width: 200px;word-wrap: break-word;'>屏幕抓图信息</div>");
                                chat.MsgContent = sub.ToString();
                            }
                            else if (content.StartsWith("video/"))
                            {
                                StringBuilder sub = new StringBuilder();
                                sub.Append(@"<div style='background:#00cc66; padding:5px;color:white;border-radius:5px;max-width: 200px;word-wrap: break-word;'>视频信息</div>");
                                chat.MsgContent = sub.ToString();
                            }
                        }

                        if (trails.Contains("[商品]"))
                        {
                            try
                            {
                                JObject json = JObject.Parse(content);
                                if (json["temp"].ToString() == "file")
                                {
                                    chat.Source = 1;
                                }
                                else if (json["temp"].ToString() == "emotion")
                                {
                                    chat.Source = 4;
                                }
                                else if (json["temp"].ToString() == "encryption")
                                {
                                    chat.Source = 2;
                                }

                                if (json["_"].ToString() == "file")
                                {
                                    chat.MsgContent = json["text"].ToString();
                                }
                                else if (json["_"].ToString() == "emotion")
                                {
                                    chat.MsgContent = string.Format("<img style='width: 100px' src='{0}' />", json["text"].ToString());
                                }
                            }
                            catch
                            {
                            }
                        }

                        switch (chat.Source)
                        {
                            case 0:
                                sb.AppendFormat(@"<div class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kehu.png'/> </div> <div class='hd'> <h3 class='nickname'>{0}</h3> ", HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(chat.CusName) ? "客户 " + chat.CreateTime.ToString("MM-dd HH:mm") : chat.CusName + "【机器人】" + chat.CreateTime.ToString("MM-dd HH:mm")));
                                sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", chat.MsgContent);
                                break;
                            case 1:
                                sb.AppendFormat(@"<div class='chat chat-left'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/Robot.png'/> </div> <div class='hd'> <h3 class='nickname'>{0}</h3> ", ("机器人 " + chat.CreateTime.ToString("MM-dd HH:mm")));

                                if ((trails.Contains("[图片]") || trails.Contains("[视频]") || trails.Contains("[文件]")) && chat.MsgContent.StartsWith("/_System/File/Html/?id="))
                                {
                                    string[] arr = chat.MsgContent.Split('|');
                                    if (arr.Count() > 2)
                                    {
                                        sb.AppendFormat(@"<p class='chat-content'>{0}</p></div></div> ", HttpUtility.UrlDecode(arr[1]));
                                    }
                                }
                                else
                                {
                                    sb.AppendFormat(@"<p class='chat-content'>{0}</p></div></div> ", chat.MsgContent);
                                }

                                break;
                            case 2:
                                if (chat.MsgContent.StartsWith("|http"))
                                {
                                    sb.AppendFormat(@"<div id='wxmsg-{0}' class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kefu.png'/> </div> <div class='hd'> <h3 class='nickname'></h3>", chat.CreateTime.ToString("MM-dd HH:mm"));
                                    sb.AppendFormat(@"<div class='chat-content'>{0}</div> </div> </div> ", chat.MsgContent);
                                }
                                else
                                {
                                    sb.AppendFormat(@"<div id='wxmsg-{0}' class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kefu.png'/> </div> <div class='hd'> <h3 class='nickname'></h3>", chat.CreateTime.ToString("MM-dd HH:mm"));
                                    sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", chat.MsgContent);
                                }

                                break;
                            case 3:
                                string midInfo = "";
                                JArray array = new JArray();
                                if (chat.MsgContent != null)
                                {
                                    sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", chat.MsgContent);
                                }
                                else
                                {
                                    array = JArray.Parse(chat.MsgContent);
                                    for (int i = 0; i < array.Count; i++)
                                    {
                                        string id = array[i]["text"].ToString();
                                        string name = array[i]["goods_name"].ToString();
                                        midInfo += @"<a data-mid='" + HttpUtility.HtmlEncode(name) + "' data-id='" + HttpUtility.HtmlEncode(id) + "' class='pbar pbar-pro' target='_blank'></a> ";
                                    }

                                    sb.AppendFormat(@"<div class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kehu.png'/> </div> <div class='hd'> <h3 class='nickname'>{0}</h3> ", HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(chat.CusName) ? "客户 " + chat.CreateTime.ToString("MM-dd HH:mm") : chat.CusName + "【机器人】" + chat.CreateTime.ToString("MM-dd HH:mm")));
                                    sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", @"<span class='pbar-lbl'>商品：</span>" + midInfo + @"<a class='pro_eye' href=''>看看</a>");
                                }
                                break;
                            case 4:
                                sb.AppendFormat(@"<div class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kehu.png'/> </div> <div class='hd'> <h3 class='nickname'>{0}</h3> ", HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(chat.CusName) ? "客户 " + chat.CreateTime.ToString("MM-dd HH:mm") : chat.CusName + "【机器人】" + chat.CreateTime.ToString("MM-dd HH:mm")));
                                sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", chat.MsgContent);
                                break;
                            case 5:
                                sb.AppendFormat(@"<div class='chat chat-right'> <div class='portrait'> <img src='/_System/_UserMenu/Robot/Show/Images/kehu.png'/> </div> <div class='hd'> <h3 class='nickname'>{0}</h3> ", HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(chat.CusName) ? "客户 " + chat.CreateTime.ToString("MM-dd HH:mm") : chat.CusName + "【机器人】" + chat.CreateTime.ToString("MM-dd HH:mm")));
                                sb.AppendFormat(@"<p class='chat-content'>{0}</p> </div> </div> ", chat.MsgContent);
                                break;
                        }
                    }
                    sb.Append(@"</div> ");
                }

            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
            return sb.ToString();
        }

        public static string MakeHistorySystem(HtmlModelForSystem sysModel)
        {
            StringBuilder sb = new StringBuilder();

            #region 系统综合信息
            bool ish = sysModel != null;
            if (ish)
            {
                sb.Append(@"<ul class='clearfix comtaList'> <li> <span>");
                // 地区服务商
                sb.AppendFormat(@"<em>地区于客户：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.Source_Url);
                // 引擎搜索                
                sb.AppendFormat(@"<em>引擎：</em> <strong>{0}</strong> </span> </li><li> <span>", sysModel.Source_SearchEngines);
                // 外链进入
                sb.AppendFormat(@"<em>外链：</em><strong>{0}</strong> </span> </li><br/>", sysModel.Source_ExternalLinksEnter);
                #endregion
                #region 聊天综合效果
                sb.Append(@"<li> <span>");
                // 无效
                sb.AppendFormat(@"<em>无效聊天：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.ChatEffect_Invalid);
                // 没聊天
                sb.AppendFormat(@"<em>进入客服，但没进行任何交谈：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.ChatEffect_NoChat);
                // 一般
                sb.AppendFormat(@"<em>一般沟通：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.ChatEffect_Normal);
                // 好的
                sb.AppendFormat(@"<em>良好：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.ChatEffect_Good);
                //很好的
                sb.AppendFormat(@"<em>优质：</em><strong>{0}</strong> </span> </li><br/>", sysModel.ChatEffect_VeryGood);
                // 说明
                sb.AppendFormat(@" <li> <span> <em>分类对应说明：</em><strong>{0}</strong> </span></li>", sysModel.ChatEffect_Explain);
            }
            #endregion
            #region 邀请综合效果
            if (sysModel != null)
            {
                sb.Append(@"<li> <span>");
                // 接受邀请
                sb.AppendFormat(@"<em>接受邀请的次数：</em><strong>{0}</strong> </span> </li><li> <span>", sysModel.Invitation_AcceptInvitation);
                // 拒绝邀请
                sb.AppendFormat(@"<em>拒绝邀请的次数：</em><strong>{0}</strong> </span> </li><br/>", sysModel.Invitation_RefusingInvitation);
            }
            #endregion
            #region 来访停留综合效果
            if (sysModel != null)
            {
                // 累计
                sb.AppendFormat(@" <li> <span> <em>累计停留的次数：</em><strong>{0}</strong> </span> </li>", sysModel.Visit_AccumulativeTime);
                // 累计
                sb.AppendFormat(@" <li> <span> <em>累计浏览量：</em><strong>{0}</strong> </span> </li>", sysModel.Visit_AccumulativePageTime);
                // 平均
                sb.AppendFormat(@" <li> <span> <em>平均次浏览量：</em><strong>{0}</strong> </span> </li>", sysModel.Visit_AverageEachTimePageTime);
                // 大于
                sb.AppendFormat(@" <li> <span> <em>大于平均访问时间：</em><strong>{0}</strong> </span> </li>", sysModel.Visit_LargePages);
                // 小于
                sb.AppendFormat(@" <li> <span> <em>小于平均访问时间：</em><strong>{0}</strong> </span> </li><br/>", sysModel.Visit_SmallPages);
                // 分类对应说明：
                sb.AppendFormat(@"<li> <span> <em>分类对应说明：</em><strong>{0}</strong> </span></li>", sysModel.Visit_Explain);
            }
            #endregion
            #region 聊天记录
            bool t = sysModel != null && !string.IsNullOrWhiteSpace(sysModel.FriendLink);
            if (t)
            {
                sb.Append(@" <li><span> <em>【链接】备注：</em><strong>🌟嵌入友情链接合作：一起抢流量</strong> </span></li> ");
                sb.AppendFormat(@" <li> <span> <em>单独的链接：</em><strong></strong><input type='text' value={0} id='txt_path'/>&nbsp&nbsp <a href='' class='copy-url' data-clipboard-target='#txt_path'>[复制]</a> </span> </li> ", sysModel.FriendLink);
            }
            sb.Append(@" </ul> ");
            #endregion
            #region 每页图片预览
            sb.Append(@" <div class='jmopen  close act' titlc='窗口刷新时间90000，每个段等于1小时' path='blank.html'>窗口刷新</div> ");
            sb.Append(@" <div class='skin-mingbang clearfix'> <div class='skin'> <div class='top'> <div id='con'> ");
            sb.Append(@" <div class='actions'> <a class='close' href='javascript:void(0)'>关闭</a> <a class='submit' href='javascript:void(0)'>返回顶部</a> </div> ");
            sb.Append(@" <br class='clear'/> </div> </div> ");
            sb.Append(@" </div> </div> ");
            #endregion

            return sb.ToString();
        }
        public static string MakeInforHtml(List<ZalneZo.Model.VisitorInfo> inforList)
        {
            StringBuilder sb = new StringBuilder();
            if (inforList != null)
            {
                int i = 0;
                foreach (VisitorInfo inf in inforList)
                {
                    sb.AppendFormat("<div class='visitor retina' >");

                    sb.AppendFormat("<div class='clearfix drop'>");

                    sb.AppendFormat(@"{0}<b class='sprite-retina src_icon'></b><i id = '{1}{2}'></i>", HttpUtility.HtmlEncode(inf.time), "showadv-", i);

                    sb.AppendFormat("</div>");

                    sb.AppendFormat(@"<div class='show' id='show{0}'>", i);

                    sb.AppendFormat("<div>");

                    sb.AppendFormat("<div>");
                    sb.AppendFormat(@"<span class='visitorId'><i class='exur'></i>{0}</span>", "服务商编号:");
                    sb.AppendFormat("</div>");
                    sb.AppendFormat("<div>");
                    sb.AppendFormat(@"<li><span class='thread_info_fake{0}'>{1}{2}</span></li>", "", HttpUtility.HtmlEncode(inf.cid), "");
                    string sy = "<li><span class=\'thread_info_fake{0}\'>{1}</span></li>";
                    if (!string.IsNullOrEmpty(inf.chatkind))
                    {
                        sb.AppendFormat(sy, "\" id=\"developerDetail\"", HttpUtility.HtmlEncode(inf.chatkind));
                    }
                    if (!string.IsNullOrEmpty(inf.startkind))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.startkind));

                    }
                    if (!string.IsNullOrEmpty(inf.endkind))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.endkind));

                    }

                    if (!string.IsNullOrWhiteSpace(inf.cname))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.cname));

                    }

                    if (!string.IsNullOrWhiteSpace(inf.explain))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.explain));
                    }

                    if (!string.IsNullOrWhiteSpace(inf.firstvisit))
                    {
                        if (DateTime.Parse(inf.firstvisit) != DateTime.MinValue)
                        {
                            sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.firstvisit));
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(inf.lastvisit))
                    {
                        if (DateTime.Parse(inf.lastvisit) != DateTime.MinValue)
                        {
                            sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.lastvisit));
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(inf.visitcount))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.visitcount));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.pvcount))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.pvcount));
                    }
                    sb.AppendFormat("</div>");


                    sb.AppendFormat("<div>");
                    sb.AppendFormat(@"<span class='visitorLocation'><i class='exurlocation '></i>{0}</span>", "IP指纹:");
                    sb.AppendFormat("</div>");
                    sb.AppendFormat("<div>");
                    if (!string.IsNullOrWhiteSpace(inf.ip))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.ip));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.ipfrom))
                    {

                        if (inf.ipfrom.Contains("局域网"))
                        {
                            sb.AppendFormat(sy, "", "局域网");
                        }
                        else
                        {
                            sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.ipfrom));
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(inf.ipfrom1))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.ipfrom1));

                    }
                    sb.AppendFormat("</div>");

                    sb.AppendFormat("<div>");
                    sb.AppendFormat(@"<span class='visitorLocation'><i class='exurpoint'></i>{0}</span>", "机器指纹:");
                    sb.AppendFormat("</div>");
                    sb.AppendFormat("<div>");
                    if (!string.IsNullOrWhiteSpace(inf.resolution))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.resolution));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.monitorDescribe))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.monitorDescribe));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.lngdispalyname))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.lngdispalyname));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.timezone))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.timezone));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.os))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.os));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.browser))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.browser));
                    }
                    if (!string.IsNullOrWhiteSpace(inf.useragent))
                    {
                        sb.AppendFormat(sy, "", HttpUtility.HtmlEncode(inf.useragent));
                    }
                    sb.AppendFormat("</div>");

                    sb.AppendFormat("</div>");
                    sb.AppendFormat("</div>");
                    sb.AppendFormat("</div>");

                    i++;
                }
            }
            return sb.ToString();
        }

        public static string MakeTrailHtml(List<TrackData> trailList)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                trailList = trailList.Where(l => !string.IsNullOrWhiteSpace(l.residenceTime) && !string.IsNullOrWhiteSpace(l.from.linkUrl)).ToList();
                if (trailList.Count == 0)
                {
                    sb.Append(@"<hr/> <li class='red'> 暂时没有完整轨迹 </li> ");
                }
                else
                {
                    trailList = trailList.Select(l =>
                    {
                        if (l.frist == null)
                        {
                            l.frist = l.residenceTime;
                        }
                        return l;
                    }).ToList();

                    trailList = trailList.OrderByDescending(l =>
                    {
                        if (l.frist != null && l.frist.Length > 0)
                        {
                            return DateTime.Parse(l.frist);
                        }
                        else
                        {
                            return DateTime.MinValue;
                        }
                    }).ToList();

                    sb.AppendFormat(@"<hr/>");

                    foreach (TrackData data in trailList)
                    {
                        if (string.IsNullOrWhiteSpace(data.residenceTime) && !string.IsNullOrWhiteSpace(data.from.linkUrl))
                        {
                            sb.Append(@"<li> <span>" + HttpUtility.HtmlEncode(data.frist) + @"</span><span>" + HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(data.from.fristName) ? "无标题" : data.from.fristName) + @"</span> <a href='" + HttpUtility.UrlEncode(data.from.linkUrl) + @"' target='_blank'> <i class='qrs_link'></i> " + HttpUtility.HtmlEncode(data.from.linkUrl) + "</a> <a href='javascript:;' class=''>" + HttpUtility.HtmlEncode(data.from.value) + "</a> <a href='" + HttpUtility.UrlEncode(data.enter.linkUrl) + @"' target='_blank'> <i class='qrs_link'></i> " + HttpUtility.HtmlEncode(data.enter.linkUrl) + "</a> <a href='javascript:;' class='green' title='" + HttpUtility.HtmlEncode(data.enter.titile) + "'>" + HttpUtility.HtmlEncode(data.enter.value) + "</a> </li> ");
                        }
                        else if (!string.IsNullOrWhiteSpace(data.residenceTime) && !string.IsNullOrWhiteSpace(data.from.linkUrl))
                        {
                            sb.Append(@"<li> <span>" + HttpUtility.HtmlEncode(data.residenceTime) + @"</span><span>" + HttpUtility.HtmlEncode(string.IsNullOrWhiteSpace(data.from.fristName) ? "无标题" : data.from.fristName) + @"</span> <a href='" + HttpUtility.UrlEncode(data.from.linkUrl) + @"' target='_blank'> <i class='qrs_link'></i> " + HttpUtility.HtmlEncode(data.from.linkUrl) + "</a> <a href='javascript:;' class='red' title='" + HttpUtility.HtmlEncode(data.from.titile) + "'>" + HttpUtility.HtmlEncode(data.from.value) + "</a> <a href='" + HttpUtility.UrlEncode(data.enter.linkUrl) + @"' target='_blank'> <i class='qrs_link'></i> " + HttpUtility.HtmlEncode(data.enter.linkUrl) + "</a> <a title='" + HttpUtility.HtmlEncode(data.enter.titile) + @"' href='javascript:;' class='blue'>" + HttpUtility.HtmlEncode(data.enter.value) + "</a> </li> ");     
                        } 
                        else if (!string.IsNullOrWhiteSpace(data.residenceTime) && string.IsNullOrWhiteSpace(data.from.linkUrl))
                        {
                            sb.Append(@"<li> <span>" + HttpUtility.HtmlEncode(data.residenceTime) + @"</span><span>搜索页</span><a href = '" + HttpUtility.UrlEncode(data.enter.linkUrl) + @"' target='_blank'> <i class='qrs_link'></i> " + HttpUtility.HtmlEncode(data.from.linkUrl) + "</a> <a href='javascript:;' class='red'>" + HttpUtility.HtmlEncode(data.enter.value) + "</a> </li> ");
                        }
                    }
                    sb.AppendFormat(@"</div>");
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                MyDebug.debug("MakeTrailHtml轨迹记录生成出错", ex);
                return "";
            }
        }
    }
}
