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
        }
    }
}
