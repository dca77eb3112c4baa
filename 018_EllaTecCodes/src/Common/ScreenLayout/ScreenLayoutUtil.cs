using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common.ScreenLayout
{
    /// <summary>
    /// The main window's saved layout per account (frmMain.7 restores it at start, frmMain.11 saves and drops it, the page
    /// asks for it through callH5GetScreenLayout). It stood nowhere in the repo; written from its callers: the layouts are
    /// kept in ScreenLayout.json under the local data folder, in the keys FormLayoutInfo(JObject) reads, and the last one
    /// saved is also held in AsApplication.psScreenLayout under its screen's device name.
    /// </summary>
    public static class ScreenLayoutUtil
    {
        private static readonly object fileLock = new object();

        private static string ConfigFile
        {
            get { return Path.Combine(SystemPara.LocalDataPath, "ScreenLayout.json"); }
        }

        private static string Key(string siteid, string userid)
        {
            return (siteid ?? "") + "|" + (userid ?? "");
        }

        private static JObject Load()
        {
            if (!File.Exists(ConfigFile))
            {
                return new JObject();
            }
            return JObject.Parse(File.ReadAllText(ConfigFile));
        }

        private static JObject ToJObject(FormLayoutInfo info)
        {
            Func<Rectangle, string> rect = r => r.X + "," + r.Y + "," + r.Width + "," + r.Height;
            return new JObject
            {
                { "ID", info.ID },
                { "SiteID", info.SiteId },
                { "UserId", info.UserId },
                { "FormWidth", info.FormWidth },
                { "FormHeight", info.FormHeight },
                { "FormTop", info.FormTop },
                { "FormLeft", info.FormLeft },
                { "FormRight", info.FormRight },
                { "FormBottom", info.FormBottom },
                { "ScreenDeviceName", info.ScreenDeviceName },
                { "ScreenPrimary", info.ScreenPrimary },
                { "ScreenBounds", rect(info.ScreenBounds) },
                { "ScreenWorkingArea", rect(info.ScreenWorkingArea) },
                { "IsNormal", info.IsNormal }
            };
        }

        /// <summary>The layout saved for the account, or null when none is saved.</summary>
        public static FormLayoutInfo GetConfig(string siteid, string userid)
        {
            lock (fileLock)
            {
                JObject item = Load()[Key(siteid, userid)] as JObject;
                if (item == null)
                {
                    return null;
                }
                FormLayoutInfo info = new FormLayoutInfo(item);
                info.IsNormal = item["IsNormal"] != null && item["IsNormal"].Type == JTokenType.Boolean && (bool)item["IsNormal"];
                return info;
            }
        }

        /// <summary>Saves the form's current layout for the account.</summary>
        public static void SetConfig(string siteid, string userid, Form form)
        {
            FormLayoutInfo info = new FormLayoutInfo(siteid, userid, form);
            info.IsNormal = form.WindowState == FormWindowState.Normal;
            lock (fileLock)
            {
                JObject all = Load();
                all[Key(siteid, userid)] = ToJObject(info);
                File.WriteAllText(ConfigFile, all.ToString(Formatting.None));
            }
            if (!string.IsNullOrEmpty(info.ScreenDeviceName))
            {
                AsApplication.psScreenLayout[info.ScreenDeviceName] = info;
            }
        }

        /// <summary>Drops the account's saved layout.</summary>
        public static void DelConfig(string siteid, string userid)
        {
            lock (fileLock)
            {
                JObject all = Load();
                if (all.Remove(Key(siteid, userid)))
                {
                    File.WriteAllText(ConfigFile, all.ToString(Formatting.None));
                }
            }
        }

        /// <summary>The saved and the measured layout, as JSON text for the page (callH5GetScreenLayout).</summary>
        public static Chromium.Remote.CfrV8Value GetScreenLayoutInfo(FormLayoutInfo saved, FormLayoutInfo real)
        {
            JObject result = new JObject
            {
                { "saved", saved == null ? null : ToJObject(saved) },
                { "real", real == null ? null : ToJObject(real) }
            };
            return Chromium.Remote.CfrV8Value.CreateString(result.ToString(Formatting.None));
        }
    }
}
