// Stand-in: the system name and the operator's grade that the CymeRia launcher's trial check reads (AppSendParaUtil.4)
// stand nowhere in the repo. A trial check stays in force: the system counts as the trial one ("demo") and the
// operator has no administrator grade (10), so the check refuses.
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSystemSettingInfo
    {
        public string WebName => "demo";
    }

    public partial class ModSwtPoolSyncItem
    {
        public ModSwtOperatorGrade AsOperator { get; } = new ModSwtOperatorGrade();
    }

    public class ModSwtOperatorGrade
    {
        public int UserGrade { get; }
    }
}
