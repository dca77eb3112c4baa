/*
 * Counts a health record's plan services from a per-login SQLite database into a JSON object keyed
 * by category, and lists later visit times with at most one per calendar month. Both public
 * methods find the database the same way, by passing the login's path to GetSwtDataPath on
 * SystemStatics.OldDataPath. GetSwtBodyStatisticsData first reads the plan ids for the record,
 * then reads the services of each plan, and picks a counter key from each row's plan_code and
 * hypertension_status. Every counter is written through SetModelValue, which creates a key on
 * first use and overwrites it after that. GetVisitorVtimeStr works on its own and uses no shared
 * state.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Data;
using System.Collections.Specialized;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using System.Linq;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// 获取个人身体信息统计数据
        /// </summary>
        /// <param name="cid">健康档案id</param>
        public static JObject GetSwtBodyStatisticsData(ModSwtPoolSyncItem swtItem, string cid)
        {
            // Accumulates every counter. A key appears only after a matching row has been seen, so
            // callers must read a missing key as zero. The object is returned on the early exit,
            // on success and after a logged exception, so it may be partly filled.
            JObject statisticsData = new JObject();
            // Holds the plan ids for the record. All ids are read and the first reader is disposed
            // before any per-plan query runs on the same connection.
            StringCollection sql_ids = new StringCollection();
            try
            {
                string conn = SystemStatics.OldDataPath;
                // Turns the base data path into the connection string for this login's own
                // database, so each login reads its own file.
                conn = conn.GetSwtDataPath(swtItem.SwtLoginResult.GetSwtPath());
                using (SQLiteConnection db = new SQLiteConnection(conn))
                {
                    db.Open();
                    // The transaction wraps only reads. It is committed at the end of the normal
                    // path, but not on the early return or when an exception is thrown.
                    using (SQLiteTransaction trans = db.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(db))
                        {
                            // Finds every plan row for the record. The cid is bound as a
                            // parameter, not joined into the SQL text.
                            string sql = "SELECT sql_id FROM doctor_plan_main";
                            sql = sql + " where cid = @cid";
                            SQLiteParameter sqlParameter = new SQLiteParameter("@cid", DbType.String);
                            cmd.Parameters.Add(sqlParameter);
                            sqlParameter.Value = cid;
                            //这是关键，必须指定ID
                            cmd.CommandText = sql;
                            cmd.Connection = db;
                            using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                // Convert.ToString turns a DBNull id into an empty string.
                                // Duplicate ids are kept, so a repeated plan would be queried and
                                // counted twice.
                                while (dr.Read()) { sql_ids.Add(Convert.ToString(dr["sql_id"])); }
                            }
                        }
                        // A record with no plans gives an empty object without running the service
                        // query.
                        if (sql_ids.Count == 0)
                        {
                            return statisticsData;
                        }

                        using (SQLiteCommand command = new SQLiteCommand(db))
                        {
                            string sql = "select plan_code,value_title,value_num,service_times,hypertension_status FROM doctor_plan_services";
                            // Only service rows with a non-zero unit_remind_fg are counted, one
                            // plan id at a time.
                            sql = sql + " where unit_remind_fg <> 0 and sql_id =@sqlId";
                            foreach (string sqlId in sql_ids)
                            {
                                SQLiteParameter sqlParameter = new SQLiteParameter("@sqlId", DbType.Int32);
                                command.Parameters.Add(sqlParameter);
                                sqlParameter.Value = sqlId;
                                //这是关键，必须指定ID
                                command.CommandText = sql;
                                command.Connection = db;
                                // Each plan id runs the same command text again and reads all of
                                // that plan's matching service rows.
                                using (SQLiteDataReader dr = (SQLiteDataReader)command.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        // A NULL plan_code or hypertension_status makes
                                        // Convert.ToInt32 throw. The catch at the end then logs
                                        // it, and the counters gathered so far are returned as
                                        // they are.
                                        int plan_Code = Convert.ToInt32(dr["plan_code"]);
                                        int hypertension_status = Convert.ToInt32(dr["hypertension_status"]);
                                        string serviceType = "other";
                                        // These three flags compare the row's status with the card
                                        // hypertension enum values. They gate the revisit and
                                        // assessment branches and choose the category further
                                        // down.
                                        bool isBigOrSmall = hypertension_status == Convert.ToInt32(EnumSwtCardHypertension.ModSwtBigHypertension);
                                        bool isOrExam = hypertension_status == Convert.ToInt32(EnumSwtCardHypertension.ModSwtOrExamHypertension);
                                        bool isYinYang = hypertension_status == Convert.ToInt32(EnumSwtCardHypertension.ModSwtYinYangHypertension);

                                        // count is scratch space that each branch reuses. It is
                                        // not carried from one row to the next.
                                        int count = 0;
                                        string visitCount = Convert.ToString(dr["service_times"]);
                                        int value_num = Convert.ToInt32(dr["value_num"]);
                                        // Education and special-service rows only choose a key
                                        // here. The value stored for them comes from the shared
                                        // step after the branches, which adds the row's
                                        // service_times.
                                        if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtEducation))
                                        {
                                            serviceType = "health_education";
                                            count = Convert.ToInt32(statisticsData.GetValue(serviceType)) + 1;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtSpecialService))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue(serviceType)) + value_num;
                                            serviceType = "special_mark";
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtWeight))
                                        {

                                            // A worked example: the first weight row finds no
                                            // "weight" key, GetValue returns null, Convert.ToInt32
                                            // gives 0 and count becomes 1. A second weight row
                                            // then gives 2.
                                            count = Convert.ToInt32(statisticsData.GetValue("weight")) + 1;
                                            // A stored value of -1 would give 0 here, and this
                                            // guard turns it into 1, so the counter is never
                                            // written as zero.
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "weight", count);
                                            // The continue skips the shared step, so plain
                                            // measurement counters count rows and ignore
                                            // service_times.
                                            continue;

                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtHeight))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("height")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "height", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtWaist))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("waist")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "waist", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtPulse))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("pulse")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "pulse", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtTemperature))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("temperature")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "temperature", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtBlood))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("blood_sugar")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "blood_sugar", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtBreathe))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("breath")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "breath", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtShengLi))
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("physiological_index")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "physiological_index", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtOldSelfCare)) //老年人基本状况评估
                                        {
                                            count = Convert.ToInt32(statisticsData.GetValue("old_person_evaluate")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "old_person_evaluate", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtPing) && hypertension_status == Convert.ToInt32(EnumSwtTreatmentAction.AtHaveTwoTimeAYear))
                                        {
                                            // Counts an assessment row only when its status equals
                                            // the AtHaveTwoTimeAYear value. Other assessment rows
                                            // go on to the later tests.
                                            count = Convert.ToInt32(statisticsData.GetValue("normal_assess_count")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "normal_assess_count", count);
                                            continue;

                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtSecondaryFive) && isBigOrSmall == true)
                                        {
                                            // Needs the status to match ModSwtBigHypertension.
                                            // Rows with any other status fall through to the later
                                            // tests.
                                            count = Convert.ToInt32(statisticsData.GetValue("assessment_visits_num")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "assessment_visits_num", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtCharge) || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFirstLabel))
                                        {
                                            // First-visit and repeat-visit rows share the
                                            // follow_up_num counter, and the continue ends the row
                                            // here.
                                            count = Convert.ToInt32(statisticsData.GetValue("follow_up_num")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "follow_up_num", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtLeaguerNotice) || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFtLabel))
                                        {
                                            // Both referral codes add to the same
                                            // forwarding_to_superior counter.
                                            count = Convert.ToInt32(statisticsData.GetValue("forwarding_to_superior")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "forwarding_to_superior", count);
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtDiabeteRiskAssessment))
                                        {
                                            // DIABETE_RISK counts rows. The shared step then adds
                                            // service_times to the separate DIABETE_RISK_TITLE
                                            // key.
                                            count = Convert.ToInt32(statisticsData.GetValue("DIABETE_RISK")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "DIABETE_RISK", count);
                                            serviceType = "DIABETE_RISK_TITLE";
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtComplication))
                                        {
                                            // The row count goes to ASSESS_ABNORMAL_COMPLICATION,
                                            // and the service_times total goes to the _TITLE key.
                                            count = Convert.ToInt32(statisticsData.GetValue("ASSESS_ABNORMAL_COMPLICATION")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "ASSESS_ABNORMAL_COMPLICATION", count);
                                            serviceType = "ASSESS_ABNORMAL_COMPLICATION_TITLE";
                                        }
                                        else if ((plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFirstTwoDaiGuan) || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtOrderDoctor))//慢病复诊
                                             && (isBigOrSmall))
                                        {
                                            // Revisit rows count in revist_count, but their
                                            // service_times also go to DIABETE_RISK_TITLE. That
                                            // key therefore mixes diabetes-risk and revisit
                                            // totals.
                                            count = Convert.ToInt32(statisticsData.GetValue("revist_count")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "revist_count", count);
                                            serviceType = "DIABETE_RISK_TITLE";
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtHypertensionCure))
                                        {
                                            // Hypertension-cure rows leave every counter
                                            // unchanged.
                                            continue;
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtCardioAssessment))
                                        {
                                            // Here the row counter and the service_times total use
                                            // the same key. For a first row with service_times
                                            // "3", the key becomes 1 and then 1 + 3 = 4.
                                            count = Convert.ToInt32(statisticsData.GetValue("ASSESS_ABNORMAL_CARDIAC")) + 1;
                                            count = count == 0 ? 1 : count;
                                            SetModelValue(statisticsData, "ASSESS_ABNORMAL_CARDIAC", count);
                                            serviceType = "ASSESS_ABNORMAL_CARDIAC";
                                        }
                                        else
                                        {
                                            // Any plan code not handled above is ignored.
                                            continue;
                                        }
                                        // The shared step runs only for rows that were not ended
                                        // by a continue. It adds the row's service_times to the
                                        // chosen key's current value, both converted by
                                        // FluentDateTime.StrGetInt.
                                        count = FluentDateTime.StrGetInt(Convert.ToInt32(statisticsData.GetValue(serviceType))) + FluentDateTime.StrGetInt(Convert.ToString(dr["service_times"]));
                                        SetModelValue(statisticsData, serviceType, count);
                                        // A second dispatch on plan_code chooses the category
                                        // number (1 to 5) passed to HandleVisitorTimesPHCount for
                                        // rows that reached the shared step.
                                        if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtHypertensionCure))
                                        {
                                            HandleVisitorTimesPHCount(statisticsData, 1);
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFirstLabel)//首诊标识
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtCharge)                                    //复诊标识
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtLeaguerNotice)                           //居民转诊
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFtLabel))                                //转诊
                                        {
                                            HandleVisitorTimesPHCount(statisticsData, 2);
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtRenXinXueGuanPingGu))                  //心血管风险评估
                                        {
                                            HandleVisitorTimesPHCount(statisticsData, 4);
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtMedicationCompliance)                   //服药依从性
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtCompliance)                              //药物依从性
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtDailyServiceVisit)
                                            || plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFollowUp)
                                            )                  //随访
                                        {
                                            // Compliance, daily-visit and follow-up codes all pass
                                            // category 5.
                                            HandleVisitorTimesPHCount(statisticsData, 5);
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitBlood) ||                       //血
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitHeart) ||                            //心
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitLung) ||                             //肺
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitLiver) ||                            //肝
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitKidney) ||                           //肾
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtVisitDQ))                                 //低血糖
                                        {
                                        }
                                        else if (plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtFirstTwoDaiGuan) ||                  //首次插管
                                            plan_Code == Convert.ToInt32(EnumSwtTreatmentAction.AtOrderDoctor))                             //复查插管
                                        {
                                            // Each of the three status flags passes the same
                                            // category 3. A row that matches none of them records
                                            // no category.
                                            if (isBigOrSmall)
                                            {
                                                HandleVisitorTimesPHCount(statisticsData, 3);   //大病
                                            }
                                            else if (isYinYang)
                                            {
                                                HandleVisitorTimesPHCount(statisticsData, 3);  //小病
                                            }
                                            else if (isOrExam)
                                            {
                                                HandleVisitorTimesPHCount(statisticsData, 3);  //体检
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached only after every plan id has been processed without an
                        // exception.
                        trans.Commit();
                    }
                }
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, ""); }
            // Returns whatever was gathered: an empty object, a complete set, or the counters set
            // before an exception.
            return statisticsData;
        }

        /// <summary>
        /// 设置根据条件后的可服务次数
        /// </summary>
        private static void SetModelValue(object obj, object key, int value)
        {
            // The casts throw InvalidCastException unless obj is a JObject and key is a string.
            // Every caller passes a JObject and a string literal.
            JObject json = (JObject)obj;
            string name = (string)key;
            // JObject.Add throws if the name already exists, so an existing property is
            // overwritten instead. The first write for a name adds it.
            if (json.Property(name) != null)
            {
                json[name] = value;
            }
            else
            {
                json.Add(name, value);
            }
        }

        /// <summary>
        ///  根据字符串不同获取具体值
        /// </summary>
        /// <param name="cid">健康档案id</param>
        /// <param name="currentTicks">当前操作时间Ticks</param>
        /// <param name="swtItem">当前配置信息</param>
        public static string GetVisitorVtimeStr(string cid, string currentTicks, ModSwtPoolSyncItem swtItem)
        {
            // Gathers visit ticks as comma-terminated text. Stays empty if no visit falls in a new
            // month.
            string result = string.Empty;
            string conn = SystemStatics.OldDataPath;
            // Same database lookup as the statistics method, based on the login's path.
            conn = conn.GetSwtDataPath(swtItem.SwtLoginResult.GetSwtPath());
            ArrayList yearAndMonth = new ArrayList();
            string sql = "select * from V_visitors where cid =@cid";
            DateTime vTime = DateTime.MinValue;
            // currentTicks must be a number string of DateTime ticks. Convert.ToInt64 throws on
            // anything else, and nothing here catches it.
            DateTime currentTIme = new DateTime(Convert.ToInt64(currentTicks));
            // Adding the current month first means no visit in the operation's own month is
            // reported. Keys are "Year-Month" with the month not zero-padded.
            yearAndMonth.Add(currentTIme.Year.ToString() + "-" + currentTIme.Month.ToString());
            Dapper.DynamicParameters parameters = new Dapper.DynamicParameters();
            parameters.Add("@cid", cid);
            // Reads every V_visitors row for the record through the Dapper-style helper, with cid
            // bound as a parameter.
            List<V_visitors> list = SqlLiteUtil.GetList<V_visitors>(conn, sql, parameters);
            foreach (var item in list)
            {
                // Each row gives its next visit time through GetNextV_vtime, and only that value
                // is looked at.
                vTime = item.GetNextV_vtime();
                // When several visits fall in one month, only the first in list order is kept, so
                // the row order returned by the query decides which one.
                if (!yearAndMonth.Contains(vTime.Year.ToString() + "-" + vTime.Month.ToString()))
                {
                    // Each kept visit adds its ticks and a trailing comma. Two kept visits give
                    // "ticksA,ticksB,", so a caller splitting on commas will get an empty last
                    // part.
                    result = result + vTime.Ticks.ToString() + ",";
                    yearAndMonth.Add(vTime.Year.ToString() + "-" + vTime.Month.ToString());
                }
            }
            // Returns the comma-terminated ticks, or an empty string when no visit fell outside
            // the months already seen.
            return result;
        }
    }
}
