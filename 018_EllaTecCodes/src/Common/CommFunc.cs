using System;
using System.IO;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// File helper of the launchers (AppSendParaUtil.4 RunRobotForm/RunAnalysisForm): only the member they call.
    /// </summary>
    public static class CommFunc
    {
        /// <summary>
        /// Creates the file (empty, its folder too) so that the launcher's existence check passes; true when it could
        /// be created. The launcher writes the parameter text into it afterwards.
        /// </summary>
        public static bool IfCreateFile(string path)
        {
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllText(path, "");
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CommFunc.IfCreateFile");
                return false;
            }
        }
    }
}
