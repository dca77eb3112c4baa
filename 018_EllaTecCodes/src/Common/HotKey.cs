/*
 * Declares the user32 hot-key registration calls and turns a modifier mask and key code into
 * display text. StringHotKey tests the Modifiers bits, joins the looked-up label strings with a
 * separator and ends with the Keys name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EllaTec.Properties;
using gccu99CTqi8xkKAlDLS;

namespace EllaTec.Codes.Common
{
    public class HotKey
    {
        public enum Modifiers
        {
            None = 0,
            MOD_ALT = 1,
            MOD_CONTROL = 2,
            MOD_SHIFT = 4,
            MOD_WIN = 8
        }

        /// <summary>
        /// Message number a window receives when a registered hot key is pressed.
        /// </summary>
        public const int WM_HOTKEY = 786;

        [DllImport("user32.dll", EntryPoint = "RegisterHotKey", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, Modifiers fsModifiers, Keys vk);

        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public static string StringHotKey(int m, int k)
        {
            string text = "";
            // Bits are read as Control (2), Shift (4), Alt (1), Win (8), so the text order is
            // fixed. For example m=6, k=65 gives the Control label, separator, Shift label,
            // separator, then "A".
            if ((m & 2) == 2)
            {
                text += GetString(522692);
            }
            if ((m & 4) == 4)
            {
                if (text.Length != 0)
                {
                    text += GetString(522704);
                }
                text += GetString(522714);
            }
            if ((m & 1) == 1)
            {
                if (text.Length != 0)
                {
                    text += GetString(522704);
                }
                text += GetString(522728);
            }
            if ((m & 8) == 8)
            {
                if (text.Length != 0)
                {
                    text += GetString(522704);
                }
                text += GetString(522738);
            }
            // A separator goes before the key only when some modifier was written.
            if (text.Length != 0)
            {
                text += GetString(522704);
            }
            Keys keys = (Keys)k;
            text += keys.ToString();
            // Under one language setting, one particular result becomes an empty string.
            if (Settings.Default.lng == GetString(489914) && string.Compare(text, GetString(522748), true) == 0)
            {
                return "";
            }
            return text;
        }

        private static string GetString(int id)
        {
            return (string)eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }
    }
}
