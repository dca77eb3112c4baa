using System.Runtime.CompilerServices;

namespace ZalneZo
{
    // MisaTo.2 (the constructor) binds the handlers of every MisaTo piece, and most pieces do not compile yet (each is
    // written against its own invented helpers), so MisaTo.2 is out of the build for now. Until it comes in, this
    // constructor binds, with MisaTo.2's own lines (same hidden page names), the handlers of the pieces that are in.
    // Delete this file when MisaTo.2 comes in.
    partial class MisaTo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MisaTo(frmMain parentForm)
        {
            this.pForm = parentForm;
            // MisaTo.3: Baidu categories, category scripts and the ZhiHuiBao switch
            AddFunction(GetString(12412)).Execute += SetCategoriesData;
            AddFunction(GetString(12450)).Execute += DelCategoriesData;
            AddFunction(GetString(12488)).Execute += SetCategoriesSpeech;
            AddFunction(GetString(12530)).Execute += DelCategoriesSpeech;
            AddFunction(GetString(12572)).Execute += SetZhiHuiBaoSwitchData;
            // MisaTo.13: XHS private/public category scripts and the reply-script switch
            AddFunction(GetString(11710)).Execute += SetXHSHuaShuSwitch;
            AddFunction(GetString(12024)).Execute += SetPrivatePublicCategoriesSpeechXHSData;
            AddFunction(GetString(12176)).Execute += DelPrivatePublicCategoriesSpeechXHSData;
            // MisaTo.41: robot template scripts (Baidu robot, landing pages) and the voice scripts of the private/public categories
            AddFunction(GetString(16494)).Execute += SetRobotTemplateHuaShuData;
            AddFunction(GetString(16550)).Execute += SetRobotTemplateHuaShuData_LDY;
            AddFunction(GetString(17216)).Execute += SetPrivatePublicCategoriesSpeechData;
            AddFunction(GetString(17730)).Execute += DelPrivatePublicCategoriesSpeechData;
            // MisaTo.40: ShenMa ZhiHuiBao switches, private/public categories
            AddFunction(GetString(8392)).Execute += DelPrivatePublicCategoriesData;
            AddFunction(GetString(15898)).Execute += SetZhiHuiBaoSwitchData_ShenMa;
            AddFunction(GetString(16062)).Execute += SetZhiHuiBaoSwitchDataNew_ShenMa;
            AddFunction(GetString(16128)).Execute += SetPrivatePublicCategoriesData;
            // MisaTo.19: DY (the video-copy filter, the DY settings, the DY reply-script switch)
            AddFunction(GetString(10130)).Execute += DelPrivatePublicCategoriesSpeechDYData;
            AddFunction(GetString(9660)).Execute += SetData_DY;
            AddFunction(GetString(9682)).Execute += SetDYHuaShuSwitch;
            // MisaTo.33: Tencent ads (read and save the channel data, encrypted as MisaTo.19)
            AddFunction(GetString(13946)).Execute += SetData_Tecent;
            AddFunction(GetString(13976)).Execute += SetTecentHuaShuSwitch;
            AddFunction(GetString(14022)).Execute += SaveTecentHuaShuMsg;
            // MisaTo.12: XHS categories (article types, category data, the grey switch); answers decoded as MisaTo.19
            AddFunction(GetString(11932)).Execute += SetCategoriesData_XHS;
            AddFunction(GetString(11878)).Execute += SetZhiHuiBaoSwitchData_XHS;
            AddFunction(GetString(12106)).Execute += SetPrivatePublicCategoriesXHSData;
            // MisaTo.39: ShenMa category scripts and categories (ShenMa_URL; the user id travels encoded as MisaTo.19)
            AddFunction(GetString(15794)).Execute += SetCategoriesSpeech_ShenMa;
            AddFunction(GetString(15958)).Execute += SetCategoriesData_ShenMa;
            AddFunction(GetString(16008)).Execute += DelCategoriesSpeech_ShenMa;
            AddFunction(GetString(15848)).Execute += DelCategoriesData_ShenMa;
            // MisaTo.22: JL (reply-script switch, category and script deletes; the JL server under the key "saat")
            AddFunction(GetString(10236)).Execute += SetData_JL;
            AddFunction(GetString(10258)).Execute += SetJLHuaShuSwitch;
            AddFunction(GetString(10376)).Execute += DelCategoriesData_JL;
            AddFunction(GetString(10512)).Execute += DelCategoriesSpeech_JL;
            // MisaTo.27: Bilibili domain and keyword reply scripts (Bilibili_URL from the start data)
            AddFunction(GetString(14894)).Execute += DelDomainBilibiliHuaShuMsgConfigData;
            AddFunction(GetString(14970)).Execute += SaveBilibiliKeyWordHuaShuMsg;
            AddFunction(GetString(15030)).Execute += DeleteBilibiliKeyWordHuaShuMsg;
            // MisaTo.31: 360 keyword reply scripts (their address is a hidden string; encoded as MisaTo.19)
            AddFunction(GetString(13564)).Execute += Delete360KeyWordHuaShuMsg;
            AddFunction(GetString(13618)).Execute += SetCategoriesSpeech_360;
            AddFunction(GetString(13824)).Execute += SetCategoriesData_360;
            // MisaTo.30: 360 domain reply scripts (Briretro_360URL)
            AddFunction(GetString(13388)).Execute += Domain360HuaShuMsgConfigData;
            AddFunction(GetString(13448)).Execute += DelDomain360HuaShuMsgConfigData;
            AddFunction(GetString(13514)).Execute += Save360KeyWordHuaShuMsg;
            // MisaTo.29: 360 data (read, update), its reply-script switch and reply scripts (the worker of the last is MisaTo.30)
            AddFunction(GetString(13260)).Execute += GetData_360;
            AddFunction(GetString(13284)).Execute += SetData_360;
            AddFunction(GetString(13308)).Execute += Set360HuaShuSwitch;
            AddFunction(GetString(13348)).Execute += Save360HuaShuMsg;
            // MisaTo.38: ShenMa domain and keyword reply scripts (their address "JSONSEU_URL" + ShenMa_URL is no URL: they end in the error path)
            AddFunction(GetString(15606)).Execute += DelDomainShenMaHuaShuMsgConfigData;
            AddFunction(GetString(15678)).Execute += SaveShenMaKeyWordHuaShuMsg;
            AddFunction(GetString(15734)).Execute += DeleteShenMaKeyWordHuaShuMsg;
            // MisaTo.11: XHS official-account parameters and reply scripts (their paths are hidden strings)
            AddFunction(GetString(11678)).Execute += SaveXHSPublicparaNew;
            AddFunction(GetString(11652)).Execute += SaveXHSPublicpara;
            AddFunction(GetString(11750)).Execute += SaveXHSHuaShuMsg;
            AddFunction(GetString(11786)).Execute += SetCategoriesSpeech_XHS;
            // MisaTo.32: 360 category data, scripts and switches (their address is the literal "API216": they end in the error
            // path); the Tencent read GetData_Tecent (its worker is MisaTo.33's)
            AddFunction(GetString(13868)).Execute += DelCategoriesSpeech_360;
            AddFunction(GetString(13666)).Execute += DelCategoriesData_360;
            AddFunction(GetString(13710)).Execute += SetZhiHuiBaoSwitchData_360;
            AddFunction(GetString(13764)).Execute += SetZhiHuiBaoSwitchData_360New;
            AddFunction(GetString(13916)).Execute += GetData_Tecent;
            // MisaTo.34: Tencent domain and keyword reply scripts
            AddFunction(GetString(14068)).Execute += DomainTecentHuaShuMsgConfigData;
            AddFunction(GetString(14134)).Execute += DelDomainTecentHuaShuMsgConfigData;
            AddFunction(GetString(14206)).Execute += SaveTecentKeyWordHuaShuMsg;
            AddFunction(GetString(14262)).Execute += DeleteTecentKeyWordHuaShuMsg;
            // MisaTo.35: Tencent categories and category scripts, the new ZhiHuiBao switch
            AddFunction(GetString(14322)).Execute += SetCategoriesSpeech_Tecent;
            AddFunction(GetString(14590)).Execute += SetZhiHuiBaoSwitchData_TecentNew;
            AddFunction(GetString(14486)).Execute += SetCategoriesData_Tecent;
            AddFunction(GetString(14536)).Execute += DelCategoriesSpeech_Tecent;
            // MisaTo.36: Tencent category delete and ZhiHuiBao switch (robots); ShenMa data (its authorisation stays refused)
            AddFunction(GetString(14376)).Execute += DelCategoriesData_Tecent;
            AddFunction(GetString(14426)).Execute += SetZhiHuiBaoSwitchData_Tecent;
            AddFunction(GetString(15388)).Execute += GetData_ShenMa;
            AddFunction(GetString(15418)).Execute += SetData_ShenMa;
            // MisaTo.37: ShenMa reply-script switch, reply scripts, domain scripts (encoded as MisaTo.19)
            AddFunction(GetString(15448)).Execute += SetShenMaHuaShuSwitch;
            AddFunction(GetString(15494)).Execute += SaveShenMaHuaShuMsg;
            AddFunction(GetString(15540)).Execute += DomainShenMaHuaShuMsgConfigData;
            // MisaTo_Jeab...: official-account category scripts and reply-script switch (address: a hidden key of GetApiUrl)
            AddFunction(GetString(9518)).Execute += DelPrivatePublicCategoriesSpeechWXPublicData;
            AddFunction(GetString(9346)).Execute += SetPrivatePublicCategoriesSpeechWXPublicData;
            AddFunction(GetString(9020)).Execute += SetWXPublicHuaShuSwitch;
            // MisaTo.10: official-account categories and category scripts (host under the key "url1"; encoded as MisaTo.19)
            AddFunction(GetString(9234)).Execute += SetCategoriesData_WXPublic;
            AddFunction(GetString(9170)).Execute += SetZhiHuiBaoSwitchData_WXPublic;
            AddFunction(GetString(9438)).Execute += SetPrivatePublicCategoriesWXPublicData;
            // MisaTo.9: official-account reply scripts (GetAuthData, the licence check that stays refused, stands here)
            AddFunction(GetString(9070)).Execute += SaveWXPublicHuaShuMsg;
            // MisaTo.6: KS data (its Baidu and landing-page workers serve MisaTo.4's handlers); device = the MAC (MisaTo.Config), sign = MD5
            AddFunction(GetString(10812)).Execute += SetData_KS;
        }
    }
}
