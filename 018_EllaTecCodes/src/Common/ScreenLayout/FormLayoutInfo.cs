/*
 * Holds one window's saved size, position and monitor details, along with a scale factor and a
 * CefSharp zoom level. Each constructor fills only its own subset of the properties. One reads a
 * stored JSON record, one captures a live form together with a site and user, one captures a form
 * and screen, and one derives the size and zoom from a requested size and a MonitorInfo.
 * Properties a constructor does not set keep their defaults (null, 0 or false). ScreenBounds and
 * ScreenWorkingArea are get-only, so only the JSON and site/user constructors can give them
 * values.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EllaTec.Codes.Common.SwtHost;

namespace EllaTec.Codes.Common.ScreenLayout
{
    /// <summary>
    /// WinFormレイアウト情報を管理するクラス
    /// </summary>
    public class FormLayoutInfo
    {
        /// <summary>
        /// Layout情報格納テーブルのID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 画面の表示モニタのデバイス名
        /// </summary>
        public string ScreenDeviceName { get; set; }

        /// <summary>
        /// 対象のWindowsFormTypeの名前
        /// </summary>
        public string WinFormName { get; set; }

        /// <summary>
        /// サイトID
        /// </summary>
        public string SiteId { get; set; }

        /// <summary>
        /// ユーザID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// フォームの幅
        /// </summary>
        public int FormWidth { get; set; }

        /// <summary>
        /// フォームの高さ
        /// </summary>
        public int FormHeight { get; set; }

        /// <summary>
        /// フォームの上端Y座標
        /// </summary>
        public int FormTop { get; set; }

        /// <summary>
        /// フォームの左側X座標
        /// </summary>
        public int FormLeft { get; set; }

        /// <summary>
        /// フォームの右側X座標
        /// </summary>
        public int FormRight { get; set; }

        /// <summary>
        /// フォームの下側Y座標
        /// </summary>
        public int FormBottom { get; set; }

        /// <summary>
        /// 画面の境界線情報
        /// </summary>
        public Rectangle ScreenBounds { get; }

        /// <summary>
        /// 画面の作業領域
        /// </summary>
        public Rectangle ScreenWorkingArea { get; }

        /// <summary>
        /// プライマリ判定
        /// </summary>
        public bool ScreenPrimary { get; set; }

        /// <summary>
        /// Whether the window was in the Normal state when the layout was saved (frmMain.7 opens it maximised otherwise;
        /// ScreenLayoutUtil.SetConfig sets it from the form's WindowState).
        /// </summary>
        public bool IsNormal { get; set; }

        /// <summary>
        /// 拡大・縮小倍率
        /// </summary>
        public double Scaling { get; set; }

        /// <summary>
        /// CefSharpのZoomLevel
        /// </summary>
        public double CefZoomLevel { get; set; }

        /// <summary>
        /// サイトIDとユーザIDからLayout情報格納テーブルのID（一意のキー）を作成する
        /// </summary>
        /// <returns></returns>
        private string CreateId()
        {
            // The key joins the site and user with an underscore, for example "S01_U9". String
            // interpolation turns a null value into an empty string, so a null SiteId gives "_U9".
            string r_key5 = $"{SiteId}_{UserId}";

            //フォームの情報を発番して返却
            r_key5 = LREncrypt.GetMD5(r_key5);

            // The ID depends only on SiteId and UserId, so every form of the same site and user
            // gets the same ID.
            return r_key5;
        }

        /// <summary>
        /// 空のコンストラクタ
        /// </summary>
        public FormLayoutInfo()
        {
        }

        /// <summary>
        /// JToken(JSON)を引数に持つコンストラクタ
        /// </summary>
        /// <param name="jobj"></param>
        public FormLayoutInfo(JObject jobj)
        {
            // If any lookup, conversion or split below fails, the rest of the assignments are
            // skipped. Properties already assigned keep their values and the rest stay at their
            // defaults.
            try
            {
                ID = jobj["ID"].Value<string>();
                SiteId = jobj["SiteID"].Value<string>();
                UserId = jobj["UserId"].Value<string>();
                FormWidth = jobj["FormWidth"].Value<int>();
                FormHeight = jobj["FormHeight"].Value<int>();
                FormTop = jobj["FormTop"].Value<int>();
                FormLeft = jobj["FormLeft"].Value<int>();
                FormRight = jobj["FormRight"].Value<int>();
                FormBottom = jobj["FormBottom"].Value<int>();
                ScreenDeviceName = jobj["ScreenDeviceName"].Value<string>();
                ScreenPrimary = jobj["ScreenPrimary"].Value<Boolean>();

                // The bounds are stored as one "x,y,width,height" string, for example
                // "0,0,1920,1080", which becomes Rectangle(0,0,1920,1080). A string with fewer
                // than four parts throws when it is indexed and ends in the catch below.
                string sBounds = jobj["ScreenBounds"].Value<string>();
                string[] sBounds_split = sBounds.Split(',');
                ScreenBounds = new Rectangle(
                    sBounds_split[0].ToInt(),
                    sBounds_split[1].ToInt(),
                    sBounds_split[2].ToInt(),
                    sBounds_split[3].ToInt());

                // The working area uses the same four-part format as the bounds, for example
                // "0,0,1920,1040".
                string sWorkingArea = jobj["ScreenWorkingArea"].Value<string>();
                string[] sWorkingArea_split = sWorkingArea.Split(',');
                ScreenWorkingArea = new Rectangle(
                    sWorkingArea_split[0].ToInt(), 
                    sWorkingArea_split[1].ToInt(),
                    sWorkingArea_split[2].ToInt(),
                    sWorkingArea_split[3].ToInt());
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller still gets an object that
                // may be only partly filled.
                ErrorLog.AddErrorLog(ex, $"FormLayoutInfo Constructor(JObject)");
            }
        }

        /// <summary>
        /// 起動時に参照
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userId"></param>
        /// <param name="form"></param>
        public FormLayoutInfo(string siteId, string userId, Form form)
        {
            SiteId = siteId;
            UserId = userId;
            FormWidth = form.Size.Width;
            FormHeight = form.Size.Height;
            FormTop = form.Top;
            FormLeft = form.Left;
            FormRight = form.Right;
            FormBottom = form.Bottom;

            // Reading form.Handle creates the window handle if it does not exist yet.
            // Screen.FromHandle picks the monitor that holds the largest part of the form.
            Screen screen = Screen.FromHandle(form.Handle);

            if (screen != null)
            {
                ScreenDeviceName = screen.DeviceName;
                ScreenBounds = screen.Bounds;
                ScreenWorkingArea = screen.WorkingArea;
                ScreenPrimary = screen.Primary;
            }

            // CreateId reads SiteId and UserId, so this must run after they are assigned above.
            ID = CreateId();
        }

        /// <summary>
        /// 破棄時に参照
        /// </summary>
        /// <param name="form"></param>
        /// <param name="screen"></param>
        public FormLayoutInfo(Form form, Screen screen)
        {
            // Only the form name, monitor name, size and primary flag are captured here; ID,
            // position, Scaling and the screen rectangles stay at their defaults.
            WinFormName = form.GetType().Name;
            ScreenDeviceName = screen.DeviceName;
            FormWidth = form.Size.Width;
            FormHeight = form.Size.Height;
            ScreenPrimary = screen.Primary;
        }

        /// <summary>
        /// フォーム起動時に呼ばれる
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="formName"></param>
        /// <param name="monitor"></param>
        /// <param name="isStartMonitor"></param>
        public FormLayoutInfo(int width, int height, string formName, MonitorInfo monitor, bool isStartMonitor)
        {
            // Scaling must be set first because the two size lines below read it. For example,
            // width 800 at scaling 1.25 gives 1000, and the int cast truncates, so 333 × 1.5 =
            // 499.5 becomes 499.
            Scaling = monitor.Scaling;
            WinFormName = formName;
            ScreenDeviceName = monitor.DeviceName;
            ScreenPrimary = monitor.IsPrimary;
            FormWidth = (int)(width * Scaling);
            FormHeight = (int)(height * Scaling);

            if (formName == "QueRegi_Top")
            {
                // Takes the first monitor in the application's list that reports IsPrimary.
                MonitorInfo screen13 =
                    EllaTec.Codes.Pool.AsApplication.MonitorList
                    .FirstOrDefault(x => x.IsPrimary);

                // When the primary monitor is scaled to 1.5 or more, the zoom is relative to the
                // primary. A monitor at 1.0 with a primary at 2.0 gives a ratio of 0.5, so the
                // zoom is about -3.80. Equal scalings give a ratio of 1 and a zoom of 0.
                if (screen13.Scaling >= 1.5)
                {
                    double screenScale1 = (monitor.Scaling / screen13.Scaling);
                    CefZoomLevel = ConvertScalingToCefZoomLevel(screenScale1);
                }
                else
                {
                    // When the primary is below 1.5, this form uses the monitor's own scaling,
                    // just like the other forms.
                    CefZoomLevel = ConvertScalingToCefZoomLevel(monitor.Scaling);
                }
            }
            else
            {
                CefZoomLevel = ConvertScalingToCefZoomLevel(monitor.Scaling);
            }

            // Only QueRegi_Top is logged; isStartMonitor is used nowhere else but this message.
            if (formName == "QueRegi_Top")
            {
                ErrorLog.AddLog
                    ($"プライマリ以外の13インチは、ZoomLevelを1にして起動　DisplayPC -> monitor.IsPrimary:{monitor.IsPrimary}, {isStartMonitor}, Scaling:{Scaling}, CefZoomLevel:{CefZoomLevel}");
            }
        }

        /// <summary>
        /// 拡大・縮小倍率をCefSharpのZoomLevelに変換する
        /// </summary>
        /// <param name="scaling"></param>
        /// <returns></returns>
        public double ConvertScalingToCefZoomLevel(double scaling)
        {
            // The *100 and /100 cancel out, so the result is log base 1.2 of scaling. Scaling 1.0
            // gives 0, 1.44 gives 2, and 1.25 gives about 1.22. Math.Log returns -Infinity for 0
            // and NaN for negative input.
            try
            {
                double scale100 = scaling * 100;
                double zoom = Math.Log(scale100 / 100) / Math.Log(1.2);
                return zoom;
            }
            catch (Exception)
            {
                //何もしない
                return 0;
            }
        }
    }
}
