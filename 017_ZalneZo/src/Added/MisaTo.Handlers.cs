using System;
using System.Threading;
using Chromium.Remote.Event;

namespace ZalneZo
{
    // Handlers that MisaTo.2 binds and that are in no piece, written from their workers and their siblings: SetData_JL
    // (its worker AsyncSetData_JL stands in MisaTo.22) takes the page's argument as SetJLHuaShuSwitch does.
    partial class MisaTo
    {
        private void SetData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName.Contains("juliangPowerOff"))
            {
                return;
            }
            String strDatas = "";
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(AsyncSetData_JL, strDatas);
        }
    }
}

namespace ZalneZo
{
    // The MD5 that GetAuthData (MisaTo.9) hashes the account's id with (CommHelper.MD5Encrypt, not in the first commit):
    // lower-case hex of the UTF-8 bytes.
    partial class MisaTo
    {
        private static string MD5Hex(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var sb = new System.Text.StringBuilder();
                foreach (byte b in md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text ?? ""))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
