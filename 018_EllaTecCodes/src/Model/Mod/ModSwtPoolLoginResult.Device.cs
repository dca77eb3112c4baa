// Stand-in: the seat's machine binding. The machines a seat may be used on stand nowhere in the repo (the seat server's
// login answer names none), so, as a binding check that stays in force, this machine is never one of them.
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolLoginResult
    {
        /// <summary>Whether the seat may be used on this machine (AppSendParaUtil.10's launchers): always false.</summary>
        public bool IsInCurrentDevice() => false;
    }
}
