/*
 * Encrypts and decrypts strings by UTF-8 encoding them and running DESCodex with a key taken from
 * mykey and an IV chosen from fixed strings. The ciphertext is carried as Base64 text.
 */
using System.Runtime.CompilerServices;
using System.Text;

    public class LrPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString(string str, string mykey, int ivtye = 0)
        {
            // Only the first 8 UTF-8 bytes of mykey count, so multi-byte characters cut the key at
            // 8 bytes, not 8 characters. ivtye 0 picks the ol99ukmDA(8208) IV and any other value
            // picks ol99ukmDA(8174). A failed encryption returns null.
            return Base64Codex.Encode(DESCodex.Encrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes((ivtye == 0) ? btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8208) : btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8174)), Encoding.UTF8.GetBytes(str)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EnString2(string str, string mykey, int ivtye = 1)
        {
            // Always uses the ol99ukmDA(8242) IV.
            return Base64Codex.Encode(DESCodex.Encrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8242)), Encoding.UTF8.GetBytes(str)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeString(string str, string mykey, int ivtye = 0)
        {
            // Needs the same mykey and ivtye that EnString used. Bad Base64 or a failed decryption
            // yields null bytes, which Encoding.UTF8.GetString rejects with ArgumentNullException.
            return Encoding.UTF8.GetString(DESCodex.Decrypt(Encoding.UTF8.GetBytes(mykey), Encoding.UTF8.GetBytes((ivtye == 0) ? btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8208) : btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(8174)), Base64Codex.Decode(str)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LrPoint()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.MAcO6emzCk4MA();
        }
    }
