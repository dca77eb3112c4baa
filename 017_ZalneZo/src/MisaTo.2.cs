/*
 * Builds the JavaScript object that the main form's Chromium page calls into. The constructor
 * keeps the owning form and then registers 193 named functions, each tied to one C# handler, so a
 * call from page script runs that handler on this instance. Every script-visible name is produced
 * at runtime by GetString from an integer key rather than written as a literal, so a handler's C#
 * name and its script name can differ. The registrations fall into per-channel blocks, mostly
 * read, write, switch, script-message, keyword and category handlers. The functions exist on the
 * object only after this constructor has run.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {
        /// <summary>
        /// Applied to the constructor, this keeps it out of its callers, so it always shows as its
        /// own frame in stack traces and profilers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]//编译器将不会内联进行优化
        internal MisaTo(frmMain parentForm)
        {
            // The form passed in is the only constructor argument, and it is stored before any
            // function is registered. Every handler wired below is an instance member of this same
            // object, so each one can reach the form through pForm.
            this.pForm = parentForm;

            //1.创建js对象
            AddFunction(GetString(8222)).Execute += GetData;
            // SetData is the write side of GetData above. The next lines add the switch,
            // script-message and keyword handlers for the same unsuffixed set, with
            // SaveKeyWordHuaShuMsg and DeleteKeyWordHuaShuMsg registered as an add and remove
            // pair.
            AddFunction(GetString(4846)).Execute += SetData;
            AddFunction(GetString(8240)).Execute += SetSwitchData;
            AddFunction(GetString(8270)).Execute += SaveHuaShuMsg;
            AddFunction(GetString(8300)).Execute += SaveKeyWordHuaShuMsg;
            AddFunction(GetString(8344)).Execute += DeleteKeyWordHuaShuMsg;
            AddFunction(GetString(8392)).Execute += DelPrivatePublicCategoriesData;
            // The landing block pairs GetLanding with SetLanding, then adds the landing-page robot
            // setting, its script-message save, a keyword save and delete pair, and
            // GetLandingAuthData as a read-only entry.
            AddFunction(GetString(8456)).Execute += GetLanding;
            AddFunction(GetString(8480)).Execute += SetLanding;
            AddFunction(GetString(8504)).Execute += SetLandingPageRobot;
            AddFunction(GetString(8540)).Execute += SaveLandPageRobotHuaShuMsg;
            AddFunction(GetString(8596)).Execute += SaveLandPageRobotKeyWordHuaShuMsg;
            AddFunction(GetString(8666)).Execute += DeleteLandRobotKeyWordHuaShuMsg;
            AddFunction(GetString(8732)).Execute += GetLandingAuthData;
            // From here to the WXPublic block, each setting has a Get handler followed by its Set
            // or Save handler: BDApp, Robotpara, KYLpara and WKBpara are registered as four such
            // read and write pairs.
            AddFunction(GetString(8772)).Execute += GetBDApp;
            AddFunction(GetString(8792)).Execute += SetBDApp;
            AddFunction(GetString(8812)).Execute += GetRobotpara;
            AddFunction(GetString(8840)).Execute += SaveRobotpara;
            AddFunction(GetString(8870)).Execute += GetKYLpara;
            AddFunction(GetString(8894)).Execute += SaveKYLpara;
            AddFunction(GetString(8920)).Execute += GetWKBpara;
            AddFunction(GetString(8944)).Execute += SaveWKBpara;
            // The WXPublic block runs through the next eleven registrations: read and save, a
            // script-message switch and save, then category and speech set and delete handlers,
            // including private and public category variants.
            AddFunction(GetString(8970)).Execute += GetWXPublic;
            AddFunction(GetString(8996)).Execute += SaveWXPublicpara;
            AddFunction(GetString(9020)).Execute += SetWXPublicHuaShuSwitch;
            AddFunction(GetString(9070)).Execute += SaveWXPublicHuaShuMsg;
            AddFunction(GetString(9116)).Execute += DelCategoriesData_WXPublic;
            AddFunction(GetString(9170)).Execute += SetZhiHuiBaoSwitchData_WXPublic;
            AddFunction(GetString(9234)).Execute += SetCategoriesData_WXPublic;
            AddFunction(GetString(9288)).Execute += DelCategoriesSpeech_WXPublic;
            AddFunction(GetString(9346)).Execute += SetPrivatePublicCategoriesSpeechWXPublicData;
            AddFunction(GetString(9438)).Execute += SetPrivatePublicCategoriesWXPublicData;
            AddFunction(GetString(9518)).Execute += DelPrivatePublicCategoriesSpeechWXPublicData;
            // The DY block has two write entry points, SaveDYPublicpara and SetData_DY, and the
            // page can call either. The rest mirrors WXPublic: switch, script message, category
            // and speech set and delete, and the private and public variants.
            AddFunction(GetString(9610)).Execute += GetDYPublic;
            AddFunction(GetString(9636)).Execute += SaveDYPublicpara;
            AddFunction(GetString(9660)).Execute += SetData_DY;
            AddFunction(GetString(9682)).Execute += SetDYHuaShuSwitch;
            AddFunction(GetString(9720)).Execute += SaveDYHuaShuMsg;
            AddFunction(GetString(9754)).Execute += SetCategoriesSpeech_DY;
            AddFunction(GetString(9800)).Execute += DelCategoriesData_DY;
            AddFunction(GetString(9842)).Execute += SetZhiHuiBaoSwitchData_DY;
            AddFunction(GetString(9894)).Execute += SetCategoriesData_DY;
            AddFunction(GetString(9936)).Execute += DelCategoriesSpeech_DY;
            AddFunction(GetString(9982)).Execute += SetPrivatePublicCategoriesSpeechDYData;
            AddFunction(GetString(10062)).Execute += SetPrivatePublicCategoriesDYData;
            AddFunction(GetString(10130)).Execute += DelPrivatePublicCategoriesSpeechDYData;
            // JL follows the DY layout but with SetData_JL as its only write entry next to
            // GetJLPublic.
            AddFunction(GetString(10210)).Execute += GetJLPublic;
            AddFunction(GetString(10236)).Execute += SetData_JL;
            AddFunction(GetString(10258)).Execute += SetJLHuaShuSwitch;
            AddFunction(GetString(10296)).Execute += SaveJLHuaShuMsg;
            AddFunction(GetString(10330)).Execute += SetCategoriesSpeech_JL;
            AddFunction(GetString(10376)).Execute += DelCategoriesData_JL;
            AddFunction(GetString(10418)).Execute += SetZhiHuiBaoSwitchData_JL;
            AddFunction(GetString(10470)).Execute += SetCategoriesData_JL;
            AddFunction(GetString(10512)).Execute += DelCategoriesSpeech_JL;
            AddFunction(GetString(10558)).Execute += SetPrivatePublicCategoriesSpeechJLData;
            AddFunction(GetString(10638)).Execute += SetPrivatePublicCategoriesJLData;
            AddFunction(GetString(10706)).Execute += DelPrivatePublicCategoriesSpeechJLData;
            // KS has both SetData_KS and SaveKSPublicpara for writing. Its categories are set
            // through SetCategoriesData_KS and the private and public category handlers, and
            // speech only through the private and public speech set and delete pair.
            AddFunction(GetString(10786)).Execute += GetKSPublic;
            AddFunction(GetString(10812)).Execute += SetData_KS;
            AddFunction(GetString(10834)).Execute += SaveKSPublicpara;
            AddFunction(GetString(10858)).Execute += SetKSHuaShuSwitch;
            AddFunction(GetString(10896)).Execute += SaveKSHuaShuMsg;
            AddFunction(GetString(10930)).Execute += SetCategoriesData_KS;
            AddFunction(GetString(10972)).Execute += SetPrivatePublicCategoriesKSData;
            AddFunction(GetString(11040)).Execute += DelCategoriesData_KS;
            AddFunction(GetString(11082)).Execute += SetZhiHuiBaoSwitchData_KS;
            AddFunction(GetString(11134)).Execute += SetPrivatePublicCategoriesSpeechKSData;
            AddFunction(GetString(11214)).Execute += DelPrivatePublicCategoriesSpeechKSData;
            // ByteDance follows the unsuffixed layout at the top: get, set, switch, script-message
            // save and a keyword save and delete pair.
            AddFunction(GetString(11294)).Execute += GetByteDanceData;
            AddFunction(GetString(11330)).Execute += SetByteDanceData;
            AddFunction(GetString(11366)).Execute += SetByteDanceSwitchData;
            AddFunction(GetString(11414)).Execute += SaveByteDanceHuaShuMsg;
            AddFunction(GetString(11462)).Execute += SaveByteDanceKeyWordHuaShuMsg;
            AddFunction(GetString(11524)).Execute += DeleteByteDanceKeyWordHuaShuMsg;
            // XHS registers both GetXHSPublic and GetXHSPublicNew, and both SaveXHSPublicpara and
            // SaveXHSPublicparaNew. Each is a separate script function, so the page picks which
            // version it calls.
            AddFunction(GetString(11590)).Execute += GetXHSPublic;
            AddFunction(GetString(11618)).Execute += GetXHSPublicNew;
            AddFunction(GetString(11652)).Execute += SaveXHSPublicpara;
            AddFunction(GetString(11678)).Execute += SaveXHSPublicparaNew;
            AddFunction(GetString(11710)).Execute += SetXHSHuaShuSwitch;
            AddFunction(GetString(11750)).Execute += SaveXHSHuaShuMsg;
            AddFunction(GetString(11786)).Execute += SetCategoriesSpeech_XHS;
            AddFunction(GetString(11834)).Execute += DelCategoriesData_XHS;
            AddFunction(GetString(11878)).Execute += SetZhiHuiBaoSwitchData_XHS;
            AddFunction(GetString(11932)).Execute += SetCategoriesData_XHS;
            AddFunction(GetString(11976)).Execute += DelCategoriesSpeech_XHS;
            AddFunction(GetString(12024)).Execute += SetPrivatePublicCategoriesSpeechXHSData;
            AddFunction(GetString(12106)).Execute += SetPrivatePublicCategoriesXHSData;
            AddFunction(GetString(12176)).Execute += DelPrivatePublicCategoriesSpeechXHSData;
            // Domain script-message configuration for the Baidu robot is set and deleted here as a
            // pair, ahead of the unsuffixed category and speech handlers.
            AddFunction(GetString(12258)).Execute += BaiduRobotDomainHuaShuMsgConfigData;
            AddFunction(GetString(12332)).Execute += DelBaiduRobotDomainHuaShuMsgConfigData;
            // These four are the unsuffixed category and speech set and delete handlers, followed
            // by the unsuffixed ZhiHuiBao switch.
            AddFunction(GetString(12412)).Execute += SetCategoriesData;
            AddFunction(GetString(12450)).Execute += DelCategoriesData;
            AddFunction(GetString(12488)).Execute += SetCategoriesSpeech;
            AddFunction(GetString(12530)).Execute += DelCategoriesSpeech;
            AddFunction(GetString(12572)).Execute += SetZhiHuiBaoSwitchData;
            // TXSetting is one more read and save pair.
            AddFunction(GetString(12620)).Execute += GetTXSetting;
            AddFunction(GetString(12648)).Execute += SaveTXSettingpara;
            // The SG block combines both layouts: the get, set, switch and keyword handlers of the
            // unsuffixed set, a domain config set and delete pair like the Baidu robot one, and
            // category and speech set and delete handlers.
            AddFunction(GetString(12678)).Execute += GetSgData;
            AddFunction(GetString(12700)).Execute += SetSgData;
            AddFunction(GetString(12722)).Execute += SetZhiHuiBaoSwitchData_SG;
            AddFunction(GetString(12774)).Execute += SetSwitchData_SG;
            AddFunction(GetString(12808)).Execute += SaveHuaShuMsg_SG;
            AddFunction(GetString(12842)).Execute += SGRobotDomainHuaShuMsgConfigData;
            AddFunction(GetString(12910)).Execute += DelSGRobotDomainHuaShuMsgConfigData;
            AddFunction(GetString(12984)).Execute += SaveKeyWordHuaShuMsg_SG;
            AddFunction(GetString(13032)).Execute += DeleteKeyWordHuaShuMsg_SG;
            AddFunction(GetString(13084)).Execute += SetCategoriesData_SG;
            AddFunction(GetString(13126)).Execute += SetCategoriesSpeech_SG;
            AddFunction(GetString(13172)).Execute += DelCategoriesData_SG;
            AddFunction(GetString(13214)).Execute += DelCategoriesSpeech_SG;
            // The 360 block follows SG, with a domain config pair, a keyword pair and category and
            // speech handlers. It registers both SetZhiHuiBaoSwitchData_360 and
            // SetZhiHuiBaoSwitchData_360New as separate script functions.
            AddFunction(GetString(13260)).Execute += GetData_360;
            AddFunction(GetString(13284)).Execute += SetData_360;
            AddFunction(GetString(13308)).Execute += Set360HuaShuSwitch;
            AddFunction(GetString(13348)).Execute += Save360HuaShuMsg;
            AddFunction(GetString(13388)).Execute += Domain360HuaShuMsgConfigData;
            AddFunction(GetString(13448)).Execute += DelDomain360HuaShuMsgConfigData;
            AddFunction(GetString(13514)).Execute += Save360KeyWordHuaShuMsg;
            AddFunction(GetString(13564)).Execute += Delete360KeyWordHuaShuMsg;
            AddFunction(GetString(13618)).Execute += SetCategoriesSpeech_360;
            AddFunction(GetString(13666)).Execute += DelCategoriesData_360;
            AddFunction(GetString(13710)).Execute += SetZhiHuiBaoSwitchData_360;
            AddFunction(GetString(13764)).Execute += SetZhiHuiBaoSwitchData_360New;
            AddFunction(GetString(13824)).Execute += SetCategoriesData_360;
            AddFunction(GetString(13868)).Execute += DelCategoriesSpeech_360;
            // Tecent uses the same layout as 360, and again both the plain and the New ZhiHuiBao
            // switch handlers are registered, the New one after the category handlers.
            AddFunction(GetString(13916)).Execute += GetData_Tecent;
            AddFunction(GetString(13946)).Execute += SetData_Tecent;
            AddFunction(GetString(13976)).Execute += SetTecentHuaShuSwitch;
            AddFunction(GetString(14022)).Execute += SaveTecentHuaShuMsg;
            AddFunction(GetString(14068)).Execute += DomainTecentHuaShuMsgConfigData;
            AddFunction(GetString(14134)).Execute += DelDomainTecentHuaShuMsgConfigData;
            AddFunction(GetString(14206)).Execute += SaveTecentKeyWordHuaShuMsg;
            AddFunction(GetString(14262)).Execute += DeleteTecentKeyWordHuaShuMsg;
            AddFunction(GetString(14322)).Execute += SetCategoriesSpeech_Tecent;
            AddFunction(GetString(14376)).Execute += DelCategoriesData_Tecent;
            AddFunction(GetString(14426)).Execute += SetZhiHuiBaoSwitchData_Tecent;
            AddFunction(GetString(14486)).Execute += SetCategoriesData_Tecent;
            AddFunction(GetString(14536)).Execute += DelCategoriesSpeech_Tecent;
            AddFunction(GetString(14590)).Execute += SetZhiHuiBaoSwitchData_TecentNew;
            // Bilibili uses the 360 layout, and SetZhiHuiBaoSwitchData_BilibiliNew is the one
            // switch handler registered for it.
            AddFunction(GetString(14656)).Execute += GetData_Bilibili;
            AddFunction(GetString(14690)).Execute += SetData_Bilibili;
            AddFunction(GetString(14724)).Execute += SetBilibiliHuaShuSwitch;
            AddFunction(GetString(14774)).Execute += SaveBilibiliHuaShuMsg;
            AddFunction(GetString(14824)).Execute += DomainBilibiliHuaShuMsgConfigData;
            AddFunction(GetString(14894)).Execute += DelDomainBilibiliHuaShuMsgConfigData;
            AddFunction(GetString(14970)).Execute += SaveBilibiliKeyWordHuaShuMsg;
            AddFunction(GetString(15030)).Execute += DeleteBilibiliKeyWordHuaShuMsg;
            AddFunction(GetString(15094)).Execute += SetCategoriesSpeech_Bilibili;
            AddFunction(GetString(15152)).Execute += DelCategoriesData_Bilibili;
            AddFunction(GetString(15206)).Execute += SetCategoriesData_Bilibili;
            AddFunction(GetString(15260)).Execute += DelCategoriesSpeech_Bilibili;
            AddFunction(GetString(15318)).Execute += SetZhiHuiBaoSwitchData_BilibiliNew;
            // ShenMa uses the 360 layout with both switch handlers. In the New one the word New
            // comes before the suffix, unlike the 360 and Tecent names.
            AddFunction(GetString(15388)).Execute += GetData_ShenMa;
            AddFunction(GetString(15418)).Execute += SetData_ShenMa;
            AddFunction(GetString(15448)).Execute += SetShenMaHuaShuSwitch;
            AddFunction(GetString(15494)).Execute += SaveShenMaHuaShuMsg;
            AddFunction(GetString(15540)).Execute += DomainShenMaHuaShuMsgConfigData;
            AddFunction(GetString(15606)).Execute += DelDomainShenMaHuaShuMsgConfigData;
            AddFunction(GetString(15678)).Execute += SaveShenMaKeyWordHuaShuMsg;
            AddFunction(GetString(15734)).Execute += DeleteShenMaKeyWordHuaShuMsg;
            AddFunction(GetString(15794)).Execute += SetCategoriesSpeech_ShenMa;
            AddFunction(GetString(15848)).Execute += DelCategoriesData_ShenMa;
            AddFunction(GetString(15898)).Execute += SetZhiHuiBaoSwitchData_ShenMa;
            AddFunction(GetString(15958)).Execute += SetCategoriesData_ShenMa;
            AddFunction(GetString(16008)).Execute += DelCategoriesSpeech_ShenMa;
            AddFunction(GetString(16062)).Execute += SetZhiHuiBaoSwitchDataNew_ShenMa;
            // These set private and public category data for the unsuffixed set and for Tecent,
            // ShenMa, 360 and Bilibili. The other channels register their own variants inside
            // their blocks above.
            AddFunction(GetString(16128)).Execute += SetPrivatePublicCategoriesData;
            AddFunction(GetString(16192)).Execute += SetPrivatePublicCategoriesTecentData;
            AddFunction(GetString(16268)).Execute += SetPrivatePublicCategoriesShenMaData;
            AddFunction(GetString(16344)).Execute += SetPrivatePublicCategories360Data;
            AddFunction(GetString(16414)).Execute += SetPrivatePublicCategoriesBilibiliData;
            // Robot template script data has one setter for the unsuffixed set and one for each of
            // ten suffixed channels, LDY through WXPublic, eleven registrations in all.
            AddFunction(GetString(16494)).Execute += SetRobotTemplateHuaShuData;
            AddFunction(GetString(16550)).Execute += SetRobotTemplateHuaShuData_LDY;
            AddFunction(GetString(16614)).Execute += SetRobotTemplateHuaShuData_360;
            AddFunction(GetString(16678)).Execute += SetRobotTemplateHuaShuData_Tecent;
            AddFunction(GetString(16748)).Execute += SetRobotTemplateHuaShuData_DY;
            AddFunction(GetString(16810)).Execute += SetRobotTemplateHuaShuData_KS;
            AddFunction(GetString(16872)).Execute += SetRobotTemplateHuaShuData_JL;
            AddFunction(GetString(16934)).Execute += SetRobotTemplateHuaShuData_ShenMa;
            AddFunction(GetString(17004)).Execute += SetRobotTemplateHuaShuData_XHS;
            AddFunction(GetString(17068)).Execute += SetRobotTemplateHuaShuData_Bilibili;
            AddFunction(GetString(17142)).Execute += SetRobotTemplateHuaShuData_WXPublic;
            // Private and public speech setters for the unsuffixed set, Tecent, 360, ShenMa and
            // Bilibili come first. The four delete handlers after them cover Tecent, the
            // unsuffixed set, ShenMa and 360.
            AddFunction(GetString(17216)).Execute += SetPrivatePublicCategoriesSpeechData;
            AddFunction(GetString(17292)).Execute += SetPrivatePublicCategoriesSpeechTecentData;
            AddFunction(GetString(17380)).Execute += SetPrivatePublicCategoriesSpeech360Data;
            AddFunction(GetString(17462)).Execute += SetPrivatePublicCategoriesSpeechShenMaData;
            AddFunction(GetString(17550)).Execute += SetPrivatePublicCategoriesSpeechBilibiliData;
            AddFunction(GetString(17642)).Execute += DelPrivatePublicCategoriesSpeechTecentData;
            AddFunction(GetString(17730)).Execute += DelPrivatePublicCategoriesSpeechData;
            AddFunction(GetString(17806)).Execute += DelPrivatePublicCategoriesSpeechShenMaData;
            AddFunction(GetString(17894)).Execute += DelPrivatePublicCategoriesSpeech360Data;
            // After the robot ZhiHuiBao switch config, GetChannelAuthData is the last
            // registration, so the object offers exactly the functions added in this constructor.
            AddFunction(GetString(17976)).Execute += SetRobotZhiHuiBaoSwitchConfigData;
            AddFunction(GetString(18046)).Execute += GetChannelAuthData;
        }
    }
}
