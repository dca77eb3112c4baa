// The small tip window that the WeChat binding dialog shows beside itself while the pointer is over its page
// (no part of the repo has it): one shared instance, shown at a point and hidden again.
using System.Drawing;
using System.Windows.Forms;

namespace SyvoNo
{
    public class WeChatVerifyTipFrm : Form
    {
        static WeChatVerifyTipFrm instance;
        public static WeChatVerifyTipFrm Instance => instance == null || instance.IsDisposed ? instance = new WeChatVerifyTipFrm() : instance;

        WeChatVerifyTipFrm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = new Size(260, 160);
        }

        public void Fadein(Point location)
        {
            Location = location;
            Show();
        }

        public void Fadeout() => Hide();
    }
}
