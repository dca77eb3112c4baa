/*
 * Bridges a Chromium-hosted settings page to the site-parameter service for several configuration
 * screens: company details, a doctor-report screen, a robot layout and a doctor-detail switch. The
 * constructor registers JavaScript-callable functions, and the instance handlers do no network
 * work: each wraps the call's first argument (or an empty string) in a ModThreadBack with a task
 * name and queues it on the shared background thread. The public static methods do the network
 * work: they parse a JSON string into SetCompanyInfo_json_input, upload any new images through
 * UploadImg, flatten the fields into key/value settings and post them with
 * ServiceHelper.SetParameter, or read a fixed list of keys with ServiceHelper.GetParameter. Every
 * static method reads the site id from PublicData.Instance.InitData, so that data must be loaded
 * before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Chromium;
using IxreDor.Common;
using IxreDor.Model.Jsons;
using Chromium.Remote.Event;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// 固定参数设置类
    /// </summary>
    public class SetCompanyInfo : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Owning form, kept so ChooseImgFile can reach the browser and run script in the
        /// "frmInerind" frame; the static methods never touch it.
        /// </summary>
        frmMain pForm;
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal SetCompanyInfo(frmMain parentForm)
        {
            // Stores the form, then binds each JavaScript function name to a handler; the page
            // must call these exact strings, so renaming one here breaks the page's call with no
            // compile-time error.
            pForm = parentForm;
            
            //* @name:set_company_detail_info  //设置医院信息
            this.AddFunction("set_company_detail_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SetCompanyDetailInfo);
            //* @name:init_frm_inner_login_company_info   //初始化医院信息
            this.AddFunction("init_frm_inner_login_company_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(InitFrm);

            //* @name:set_company_detail_info_ym    //设置问一问医生
            this.AddFunction("set_company_detail_info_ym").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SetCompanyDetailInfoYM);
            //* @name:init_frm_ym_login_company_info      //初始化问一问医生
            this.AddFunction("init_frm_ym_login_company_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(InitFrmYM);

            //* @name:set_company_robot_info     //设置机器人配置
            this.AddFunction("set_company_robot_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SetCompanyRobotInfo);
            //* @name:init_frm_robot_info      //初始化机器人配置
            this.AddFunction("init_frm_robot_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(InitFrmRobot);

            //* @name:set_company_talkorset_info    //设置用户助手AI科室配置
            this.AddFunction("set_company_talkorset_info").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SetCompanyTalkorSet);
        }

        #endregion


        #region 设置公司信息详情

        /// <summary>
        /// 设置公司信息详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCompanyDetailInfo(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The page must pass at least one argument, since Arguments[0] is indexed directly;
            // the value is taken as text (the JSON form payload) and is not parsed on this thread.
            string param = e.Arguments[0].ToString();

            // The work is named only by TaskName and carries the raw JSON as Para; no return value
            // is set on e, so the JavaScript caller gets nothing back from this call.
            ModThreadBack backItem = new ModThreadBack();
            backItem.TaskName = "UpdateCompanyBaseInfo";
            backItem.Para = param;
            // Queuing hands the save to the shared background thread, so the image uploads and the
            // HTTP post in SetCompanyDetailInfoServer stay off the browser callback.
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }

        /// <summary>
        /// 设置公司信息详情-服务端执行方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setHeaderImgResult">是否成功保存标题图片</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IxreDor.Model.Jsons.SetParameter.SetParaResultModel SetCompanyDetailInfoServer(string param, out bool setHeaderImgResult)
        {
            // A blank or empty param leaves this default-constructed model in place, so every
            // field test below sees its default values instead of failing on a null model.
            var postInput = new Model.Jsons.SetCompanyInfo_json_input();

            if (!string.IsNullOrEmpty(param))
            {
                // Deserialization sits outside the try block, so JSON that Newtonsoft cannot map
                // onto the model throws out of this method rather than being logged and turned
                // into a null result.
                postInput = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Jsons.SetCompanyInfo_json_input>(param);
            }
            // Defaults to success; it only turns false if the header image upload below runs and
            // fails, and the caller receives it through the out parameter even when the method
            // returns null.
            setHeaderImgResult = true;
            try
            {
                // Server URLs collected for each image; they stay empty unless an upload succeeds
                // or an existing URL is carried over.
                string headImg = string.Empty;
                string bannerImg = string.Empty;
                string bannerImg2 = string.Empty;
                string bannerImg3 = string.Empty;

                // Holds the comma-joined carousel list sent as banner_img_lun; it is rewritten
                // after every non-blank slot so its final value ends at the highest slot that was
                // filled.
                string ImgBannerLunBoUrl = string.Empty;
                string bannerImgLunBo1 = string.Empty;  //轮播图1
                string bannerImgLunBo2 = string.Empty;  //轮播图2
                string bannerImgLunBo3 = string.Empty;  //轮播图3
                string bannerImgLunBo4 = string.Empty;  //轮播图4
                string bannerImgLunBo5 = string.Empty;  //轮播图5

                // Upload outcome flags start true so that a slot that was never uploaded counts as
                // successful when the flags are tested later.
                bool bannerImgResult = true; //轮播图
                bool bannerImg2Result = true; //轮播图2
                bool bannerImg3Result = true; //轮播图3

                bool ImgBannerLunBoResult = true;
                bool ImgBannerLunBoResult2 = true;
                bool ImgBannerLunBoResult3 = true;
                bool ImgBannerLunBoResult4 = true;
                bool ImgBannerLunBoResult5 = true;

                #region 上传图片
                // Unlike the carousel slots, no "http" test is made here, so any non-blank header
                // value other than "nologo.jpg" is sent to UploadImg.
                if (!string.IsNullOrWhiteSpace(postInput.Img) && postInput.Img != "nologo.jpg") //轮播图--标题图片
                {
                    // Strips a data-URL prefix: for "data:image/png;base64,XYZ" the comma index is
                    // found and Substring keeps "XYZ"; with no comma IndexOf gives -1, so
                    // Substring(0) passes the whole string unchanged.
                    int index = postInput.Img.IndexOf(",");
                    string imgUrl = postInput.Img.Substring(index + 1);
                    // On failure UploadImg sets headImg to the empty string and returns false,
                    // which later keeps header_img out of the settings list.
                    setHeaderImgResult = UploadImg(imgUrl, postInput.HeadImgFileex, out headImg);
                }

                // Each carousel slot is either an existing URL kept as is or a base64 image that
                // is uploaded first; a blank slot leaves its variable empty and does not touch the
                // joined list.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo1) )  //轮播图1
                {
                    if (postInput.ImgBannerLunBo1.Substring(0, 4) == "http") //轮播图1
                    {
                        // Values starting with "http" are stored unchanged, which lets URLs
                        // returned by an earlier save (base URL plus "file/...") be sent back
                        // without uploading again, provided QuickApp_Server_URL itself begins with
                        // "http".
                        bannerImgLunBo1 = postInput.ImgBannerLunBo1;
                        ImgBannerLunBoUrl = bannerImgLunBo1;
                    }
                    else
                    {                         
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo1))
                        {
                            int indexlunbo1 = postInput.ImgBannerLunBo1.IndexOf(",");
                            string imgUrllunbo1 = postInput.ImgBannerLunBo1.Substring(indexlunbo1 + 1);
                            // A failed upload leaves bannerImgLunBo1 empty, so the slot still
                            // takes its position in the joined list but contributes no text.
                            ImgBannerLunBoResult = UploadImg(imgUrllunbo1, postInput.BannerImgLunFileex1, out bannerImgLunBo1);

                            ImgBannerLunBoUrl = bannerImgLunBo1;
                        }                        
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo2) )  //轮播图2
                {
                    if (postInput.ImgBannerLunBo2.Substring(0, 4) == "http") //轮播图2
                    {
                        bannerImgLunBo2 = postInput.ImgBannerLunBo2;
                        // The joined list always includes every earlier slot, filled or not: with
                        // slot 1 blank and slot 2 "B" the result is ",B", and with both filled it
                        // is "A,B".
                        ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2;
                    }
                    else
                    {                        
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo2))
                        {
                            int indexlunbo2 = postInput.ImgBannerLunBo2.IndexOf(",");
                            string imgUrllunbo2 = postInput.ImgBannerLunBo2.Substring(indexlunbo2 + 1);
                            ImgBannerLunBoResult2 = UploadImg(imgUrllunbo2, postInput.BannerImgLunFileex2, out bannerImgLunBo2);

                            ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2;
                        }
                    }
                }

                // Slot 3 rebuilds the whole list from slots 1 to 3; with slots 1 and 3 set to "A"
                // and "C" and slot 2 blank, the value becomes "A,,C", keeping slot positions.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo3))  //轮播图3
                {
                    if (postInput.ImgBannerLunBo3.Substring(0, 4) == "http") //轮播图3
                    {
                        bannerImgLunBo3 = postInput.ImgBannerLunBo3;
                        ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3;
                    }
                    else
                    {                        
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo3))
                        {
                            int indexlunbo3 = postInput.ImgBannerLunBo3.IndexOf(",");
                            string imgUrllunbo3 = postInput.ImgBannerLunBo3.Substring(indexlunbo3 + 1);
                            ImgBannerLunBoResult3 = UploadImg(imgUrllunbo3, postInput.BannerImgLunFileex3, out bannerImgLunBo3);

                            ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3;
                        }
                    }
                }

                // Slot 4 extends the prefix the same way; if slot 4 is blank, the list built by
                // the last filled slot below it is kept unchanged.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo4))  //轮播图4
                {
                    if (postInput.ImgBannerLunBo4.Substring(0, 4) == "http") //轮播图4
                    {
                        bannerImgLunBo4 = postInput.ImgBannerLunBo4;
                        ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3 + "," + bannerImgLunBo4;
                    }
                    else
                    {                        
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo4))
                        {
                            int indexlunbo4 = postInput.ImgBannerLunBo4.IndexOf(",");
                            string imgUrllunbo4 = postInput.ImgBannerLunBo4.Substring(indexlunbo4 + 1);
                            ImgBannerLunBoResult4 = UploadImg(imgUrllunbo4, postInput.BannerImgLunFileex4, out bannerImgLunBo4);

                            ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3 + "," + bannerImgLunBo4;
                        }
                    }
                }

                // Slot 5 writes the full five-position list; with only slot 5 filled as "E" the
                // result is ",,,,E", so the positions of empty slots are preserved.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo5))  //轮播图5
                {
                    if (postInput.ImgBannerLunBo5.Substring(0, 4) == "http") //轮播图5
                    {
                        bannerImgLunBo5 = postInput.ImgBannerLunBo5;
                        ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3 + "," + bannerImgLunBo4 + "," + bannerImgLunBo5;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo5))
                        {
                            int indexlunbo5 = postInput.ImgBannerLunBo5.IndexOf(",");
                            string imgUrllunbo5 = postInput.ImgBannerLunBo5.Substring(indexlunbo5 + 1);
                            ImgBannerLunBoResult5 = UploadImg(imgUrllunbo5, postInput.BannerImgLunFileex5, out bannerImgLunBo5);

                            ImgBannerLunBoUrl = bannerImgLunBo1 + "," + bannerImgLunBo2 + "," + bannerImgLunBo3 + "," + bannerImgLunBo4 + "," + bannerImgLunBo5;
                        }
                    }
                }


                // The second banner is uploaded only when it is non-blank and not "nologo.jpg"; it
                // has no "http" branch, so any other value is treated as image data.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBanner2)
                    && postInput.ImgBanner2 != "nologo.jpg")         //轮播图
                {
                    int index = postInput.ImgBanner2.IndexOf(",");
                    string imgUrlbanner = postInput.ImgBanner2.Substring(index + 1);
                    bannerImg2Result = UploadImg(imgUrlbanner, postInput.BannerImgFileex2, out bannerImg2);
                }
                // Same rule as banner 2 for the third banner, with its own file extension field.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBanner3)
                    && postInput.ImgBanner3 != "nologo.jpg")
                {
                    int index2 = postInput.ImgBanner3.IndexOf(",");
                    string imgUrlbanner2 = postInput.ImgBanner3.Substring(index2 + 1);
                    bannerImg3Result = UploadImg(imgUrlbanner2, postInput.BannerImgFileex3, out bannerImg3);

                }

                #endregion

                #region 设置部门
                // Builds two department strings: names joined by commas and name/instruction pairs
                // joined by pipes.
                StringBuilder sbDepartmentInstruction = new StringBuilder();
                StringBuilder sbDepartmentName = new StringBuilder();

                // Count() is the LINQ extension, so a null DepartmentList throws
                // ArgumentNullException here, which is caught and turns the whole save into a null
                // result.
                if (postInput.DepartmentList.Count() > 0)
                {
                    foreach (var department in postInput.DepartmentList)
                    {
                        sbDepartmentName.Append(department.Name + ",");
                        // Each department adds "Name_Instruction|": departments ("A","x") and
                        // ("B","y") give "A_x|B_y|" for instructions and "A,B," for names before
                        // trimming.
                        sbDepartmentInstruction.AppendFormat("{0}_{1}|", department.Name, department.Instruction);
                    }
                }                

                #endregion

                // For the default names "rmb_pay.png" and "nologo.jpg" the banner 2 result is
                // cleared and marked successful, so the check at the settings list still adds
                // banner_img2 but with an empty value.
                if (postInput.ImgBanner2 == "rmb_pay.png" || postInput.ImgBanner2 == "nologo.jpg" ) //RMB支付图片为默认，则不修改
                {
                    bannerImg2 = "";
                    bannerImg2Result = true;
                }
                // Same override for banner 3 with its own default name "qm_girl.png".
                if (postInput.ImgBanner3 == "qm_girl.png" || postInput.ImgBanner3 == "nologo.jpg" ) //钱码图片为默认，则不修改
                {
                    bannerImg3 = "";
                    bannerImg3Result = true;
                }


                // Only touches local values; bannerImg is never sent in this method's settings
                // list.
                if (postInput.ImgBanner == "nologo.jpg")        //微信广告图是nologo.jpg，则不修改
                {
                    bannerImg = "";
                    bannerImgResult = true;
                }
                // Because the header upload was skipped for "nologo.jpg", this makes headImg empty
                // and the flag true, so the header_img check below still adds the key with an
                // empty string.
                if (postInput.Img == "nologo.jpg") //标题图片是nologo.jpg，则不修改
                {
                    headImg = "";
                    setHeaderImgResult = true;
                }

                // The settings list is the request body: each entry is a key the service stores
                // for the site, and only the entries added here are sent.
                List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue> postModel = new List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue>();
                // TrimEnd('|') removes only the trailing pipe, so "A_x|B_y|" is stored as
                // "A_x|B_y".
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "department_instruction", value = sbDepartmentInstruction.ToString().TrimEnd('|') });
                // The names string ends with a comma rather than a pipe, so this TrimEnd leaves
                // "A,B," unchanged.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "department_name", value = sbDepartmentName.ToString().TrimEnd('|') });
                // banner_img_lun is always sent, so a form with all five slots blank stores an
                // empty carousel list.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "banner_img_lun", value = ImgBannerLunBoUrl });

                // banner_img2 is added only if the form had a value and the upload (or the
                // default-name override) counted as success; a failed upload leaves the key out
                // entirely.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBanner2) && bannerImg2Result)           //轮播图2
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "banner_img2", value = bannerImg2 });
                }
                if (!string.IsNullOrWhiteSpace(postInput.ImgBanner3) && bannerImg3Result)           //轮播图3
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "banner_img3", value = bannerImg3 });
                }
                // header_img follows the same rule: sent when Img is non-blank and
                // setHeaderImgResult is true, so a failed header upload both omits the key and
                // reports false through the out parameter.
                if (!string.IsNullOrWhiteSpace(postInput.Img) && setHeaderImgResult)
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "header_img", value = headImg });
                }
                
                // The address is added unconditionally, even when blank, unlike the optional
                // fields that follow.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "addr", value = postInput.Address });
                // From here each text field is sent only when non-blank, so leaving a field empty
                // adds no entry for that key to this request.
                if (!string.IsNullOrWhiteSpace(postInput.CompanyName))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "CompanyName", value = postInput.CompanyName });
                }
                if (!string.IsNullOrWhiteSpace(postInput.CompanyTitile))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "CompanyTitile", value = postInput.CompanyTitile });
                }
                // The model property CompanyAdminnote is written under the key "Companyadminnote";
                // the key spelling must match the one InitFrmServer requests.
                if (!string.IsNullOrWhiteSpace(postInput.CompanyAdminnote))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "Companyadminnote", value = postInput.CompanyAdminnote });
                }
                if (!string.IsNullOrWhiteSpace(postInput.DoctorCount))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "doctorcount", value = postInput.DoctorCount });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Tel))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "tel", value = postInput.Tel });
                }                
                if (!string.IsNullOrWhiteSpace(postInput.WeChat))
                {
                    postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "wechat", value = postInput.WeChat });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Quality))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "quality", value = postInput.Quality });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Feature))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "feature", value = postInput.Feature });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Summary))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "summary", value = postInput.Summary });
                }
                if (!string.IsNullOrWhiteSpace(postInput.MenuNames))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "menunames", value = postInput.MenuNames });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Expertdesc))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "expertdesc", value = postInput.Expertdesc });
                }
                if (!string.IsNullOrWhiteSpace(postInput.Firstmsg))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "firstmsg", value = postInput.Firstmsg });
                }                
                if (!string.IsNullOrWhiteSpace(postInput.WeChatList))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "wechatlist", value = postInput.WeChatList });
                }
                if (!string.IsNullOrWhiteSpace(postInput.BannelInterval))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "bannelinterval", value = postInput.BannelInterval });
                }
                if (!string.IsNullOrWhiteSpace(postInput.ContentUrl))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "contenturl", value = postInput.ContentUrl });
                }
                // ContentName is stored under the key "jobnamelist", not under a name derived from
                // the property.
                if (!string.IsNullOrWhiteSpace(postInput.ContentName))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "jobnamelist", value = postInput.ContentName });
                }
                // Wraps the settings in one request for the current site id, so every key above is
                // written for that site in a single call.
                IxreDor.Model.Jsons.SetCompanyInfo.SetParameterRquestModel requestModel
                    = new Model.Jsons.SetCompanyInfo.SetParameterRquestModel()
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        settings = postModel
                    };

                // The service's result model is passed straight back; a null return from this
                // method means an exception occurred and was logged.
                return IxreDor.Common.ServiceHelper.SetParameter(requestModel);
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including one thrown by Substring or by the
                // department loop, is logged under this tag and ends the save with null.
                Common.ErrorLog.AddDebug("set_company_detail_info", ex);
                return null;
            }
        }

        #endregion


        #region 初始化公司信息详情
        /// <summary>
        /// 初始化公司信息详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitFrm(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Returns without queuing when the site is flagged past due, so the page receives no
            // load for that case.
            if (PublicClass.isSitePastDue)
                return;
            // Also skips the load when isAdmin holds the literal "普通"; the check compares the
            // exact string.
            if (PublicClass.isAdmin == "普通")
                return;
            // The load needs no input, so an empty Para is queued under the task name
            // "InitCompanyInfo".
            string param = "";
            ModThreadBack backItem = new ModThreadBack();
            backItem.TaskName = "InitCompanyInfo";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }



        /// <summary>
        /// 初始化公司信息详情-服务端执行方法
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string InitFrmServer()
        {
            try
            {
                // The 22 keys requested for the company form; a key saved by
                // SetCompanyDetailInfoServer is only read back if it appears in this array.
                string[] settings = new string[] { "quality", "summary", "feature", "firstmsg", "CompanyTitile", "CompanyName", "header_img", "Companyadminnote", "banner_img_lun", "doctorcount", "tel", "addr", "department_instruction", "menunames", "expertdesc", "banner_img2", "banner_img3", "wechatlist", "bannelinterval", "wechat", "contenturl", "jobnamelist" };
                // Returns the service's response text unchanged, leaving parsing to whoever
                // receives it.
                string serverResult = IxreDor.Common.ServiceHelper.GetParameter(Common.PublicData.Instance.InitData.WebSiteID, settings);
                return serverResult;
            }
            catch (Exception ex)
            {
                // On failure the empty string is returned, so callers see "" both for an error and
                // for a response that was itself empty.
                Common.ErrorLog.AddDebug("init_frm_inner_login_company_info", ex);
                return "";
            }
        }
        #endregion

        #region 设置医生报告配置

        /// <summary>
        /// 初始化医生报告配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitFrmYM(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Queues the doctor-report load with an empty Para; unlike InitFrm, there is no
            // past-due or admin check before queuing.
            string param = "";
            ModThreadBack backItem = new ModThreadBack();
            backItem.TaskName = "InitCompanyInfoYM";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }


        /// <summary>
        /// 初始化医生报告配置
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string InitFrmServerYM()
        {
            try
            {
                // The first 22 keys match InitFrmServer, followed by the seven keys that
                // SetCompanyDetailInfoYMServer writes (four doctorreport keys, menuconfiglist,
                // bannerConfig and theme), 29 in all.
                string[] settings = new string[] { "quality", "summary", "feature", "firstmsg", "CompanyTitile", "CompanyName", "header_img", "Companyadminnote", "banner_img_lun", "doctorcount", "tel", "addr", "department_instruction", "menunames", "expertdesc", "banner_img2", "banner_img3", "wechatlist", "bannelinterval", "wechat", "contenturl", "jobnamelist", "doctorreport_thejob", "doctorreport_doctorname", "doctorreport_count", "doctorreport_solved", "menuconfiglist", "bannerConfig", "theme" };
                string serverResult = IxreDor.Common.ServiceHelper.GetParameter(Common.PublicData.Instance.InitData.WebSiteID, settings);
                return serverResult;
            }
            catch (Exception ex)
            {
                // This uses the same log tag as InitFrmServer, so failures from the two loads
                // appear under one name in the debug log.
                Common.ErrorLog.AddDebug("init_frm_inner_login_company_info", ex);
                return "";
            }
        }


        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <param name="fileex"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool UploadImg(string imgUrl, string fileex, out string serverPath)
        {
            try
            {
                // The upload endpoint is QuickApp_Server_URL with "system/imgup" appended
                // directly, so the base URL is expected to end with a slash.
                string requestUrl = PublicData.Instance.InitData.QuickApp_Server_URL + "system/imgup";

                // The body carries the site id, the file extension and the base64 text with any
                // data-URL prefix already removed by the caller.
                IxreDor.Model.Jsons.UploadImgRequestModel requestModel = new Model.Jsons.UploadImgRequestModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    fileex = fileex,
                    imgbase64 = imgUrl
                };

                // Posts the serialized request as JSON and takes the raw response text; a
                // transport failure thrown here is caught below and reported as false.
                var upImgResult = IxreDor.Common.HttpUtil.SendHttpPost(requestUrl, Newtonsoft.Json.JsonConvert.SerializeObject(requestModel));

                // If the response parses to null, reading success below throws and the catch
                // returns false with an empty path.
                Model.Jsons.UploadImage.UploadImgResult postResult = Newtonsoft.Json.JsonConvert.DeserializeObject<IxreDor.Model.Jsons.UploadImage.UploadImgResult>(upImgResult);

                // The pause runs after every parsed response, success or not, so each upload costs
                // at least half a second and a save with many slots waits that long for each one.
                System.Threading.Thread.Sleep(500);   //等待500毫秒，防止出现上传之后还未生成图片访问失败的情况

                if (postResult.success)
                {
                    // Backslashes in the returned relative path become forward slashes so the path
                    // works in a URL: "a\\b.png" becomes "a/b.png".
                    postResult.imgurl = postResult.imgurl.Replace("\\", "/");
                    // The public address is the base URL plus "file/" plus the relative path, e.g.
                    // base + "file/a/b.png"; the carousel code later recognises such values by
                    // their "http" prefix.
                    serverPath = PublicData.Instance.InitData.QuickApp_Server_URL + "file/" + postResult.imgurl;
                    return true;
                }

                // A response with success false yields false and an empty path, which the callers
                // place into their joined lists as an empty slot.
                serverPath = "";
                return false;
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on every path, so the exception path also
                // sets it to empty before logging.
                serverPath = "";
                Common.ErrorLog.AddDebug("SetCompanyInfo_UploadImg_Exception", ex);
                return false;
            }
        }

        /// <summary>
        /// 选择对话框选择文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChooseImgFile(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Lets the user pick a local png, jpg or jpeg file and sends it to the page as base64;
            // it is an instance method because it needs pForm.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "图片文件(*.png;*.jpg;*.jpeg)|*.png;*.jpg;*.jpeg";

            // ShowDialog is modal, so this handler blocks until the user confirms or cancels;
            // cancelling skips everything and only disposes the dialog.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string filePath = System.IO.Path.GetFullPath(dlg.FileName);
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                // Files longer than this byte count are rejected and the page is told through
                // ResetImgFrmItem with the size message instead of receiving image data.
                if (fileInfo.Length > 30721111L)
                {
                    // The message is passed through SerializeObject so it arrives as a quoted,
                    // escaped JavaScript string literal inside the generated call.
                    pForm.Chromium.Browser.GetFrame("frmInerind").ExecuteJavaScript("ResetImgFrmItem(" + Newtonsoft.Json.JsonConvert.SerializeObject("图片大小不能超过30MB！") + ");");
                }
                else
                {
                    // The base64 text carries no "data:" prefix; if reading fails FileToBase64
                    // returns "", and that empty string is still passed to the page.
                    string jsonUrl = FileToBase64(filePath);
                    // Serialization again turns the base64 into a valid JS string literal before
                    // it is embedded in the LoadImgHeadImg call run in the "frmInerind" frame.
                    pForm.Chromium.Browser.GetFrame("frmInerind").ExecuteJavaScript("LoadImgHeadImg(" + Newtonsoft.Json.JsonConvert.SerializeObject(jsonUrl) + ");");
                }

            }
            // The dialog is disposed after either outcome of ShowDialog; an exception thrown above
            // would skip this line.
            dlg.Dispose();
        }

        /// <summary>
        /// 将指定文件转换成Base64字符串
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FileToBase64(string filepath)
        {
            // Returns the whole file as base64, or "" when the file is empty or cannot be read.
            string imgData = "";
            FileStream fs = null;
            try
            {
                FileInfo fi = new FileInfo(filepath);
                // FileMode.Open throws for a missing file, which is caught below, logged, and
                // gives "".
                fs = new FileStream(filepath, FileMode.Open);
                // The buffer is sized from FileInfo.Length, so the file is read in a single Read
                // call into an array of exactly that size.
                byte[] imgByte = new byte[fi.Length];
                int imgLen = fs.Read(imgByte, 0, imgByte.Length);
                fs.Flush();
                // Base64 is produced only when Read returned at least one byte, so a zero-length
                // file yields "".
                if (imgLen > 0) imgData = Convert.ToBase64String(imgByte);
            }
            catch (Exception exp)
            {
                IxreDor.Common.ErrorLog.AddDebug("常用工具-图片转BASE64字符串", exp);
            }
            finally
            {
                // The finally block closes the stream on both the success and the exception path;
                // fs is null only if the FileStream constructor itself threw.
                if (fs != null) fs.Close(); //关闭流   
            }
            return imgData;
        }

        /// <summary>
        /// 将指定文件转换成Base64字符串
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ImgToBase64String(string filePath)
        {
            // The Bitmap is created outside the try, so a missing or unreadable image file throws
            // to the caller instead of returning "".
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(filePath);

            try
            {
                MemoryStream ms = new MemoryStream();
                // The image is re-encoded as GIF regardless of its source format, so the base64
                // describes GIF data, not the original file bytes.
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                byte[] arr = new byte[ms.Length];
                // The stream must be rewound after Save, because Save leaves the position at the
                // end and Read would otherwise copy nothing.
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                string strbaser64 = Convert.ToBase64String(arr);
                return strbaser64;
            }
            catch (Exception)
            {
                // Any failure while encoding returns "" rather than throwing.
                return "";
            }
        }
        #endregion

        #region 设置问一问医生配置信息


        /// <summary>
        /// 设置问一问医生配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCompanyDetailInfoYM(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Same pattern as SetCompanyDetailInfo: the first argument is taken as the form JSON
            // and queued unparsed.
            string param = e.Arguments[0].ToString();

            ModThreadBack backItem = new ModThreadBack();
            // Queued under "UpdateCompanyBaseInfoYM"; the matching work is in
            // SetCompanyDetailInfoYMServer, which reads the same input model.
            backItem.TaskName = "UpdateCompanyBaseInfoYM";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }

        /// <summary>
        /// 设置问一问医生配置信息-服务端执行方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setHeaderImgResult">是否成功保存标题图片</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IxreDor.Model.Jsons.SetParameter.SetParaResultModel SetCompanyDetailInfoYMServer(string param, out bool setHeaderImgResult)
        {
            // As in SetCompanyDetailInfoServer, an empty param keeps a default model and malformed
            // JSON throws before the try block is entered.
            var postInput = new Model.Jsons.SetCompanyInfo_json_input();

            if (!string.IsNullOrEmpty(param))
            {
                postInput = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Jsons.SetCompanyInfo_json_input>(param);
            }
            // Stays true unless the header upload below runs and fails.
            setHeaderImgResult = true;
            try
            {
                // bannerImg2 is never assigned from an upload in this method, so it stays empty
                // for the rest of the method.
                string header_img = string.Empty;
                string bannerImg2 = string.Empty;

                // Five list strings, one per group of five slots: slots 1 to 5 go to
                // banner_img_lun and the later groups go to the four doctorreport keys.
                string ImgBannerLunBoUrl = string.Empty;  //服务数据轮播图
                string ImgBannerLunBoUrl2 = string.Empty;  //广告轮播图
                string ImgBannerLunBoUrl3 = string.Empty;
                string ImgBannerLunBoUrl4 = string.Empty;
                string ImgBannerLunBoUrl5 = string.Empty;  //窗口图

                // One URL per slot for all 25 slots; each starts empty so a blank or failed slot
                // contributes empty text to its group's list.
                string lunBoImg1 = string.Empty, lunBoImg2 = string.Empty, lunBoImg3 = string.Empty, lunBoImg4 = string.Empty, lunBoImg5 = string.Empty;
                string lunBoImg6 = string.Empty, lunBoImg7 = string.Empty, lunBoImg8 = string.Empty, lunBoImg9 = string.Empty, lunBoImg10 = string.Empty;
                string lunBoImg11 = string.Empty, lunBoImg12 = string.Empty, lunBoImg13 = string.Empty, lunBoImg14 = string.Empty, lunBoImg15 = string.Empty;
                string lunBoImg16 = string.Empty, lunBoImg17 = string.Empty, lunBoImg18 = string.Empty, lunBoImg19 = string.Empty, lunBoImg20 = string.Empty;
                string lunBoImg21 = string.Empty, lunBoImg22 = string.Empty, lunBoImg23 = string.Empty, lunBoImg24 = string.Empty, lunBoImg25 = string.Empty;

                //轮播图上传结果
                bool lunBoImgResult1 = true, lunBoImgResult2 = true, lunBoImgResult3 = true, lunBoImgResult4 = true, lunBoImgResult5 = true;
                // Upload flags start true, so slots that were never uploaded count as successful.
                bool lunBoImgResult6 = true, lunBoImgResult7 = true, lunBoImgResult8 = true, lunBoImgResult9 = true, lunBoImgResult10 = true;
                bool lunBoImgResult11 = true, lunBoImgResult12 = true, lunBoImgResult13 = true, lunBoImgResult14 = true, lunBoImgResult15 = true;
                bool lunBoImgResult16 = true, lunBoImgResult17 = true, lunBoImgResult18 = true, lunBoImgResult19 = true, lunBoImgResult20 = true;
                bool lunBoImgResult21 = true, lunBoImgResult22 = true, lunBoImgResult23 = true, lunBoImgResult24 = true, lunBoImgResult25 = true;

                // Starts true, so if the form sends ImgBanner2 the banner_img2 check below adds an
                // entry holding the empty bannerImg2.
                bool bannerImg2Result = true;

                #region 上传图片
                // Header handling matches the company form: any non-blank value other than
                // "nologo.jpg" is uploaded after stripping everything up to the first comma.
                if (!string.IsNullOrWhiteSpace(postInput.Img) && postInput.Img != "nologo.jpg")  //标题图片
                {
                    int index = postInput.Img.IndexOf(",");
                    string imgUrl = postInput.Img.Substring(index + 1);
                    setHeaderImgResult = UploadImg(imgUrl, postInput.HeadImgFileex, out header_img);
                }

                #region 服务数据轮播图 
                // Slots 1 to 5 follow the company form's rule: a value starting with "http" is
                // kept, anything else is uploaded, and the group list is rebuilt up to the current
                // slot.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo1))  //轮播图1
                {
                    // A slot value shorter than four characters makes Substring throw, which is
                    // caught, logged, and makes the whole save return null.
                    if (postInput.ImgBannerLunBo1.Substring(0, 4) == "http")
                    {
                        lunBoImg1 = postInput.ImgBannerLunBo1;
                        ImgBannerLunBoUrl = lunBoImg1;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo1))
                        {
                            int indexlunbo1 = postInput.ImgBannerLunBo1.IndexOf(",");
                            string imgUrllunbo1 = postInput.ImgBannerLunBo1.Substring(indexlunbo1 + 1);
                            lunBoImgResult1 = UploadImg(imgUrllunbo1, postInput.BannerImgLunFileex1, out lunBoImg1);

                            ImgBannerLunBoUrl = lunBoImg1;
                        }
                    }
                }

                // Within a group each slot rebuilds the list from the group's first slot, so with
                // slot 1 blank and slot 2 "B" the list is ",B".
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo2))  //轮播图2
                {
                    if (postInput.ImgBannerLunBo2.Substring(0, 4) == "http")
                    {
                        lunBoImg2 = postInput.ImgBannerLunBo2;
                        ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo2))
                        {
                            int indexlunbo2 = postInput.ImgBannerLunBo2.IndexOf(",");
                            string imgUrllunbo2 = postInput.ImgBannerLunBo2.Substring(indexlunbo2 + 1);
                            lunBoImgResult2 = UploadImg(imgUrllunbo2, postInput.BannerImgLunFileex2, out lunBoImg2);

                            ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo3))  //轮播图3
                {
                    if (postInput.ImgBannerLunBo3.Substring(0, 4) == "http")
                    {
                        lunBoImg3 = postInput.ImgBannerLunBo3;
                        ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo3))
                        {
                            int indexlunbo3 = postInput.ImgBannerLunBo3.IndexOf(",");
                            string imgUrllunbo3 = postInput.ImgBannerLunBo3.Substring(indexlunbo3 + 1);
                            lunBoImgResult3 = UploadImg(imgUrllunbo3, postInput.BannerImgLunFileex3, out lunBoImg3);

                            ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo4))  //轮播图4
                {
                    if (postInput.ImgBannerLunBo4.Substring(0, 4) == "http")
                    {
                        lunBoImg4 = postInput.ImgBannerLunBo4;
                        ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3 + "," + lunBoImg4;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo4))
                        {
                            int indexlunbo4 = postInput.ImgBannerLunBo4.IndexOf(",");
                            string imgUrllunbo4 = postInput.ImgBannerLunBo4.Substring(indexlunbo4 + 1);
                            lunBoImgResult4 = UploadImg(imgUrllunbo4, postInput.BannerImgLunFileex4, out lunBoImg4);

                            ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3 + "," + lunBoImg4;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo5))  //轮播图5
                {
                    if (postInput.ImgBannerLunBo5.Substring(0, 4) == "http")
                    {
                        lunBoImg5 = postInput.ImgBannerLunBo5;
                        ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3 + "," + lunBoImg4 + "," + lunBoImg5;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo5))
                        {
                            int indexlunbo5 = postInput.ImgBannerLunBo5.IndexOf(",");
                            string imgUrllunbo5 = postInput.ImgBannerLunBo5.Substring(indexlunbo5 + 1);
                            lunBoImgResult5 = UploadImg(imgUrllunbo5, postInput.BannerImgLunFileex5, out lunBoImg5);

                            ImgBannerLunBoUrl = lunBoImg1 + "," + lunBoImg2 + "," + lunBoImg3 + "," + lunBoImg4 + "," + lunBoImg5;
                        }
                    }
                }
                #endregion

                #region 广告轮播图
                // Slots 6 to 10 build ImgBannerLunBoUrl2, which later becomes the list inside
                // doctorreport_thejob; slot 6 starts the list on its own.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo6))  //轮播图6
                {
                    if (postInput.ImgBannerLunBo6.Substring(0, 4) == "http")
                    {
                        lunBoImg6 = postInput.ImgBannerLunBo6;
                        // Slot 6 resets the second list to just its own URL, since it is the first
                        // position of its group.
                        ImgBannerLunBoUrl2 = lunBoImg6;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo6))
                        {
                            int indexlunbo6 = postInput.ImgBannerLunBo6.IndexOf(",");
                            string imgUrllunbo6 = postInput.ImgBannerLunBo6.Substring(indexlunbo6 + 1);
                            lunBoImgResult6 = UploadImg(imgUrllunbo6, postInput.BannerImgLunFileex6, out lunBoImg6);

                            ImgBannerLunBoUrl2 = lunBoImg6;
                        }
                    }
                }

                // Slot 7 joins slots 6 and 7; with slot 6 blank the list starts with a comma, e.g.
                // ",G".
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo7))  //轮播图7
                {
                    if (postInput.ImgBannerLunBo7.Substring(0, 4) == "http")
                    {
                        lunBoImg7 = postInput.ImgBannerLunBo7;
                        ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo7))
                        {
                            int indexlunbo7 = postInput.ImgBannerLunBo7.IndexOf(",");
                            string imgUrllunbo7 = postInput.ImgBannerLunBo7.Substring(indexlunbo7 + 1);
                            lunBoImgResult7 = UploadImg(imgUrllunbo7, postInput.BannerImgLunFileex7, out lunBoImg7);

                            ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo8))  //轮播图8
                {
                    if (postInput.ImgBannerLunBo8.Substring(0, 4) == "http")
                    {
                        lunBoImg8 = postInput.ImgBannerLunBo8;
                        ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo8))
                        {
                            int indexlunbo8 = postInput.ImgBannerLunBo8.IndexOf(",");
                            string imgUrllunbo8 = postInput.ImgBannerLunBo8.Substring(indexlunbo8 + 1);
                            lunBoImgResult8 = UploadImg(imgUrllunbo8, postInput.BannerImgLunFileex8, out lunBoImg8);

                            ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo9))  //轮播图9
                {
                    if (postInput.ImgBannerLunBo9.Substring(0, 4) == "http")
                    {
                        lunBoImg9 = postInput.ImgBannerLunBo9;
                        ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8 + "," + lunBoImg9;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo9))
                        {
                            int indexlunbo9 = postInput.ImgBannerLunBo9.IndexOf(",");
                            string imgUrllunbo9 = postInput.ImgBannerLunBo9.Substring(indexlunbo9 + 1);
                            lunBoImgResult9 = UploadImg(imgUrllunbo9, postInput.BannerImgLunFileex9, out lunBoImg9);

                            ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8 + "," + lunBoImg9;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo10))  //轮播图10
                {
                    if (postInput.ImgBannerLunBo10.Substring(0, 4) == "http")
                    {
                        lunBoImg10 = postInput.ImgBannerLunBo10;
                        ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8 + "," + lunBoImg9 + "," + lunBoImg10;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo10))
                        {
                            int indexlunbo10 = postInput.ImgBannerLunBo10.IndexOf(",");
                            string imgUrllunbo10 = postInput.ImgBannerLunBo10.Substring(indexlunbo10 + 1);
                            lunBoImgResult10 = UploadImg(imgUrllunbo10, postInput.BannerImgLunFileex10, out lunBoImg10);

                            ImgBannerLunBoUrl2 = lunBoImg6 + "," + lunBoImg7 + "," + lunBoImg8 + "," + lunBoImg9 + "," + lunBoImg10;
                        }
                    }
                }


                // Slots 11 to 15 form the third group, ImgBannerLunBoUrl3, sent inside
                // doctorreport_doctorname; a group's list stays empty when all five of its slots
                // are blank.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo11))  //轮播图11
                {
                    if (postInput.ImgBannerLunBo11.Substring(0, 4) == "http")
                    {
                        lunBoImg11 = postInput.ImgBannerLunBo11;
                        ImgBannerLunBoUrl3 = lunBoImg11;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo11))
                        {
                            int indexlunbo11 = postInput.ImgBannerLunBo11.IndexOf(",");
                            string imgUrllunbo11 = postInput.ImgBannerLunBo11.Substring(indexlunbo11 + 1);
                            lunBoImgResult11 = UploadImg(imgUrllunbo11, postInput.BannerImgLunFileex11, out lunBoImg11);

                            ImgBannerLunBoUrl3 = lunBoImg11;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo12))  //轮播图12
                {
                    if (postInput.ImgBannerLunBo12.Substring(0, 4) == "http")
                    {
                        lunBoImg12 = postInput.ImgBannerLunBo12;
                        ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo12))
                        {
                            int indexlunbo12 = postInput.ImgBannerLunBo12.IndexOf(",");
                            string imgUrllunbo12 = postInput.ImgBannerLunBo12.Substring(indexlunbo12 + 1);
                            lunBoImgResult12 = UploadImg(imgUrllunbo12, postInput.BannerImgLunFileex12, out lunBoImg12);

                            ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo13))  //轮播图13
                {
                    if (postInput.ImgBannerLunBo13.Substring(0, 4) == "http")
                    {
                        lunBoImg13 = postInput.ImgBannerLunBo13;
                        ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo13))
                        {
                            int indexlunbo13 = postInput.ImgBannerLunBo13.IndexOf(",");
                            string imgUrllunbo13 = postInput.ImgBannerLunBo13.Substring(indexlunbo13 + 1);
                            lunBoImgResult13 = UploadImg(imgUrllunbo13, postInput.BannerImgLunFileex13, out lunBoImg13);

                            ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo14))  //轮播图14
                {
                    if (postInput.ImgBannerLunBo14.Substring(0, 4) == "http")
                    {
                        lunBoImg14 = postInput.ImgBannerLunBo14;
                        ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13 + "," + lunBoImg14;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo14))
                        {
                            int indexlunbo14 = postInput.ImgBannerLunBo14.IndexOf(",");
                            string imgUrllunbo14 = postInput.ImgBannerLunBo14.Substring(indexlunbo14 + 1);
                            lunBoImgResult14 = UploadImg(imgUrllunbo14, postInput.BannerImgLunFileex14, out lunBoImg14);

                            ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13 + "," + lunBoImg14;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo15))  //轮播图15
                {
                    if (postInput.ImgBannerLunBo15.Substring(0, 4) == "http")
                    {
                        lunBoImg15 = postInput.ImgBannerLunBo15;
                        ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13 + "," + lunBoImg14 + "," + lunBoImg15;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo15))
                        {
                            int indexlunbo15 = postInput.ImgBannerLunBo15.IndexOf(",");
                            string imgUrllunbo15 = postInput.ImgBannerLunBo15.Substring(indexlunbo15 + 1);
                            lunBoImgResult15 = UploadImg(imgUrllunbo15, postInput.BannerImgLunFileex15, out lunBoImg15);

                            ImgBannerLunBoUrl3 = lunBoImg11 + "," + lunBoImg12 + "," + lunBoImg13 + "," + lunBoImg14 + "," + lunBoImg15;
                        }
                    }
                }

                // Slots 16 to 20 form the fourth group, ImgBannerLunBoUrl4, sent inside
                // doctorreport_count.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo16))  //轮播图16
                {
                    if (postInput.ImgBannerLunBo16.Substring(0, 4) == "http")
                    {
                        lunBoImg16 = postInput.ImgBannerLunBo16;
                        ImgBannerLunBoUrl4 = lunBoImg16;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo16))
                        {
                            int indexlunbo16 = postInput.ImgBannerLunBo16.IndexOf(",");
                            string imgUrllunbo16 = postInput.ImgBannerLunBo16.Substring(indexlunbo16 + 1);
                            lunBoImgResult16 = UploadImg(imgUrllunbo16, postInput.BannerImgLunFileex16, out lunBoImg16);

                            ImgBannerLunBoUrl4 = lunBoImg16;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo17))  //轮播图17
                {
                    if (postInput.ImgBannerLunBo17.Substring(0, 4) == "http")
                    {
                        lunBoImg17 = postInput.ImgBannerLunBo17;
                        ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo17))
                        {
                            int indexlunbo17 = postInput.ImgBannerLunBo17.IndexOf(",");
                            string imgUrllunbo17 = postInput.ImgBannerLunBo17.Substring(indexlunbo17 + 1);
                            lunBoImgResult17 = UploadImg(imgUrllunbo17, postInput.BannerImgLunFileex17, out lunBoImg17);

                            ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo18))  //轮播图18
                {
                    if (postInput.ImgBannerLunBo18.Substring(0, 4) == "http")
                    {
                        lunBoImg18 = postInput.ImgBannerLunBo18;
                        ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo18))
                        {
                            int indexlunbo18 = postInput.ImgBannerLunBo18.IndexOf(",");
                            string imgUrllunbo18 = postInput.ImgBannerLunBo18.Substring(indexlunbo18 + 1);
                            lunBoImgResult18 = UploadImg(imgUrllunbo18, postInput.BannerImgLunFileex18, out lunBoImg18);

                            ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo19))  //轮播图19
                {
                    if (postInput.ImgBannerLunBo19.Substring(0, 4) == "http")
                    {
                        lunBoImg19 = postInput.ImgBannerLunBo19;
                        ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18 + "," + lunBoImg19;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo19))
                        {
                            int indexlunbo19 = postInput.ImgBannerLunBo19.IndexOf(",");
                            string imgUrllunbo19 = postInput.ImgBannerLunBo19.Substring(indexlunbo19 + 1);
                            lunBoImgResult19 = UploadImg(imgUrllunbo19, postInput.BannerImgLunFileex19, out lunBoImg19);

                            ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18 + "," + lunBoImg19;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo20))  //轮播图20
                {
                    if (postInput.ImgBannerLunBo20.Substring(0, 4) == "http")
                    {
                        lunBoImg20 = postInput.ImgBannerLunBo20;
                        ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18 + "," + lunBoImg19 + "," + lunBoImg20;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo20))
                        {
                            int indexlunbo20 = postInput.ImgBannerLunBo20.IndexOf(",");
                            string imgUrllunbo20 = postInput.ImgBannerLunBo20.Substring(indexlunbo20 + 1);
                            lunBoImgResult20 = UploadImg(imgUrllunbo20, postInput.BannerImgLunFileex20, out lunBoImg20);

                            ImgBannerLunBoUrl4 = lunBoImg16 + "," + lunBoImg17 + "," + lunBoImg18 + "," + lunBoImg19 + "," + lunBoImg20;
                        }
                    }
                }

                #region 窗口
                // Slots 21 to 25 form the fifth group, ImgBannerLunBoUrl5, sent inside
                // doctorreport_solved.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo21))  //窗口图21
                {
                    if (postInput.ImgBannerLunBo21.Substring(0, 4) == "http")
                    {
                        lunBoImg21 = postInput.ImgBannerLunBo21;
                        ImgBannerLunBoUrl5 = lunBoImg21;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo21))
                        {
                            int indexlunbo21 = postInput.ImgBannerLunBo21.IndexOf(",");
                            string imgUrllunbo21 = postInput.ImgBannerLunBo21.Substring(indexlunbo21 + 1);
                            lunBoImgResult21 = UploadImg(imgUrllunbo21, postInput.BannerImgLunFileex21, out lunBoImg21);

                            ImgBannerLunBoUrl5 = lunBoImg21;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo22))  //窗口图22
                {
                    if (postInput.ImgBannerLunBo22.Substring(0, 4) == "http")
                    {
                        lunBoImg22 = postInput.ImgBannerLunBo22;
                        ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo22))
                        {
                            int indexlunbo22 = postInput.ImgBannerLunBo22.IndexOf(",");
                            string imgUrllunbo22 = postInput.ImgBannerLunBo22.Substring(indexlunbo22 + 1);
                            lunBoImgResult22 = UploadImg(imgUrllunbo22, postInput.BannerImgLunFileex22, out lunBoImg22);

                            ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo23))  //窗口图23
                {
                    if (postInput.ImgBannerLunBo23.Substring(0, 4) == "http")
                    {
                        lunBoImg23 = postInput.ImgBannerLunBo23;
                        ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo23))
                        {
                            int indexlunbo23 = postInput.ImgBannerLunBo23.IndexOf(",");
                            string imgUrllunbo23 = postInput.ImgBannerLunBo23.Substring(indexlunbo23 + 1);
                            lunBoImgResult23 = UploadImg(imgUrllunbo23, postInput.BannerImgLunFileex23, out lunBoImg23);

                            ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo24))  //窗口图24
                {
                    if (postInput.ImgBannerLunBo24.Substring(0, 4) == "http")
                    {
                        lunBoImg24 = postInput.ImgBannerLunBo24;
                        ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23 + "," + lunBoImg24;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo24))
                        {
                            int indexlunbo24 = postInput.ImgBannerLunBo24.IndexOf(",");
                            string imgUrllunbo24 = postInput.ImgBannerLunBo24.Substring(indexlunbo24 + 1);
                            lunBoImgResult24 = UploadImg(imgUrllunbo24, postInput.BannerImgLunFileex24, out lunBoImg24);

                            ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23 + "," + lunBoImg24;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo25))  //窗口图25
                {
                    if (postInput.ImgBannerLunBo25.Substring(0, 4) == "http")
                    {
                        lunBoImg25 = postInput.ImgBannerLunBo25;
                        ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23 + "," + lunBoImg24 + "," + lunBoImg25;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(postInput.ImgBannerLunBo25))
                        {
                            int indexlunbo25 = postInput.ImgBannerLunBo25.IndexOf(",");
                            string imgUrllunbo25 = postInput.ImgBannerLunBo25.Substring(indexlunbo25 + 1);
                            lunBoImgResult25 = UploadImg(imgUrllunbo25, postInput.BannerImgLunFileex25, out lunBoImg25);

                            ImgBannerLunBoUrl5 = lunBoImg21 + "," + lunBoImg22 + "," + lunBoImg23 + "," + lunBoImg24 + "," + lunBoImg25;
                        }
                    }
                }
                #endregion


                #endregion

                #endregion

                // As in the company form, "nologo.jpg" ends with an empty header_img and a true
                // flag, so header_img is still sent, holding the empty string.
                if (postInput.Img == "nologo.jpg") //标题图片是nologo.jpg，则不修改
                {
                    header_img = "";
                    setHeaderImgResult = true;
                }

                // menuconfiglist is stored as one JSON string of the form
                // {"name":"快速入口","list":[four name/value pairs],"jobnamelist":[two name/value
                // pairs]}.
                JObject menuConfigListJObject = new JObject();
                JArray menuConfigListResultList = new JArray();
                JObject menuConfigListObject1 = new JObject();
                // The four list entries are built in a fixed order (the time pair, then the three
                // num pairs), and the page reading this value gets them in that order.
                menuConfigListObject1.Add("name", postInput.timename);
                menuConfigListObject1.Add("value", postInput.time);
                menuConfigListResultList.Add(menuConfigListObject1);

                JObject menuConfigListObject2 = new JObject();
                menuConfigListObject2.Add("name", postInput.num1name);
                menuConfigListObject2.Add("value", postInput.num1val);
                menuConfigListResultList.Add(menuConfigListObject2);

                JObject menuConfigListObject3 = new JObject();
                menuConfigListObject3.Add("name", postInput.num2name);
                menuConfigListObject3.Add("value", postInput.num2val);
                menuConfigListResultList.Add(menuConfigListObject3);

                JObject menuConfigListObject4 = new JObject();
                menuConfigListObject4.Add("name", postInput.num3name);
                menuConfigListObject4.Add("value", postInput.num3val);
                menuConfigListResultList.Add(menuConfigListObject4);

                // A second array of two name/value pairs, stored under "jobnamelist" inside the
                // menu object, not as a separate setting.
                JArray menuParameterListResultList = new JArray();
                JObject menuParameterListObject1 = new JObject();
                menuParameterListObject1.Add("name", postInput.yikename);
                menuParameterListObject1.Add("value", postInput.yikeval);
                menuParameterListResultList.Add(menuParameterListObject1);

                JObject menuParameterListObject2 = new JObject();
                menuParameterListObject2.Add("name", postInput.yijianname);
                menuParameterListObject2.Add("value", postInput.yijianval);
                menuParameterListResultList.Add(menuParameterListObject2);

                // JObject.Add throws if a key is added twice, so each key appears once; the
                // object's name is the literal shown, not a form field.
                menuConfigListJObject.Add("name", "快速入口");
                menuConfigListJObject.Add("list", menuConfigListResultList);
                menuConfigListJObject.Add("jobnamelist", menuParameterListResultList);

                #region 问诊人数图片配置
                // bannerConfig holds a "list" and a "name" taken directly from the form's content3
                // and name3 fields, without any image upload.
                JObject bannerImgJObject = new JObject();
                bannerImgJObject.Add("list", postInput.content3);
                bannerImgJObject.Add("name", postInput.name3);

                #endregion

                // Each of the four doctorreport objects pairs a caption from the form (Name2 to
                // Name5) with one group's comma-joined URL list, e.g.
                // {"name":"...","list":"U6,U7"}.
                JObject bannerImgLunJObject = new JObject();
                bannerImgLunJObject.Add("name", postInput.Name2);
                bannerImgLunJObject.Add("list", ImgBannerLunBoUrl2);

                JObject bannerImgLunJObject2 = new JObject();
                bannerImgLunJObject2.Add("name", postInput.Name3);
                bannerImgLunJObject2.Add("list", ImgBannerLunBoUrl3);

                JObject bannerImgLunJObject3 = new JObject();
                bannerImgLunJObject3.Add("name", postInput.Name4);
                bannerImgLunJObject3.Add("list", ImgBannerLunBoUrl4);

                JObject bannerImgLunJObject4 = new JObject();
                bannerImgLunJObject4.Add("name", postInput.Name5);
                bannerImgLunJObject4.Add("list", ImgBannerLunBoUrl5);


                // The settings list for this screen; menuconfiglist, bannerConfig and the four
                // doctorreport keys are always sent, even when their contents are empty.
                List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue> postModel = new List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue>();
                // The JObject is serialized to text, so the service stores the whole menu
                // structure as a single string value.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "menuconfiglist", value = Newtonsoft.Json.JsonConvert.SerializeObject(menuConfigListJObject) });
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "bannerConfig", value = Newtonsoft.Json.JsonConvert.SerializeObject(bannerImgJObject) });

                // header_img is sent only for a non-blank Img whose upload succeeded or was
                // skipped as "nologo.jpg".
                if (!string.IsNullOrWhiteSpace(postInput.Img) && setHeaderImgResult)
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "header_img", value = header_img });
                }

                // The four doctorreport values are separate JSON strings, each holding one caption
                // and one image list.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "doctorreport_thejob", value = Newtonsoft.Json.JsonConvert.SerializeObject(bannerImgLunJObject) });
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "doctorreport_doctorname", value = Newtonsoft.Json.JsonConvert.SerializeObject(bannerImgLunJObject2) });
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "doctorreport_count", value = Newtonsoft.Json.JsonConvert.SerializeObject(bannerImgLunJObject3) });
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "doctorreport_solved", value = Newtonsoft.Json.JsonConvert.SerializeObject(bannerImgLunJObject4) });

                // The form's ImgBanner2 only decides whether the key is sent; the value sent is
                // always the empty bannerImg2.
                if (!string.IsNullOrWhiteSpace(postInput.ImgBanner2) && bannerImg2Result)
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "banner_img2", value = bannerImg2 });
                }

                // CompanyName, addr and theme are sent only when non-blank here, whereas the
                // company form sends addr even when blank.
                if (!string.IsNullOrWhiteSpace(postInput.CompanyName))
                {
                    postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "CompanyName", value = postInput.CompanyName });
                }

                if (!string.IsNullOrWhiteSpace(postInput.Address))
                {
                    postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "addr", value = postInput.Address });
                }
                if (!string.IsNullOrWhiteSpace(postInput.theme))
                {
                    postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "theme", value = postInput.theme });
                }


                // The carousel interval is passed through as text when present.
                if (!string.IsNullOrWhiteSpace(postInput.BannelInterval))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "bannelinterval", value = postInput.BannelInterval });
                }

                // banner_img_lun is sent only when the first group produced text, so a form with
                // slots 1 to 5 all blank adds no banner_img_lun entry.
                if (!string.IsNullOrWhiteSpace(ImgBannerLunBoUrl))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "banner_img_lun", value = ImgBannerLunBoUrl });
                }

                // All entries go out in one request for the current site id.
                IxreDor.Model.Jsons.SetCompanyInfo.SetParameterRquestModel requestModel
                    = new Model.Jsons.SetCompanyInfo.SetParameterRquestModel()
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        settings = postModel
                    };

                // Returns the service result; null from this method means an exception was caught
                // and logged.
                return IxreDor.Common.ServiceHelper.SetParameter(requestModel);
            }
            catch (Exception ex)
            {
                // Logged under its own tag, distinct from the company form's tag.
                Common.ErrorLog.AddDebug("set_company_detail_info_ym", ex);
                return null;
            }
        }

        #endregion

        #region 设置机器人配置信息



        /// <summary>                              
        /// 获取机器人布局样式参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCompanyRobotInfo(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The page's robot layout JSON is queued as is under "SetCompanyRobotInfo".
            string param = e.Arguments[0].ToString();

            ModThreadBack backItem = new ModThreadBack();
            backItem.TaskName = "SetCompanyRobotInfo";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }

        /// <summary>
        /// 设置机器人配置信息-服务端执行方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setHeaderImgResult">是否成功保存标题图片</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IxreDor.Model.Jsons.SetParameter.SetParaResultModel SetCompanyRobotInfoServer(string param, out bool setHeaderImgResult)
        {
            // The parse still runs, so a param Newtonsoft cannot map onto the model throws here,
            // outside the try.
            var postInput = new Model.Jsons.SetCompanyInfo_json_input();

            if (!string.IsNullOrEmpty(param))
            {
                postInput = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Jsons.SetCompanyInfo_json_input>(param);
            }
            // No image is uploaded on this path, so the out flag is always returned as true.
            setHeaderImgResult = true;
            try
            {
                // A single setting is sent: the whole layout text.
                List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue> postModel = new List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue>();
                // The raw param string is stored, not the parsed model, so the page's JSON reaches
                // the service unchanged and InitFrmServerRobot reads it back under the same key.
                postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "setRobotLayout", value = param });
                IxreDor.Model.Jsons.SetCompanyInfo.SetParameterRquestModel requestModel
                    = new Model.Jsons.SetCompanyInfo.SetParameterRquestModel()
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        settings = postModel
                    };

                // Returns the service result, or null via the catch below.
                return IxreDor.Common.ServiceHelper.SetParameter(requestModel);
            }
            catch (Exception ex)
            {
                // This path logs under the company form's tag, so its failures share that name in
                // the log.
                Common.ErrorLog.AddDebug("set_company_detail_info", ex);
                return null;
            }
        }


        /// <summary>
        /// 初始化机器人配置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitFrmRobot(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Queues the robot layout load with an empty Para and no past-due or admin check.
            string param = "";
            ModThreadBack backItem = new ModThreadBack();
            backItem.TaskName = "InitCompanyInfoRobot";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }


        /// <summary>
        /// 初始化机器人配置信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string InitFrmServerRobot()
        {
            try
            {
                // Only the one key written by SetCompanyRobotInfoServer is requested.
                string[] settings = new string[] { "setRobotLayout" };
                string serverResult = IxreDor.Common.ServiceHelper.GetParameter(Common.PublicData.Instance.InitData.WebSiteID, settings);
                return serverResult;
            }
            catch (Exception ex)
            {
                // Failures here return "" and are logged under the company-load tag shared with
                // InitFrmServer.
                Common.ErrorLog.AddDebug("init_frm_inner_login_company_info", ex);
                return "";
            }
        }
        #endregion

        #region 设置用户助手科室配置
        /// <summary>
        /// 设置用户助手科室配置详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCompanyTalkorSet(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The doctor-detail form JSON is queued unparsed under "SetCompanyTalkOrSetParameter".
            string param = e.Arguments[0].ToString();

            ModThreadBack backItem = new ModThreadBack();
            // This task name differs in case from the handler and method names ("TalkOrSet"
            // against "TalkorSet"), so it must be matched exactly as written.
            backItem.TaskName = "SetCompanyTalkOrSetParameter";
            backItem.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(backItem);
        }

        /// <summary>
        /// 设置用户助手科室配置-服务端执行方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="setHeaderImgResult">是否成功保存标题图片</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IxreDor.Model.Jsons.SetParameter.SetParaResultModel SetCompanyTalkorSetServer(string param, out bool setHeaderImgResult)
        {
            // Same parsing rules as the other save methods: an empty param gives a default model,
            // and malformed JSON throws before the try.
            var postInput = new Model.Jsons.SetCompanyInfo_json_input();

            if (!string.IsNullOrEmpty(param))
            {
                postInput = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Jsons.SetCompanyInfo_json_input>(param);
            }
            // No image work happens here, so the out flag is always true.
            setHeaderImgResult = true;
            try
            {
                // The list may stay empty: a blank showDetailPage adds nothing, and the request is
                // still sent with no settings.
                List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue> postModel = new List<Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue>();
                // The form field showDetailPage is stored under the key "set_doctorDetailConfig",
                // the same key InitFrmTalkorSet reads.
                if (!string.IsNullOrWhiteSpace(postInput.showDetailPage))
                { postModel.Add(new Model.Jsons.SetCompanyInfo.SetParameterInfoTypeAndValue() { key = "set_doctorDetailConfig", value = postInput.showDetailPage });
                }
                // The request targets the current site id, like every other save in this class.
                IxreDor.Model.Jsons.SetCompanyInfo.SetParameterRquestModel requestModel
                    = new Model.Jsons.SetCompanyInfo.SetParameterRquestModel()
                    {
                        siteid = PublicData.Instance.InitData.WebSiteID,
                        settings = postModel
                    };

                // Returns the service result; null means the catch ran.
                return IxreDor.Common.ServiceHelper.SetParameter(requestModel);
            }
            catch (Exception ex)
            {
                // This shares its log tag with SetCompanyDetailInfoYMServer, so the two saves
                // cannot be told apart by tag.
                Common.ErrorLog.AddDebug("set_company_detail_info_ym", ex);
                return null;
            }
        }

        /// <summary>
        /// 初始化用户助手科室配置详情
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string InitFrmTalkorSet()
        {
            try
            {
                // Reads back only the single key written by SetCompanyTalkorSetServer and returns
                // the raw response text.
                string[] settings = new string[] { "set_doctorDetailConfig" };
                string serverResult = IxreDor.Common.ServiceHelper.GetParameter(Common.PublicData.Instance.InitData.WebSiteID, settings);
                return serverResult;
            }
            catch (Exception ex)
            {
                // Returns "" on failure, using the same shared company-load log tag as the other
                // init readers.
                Common.ErrorLog.AddDebug("init_frm_inner_login_company_info", ex);
                return "";
            }
        }

        
        #endregion
    }
}
