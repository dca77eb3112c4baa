/*
 * Encrypts and decrypts byte arrays with DES, using an 8-byte key and IV that the instance methods
 * hand to a new provider on each call. The Key and IV setters force any input to exactly eight
 * bytes. The getters return copies, so the stored arrays change only through the setters. The
 * static Encrypt and Decrypt overloads build a one-off instance, set both values, and delegate to
 * the instance methods. Both directions return null on null input or on any failure rather than
 * throwing.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using ObviNor.Common;

namespace ObdaNor
{
    public class DESCodex
    {
        /// <summary>
        /// Both arrays stay eight bytes long, because the setters overwrite them in place and never
        /// replace them.
        /// </summary>
        private byte[] m_Key;
        private byte[] m_IV;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DESCodex()
        {
            m_Key = new byte[8];
            m_IV = new byte[8];
        }

        public byte[] Key
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns a copy, so callers cannot change the stored key through the returned
                // array.
                return (byte[])(m_Key.Clone());
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Copies at most eight bytes and zero-fills the rest. A 5-byte value fills indexes
                // 0–4 and zeroes 5–7, a 12-byte value keeps only its first 8 bytes, and null
                // leaves all eight bytes zero.
                int length = ((value != null) ? ((value.Length <8)?value.Length:8) : 0);
                int index;
                for (index = 0; index < length; ++index)
                    m_Key[index] = value[index];
                for (; index < 8; ++index)
                    m_Key[index] = 0;
            }
        }

        public byte[] IV
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return (byte[])(m_IV.Clone());
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Same normalization as the Key setter, so the IV always ends up exactly eight
                // bytes.
                int length = ((value != null) ? ((value.Length <8)?value.Length:8) : 0);
                int index;
                for (index = 0; index < length; ++index)
                    m_IV[index] = value[index];
                for (; index < 8; ++index)
                    m_IV[index] = 0;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] Encrypt(byte[] data)
        {
            byte[] result = null;
            if (data == null)
            {
                return result;
            }

            byte[] memData = null;
            try
            {
                // The provider is rebuilt from the current key and IV on every call, so a value
                // set through the setters applies to the next call.
                DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider();
                cryptProvider.Key = m_Key;
                cryptProvider.IV = m_IV;

                MemoryStream memStream = new MemoryStream();
                CryptoStream cryptStream = new CryptoStream(memStream,cryptProvider.CreateEncryptor(), CryptoStreamMode.Write);
                cryptStream.Write(data, 0, data.Length);
                // Writes the last, padded block, without which the trailing partial block would be
                // lost. With the provider's default PKCS7 padding, 10 input bytes become 16 output
                // bytes.
                cryptStream.FlushFinalBlock();

                memData = memStream.ToArray();
                memStream.Close();
            }
            catch
            {
            }

            // memData is still null if anything above threw, so a failure shows up only as a null
            // result.
            result = memData;
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] Decrypt(byte[] data)
        {
            byte[] result = null;
            if (data == null)
            {
                return result;
            }

            byte[] memData = null;
            try
            {
                DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider();
                cryptProvider.Key = m_Key;
                cryptProvider.IV = m_IV;

                MemoryStream memStream = new MemoryStream();
                CryptoStream cryptStream = new CryptoStream(memStream,cryptProvider.CreateDecryptor(),CryptoStreamMode.Write);
                cryptStream.Write(data, 0, data.Length);
                // A wrong key or IV, or truncated ciphertext, can fail here on the padding check,
                // which leaves memData null.
                cryptStream.FlushFinalBlock();

                memData = memStream.ToArray();
                memStream.Close();
            }
            catch(Exception e)
            {
                // The exception text is passed to MyDebug.debug, and the method still returns
                // null.
                MyDebug.debug(e.ToString());
            }

            result = memData;
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            byte[] result = null;
            // Using a fresh instance sends the key and IV through the normalizing setters and
            // shares no state between calls.
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            result = codex.Encrypt(data);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            byte[] result = null;
            DESCodex codex = new DESCodex();
            codex.Key = key;
            codex.IV = iv;
            result = codex.Decrypt(data);
            return result;
        }
    }
}
