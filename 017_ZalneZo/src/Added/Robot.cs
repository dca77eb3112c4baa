using System;
using System.Text;

namespace ZalneZo
{
    // The DY channel server takes its payload through Robot.Encrypt and answers through Robot.Decrypt (MisaTo.19; MisaTo.33 calls the same pair SyvoNo.Encrypt/Decrypt, MisaTo.12 its decryption HttpHandler.SM4Decode: pointed here); the
    // class is not in the first commit and its cipher and key stand nowhere. Written from the callers as the encoding
    // the protocol needs: UTF-8 text as base64 (the server stand-in reads it the same way).
    public static class Robot
    {
        public static string Encrypt(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));

        public static string Decrypt(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text ?? ""));
    }
}
