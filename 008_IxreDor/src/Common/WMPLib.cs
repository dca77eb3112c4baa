// The Windows Media Player types that AudioPlayer uses (the WMPLib COM interop is not in the repo, and Mono cannot
// make the COM object): only the members it calls. play() hands the address to the system's opener for it.
namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        public string URL { get; set; }
        public Controls controls { get; }

        public WindowsMediaPlayer() { controls = new Controls(this); }

        public class Controls
        {
            readonly WindowsMediaPlayer player;
            internal Controls(WindowsMediaPlayer player) { this.player = player; }
            public void play() => System.Diagnostics.Process.Start(player.URL);
        }
    }
}
