/*
 * Serves script-bridge calls that read and change operator accounts in the shared Operators table
 * of SystemPara.operatorsDS_Ext. Each method takes its payload from args[1], either a plain id or
 * a JSON string, and edits the matching DataRow in place. Errors are caught and written to
 * MyDeBug.debug. Each row stores permissions two ways: a numeric bitmask in "purview", and a JSON
 * "html" cell whose "userauth" string holds one character per entry of
 * PublicDataString.Premission. SysGetPermission builds the grouped view and, on first use, writes
 * the html form from the bitmask; SysSetPermission then edits that form, so it needs it to exist.
 * Only SysGetPermission and GetUserNameOnline can return JSON; the others always return null.
 */
using ObdaNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Diagnostics;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// Builds the permission tree for the operator named in args[1] and returns
        /// {method:"SysGetPermissionCallBack", data:&lt;JSON string&gt;}. The data is serialized a
        /// second time, so the receiver must parse it twice. Premission entries are "code,label"
        /// pairs. Each shown entry becomes a "k&lt;code&gt;|&lt;label&gt;" key and is filed into
        /// one of ten arrays, k1..k10, chosen by PublicDataString.PermissionGroup. On any
        /// exception, success is false and errormsg holds the full exception text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysGetPermission(List<string> args)
        {
            JObject jobj = new JObject();
            JObject resultObj = new JObject();
            bool isok = false;
            string errormsg = string.Empty;

            //校验信息
            string calluserid = "";//调用人
            // 1 when the row's html cell held JSON and its userauth characters supply the values;
            // 0 means the numeric bitmask kept in operator_html is used instead.
            int havepurview = 0;
            string operator_html = "";

            //管理员权限
            JObject sitejObj1 = new JObject();
            JObject jObj1 = new JObject();
            JObject jObj = new JObject();
            // uploadsize collects one '0' or '1' per Premission entry, despite its name. It
            // becomes the userauth string written back while the row is still in bitmask form.
            // filesize carries the row's uploadsize column into the reply.
            string uploadsize = "";
            string filesize = "";

            // Ten output groups; PermissionGroup maps an entry's code to "k1".."k10" to pick one.
            JArray k1 = new JArray();
            JArray k2 = new JArray();
            JArray k3 = new JArray();
            JArray k4 = new JArray();
            JArray k5 = new JArray();
            JArray k6 = new JArray();
            JArray k7 = new JArray();
            JArray k8 = new JArray();
            JArray k9 = new JArray();
            JArray k10 = new JArray();


            try
            {
                // args[1] is the caller's operator name; args[0] is not read. With fewer than two
                // args, this throws and the failure is reported through the catch.
                calluserid = args[1].ToString();

                // dr stays null when no operator has this name; the bitmask path then runs with an
                // empty operator_html, and nothing is written back to the table.
                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(calluserid);
                if (dr != null)
                {
                    if (dr["name"] != DBNull.Value && dr["name"].ToString() != null)
                    {
                        if (dr["name"].ToString() == calluserid)
                        {
                            {
                                //管理员权限

                                if (!string.IsNullOrEmpty(dr["html"].ToString()))
                                {
                                    // A non-empty html cell must hold valid JSON; otherwise
                                    // JObject.Parse throws and the whole call fails.
                                    operator_html = dr["html"].ToString();

                                    sitejObj1 = JObject.Parse(operator_html);
                                    havepurview = 1;
                                }
                                else
                                {
                                    // With no html, the purview column is kept as text and later
                                    // read as a long bitmask through CheckData.Check_Long.
                                    operator_html = dr["purview"].ToString();
                                }
                            }
                        }
                    }
                }

                char[] cs;
                //管理员权限
                if (havepurview != 1)
                {
                    cs = "".ToCharArray();
                }
                //每个管理员权限
                else
                {
                    // A missing userauth property makes this throw, which ends in the catch.
                    cs = sitejObj1["userauth"].ToString().ToCharArray();
                }//页面上权限
                // Premission is split on '|'. Position i in it pairs with character i of userauth,
                // so the order of entries must stay fixed between calls.
                string[] temp_purview = ((string)PublicDataString.Premission).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                if (havepurview == 1)
                {
                    // Pads userauth with '0' so every entry has a character; e.g. "101" against 5
                    // entries becomes "10100". A longer userauth is kept, and its extra characters
                    // are never read.
                    if (cs.Length < temp_purview.Length)
                    {
                        string nulllstr = "";
                        for (int kk = 0; kk < temp_purview.Length - cs.Length; kk++)
                        {
                            nulllstr += "0";
                        }
                        cs = (sitejObj1["userauth"].ToString() + nulllstr).ToCharArray();
                    }
                }

                var myType = typeof(operatorkind);
                int optYn = 0;
                // Each pass appends exactly one character to uploadsize: '0' from a hiding branch,
                // or '1' or '0' from the value branches through optYn.
                for (int i = 0; i < temp_purview.Length; i++)
                {
                    optYn = 0;
                    // temp1[0] is the numeric code and temp1[1] the label. An entry without a
                    // comma has no temp1[1], so the key building below throws.
                    string[] temp1 = temp_purview[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    //百度
                    if (string.Compare("23", temp1[0]) == 0 && (string)LRPara.LNG != "cn" && (string)LRPara.LNG != "ja")
                    {
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    else if (string.Compare("26", temp1[0]) == 0)
                    {//抓取词组非法
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    else if (string.Compare("50", temp1[0]) == 0 && (string)LRPara.LNG != "cn" && (string)LRPara.LNG != "ja")
                    {//谷歌翻译

                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    //亚马逊
                    else if (string.Compare("47", temp1[0]) == 0 && (!CommonClass.CheckSitePurview(SitePurview.k28) || (string)LRPara.LNG != "cn"))
                    {
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    else if (string.Compare("48", temp1[0]) == 0 && (!CommonClass.CheckSitePurview(SitePurview.k28) || (string)LRPara.LNG != "cn"))
                    {//亚马逊ASIN
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    else if (string.Compare("59", temp1[0]) == 0 && (!CommonClass.CheckSitePurview(SitePurview.k28) || (string)LRPara.LNG != "cn"))
                    {//亚马逊ASIN
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    //易爱淘宝贝
                    else if (string.Compare("51", temp1[0]) == 0 && (!LRPara.ISBRILADORUSER || (string)LRPara.LNG != "cn"))
                    {
                        if (havepurview == 1)
                            jObj1.Remove(temp1[1]);
                        uploadsize += "0";
                        continue;
                    }
                    else
                    {
                        // Codes 222, 333 and 64 to 70 skip Enum.Parse and the site checks below.
                        // Every other code must name an operatorkind member "k<code>"; otherwise
                        // Enum.Parse throws and the call fails.
                        if (temp1[0] != "222" && temp1[0] != "333" && temp1[0] != "64" && temp1[0] != "65" && temp1[0] != "66" && temp1[0] != "67" && temp1[0] != "68" && temp1[0] != "69" && temp1[0] != "70")
                        {
                            operatorkind tempkind = (operatorkind)Enum.Parse(myType, "k" + temp1[0]);
                            //百度抓词工具(百度搜索)
                            if (!CommonClass.CheckSitePurview(SitePurview.k18) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 22))
                            {
                                if (havepurview == 1)
                                    jObj1.Remove(temp1[1]);
                                uploadsize += "0";
                                continue;
                            }
                            else if (!CommonClass.CheckSitePurview(SitePurview.k17) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 26))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //百度竞价
                            else if (!CommonClass.CheckSitePurview(SitePurview.k15) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 27))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            else if (!CommonClass.CheckSitePurview(SitePurview.k25) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 28))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            else if (!CommonClass.CheckSitePurview(SitePurview.k22) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 31))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            else if (!CommonClass.CheckSitePurview(SitePurview.k22) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 52))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //谷歌搜索
                            else if (!CommonClass.CheckSitePurview(SitePurview.k19) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 42))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //百度图片搜索
                            else if (!CommonClass.CheckSitePurview(SitePurview.k22) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 52) && (string)LRPara.LNG != "cn" && (string)LRPara.LNG != "big5")
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //亚马逊
                            else if (!CommonClass.CheckSitePurview(SitePurview.k36) && !CommonClass.CheckSitePurview(SitePurview.k33) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 56))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //亚马逊ASIN
                            else if (!CommonClass.CheckSitePurview(SitePurview.k36) && tempkind == (operatorkind)Enum.Parse(myType, "k" + 57))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                            //ebay大卖家
                            else if (tempkind == (operatorkind)Enum.Parse(myType, "k" + 44) || tempkind == (operatorkind)Enum.Parse(myType, "k" + 18) || tempkind == (operatorkind)Enum.Parse(myType, "k" + 30))
                            {
                                {
                                    if (havepurview == 1)
                                        jObj1.Remove(temp1[1]);
                                    uploadsize += "0";
                                    continue;
                                }
                            }
                        }
                        // True exactly for the codes 222, 333 and 64 to 70; all other codes take
                        // the else branch.
                        if (!(string.Compare("222", temp1[0]) != 0 && string.Compare("333", temp1[0]) != 0 && string.Compare("64", temp1[0]) != 0 && string.Compare("65", temp1[0]) != 0 && string.Compare("66", temp1[0]) != 0 && string.Compare("67", temp1[0]) != 0 && string.Compare("68", temp1[0]) != 0 && string.Compare("69", temp1[0]) != 0) || (string.Compare("70", temp1[0]) == 0))
                        {
                            //用户权限赋值
                            if (havepurview == 0)
                            {
                                // On the bitmask path, every one of these codes shares one test,
                                // the k2 bit. With the bit set, each is 1 and counts as '1' in
                                // uploadsize; without it, each is 0.
                                operatorkind operatorskind = (operatorkind)CheckData.Check_Long(operator_html);
                                //管理员具有权限
                                if (((long)operatorskind & (long)((operatorkind)Enum.Parse(myType, "k" + 2))) > 0)
                                {
                                    jObj1.Add("k" + temp1[0] + "|" + temp1[1], 1);
                                    optYn = 1;
                                    uploadsize += "1";
                                }
                                //管理员不具有权限
                                else
                                {
                                    jObj1.Add("k" + temp1[0] + "|" + temp1[1], 0);
                                }

                            }
                            else if (havepurview == 1)
                            {
                                // On the JSON path, the value is the userauth character as a
                                // string, e.g. "2", with no range check.
                                jObj1.Add("k" + temp1[0] + "|" + temp1[1], cs[i].ToString());
                            }
                        }
                        else
                        {
                            //管理员权限赋值(0,修改权限(浏览和禁止，1添加权限,2修改权限) )
                            if (havepurview == 0)
                            {
                                if (!((string.Compare("222", temp1[0]) == 0 && string.Compare("333", temp1[0]) == 0 && string.Compare("64", temp1[0]) == 0 && string.Compare("65", temp1[0]) == 0 && string.Compare("66", temp1[0]) == 0 && string.Compare("67", temp1[0]) == 0 && string.Compare("68", temp1[0]) == 0 && string.Compare("69", temp1[0]) == 0) || (string.Compare("70", temp1[0]) != 0)))
                                {
                                    operatorkind operatorskind = (operatorkind)CheckData.Check_Long(operator_html);
                                    // Tests the code's own bit, the value of operatorkind
                                    // "k<code>", against the bitmask. A match sets optYn, so
                                    // uploadsize gets '1' instead of the '0' added later.
                                    if (((long)operatorskind & (long)((operatorkind)Enum.Parse(myType, "k" + temp1[0]))) > 0)
                                    {
                                        //设置为有添加权限
                                        optYn = 1;
                                        uploadsize += "1";
                                    }
                                    // Code 19 also sets the global LRPara.Purview_new19, from the
                                    // bit here or from the userauth character in the JSON branch.
                                    if (temp1[0] == "19")
                                    {
                                        LRPara.Purview_new19 = optYn;
                                    }
                                    jObj1.Add("k" + temp1[0] + "|" + temp1[1], optYn);
                                }
                            }
                            else if (havepurview == 1)
                            {
                                if (temp1[0] == "19")
                                {
                                    LRPara.Purview_new19 = CheckData.Check_Int(cs[i].ToString());
                                }
                                //管理员的权限(0,浏览和禁止，1添加权限,2修改权限)
                                jObj1.Add("k" + temp1[0] + "|" + temp1[1], cs[i].ToString());
                            }
                        }
                        // optYn is still 0 for every JSON-path entry and for bitmask entries
                        // without their bit, so this supplies their '0'.
                        if (optYn == 0)
                        {
                            uploadsize += "0";
                        }
                        //设置权限组
                        if (PublicDataString.PermissionGroup.ContainsKey(temp1[0]))
                        {
                            string _key2 = PublicDataString.PermissionGroup[temp1[0]];
                            switch (_key2)
                            {
                               
                                case "k1":
                                    k1.Add(jObj1);
                                    break;
                                case "k2":
                                    k2.Add(jObj1);
                                    break;
                                case "k3":
                                    k3.Add(jObj1);
                                    break;
                                case "k4":
                                    k4.Add(jObj1);
                                    break;
                                case "k5":
                                    k5.Add(jObj1);
                                    break;
                                case "k6":
                                    k6.Add(jObj1);
                                    break;
                                case "k7":
                                    k7.Add(jObj1);
                                    break;
                                case "k8":
                                    k8.Add(jObj1);
                                    break;
                                case "k9":
                                    k9.Add(jObj1);
                                    break;
                                case "k10":
                                    k10.Add(jObj1);
                                    break;
                                default:
                                    break;
                            }
                            jObj1 = new JObject();
                        }
                    }
                }


                // Every group is added even when empty, so a completed loop always yields all ten
                // keys.
                jObj.Add("k1", k1);
                jObj.Add("k2", k2);
                jObj.Add("k3", k3);
                jObj.Add("k4", k4);
                jObj.Add("k5", k5);
                jObj.Add("k6", k6);
                jObj.Add("k7", k7);
                jObj.Add("k8", k8);
                jObj.Add("k9", k9);
                jObj.Add("k10", k10);
                // On the first call for a row still in bitmask form, this writes the html JSON,
                // turning the computed uploadsize into userauth. Later calls then take the JSON
                // path, and SysSetPermission can work on the row.
                if (dr != null && havepurview == 0)
                {
                    if (dr["name"] != DBNull.Value && dr["name"].ToString() != null)
                    {
                        if (dr["name"].ToString() == calluserid)
                        {
                            JObject fileobj = new JObject();
                            fileobj.Add("userauth", uploadsize);
                            fileobj.Add("filesize", dr["uploadsize"].ToString() == null ? "0" : dr["uploadsize"].ToString());
                            dr["html"] = fileobj.ToString(Newtonsoft.Json.Formatting.None);
                        }
                    }
                }
                if (dr != null)
                {
                    filesize = dr["uploadsize"].ToString();
                }
                isok = true;
            }
            catch (Exception e)
            {
                // errormsg returns the full exception text in the reply.
                errormsg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetPermission:" + e.ToString());
            }
            // These adds run after the catch, so a failed call still answers with success false
            // and whatever jObj holds: an empty object if the failure came before the groups were
            // added.
            resultObj.Add("operatorkind", jObj);

            resultObj.Add("uploadsize", filesize);

            resultObj.Add("success", isok);
            resultObj.Add("errormsg", errormsg);

            jobj.Add("method", "SysGetPermissionCallBack");
            jobj.Add("data", JsonConvert.SerializeObject(resultObj));

            return JsonConvert.SerializeObject(jobj);
        }

        /// <summary>
        /// Changes one permission of one operator. args[1] is JSON {name, purview}, where purview
        /// parses to [key, value], e.g. ["k66","2"]. The row must already hold html JSON with
        /// userauth, as SysGetPermission writes it; otherwise webjobj["userauth"] is null, the call
        /// throws and only a log line results. Always returns null, so the caller gets no
        /// confirmation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetPermission(List<string> args)
        {
            JObject jobj = new JObject();
            JObject resultObj = new JObject();

            try
            {
                JObject obj1 = JObject.Parse(args[1].ToString());

                string name = obj1["name"].ToString();//要修改的人
                // The purview value is converted to text and parsed again, so it may arrive either
                // as a JSON array or as a string holding one.
                JArray jary = JArray.Parse(obj1["purview"].ToString());

                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(name);
                string html = "";
                JObject webjobj = new JObject();
                var myType = typeof(operatorkind);
                if (dr != null)
                {
                    if (dr["html"].ToString() != "" && dr["html"] != null)
                    {
                        //用户权限
                        html = dr["html"].ToString();

                        webjobj = JObject.Parse(html);
                    }
                }

                char[] cs = webjobj["userauth"].ToString().ToCharArray();
                //页面上权限
                string[] temp_purview = ((string)PublicDataString.Premission).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // Same '0' padding as in SysGetPermission, keeping index i aligned with Premission
                // entry i.
                if (cs.Length < temp_purview.Length)
                {
                    string nulllstr = "";
                    for (int kk = 0; kk < temp_purview.Length - cs.Length; kk++)
                    {
                        nulllstr += "0";
                    }
                    cs = (webjobj["userauth"].ToString() + nulllstr).ToCharArray();
                }

                // The loop does not stop at the first match; every entry whose "k<code>" equals
                // jary[0] is handled. An unknown key changes no character, but html is still
                // rewritten below.
                for (int i = 0; i < temp_purview.Length; i++)
                {
                    string[] temp1 = temp_purview[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    // Nothing changes when the requested value equals the current character.
                    if (jary[0].ToString() == "k" + temp1[0])
                    {
                        //修改权限(0,修改权限(浏览和禁止，1添加权限,2修改权限) )
                        if (jary[1].ToString() != cs[i].ToString())
                        {
                            // Codes 222, 333 and 64 to 70 change only the userauth character. "0"
                            // and "1" are allowed for all of them, "2" only for 66, 68 and 70, and
                            // other values are ignored. For example, ["k66","2"] over '1' sets
                            // '2', while ["k64","2"] leaves it alone.
                            if (!(temp1[0] != "222" && temp1[0] != "333" && temp1[0] != "64" && temp1[0] != "65" && temp1[0] != "66" && temp1[0] != "67" && temp1[0] != "68" && temp1[0] != "69") || (temp1[0] == "70"))
                            {
                                if (jary[1].ToString() == "0")
                                {
                                    //浏览（暂时不想让它起到浏览作用，赋值为禁止）

                                    cs[i] = char.Parse("0");

                                }
                                else if (jary[1].ToString() == "1")
                                {
                                    cs[i] = char.Parse("1");

                                }
                                else if ((temp1[0] == "68" || temp1[0] == "66" || temp1[0] == "70") && jary[1].ToString() == "2")
                                {//修改权限
                                    cs[i] = char.Parse("2");

                                }
                            }
                            else
                            {
                                // Other codes keep two stores in step: the operatorkind bit in the
                                // numeric purview column, through CommonClass.RemovePurview or
                                // AddPurview, and the userauth character. Values other than "0"
                                // and "1" are ignored. A non-numeric purview cell makes long.Parse
                                // throw.
                                string key1 = (((long)Enum.Parse(myType, "k" + temp1[0]))).ToString();

                                if (jary[1].ToString() == "0")
                                {
                                    //设置为不具有添加权限
                                    long temp = CommonClass.RemovePurview(long.Parse(dr["purview"].ToString()), long.Parse(key1));
                                    cs[i] = char.Parse("0");
                                    dr["purview"] = temp;
                                }
                                else if (jary[1].ToString() == "1")
                                {
                                    //设置为具有添加权限
                                    long temp = CommonClass.AddPurview(long.Parse(dr["purview"].ToString()), long.Parse(key1));
                                    cs[i] = char.Parse("1");
                                    dr["purview"] = temp;
                                }

                            }
                        }

                    }
                }

                // Rebuilds the html cell from the edited userauth, with the row's uploadsize as
                // filesize.
                string new_html = new string(cs);

                JObject jObj1 = new JObject();
                jObj1.Add("userauth", new_html);
                jObj1.Add("filesize", dr["uploadsize"].ToString());

                dr["html"] = jObj1.ToString(Newtonsoft.Json.Formatting.None);
            }
            catch(Exception e)
            {
                MyDeBug.debug("FrmJSAPI_SysSetPermission:" + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Sets the column named by cellkey on the operator given in args[1] JSON {name, cellkey,
        /// cellvalue}, writing only when the text differs. args[1] is parsed outside the try, so
        /// malformed JSON or a missing args[1] throws to the caller instead of being logged. An
        /// unknown column, or a value the column rejects, is caught and logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdOperatorsCells(List<string> args)
        {
            JObject resultObj = new JObject();
            JObject jobj = new JObject();

            JObject obj1 = JObject.Parse(args[1].ToString());

            try
            {
                string name = obj1["name"].ToString();
                string key = obj1["cellkey"].ToString();
                string cellvalue = obj1["cellvalue"].ToString();

                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(name);
                if (dr != null)
                {
                    if (dr[key].ToString() != cellvalue)
                    {
                        dr[key] = cellvalue;
                        // Only a change to the current user's own friends list sets the
                        // save_friend_toswt flag; edits to other operators' friends do not.
                        if (key == "friends" && name == (string)LRPara.USERID)
                        {
                            save_friend_toswt = true;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysUpdOperatorsCells" + e.Message);
            }
            return null;
        }



        /// <summary>
        /// Expects args[1] to be JSON whose "data" field is itself JSON holding name, url and mac.
        /// It stores url in iplist and mac in maclist. dr is used without a null check, so an
        /// unknown name ends in the catch, which only logs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdip_mac(List<string> args)
        {
            JObject resultObj = new JObject();
            JObject jobj = new JObject();

            try
            {
                JObject obj1 = JObject.Parse(args[1].ToString());
                JObject obj2 = JObject.Parse(obj1["data"].ToString());
                string name = obj2["name"].ToString();
                string url = obj2["url"].ToString();
                string mac = obj2["mac"].ToString();
                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(name);
                dr["iplist"] = url;
                dr["maclist"] = mac;
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysUpdip_mac" + e.Message);
            }
            return null;
        }


        /// <summary>
        /// Same payload shape as SysUpdip_mac. Stores data.forbiddentime as text in the row's
        /// forbiddentime column; an unknown name or an unconvertible value is logged and dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdlogin_time(List<string> args)
        {
            JObject resultObj = new JObject();
            JObject jobj = new JObject();

            try
            {
                JObject obj1 = JObject.Parse(args[1].ToString());
                JObject obj2 = JObject.Parse(obj1["data"].ToString());
                string name = obj2["name"].ToString();
                string forbiddentime = obj2["forbiddentime"].ToString();
                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(name);
                dr["forbiddentime"] = forbiddentime;
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysUpdlogin_time" + e.Message);
            }
            return null;
        }



        /// <summary>
        /// Renames and re-passwords an operator from data {oldname, name, password}. The rename
        /// runs first because it reads the old name still held in dr1, which keys both the friends
        /// replacement and SynOnames. The password step runs whether or not the name changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysUpdUserNameAndPwd(List<string> args)
        {
            JObject resultObj = new JObject();
            JObject jobj = new JObject();

            try
            {
                JObject obj1 = JObject.Parse(args[1].ToString());
                JObject obj2 = JObject.Parse(obj1["data"].ToString());
                string oldname = obj2["oldname"].ToString();
                string name = obj2["name"].ToString();
                string password = obj2["password"].ToString();
                DataRow dr1 = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.FindByname(oldname);
                if (dr1 != null)
                {
                    if (dr1["name"].ToString() != name)
                    {
                        // Friends lists are '|'-delimited, and only a token with a pipe on both
                        // sides is replaced; e.g. "|u1|u2|" with u2 renamed to u3 becomes
                        // "|u1|u3|". Only current rows are scanned, and a row is assigned only
                        // when its text changed.
                        foreach (DataRow dr in ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.Select("", "", DataViewRowState.CurrentRows))
                        {
                            if (dr["friends"] != DBNull.Value && dr["friends"].ToString() != null)
                            {
                                string new_friends = dr["friends"].ToString().Replace("|" + dr1["name"] + "|", "|" + name + "|");
                                if (dr["friends"].ToString() != new_friends)
                                {
                                    dr["friends"] = new_friends;
                                }
                            }
                        }
                        // SynOnames maps an old name to its newest name, and renaming from the
                        // same old name again overwrites that entry. Entries are not chained:
                        // renaming u3 later adds a separate u3 key.
                        if (SystemPara.SynOnames.ContainsKey(dr1["name"].ToString()))
                        {
                            SystemPara.SynOnames[dr1["name"].ToString()] = name;
                        }
                        else {
                            SystemPara.SynOnames.Add(dr1["name"].ToString(), name);
                        }
                        dr1["name"] = name;

                    }

                    // The password is stored encrypted by LRPoint.Encrypt, keyed with SITEID minus
                    // its first three characters. A SITEID shorter than three characters makes
                    // Remove throw, and the exception is logged.
                    string new_pwd = LRPoint.Encrypt(password, ((string)LRPara.SITEID).Remove(0, 3));
                    if (dr1["password"].ToString() != new_pwd)
                    {
                        dr1["password"] = new_pwd;
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysUpdUserNameAndPwd" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Appends a new operator row from data {name, password} with fixed defaults. Its html is
        /// already in JSON form, so SysGetPermission reads its userauth directly instead of
        /// deriving it from the purview bitmask. Any exception while building or adding the row is
        /// caught and logged, and no row is added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysAddUserNameAndPwd(List<string> args)
        {
            JObject resultObj = new JObject();
            JObject jobj = new JObject();

            try
            {
                JObject obj1 = JObject.Parse(args[1].ToString());
                JObject obj2 = JObject.Parse(obj1["data"].ToString());
                string name = obj2["name"].ToString();
                string password = obj2["password"].ToString();


                DataRow dr = ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.NewRow();

                dr["name"] = name;
                dr["password"] = LRPoint.Encrypt(password, ((string)LRPara.SITEID).Remove(0, 3));
                dr["purview"] = 705;
                // This userauth is matched to Premission by position; SysGetPermission pads it
                // with '0' when Premission has more entries.
                dr["html"] = "{\"userauth\":\"1000001000000000000000000000100000000\",\"filesize\":\"0\"}";
                dr["maxline"] = 20;
                dr["Serverkind"] = "|0|";
                ((OperatorsDS_Ext)SystemPara.operatorsDS_Ext).Operators.Rows.Add(dr);
            }
            catch (Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys_SysAddUserNameAndPwd" + e.Message);
            }
            return null;
        }



        /// <summary>
        /// Asks another process, through SendProcessMessage, for the online state of the operator
        /// id in args[1], sending {action:"get_operatorstate", text:{siteid, userid, guserid}}.
        /// When LRPara.SWT_APPID is 0, it answers at once with ErrCallBack. Otherwise it returns
        /// null and names GetUserNameOnlineCallBack as the callback. On exception it returns "{}".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetUserNameOnline(List<string> args)
        {
            JObject errorObj = new JObject();
            JObject resultObj = new JObject();

            JObject jobj = new JObject();

            try
            {
                JObject jobj2 = new JObject();
                jobj2.Add("siteid", (string)LRPara.SITEID);
                jobj2.Add("userid", (string)LRPara.USERID);
                jobj2.Add("guserid", args[1].ToString());


                jobj["action"] = "get_operatorstate";
                jobj["text"] = jobj2;

                if (LRPara.SWT_APPID == 0)
                {
                    resultObj.Add("method", "ErrCallBack");
                    // errorObj is never filled, so data is always the text "{}".
                    resultObj.Add("data", JsonConvert.SerializeObject(errorObj));
                }
                else
                {
                    ProcessMessage pmessage = new ProcessMessage();
                    pmessage.msgtype = "SyvoNo";

                    pmessage.msgtext = JsonConvert.SerializeObject(jobj);
                    // sendid is this process's main window handle, as text.
                    pmessage.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();

                    pmessage.callbackfunction = "GetUserNameOnlineCallBack";
                    SendProcessMessage.Send(pmessage);

                    return null;
                }
            }
            catch(Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys-GetUserNameOnline:" + e.ToString());
            }

            return JsonConvert.SerializeObject(resultObj);
        }
    }
}
