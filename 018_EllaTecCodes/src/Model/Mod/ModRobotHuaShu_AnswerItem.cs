/*
 * Holds the fields of one answer entry, and GetFollowUpQuestion turns the JSON text in mark3 into
 * a follow-up question with a scheduled send time. The global switch
 * SystemParaSetting_tuoguanrobot_knowledgequestionswitch is checked first, so nothing is parsed
 * while it is off or while mark3 is null or empty. In every other case the method returns null and
 * creates no object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.CSharp;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public class ModRobotHuaShu_AnswerItem
    {
        public string kid { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public int keywordtype { get; set; }
        public List<string> keyword { get; set; }
        public JToken keywords { get; set; }
        public int quanzhong { get; set; }
        public string mark1 { get; set; }
        public string mark3 { get; set; }
        public long ticks { get; set; }
        public int keywordsource { get; set; }
        public int matchtype { get; set; }
        public string submitter { get; set; }
        public string submissiontime { get; set; }
        public string reviewer { get; set; }
        public string reviewtime { get; set; }
        public int chufa { get; set; }
        public int isopen { get; set; }

        public ModRobotHuaShu_Answer_FollowUpQuestion GetFollowUpQuestion()
        {
            ModRobotHuaShu_Answer_FollowUpQuestion followUpQuestion = null;
            try
            {
                if (AsApplication.SystemSettingInfo.SystemParaSetting_tuoguanrobot_knowledgequestionswitch && !string.IsNullOrEmpty(this.mark3))
                {
                    // Text that is not valid JSON, or is not a JSON object, throws here; the catch
                    // below logs it and the method returns null.
                    JObject jObject = JObject.Parse(this.mark3);
                    int delaySeconds;
                    // Value<string> turns a JSON number into text, so both 30 and "30" parse as a
                    // delay.
                    if (int.TryParse(jObject.Value<string>("FollowUpQuestionDelaySeconds"), out delaySeconds)
                        && jObject.Value<string>("FollowUpQuestion") != null)
                    {
                        followUpQuestion = new ModRobotHuaShu_Answer_FollowUpQuestion();
                        followUpQuestion.Question = jObject.Value<string>("FollowUpQuestion");
                        // CreateTime is set to DateTime.Now in the constructor, so a delay of 30
                        // schedules the send 30 seconds after this object is built.
                        followUpQuestion.ScheduledSendTime = followUpQuestion.CreateTime.AddSeconds((double)delaySeconds);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "");
            }

            return followUpQuestion;
        }

    }
}
