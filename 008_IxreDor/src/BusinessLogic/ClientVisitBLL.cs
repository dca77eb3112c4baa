using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxreDor.Common;
using System.Data.SQLite;
using Chromium.Remote.Event;
using Chromium.Remote;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreDor.Model.Jsons.GetParameter;
using Net.HtmlUI;
using System.Web.Script.Serialization;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.SetParameter;
using IxreDor.Model.Jsons.CustomsMass;
using IxreDor.Model.Jsons.LrClientSet;
using IxreDor.Model.Jsons.System;
using System.Threading.Tasks;
using System.Threading;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// <自动发送客户业务逻辑>
    /// </summary>
    public class ClientVisitBLL : JSObject
    {
        /// <summary>
        /// udp消息处理页面引用
        /// </summary>
        public static frmMain pForm;

        private bool asycState;//判断异步结果

        private static string fristMassID = "";

        internal ClientVisitBLL(frmMain parentForm)
        {
            asycState = true;
            pForm = parentForm;
            AddFunction(Constant.OPENCUSTOMSMASSINFO).Execute += new CfrV8HandlerExecuteEventHandler(GetCustomsMassInfo);
            AddFunction(Constant.OPENCUSTOMSMASSSUBDETIAL).Execute += new CfrV8HandlerExecuteEventHandler(GetCustomsMassSubDetial);
            AddFunction(Constant.ADDCUSTOMSMASSINFO).Execute += new CfrV8HandlerExecuteEventHandler(AddCustomsMassInfo);
            AddFunction(Constant.OPENCUSTOMSMASSSENDCOUNT).Execute += new CfrV8HandlerExecuteEventHandler(SearchSendCount);
            AddFunction(Constant.OPENCLIENTMESSAGE).Execute += new CfrV8HandlerExecuteEventHandler(GetCommentInfo);//留言客户详情
            AddFunction(Constant.OPENCLIENTMESSAGEBYID).Execute += new CfrV8HandlerExecuteEventHandler(GetCommentInfoById);//留言客户详情
            AddFunction(Constant.UPDATECLIENTSTATE).Execute += new CfrV8HandlerExecuteEventHandler(SaveCommentInfo);//添加留言客户
            AddFunction(Constant.GETCLIENTMESSAGESTATISTIC).Execute += new CfrV8HandlerExecuteEventHandler(GetCommentMain);
            AddFunction(Constant.OPENCLIENTMESSAGEINFOONE).Execute += new CfrV8HandlerExecuteEventHandler(GetCommentInfoGao);

            AddFunction(Constant.GETGOUNUMNEW).Execute += new CfrV8HandlerExecuteEventHandler(disshowRed);

            AddFunction(Constant.ADDBLACKINFO).Execute += new CfrV8HandlerExecuteEventHandler(SaveBlackMenu);//添加黑名单
            AddFunction(Constant.OPENINITBLACKINFO).Execute += new CfrV8HandlerExecuteEventHandler(InitBlackMenuFrm);
            AddFunction(Constant.DELBLACKINFO).Execute += new CfrV8HandlerExecuteEventHandler(DelBlackMenu);//删除黑名单
            AddFunction(Constant.GETCUSTOMSMASSTIME).Execute += new CfrV8HandlerExecuteEventHandler(CheckSendTime);
        }

        #region 客服群发

        /// <summary>
        /// 获取客服群发信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCustomsMassInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "0")
            {
                return;
            }
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.OPENCUSTOMSMASSINFO;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static string InitCustomsMassInfo(string param)
        {
            try
            {
                JObject jo = JsonConvert.DeserializeObject(param) as JObject;
                int type = Convert.ToInt32(jo["type"]);
                string stime = Convert.ToString(jo["stime"]);//开始时间
                string etime = Convert.ToString(jo["etime"]);//结束时间
                DateTime starttime = Convert.ToDateTime(stime);
                DateTime endtime = Convert.ToDateTime(etime);
                string pstarttime = Convert.ToDateTime(stime).ToString("yyyy-MM-dd 00:00:00");
                DateTime temp = new DateTime(endtime.Year, endtime.Month, DateTime.DaysInMonth(endtime.Year, endtime.Month));
                string pendtime = Convert.ToDateTime(temp).ToString("yyyy-MM-dd 23:59:59");
                string where = Convert.ToString(jo["where"]);//搜索条件
                int pageIndex = Convert.ToInt32(jo["PageIndex"]) - 1;//页数
                int pageSize = Convert.ToInt32(jo["PageSize"]);//页长

                List<DateTime> timeList = new List<DateTime>();

                //根据时间段的月份判断需要同步数据的次数
                int i = GetMonth(starttime, endtime);
                if (i > 0) { 
                    //按月同步数据
                    for (int j = 0; j <= i; j++)
                    {
                        timeList.Add(starttime.AddMonths(j));
                    }
                }
                else
                {
                    timeList.Add(starttime);
                }

                DateTime temp1 = Convert.ToDateTime(stime);
                foreach (DateTime item in timeList)
                {
                    string newPstime = Convert.ToString(temp1);
                    if (type == 1)
                    {
                        //同步数据
                        string pstarttime1 = Convert.ToDateTime(newPstime).ToString("yyyy-MM-dd 00:00:00");
                        DateTime temp11 = new DateTime(temp1.Year, temp1.Month, DateTime.DaysInMonth(temp1.Year, temp1.Month));
                        string pendtime1 = Convert.ToDateTime(temp11).ToString("yyyy-MM-dd 23:59:59");
                        AutoSycnAllVisitData(pstarttime1, pendtime1);
                        //获取最大的时间戳
                        string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.customsMassDbFileName);
                        string maxTick = ClientVisitBLL.GetMaxTickSub(Constant.CUSTOMSMASSSENDDETIAL, filepath, pstarttime1, pendtime1);

                        //从服务器获取更新的群发订单
                        var inParam = new { siteid = PublicData.Instance.InitData.WebSiteID, ticks = maxTick == "" ? "0" : maxTick, stime = pstarttime1, etime = pendtime1 };

                        string msg = JsonConvert.SerializeObject(inParam);
                        string serverPath = PublicData.Instance.InitData.QuickApp_Server_URL + "CustomsMassForServer/AutoSycnAllVisitDataSub";
                        string result = HttpUtil.SendHttpPostNew(serverPath, msg);

                        JObject countR = JObject.Parse(result);
                        float count = 0;
                        if (Convert.ToBoolean(countR[JsonFieldName.Result].ToString()))
                        {
                            count = Convert.ToInt32(countR[JsonFieldName.Data].ToString());
                            pForm.Chromium.ExecuteJavascript("disPlayPercentMaxT(" + "100000" + ")");
                        }

                        AutoSycnAllVisitDataSub(pstarttime1, pendtime1, count,where,timeList.Count,1);

                        //第一次加载才关闭进度条
                        where = "0";//等于0就不需要关闭进度条
                    }

                    //跳转到下一个月
                    temp1 = temp1.AddMonths(1);
                }
                
                //加载第一页的内容
                fristMassID = "";
                List<CustomsMassModel> result1 = new List<CustomsMassModel>();

                result1 = SearchCustomsMassInfo(stime, etime, pageIndex.ToString(), pageSize.ToString());
                 List<CustomsMassSubModel> resultSub = new List<CustomsMassSubModel>();
                if (fristMassID.Length > 0)
                {
                    resultSub = SearchCustomsMassSubInfo(fristMassID);
                }

                JObject json = new JObject();
                json.Add("rowEx", JsonConvert.SerializeObject(result1));
                json.Add("pageIndex", pageIndex);
                json.Add("pageSize", pageSize);
                json.Add("count", result1.Count);
                json.Add("rowSub", JsonConvert.SerializeObject(resultSub));
                json.Add("countSub", resultSub.Count);
                return json.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("根据群发消息初始化界面数据异常：", ex);
                return "";
            }
        }

        /// <summary>
        /// 获取群发的发送数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCustomsMassSubDetial(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject jo = JsonConvert.DeserializeObject(e.Arguments[0].ToString()) as JObject;

                string id = Convert.ToString(jo[AccessConst.MASSID]);//消息id
                int pageSize = Convert.ToInt32(jo["PageSize"]);//页长
                int pageIndex = Convert.ToInt32(jo["PageIndex"]) - 1;//页数

                fristMassID = id;
                List<CustomsMassSubModel> result = SearchCustomsMassSubInfo(fristMassID);
                int count = result.Count;
                pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("initScrollTableroad(" + JsonConvert.SerializeObject(result.Skip((pageIndex + 1- 1) * pageSize).Take(pageSize)) + "," + count + ",true)");
            }catch(Exception ex){
                pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("alert('" + ex.Message + "')");
            }

        }

        private void AddCustomsMassInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.ADDCUSTOMSMASSINFO;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel AddCustomsMassSnys(string param)
        {
            try
            {
                JObject jo = new JObject();
                if (!string.IsNullOrEmpty(param))
                {
                    jo = JObject.Parse(param);
                }
                string content = Convert.ToString(jo["content"]);
                string comefrom = Convert.ToString(jo["comefrom"]);
                string where = Convert.ToString(jo["where"]);
                var inParam = new { siteid = PublicClass.currentSiteId.ToString(), crtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), wherepara = where, comefrom = comefrom, content = content };
                SetParaResultModel result = ServiceHelper.AddCustomsMassInfo(JsonConvert.SerializeObject(inParam));
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存客户留言异常：", ex);
                return null;
            }
        }

        /// <summary>
        /// 异步-获取群发消息的条数统计是否发送完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SearchSendCount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                JObject json = JsonConvert.DeserializeObject(e.Arguments[0].ToString()) as JObject;
                string stime = Convert.ToString(json["stime"]);//开始时间
                string etime = Convert.ToString(json["etime"]);//结束时间
                string where = Convert.ToString(json["where"]);//搜有条件
                string type = Convert.ToString(json["type"]);//1.微信公众号，2.微信，3.app
                string fans = Convert.ToString(json["fans"]);//是否只发送给粉丝
                string isselect = Convert.ToString(json["isselect"]);//是否发送指定的人
                string ids = Convert.ToString(json["ids"]);//指定的人
                string isqz = Convert.ToString(json["isqz"]);//0.群发1.群众

                string abled = "";
                string unabled = "";
                bool checkState = false;
                string fileName = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.clientsDbFileName);

                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", fileName)))
                    {
                        conn.Open();
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {

                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                //查询当前条件的可发送数据
                                cmd.CommandText = string.Format("SELECT nickname FROM " + Constant.CLIENTSTABLENAME);
                                SQLiteParameter para1 = new SQLiteParameter("@start", DateTime.Parse(stime));//开始时间1
                                SQLiteParameter para2 = new SQLiteParameter("@endtime", DateTime.Parse(etime));
                                cmd.Parameters.Add(para1);
                                cmd.Parameters.Add(para2);
                                using (SQLiteDataReader dr = cmd.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        unabled = unabled + dr["nickname"].ToString() + ",";//无法发送群发原因
                                    }
                                }
                            }
                            if (unabled.Length > 2)
                            {
                                //查询可发送的客户
                                using (SQLiteCommand cmds = new SQLiteCommand(conn))
                                {
                                    cmds.CommandText = string.Format("SELECT nickname FROM " + Constant.CLIENTSTABLENAME + where + " " + type + " " + fans + " " + isselect + " " + ids + " " + isqz + " ");
                                    SQLiteParameter para11 = new SQLiteParameter("@start", DateTime.Parse(stime));//开始时间1
                                    SQLiteParameter para22 = new SQLiteParameter("@endtime", DateTime.Parse(etime));
                                    cmds.Parameters.Add(para11);
                                    cmds.Parameters.Add(para22);
                                    using (SQLiteDataReader dr = cmds.ExecuteReader())
                                    {
                                        while (dr.Read())
                                        {
                                            checkState = true;
                                            abled = abled + dr["nickname"].ToString() + ",";//可以发送群发原因
                                        }
                                    }
                                }
                            }
                        }

                        if (!checkState)
                        {
                            abled = "<tr><td style='text-align:center;'colspan='4'>找不到符合群发的客户</td></tr>";
                        }

                        pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("searchSendCountFun('" + abled.Substring(0, abled.Length - 1) + "','" + unabled.Substring(0, unabled.Length - 1) + "')");

                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug(Constant.OPENCUSTOMSMASSSENDCOUNT, ex);
                }

            }

        }

        /// <summary>
        /// 群发数据同步
        /// </summary>
        /// <param name="startime"></param>
        /// <param name="endtime"></param>
        public static void AutoSycnAllVisitData(string startime, string endtime)
        {
            //同步整个mass表
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.customsMassDbFileName);
            try
            {
                string maxTick = GetMaxTick(Constant.CUSTOMSMASS, filepath, startime, endtime);

                while (true)
                {
                    //从服务器获取更新的群发订单
                    var inParam = new { siteid = PublicData.Instance.InitData.WebSiteID, ticks = maxTick == "" ? "0" : maxTick, tablename = Constant.CUSTOMSMASS, stime = startime, etime = endtime };

                    string msg = JsonConvert.SerializeObject(inParam);
                    string serverPath = PublicData.Instance.InitData.QuickApp_Server_URL + "CustomsMassForServer/AutoSycnTable";
                    string result = HttpUtil.SendHttpPost(serverPath, msg);
                    //防止服务器处理不过来
                    Thread.Sleep(500);
                    if (result.Length > 0)
                    {
                        //成功返回数据
                        JObject jo = JObject.Parse(result);
                        if (Convert.ToBoolean(jo[JsonFieldName.Result].ToString()))
                        {
                            JArray ja = JArray.Parse(jo[JsonFieldName.Data].ToString());
                            if (ja.Count == 0)
                            {
                                break;
                            }
                            foreach (JObject joitem in ja)
                            {
                                CustomsMassModel model = new CustomsMassModel();
                                model.id = joitem[AccessConst.ID].ToString();
                                model.name = joitem[AccessConst.NAME].ToString();//接收消息客户
                                model.sendtime = joitem[AccessConst.SENDTIME].ToString();
                                model.wherepara = joitem[AccessConst.WHEREPARA].ToString();
                                model.state = joitem[AccessConst.STATE].ToString();
                                model.sendtotal = joitem[AccessConst.SENDTOTAL].ToString();
                                model.lrcids = joitem[AccessConst.LRCIDS].ToString();
                                model.crtime = joitem[AccessConst.CRTIME].ToString();
                                model.sendremark = joitem[AccessConst.SENDREMARK].ToString();
                                model.content = joitem[AccessConst.CONTENT].ToString();
                                model.ticks = joitem[AccessConst.TICKS].ToString();
                                maxTick = joitem[AccessConst.TICKS].ToString();
                                string index = GetInfoExisit(Constant.CUSTOMSMASS, AccessConst.ID, "id = '" + joitem[AccessConst.ID].ToString() + "'", filepath);
                                if (index == joitem[AccessConst.ID].ToString())
                                {
                                    UpdateCustomsMass(model, filepath);
                                }
                                else
                                {
                                    InsertCustomsMass(model, filepath);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("根据时间段同步群发消息数据异常：", ex);
            }
        }

        public static void AutoSycnAllVisitDataSub(string startime, string endtime,float count,string rebegin,int timeListCount,int flag)
        {
            float tempcount = count;
            //同步整个mass表
            string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.customsMassDbFileName);
            try
            {
                Dictionary<string, List<CustomsMassSubModel>> disAddOrEdit = new Dictionary<string, List<CustomsMassSubModel>>();
                List<CustomsMassSubModel> addList = new List<CustomsMassSubModel>();
                List<CustomsMassSubModel> editList = new List<CustomsMassSubModel>();
                string maxTick = GetMaxTickSub(Constant.CUSTOMSMASSSENDDETIAL, filepath, startime, endtime);

                while (true)
                {
                    //从服务器获取更新的群发订单
                    var inParam = new { siteid = PublicData.Instance.InitData.WebSiteID, ticks = maxTick == "" ? "0" : maxTick, tablename = Constant.CUSTOMSMASS, stime = startime, etime = endtime };

                    string msg = JsonConvert.SerializeObject(inParam);
                    string serverPath = PublicData.Instance.InitData.QuickApp_Server_URL + "CustomsMassForServer/AutoSycnTableSub";
                    string result = HttpUtil.SendHttpPost(serverPath, msg);
                    //防止服务器处理不过来
                    Thread.Sleep(500);
                    if (result.Length > 0)
                    {
                        //成功返回数据
                        JObject jo = JObject.Parse(result);
                        if (Convert.ToBoolean(jo[JsonFieldName.Result].ToString()))
                        {
                            JArray ja = JArray.Parse(jo[JsonFieldName.Data].ToString());
                            if(ja.Count==0){
                                break;
                            }
                            maxTick = ja[ja.Count - 1][AccessConst.TICKS].ToString();
                            //获取需要添加和修改的content集合
                            disAddOrEdit = GetAddOrEdit(ja, filepath);

                            //添加
                            addList = disAddOrEdit["addlist"];
                            if (addList.Count > 0)
                            {
                                InsertCustomsMassSub(addList, filepath);
                            }
                            //修改
                            editList = disAddOrEdit["editlist"];
                            if (editList.Count > 0)
                            {
                                UpdateCustomsMassSub(editList, filepath);
                            }
                        }
                        else
                        {
                            //没有加载成功关闭动画
                            if (flag != 0)
                            {
                                float num1 = 200;
                                float num2 = 200;
                                float num3 = (float)num1 / num2;
                                int num4 = Convert.ToInt32(num3 * 10000);
                                //关闭进度条
                                if (rebegin != "")
                                {
                                    pForm.Chromium.ExecuteJavascript("disPlayPercentMaxT(" + num4.ToString() + "," + rebegin + "," + timeListCount.ToString() + ")");
                                }
                            }
                            break;
                        }
                        if (!(tempcount >= -float.Epsilon && tempcount <= float.Epsilon))
                        {
                            float num1 = 200;
                            float num2 = tempcount;
                            float num3 = (float)num1 / num2;
                            int num4 = Convert.ToInt32(num3 * 10000);
                            pForm.Chromium.ExecuteJavascript("disPlayPercentMaxT(" + num4.ToString() + "," + rebegin + "," + timeListCount.ToString() + ")");

                        }
                    }

                    //重置时间节点
                    rebegin = "0";
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("根据时间段同步群发消息发送表数据异常：", ex);
            }
        }

        #region 同步内容数据

        //同步客户内容表
        private static string GetMaxTickSub(string tableName, string filepath, string startime, string endtime)
        {
            try
            {
                string r = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath
                   , tableName, "max(ticks)", "where addtick >= '" + startime + "' and addtick <= '" + endtime + "'"
                   ).ToString();
                return r;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("群发获取最大时间戳异常：", ex);
                return "";
            }
        }

        public static Dictionary<string, List<CustomsMassSubModel>> GetAddOrEdit(JArray jaData, string filepath)
        {
            List<CustomsMassSubModel> addList = new List<CustomsMassSubModel>();
            List<CustomsMassSubModel> editList = new List<CustomsMassSubModel>();
            Dictionary<string, List<CustomsMassSubModel>> result = new Dictionary<string, List<CustomsMassSubModel>>();
            string index = "";
            try
            {
                foreach (JObject item in jaData)
                {
                    CustomsMassSubModel model = new CustomsMassSubModel();
                    model.id = item[AccessConst.ID].ToString();
                    model.massid = item[AccessConst.MASSID].ToString();//消息ID
                    model.cid = item[AccessConst.CID].ToString();//客户ID
                    model.isopen = item[AccessConst.ISOPEN].ToString();//是否打开
                    model.opentime = item[AccessConst.OPENTIME].ToString();//打开时间
                    model.ticks = item[AccessConst.TICKS].ToString();
                    model.huifangtime = item[AccessConst.HUIFANGTIME].ToString();//回访时间
                    if (!string.IsNullOrEmpty(model.opentime))
                    {
                        index = GetInfoExisit(Constant.CUSTOMSMASSSENDDETIAL, AccessConst.ID, "id = '" + item[AccessConst.ID].ToString() + "'", filepath);
                        if (index == item[AccessConst.ID].ToString())
                        {
                            editList.Add(model);
                        }
                        else
                        {
                            addList.Add(model);
                        }
                    }
                    else
                    {
                        addList.Add(model);
                    }
                }
                result.Add("addlist", addList);
                result.Add("editlist", editList);
            }
            catch (Exception ex)
            {
                result.Add("addlist", new List<CustomsMassSubModel>());//添加
                result.Add("editlist", new List<CustomsMassSubModel>());//修改
                ErrorLog.AddDebug("根据服务器返回判断增修异常：", ex);
            }
            return result;

        }

        #endregion

        #region 公共

        //同步消息表
        public static string GetMaxTick(string tableName, string filepath, string startime, string endtime)
        {
            try
            {
                if (tableName == Constant.ADVICE)
                {
                    //公告
                    string rec = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath
                    , tableName, "max(ticks)", "where addtick <= '" + startime + "'"
                    ).ToString();
                    return rec;
                }
                else
                {
                    //客户表
                    string r = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath
                    , tableName, "max(ticks)", "where addtick >= '" + startime + "' and addtick <= '" + endtime + "'"
                    ).ToString();
                    return r;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取最大时间戳同步异常：", ex);
                return "";
            }
        }

        /// <summary>
        /// 群发客户信息同步是否存在
        /// </summary>
        /// <param name="tableName">C_CLIENT</param>
        /// <param name="filecolumn">id</param>
        /// <param name="where">id：</param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private static string GetInfoExisit(string tableName, string filecolumn, string where, string filepath)
        {
            try
            {
                string r = SQLiteDataHelper.GetQueryExecuteScalar("Data Source=" + filepath
                   , tableName, filecolumn, where
                   ).ToString();
                return r;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("群发同步是否存在异常：", ex);
                return "";
            }
        }

        #endregion

        #region 群发查询

        private static List<CustomsMassModel> SearchCustomsMassInfo(string starttime, string endtime, string pageIndex, string pageSize)
        {
            List<CustomsMassModel> result = new List<CustomsMassModel>();
            try
            {
                string fileName = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.customsMassDbFileName);
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + fileName))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //查询当前条件的可发送数据
                        cmd.CommandText = string.Format("SELECT * FROM " + Constant.CUSTOMSMASS + " WHERE sendtime >= @starttime and sendtime <= @endtime order by id asc" 
                            );
                        cmd.Parameters.Add(new SQLiteParameter("@starttime", starttime));
                        cmd.Parameters.Add(new SQLiteParameter("@endtime", endtime));
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            int i = 0;
                            int num = int.Parse(pageIndex) * int.Parse(pageSize);
                            while (dr.Read())
                            {
                                if (i == num)
                                {
                                    //获取第一条的数据id
                                    fristMassID = dr[AccessConst.ID].ToString();
                                }
                                //客户数据
                                CustomsMassModel cmodel = new CustomsMassModel();
                                cmodel.id = dr[AccessConst.ID].ToString();//群发消息ID
                                cmodel.name = dr[AccessConst.NAME].ToString();//接收客户群
                                cmodel.sendtime = dr[AccessConst.SENDTIME].ToString();//群发消息时间范围
                                cmodel.state = dr[AccessConst.STATE].ToString();//群发消息状态
                                cmodel.sendtotal = dr[AccessConst.SENDTOTAL].ToString();//群发消息总数
                                cmodel.crtime = dr[AccessConst.CRTIME].ToString();//发送时间
                                cmodel.sendremark = dr[AccessConst.SENDREMARK].ToString();//发送备注
                                cmodel.content = dr[AccessConst.CONTENT].ToString();//发送内容
                                result.Add(cmodel);
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取群发消息数据异常：", ex);
                return null;
            }
            return result;
        }

        private static List<CustomsMassSubModel> SearchCustomsMassSubInfo(string massid)
        {
            List<CustomsMassSubModel> result = new List<CustomsMassSubModel>();
            try
            {
                string fileName = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.customsMassDbFileName);
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + fileName))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //查询当前条件的可发送数据
                        cmd.CommandText = string.Format("SELECT * FROM " + Constant.CUSTOMSMASSSENDDETIAL +" WHERE massid = @massid order by opentime desc");
                        cmd.Parameters.Add(new SQLiteParameter("@massid", massid));
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                //客户数据
                                CustomsMassSubModel cmodel = new CustomsMassSubModel();
                                cmodel.id = dr[AccessConst.ID].ToString();//客户ID
                                cmodel.massid = dr[AccessConst.MASSID].ToString();//群发消息ID
                                cmodel.cid = dr[AccessConst.CID].ToString();//客户ID
                                cmodel.isopen = dr[AccessConst.ISOPEN].ToString();//消息是否打开
                                cmodel.opentime = dr[AccessConst.OPENTIME].ToString();//打开时间
                                cmodel.huifangtime = dr[AccessConst.HUIFANGTIME].ToString();//回访时间
                                result.Add(cmodel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取群发对应的发送数据异常：", ex);
                return null;
            }
            return result;
        }

        #endregion

        #region 群发添加、修改

        /// <summary>
        /// 同步添加群发数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="filepath"></param>
        private static void InsertCustomsMass(CustomsMassModel model, string filepath)
        {
            try
            {

                SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                //日志锁临界区，进区加锁
                LockHistoryClass.LockFlagEnter();
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("('" + model.id +
                    "' ,'" + model.name.Replace("'", "") +
                    "' ,'" + model.sendtime.Replace("'", "''") +
                    "' ,'" + model.wherepara.Replace("'", "''") +
                    "' ,'" + model.state.Replace("'", "''") +
                    "' ,'" + model.sendtotal.Replace("'", "") +
                    "' ,'" + model.lrcids.Replace("'", "") +
                    "' ,'" + model.crtime.Replace("'", "''") +
                    "' ,'" + model.sendremark.Replace("'", "") +
                    "' ,'" + model.content.Replace("'", "") +
                    "' ,'" + model.ticks.Replace("'", "") +
                    "') ");

                int addState = sqlserver.Insert(Constant.CUSTOMSMASS, sbSql.ToString().TrimEnd(','), "Data Source=" + filepath);
                if (addState == 0)
                {
                    //添加消息表数据错误
                    ErrorLog.AddDebug("同步群发数据修改时间戳数据异常：" + PublicClass.currentSiteId);
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("添加群发数据异常：", ex);
            }
            finally
            {
                //日志锁临界区，出区解锁
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 同步添加内容数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="filepath"></param>
        private static void InsertCustomsMassSub(List<CustomsMassSubModel> list, string filepath)
        {
            try
            {
                SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                //日志锁临界区，进区加锁
                LockHistoryClass.LockFlagEnter();
                StringBuilder sbSql = new StringBuilder();
                foreach (CustomsMassSubModel item in list)
                {
                    sbSql.Append("('" + item.id +
                    "' ,'" + item.massid.Replace("'", "") +
                    "' ,'" + item.cid.Replace("'", "''") +
                    "' ,'" + item.isopen.Replace("'", "''") +
                    "' ,'" + item.opentime.Replace("'", "''") +
                    "' ,'" + item.ticks.Replace("'", "") +
                    "' ,'" + item.huifangtime.Replace("'", "''") +
                    "') ");
                }
                int addState = sqlserver.Insert(Constant.CUSTOMSMASSSENDDETIAL, sbSql.ToString().TrimEnd(','), "Data Source=" + filepath);
                if (addState == 0)
                {
                    //修改消息表数据错误
                    ErrorLog.AddDebug("同步信息表数据修改时间戳数据异常：" + PublicClass.currentSiteId);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("添加群发内容数据异常：", ex);
            }
            finally
            {
                //日志锁临界区，出区解锁
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 同步更新群发数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="filepath"></param>
        private static void UpdateCustomsMass(CustomsMassModel model, string filepath)
        {
            try
            {
                SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                //日志锁临界区，进区加锁
                LockHistoryClass.LockFlagEnter();
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("name  = '" + model.name.Replace("'", "''") + "' " +
                    ",sendtime = '" + model.sendtime.Replace("'", "''") + "' " +
                    ",wherepara = '" + model.wherepara.Replace("'", "''") + "' " +
                    ",state = '" + model.state.Replace("'", "''") + "' " +
                    ",sendtotal = '" + model.sendtotal.Replace("'", "''") + "' " +
                    ",lrcids = '" + model.lrcids.Replace("'", "''") + "' " +
                    ",crtime = '" + model.crtime.Replace("'", "''") + "' " +
                    ",sendremark = '" + model.sendremark.Replace("'", "''") + "' " +
                    ",content = '" + model.content.Replace("'", "''") + "' " +
                    ",ticks = '" + model.ticks.Replace("'", "''") + "' "
                );
                int editState = sqlserver.Update(Constant.CUSTOMSMASS, sbSql.ToString().TrimEnd(','), "id  = '" + model.id + "'", "Data Source=" + filepath);
                if (editState == 0)
                {
                    //修改消息表数据错误
                    ErrorLog.AddDebug("同步数据修改时间戳数据异常：" + PublicClass.currentSiteId);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("同步群发数据修改异常：", ex);
            }
            finally
            {
                //日志锁临界区，出区解锁
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 同步更新群发消息数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="filepath"></param>
        private static void UpdateCustomsMassSub(List<CustomsMassSubModel> list, string filepath)
        {
            try
            {

                SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                //日志锁临界区，进区加锁
                LockHistoryClass.LockFlagEnter();
                StringBuilder sbSql = new StringBuilder();

                foreach (CustomsMassSubModel item in list)
                {
                    sbSql = new StringBuilder();
                    sbSql.Append("isopen = '" + item.isopen.Replace("'", "''") + "'" +
                        ",opentime = '" + item.opentime.Replace("'", "''") + "' " +
                        ",ticks = '" + item.ticks.Replace("'", "''") + "' " +
                        ",huifangtime = '" + item.huifangtime.Replace("'", "''") + "' " +
                        " where id = " + item.id + " ");
                    int editState = sqlserver.UpdateNew(sbSql.ToString(), "Data Source=" + filepath);
                    if (editState == 0)
                    {
                        //修改消息表数据错误
                        ErrorLog.AddDebug("同步数据修改时间戳数据异常：" + PublicClass.currentSiteId);
                    }
                }


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("同步群发消息数据修改异常：", ex);
            }
            finally
            {
                //日志锁临界区，出区解锁
                LockHistoryClass.LockFlagExit();
            }
        }

        #endregion

        #endregion

        #region 客户留言


        /// <summary>
        /// 获取留言客户详情信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetCommentInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.OPENCLIENTMESSAGE;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        private void GetCommentInfoById(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.OPENCLIENTMESSAGEBYID;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        private void GetCommentInfoGao(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.OPENCLIENTMESSAGEINFOONE;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        private void GetCommentMain(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.GETCLIENTMESSAGESTATISTIC;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static string GetMessageRecordData(string para)
        {
            JArray list = new JArray();
            JObject jo = new JObject();
            string tacticsCon = "";
            bool Result = false;
            string countpage = "0";
            try
            {

                //para格式：stime=2016-01-01,etime=2016-01-05,pindex=1,psize=10
                JObject param = JObject.Parse(para);
                string sTime = param["stime"].ToString();
                string eTime = param["etime"].ToString();
                string pindex = param["pindex"].ToString();
                string psize = param["psize"].ToString();

                string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.chatAndMsgDbFileName);
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + filepath))
                {
                    conn.Open();
                    using (SQLiteTransaction tran = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // 查询此客户的群发留言信息
                            StringBuilder sbuildsql = new StringBuilder();
                            sbuildsql.Append("SELECT * FROM s_leaving WHERE stime  >= ");
                            sbuildsql.Append("@begintime");
                            sbuildsql.Append(" AND stime  <= @endtime order by state asc,stime desc limit @pagesize , @pageindex");


                            cmd.CommandText = sbuildsql.ToString();

                            SQLiteParameter param1 = new SQLiteParameter("@begintime", Convert.ToDateTime(sTime));
                            SQLiteParameter param2 = new SQLiteParameter("@endtime", Convert.ToDateTime(eTime));
                            SQLiteParameter param3 = new SQLiteParameter("@pagesize", (Int32.Parse(pindex) - 1) * Int32.Parse(psize));
                            SQLiteParameter param4 = new SQLiteParameter("@pageindex", Convert.ToInt32(psize));

                            cmd.Parameters.Add(param1);
                            cmd.Parameters.Add(param2);
                            cmd.Parameters.Add(param3);
                            cmd.Parameters.Add(param4);

                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jnewo = new JObject();
                                    jnewo.Add("id", dr["id"].ToString());//编号
                                    jnewo.Add("stime", dr["stime"].ToString());
                                    jnewo.Add("content", dr["content"].ToString());
                                    jnewo.Add("result", dr["result"].ToString());
                                    jnewo.Add("opertime", dr["opertime"].ToString());
                                    jnewo.Add("state", dr["state"].ToString());
                                    jnewo.Add("opman", dr["opman"].ToString());
                                    jnewo.Add("huifang", dr["huifang"].ToString());
                                    jnewo.Add("isno", dr["isno"].ToString());

                                    list.Add(jnewo);
                                }
                                dr.Close();
                            }

                            cmd.CommandText = "SELECT count(id) FROM s_leaving WHERE stime >= @begintime and stime <= @endtime";
                            SQLiteParameter parama1 = new SQLiteParameter("@begintime", Convert.ToDateTime(sTime));
                            SQLiteParameter parama2 = new SQLiteParameter("@endtime", Convert.ToDateTime(eTime));

                            cmd.Parameters.Add(parama1);
                            cmd.Parameters.Add(parama2);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    countpage = dr[0].ToString();
                                }
                                dr.Close();
                            }
                            tran.Commit();
                            Result = true;
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception)
            {
                ErrorLog.debug("错误信息为：");
            }

            jo.Add("Result", Result);
            jo.Add("Data", tacticsCon);
            jo.Add("Records", list);
            jo.Add("Count", countpage);

            return jo.ToString();
        }

        public static string GetMessageRecordDataGao(string para)
        {
            JArray list = new JArray();
            JObject jo = new JObject();
            string tacticsCon = "";
            bool Result = false;
            string countpage = "0";
            try
            {

                //para格式：stime=2016-01-01,etime=2016-01-05,pindex=1,psize=10
                JObject param = JObject.Parse(para);
                string sTime = param["stime"].ToString();
                string eTime = param["etime"].ToString();
                string pindex = param["pindex"].ToString();
                string psize = param["psize"].ToString();
                string ishuifang = param["ishuifang"].ToString();
                string isno = param["isno"].ToString();
                string state = param["state"].ToString();
                string isnoValue = isno;
                string stateValue = state;

                if (isno != "")
                {
                    isno = " and isno= @isno";
                }

                if (ishuifang != "")
                {
                    if (ishuifang == "det")
                    {
                        ishuifang = " and huifang= " + 1.ToString() + "  and opman!='' ";
                    }
                    else if (ishuifang == "zisd")
                    {
                        ishuifang = " and huifang= " + 1.ToString() + " and opman=''";
                    }
                    else if (ishuifang == "workd")
                    {
                        ishuifang = " and huifang= " + 0.ToString() + "  and opman!='' ";
                    }
                    else if (ishuifang == "noworkd")
                    {
                        ishuifang = " and huifang= " + 0.ToString() + " and opman=''";
                    }
                }

                if (state != "")
                {
                    state = " and (state = @state or opman = @state or fansno = @state) ";
                }

                string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.chatAndMsgDbFileName);
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + filepath))
                {
                    conn.Open();
                    using (SQLiteTransaction tran = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // 查询此客户的群发留言信息
                            StringBuilder sbuildsql = new StringBuilder();
                            sbuildsql.Append("SELECT * FROM s_leaving WHERE stime  >= ");
                            sbuildsql.Append("@begintime");
                            sbuildsql.Append(" AND stime  <= @endtime" + ishuifang + isno + state + " order by stime desc limit @pagesize , @pageindex");
                            
                            
                            cmd.CommandText = sbuildsql.ToString();

                            SQLiteParameter param1 = new SQLiteParameter("@begintime", Convert.ToDateTime(sTime));
                            SQLiteParameter param2 = new SQLiteParameter("@endtime", Convert.ToDateTime(eTime));
                            SQLiteParameter param3 = new SQLiteParameter("@pagesize", (Int32.Parse(pindex)) * Int32.Parse(psize));
                            SQLiteParameter param4 = new SQLiteParameter("@pageindex", Convert.ToInt32(psize));

                            cmd.Parameters.Add(param1);
                            cmd.Parameters.Add(param2);
                            cmd.Parameters.Add(param3);
                            cmd.Parameters.Add(param4);
                            if (isnoValue != "")
                            {
                                cmd.Parameters.Add(new SQLiteParameter("@isno", isnoValue));
                            }
                            if (stateValue != "")
                            {
                                cmd.Parameters.Add(new SQLiteParameter("@state", stateValue));
                            }

                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jnewo = new JObject();
                                    jnewo.Add("id", dr["id"].ToString());//编号
                                    jnewo.Add("stime", dr["stime"].ToString());
                                    jnewo.Add("content", dr["content"].ToString());
                                    jnewo.Add("result", dr["result"].ToString());
                                    jnewo.Add("opertime", dr["opertime"].ToString());
                                    jnewo.Add("state", dr["state"].ToString());
                                    jnewo.Add("opman", dr["opman"].ToString());
                                    jnewo.Add("huifang", dr["huifang"].ToString());
                                    jnewo.Add("isno", dr["isno"].ToString());

                                    list.Add(jnewo);
                                }
                                dr.Close();
                            }

                            cmd.CommandText = @"SELECT count(id) FROM s_leaving WHERE stime >= @begintime and stime <= @endtime" + ishuifang + isno + state + "";
                            SQLiteParameter parama1 = new SQLiteParameter("@begintime", Convert.ToDateTime(sTime));
                            SQLiteParameter parama2 = new SQLiteParameter("@endtime", Convert.ToDateTime(eTime));

                            cmd.Parameters.Add(parama1);
                            cmd.Parameters.Add(parama2);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    countpage = dr[0].ToString();
                                }
                                dr.Close();
                            }
                            tran.Commit();
                            Result = true;
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception)
            {
                ErrorLog.debug("错误信息为：");
            }

            jo.Add("Result", Result);
            jo.Add("Data", tacticsCon);
            jo.Add("Records", list);
            jo.Add("Count", countpage);

            return jo.ToString();
        }

        public static void GetCommentMainSub()
        {
            JObject jo = new JObject();
            jo.Add("websiteid", PublicData.Instance.InitData.WebSiteID);
            jo.Add("loginname", PublicData.Instance.InitData.LoginName);
            jo.Add("paratype", 4);
            AppSendParaUtil.SendToLRAppPara(ToolConst.GETCLIENTMESSAGESTATISTIC);
        }

        /// <summary>
        /// 异步-保存客户留言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SaveCommentInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string newFilePath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.chatAndMsgDbFileName);
            //成功后返回的消息
            JObject alertcla = new JObject();
            string alertResult = string.Empty;
            string msgid = string.Empty;
            string clientid = string.Empty;
            string comefrom = string.Empty;
            string content = string.Empty;
            string time = string.Empty;
            bool isSuccessGetIntrestAndNews = false;
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                msgid = e.Arguments[0].ToString();
                clientid = e.Arguments[1].ToString();//客户ID
                comefrom = e.Arguments[2].ToString().Trim();//留言来源
                content = e.Arguments[3].ToString().Trim();//留言内容
                time = e.Arguments[4].ToString().Trim();//留言时间

            }

            DateTime timeget = DateTime.Parse(time);

            try
            {
                int ticks = Convert.ToInt32(timeget.ToString("yyyyMMdd"));

                JObject param1 = new JObject();
                param1.Add("id", msgid);
                param1.Add("clientid", clientid);
                param1.Add("loginname", PublicData.Instance.InitData.LoginName);
                param1.Add("content", content);
                param1.Add("dateticks", ticks);
                string type = "2";
                int fromtype = 4;
                string serverPath = string.Format(HostSetting.Of("AppHost", "https://app.example") + "/?r=tips/get-tips-by-msgid&type={0}&fromtype={1}&websiteid={2}", type, fromtype, PublicClass.currentSiteId);
                string key = fromtype.ToString() + "YOUR_KEY_SALT" + PublicClass.currentSiteId;
                string postdata = HttpUtil.SendHttpPost(serverPath, LrPoint.EnString(param1.ToString(Newtonsoft.Json.Formatting.None), key, 1));
                JObject ja = JObject.Parse(postdata);
                JObject joa = JObject.Parse(ja[JsonFieldName.Data].ToString());
                string outmsgid = joa["id"].ToString();
                string outticks = joa[AccessConst.TICKS].ToString();
                Thread.Sleep(500);
                if (ja["result"].ToString() == "0")
                {
                    bool Result = await SynMessageRecordData(timeget, outmsgid);
                    this.asycState = Result && this.asycState;
                    if (this.asycState)
                    {
                        alertResult = "true";
                        isSuccessGetIntrestAndNews = true;
                    }
                    else
                    {
                        alertResult = "false";
                    }
                }
                else
                {
                    alertResult = "false";
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(Constant.UPDATECLIENTSTATE, ex);
                alertResult = "false";
            }
            finally
            {
                pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("callBackAjaxCommentInfo(" + JsonConvert.SerializeObject(isSuccessGetIntrestAndNews) + ")");
            }
        }

        public static int GetMonth(DateTime startTime, DateTime endTime)

        {
            try
            {
                //根据时间段获取月数
                int startYear = startTime.Year;
                int endYear = endTime.Year;
                int startMont = startTime.Month;
                int endMonth = endTime.Month;
                int haveMonath = 12 * (endYear - startYear) + (endMonth - startMont);
                return haveMonath;
            }
            catch (Exception)
            {

                throw;
            }

        }


        /// <summary>
        /// 异步批量添加消息记录数据
        /// </summary>
        /// <param name="time"></param>
        /// <param name="id"></param>
        public async Task<bool> SynMessageRecordData(DateTime time, string id)
        {
            bool Result = false;
            string errorMsg = "";
            JObject commentInfo = new JObject();
            long maxTick = 0;
            try
            {
                string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.chatAndMsgDbFileName);

                //获取最大的时间戳
                string result = await GetMaxTick2(time, Constant.LEAVING, filepath);
                maxTick = result == "" ? 0 : long.Parse(result);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                ErrorLog.debug("根据客户id，进行消息表记录表同步操作异常：" + ex.Message);
            }

            try
            {
                JObject param2 = new JObject();//站点部分
                param2.Add(AccessConst.TICKS, maxTick);
                param2.Add("count", 200);
                int ticks = Convert.ToInt32(time.ToString("yyyyMMdd"));
                param2.Add("dateticks", ticks);
                string type = "2";
                int fromtype = 4;
                string serverPath = string.Format(HostSetting.Of("AppHost", "https://app.example") + "/?r=message/synchronize-leaving-records&type={0}&fromtype={1}&websiteid={2}", type, fromtype, PublicClass.currentSiteId);
                string key = fromtype.ToString() + "YOUR_KEY_SALT" + PublicClass.currentSiteId;

                string result1 = HttpUtil.SendHttpPost(serverPath, LrPoint.EnString(param2.ToString(Newtonsoft.Json.Formatting.None), key, 1));
                commentInfo = JObject.Parse(result1);

                JArray jo = JArray.Parse(commentInfo[JsonFieldName.Data].ToString());

                //防止服务器处理不过来
                Thread.Sleep(500);
                if (jo.Count == 0)
                {
                    return true;
                }
                if (commentInfo["result"].ToString() == "0")
                {
                    bool resultSub = await SaveMessgeDaTa(commentInfo[JsonFieldName.Data].ToString(), id);
                    Result = resultSub;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private Task<string> GetMaxTick2(DateTime time, string tableName, string filepath)
        {
            return Task.Factory.StartNew(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    string info = "";//sql语句
                    SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
                    DateTime ss = Convert.ToDateTime(time.ToString("yyyy-MM-dd") + " 23:59:59");
                    if (tableName == Constant.LEAVING)
                    {
                        info = "where stime >= '" + time.ToString("yyyy-MM-dd") + " 00:00:00" + "' and stime <= '" + ss.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59'";
                    }
                    string r = sqlserver.GetQuery(tableName, "max(ticks)", info, "").ToString();
                    return r;

                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug("获取最大时间戳同步异常：", ex);
                    return "";
                }
                finally
                {
                    //日志锁临界区，出区解锁
                    LockHistoryClass.LockFlagExit();
                }
            });

        }

        public Task<bool> SaveMessgeDaTa(string para, string id)
        {
            return Task.Factory.StartNew(() =>
            {
                //日志锁临界区，进区加锁
                LockHistoryClass.LockFlagEnter();
                bool bRet = true;

                try
                {

                    JArray jArrayData = JArray.Parse(para);

                    if (jArrayData.Count > 0)
                    {

                        string filepath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "U", PublicClass.chatAndMsgDbFileName);
                        SQLiteDataHelper sqlserver = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);

                        StringBuilder sbSql = new StringBuilder();
                        //根本修改条件
                        StringBuilder sbWhere = new StringBuilder();
                        for (int i = 0; i < jArrayData.Count; i++)
                        {
                            JObject itenJa = JObject.Parse(jArrayData[i].ToString());
                            sbSql.Append("state  = '" + itenJa["state"].ToString().Replace("'", "''") + "' " +
                                ",opman = '" + itenJa["opman"].ToString().Replace("'", "''") + "' " +
                                ",huifang = '" + itenJa["huifang"].ToString().Replace("'", "''") + "' " +
                                ",isno = '" + itenJa["isno"].ToString().Replace("'", "''") + "' " +
                                ",ticks = '" + itenJa["ticks"].ToString().Replace("'", "''") + "' ");


                        }
                        int editState = sqlserver.Update(Constant.LEAVING, sbSql.ToString().TrimEnd(','), "id  = '" + id + "'", "Data Source=" + filepath);
                        if (editState == 0)
                        {
                            bRet = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.debug("客户留言保存时间戳错误：" + ex.Message);
                }
                finally
                {
                    //日志锁临界区，出区解锁
                    LockHistoryClass.LockFlagExit();
                }
                return bRet;
            });

        }

        private void disshowRed(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            pForm.GlobalObject.Browser.ExecuteJavascript("gonumsNew('" + PublicClass.editionid + "'," + PublicData.Instance.InitData.leavingmessagecount.ToString() + ")");

        }

        #endregion

        #region 黑名单

        /// <summary>
        /// 保存黑名单数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveBlackMenu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.ADDBLACKINFO;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// 加载黑名单信息到服务器
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static SetParaResultModel AddBlackMenu(string param)
        {

            try
            {
                JObject jo = new JObject();
                if (!string.IsNullOrEmpty(param))
                {
                    jo = JObject.Parse(param);
                }

                string key = Convert.ToString(jo["key"]);
                string value = Convert.ToString(jo["value"]);
                var inParam = new { siteid = PublicClass.currentSiteId.ToString(), key = key, value = value };
                SetParaResultModel result = ServiceHelper.AddBlackMenuInfo(JsonConvert.SerializeObject(inParam));
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存客户留言异常：", ex);
                return null;
            }
        }

        /// <summary>
        /// 异步-加载黑名单页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void InitBlackMenuFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "0")
            {
                return;
            }
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.OPENINITBLACKINFO;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// 单号黑名单查询
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string InitBlackInfoFrmServer(string param)
        {

            try
            {
                GetParameterRequestModel para = new GetParameterRequestModel();
                para.siteid = PublicData.Instance.InitData.WebSiteID;
                string json = JsonConvert.SerializeObject(para);

                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "BlackListForClient/GetBlackListInfo";
                string httpResult = HttpUtil.SendHttpPost(url, json);
                JObject jHttpResult = (JObject)JsonConvert.DeserializeObject(httpResult);

                string tempData = jHttpResult[JsonFieldName.Data].ToString();
                return tempData;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(Constant.OPENINITBLACKINFO, ex);
                return "";
            }
        }

        /// <summary>
        /// 异步-删除黑名单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DelBlackMenu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = Constant.DELBLACKINFO;
            back.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// 删除客服黑名单
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setHeaderImgResult"></param>
        /// <returns></returns>
        public static SetParaResultModel SetDeleteBlackServer(string param, out bool setHeaderImgResult)
        {
            SetIBlackInfoModel inParam = new SetIBlackInfoModel();
            JObject joData = new JObject();
            setHeaderImgResult = true;
            try
            {
                SetIBlackInfoModel para = new SetIBlackInfoModel();
                para.siteid = PublicData.Instance.InitData.WebSiteID;
                para.id = int.Parse(param);
                return ServiceHelper.SetDeleteBlackInfoServer(para);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("删除黑名单服务器操作异常：", ex);
                return null;
            }
        }

        /// <summary>
        /// 判断是否30分钟
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CheckSendTime(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (string.IsNullOrEmpty(PublicClass.sendTime))
            {
                pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("checkSendTime('');");
            }
            else
            {
                DateTime now = DateTime.Parse(PublicClass.sendTime);
                TimeSpan newTimeNew = DateTime.Now - now;
                if(newTimeNew.TotalMinutes<30){
                    DateTime time = DateTime.Now.AddMinutes(30-newTimeNew.TotalMinutes);
                    pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("checkSendTime('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "');");
                }else{
                    pForm.Chromium.Browser.GetFrame(Constant.MAINFRAME).ExecuteJavaScript("checkSendTime('');");
                }
            }
        }

        #endregion
    }
}
