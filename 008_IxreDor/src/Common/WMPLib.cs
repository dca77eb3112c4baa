// The Windows Media Player COM types that AudioPlayer uses (WMPLib interop is not in the repo): only the
// members it calls. Without the COM object (Mono, Linux) CreateInstance fails and PlayAcc logs and answers false.
namespace WMPLib
{
    public interface IWMPControls
    {
        void play();
    }

    public interface WindowsMediaPlayer
    {
        string URL { get; set; }
        IWMPControls controls { get; }
    }
}
