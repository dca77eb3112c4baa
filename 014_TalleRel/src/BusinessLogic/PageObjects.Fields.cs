namespace TalleRel.BusinessLogic
{
    // The fields and calls of the page objects that the first commit lacks: the owning form that the
    // constructors store, and InitBase (an obfuscator initialisation call; it does nothing).
    public partial class ArchiveBLL { private frmMain pForm; }
    public partial class AsycDataBLL { private frmMain pForm; }
    public partial class SetCompanyInfo { private frmMain pForm; }
    public partial class ReturnVisitRecord { private frmMain pForm; void InitBase() { } }
    partial class RobotBLL { void InitBase() { } }
}
