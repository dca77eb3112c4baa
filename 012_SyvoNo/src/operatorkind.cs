namespace SyvoNo
{
    /// <summary>
    /// Each KindN from Kind1 up holds the single bit 1 &lt;&lt; (N - 1), so kinds combine with |
    /// and are tested with &amp;. For example, Kind3 | Kind5 is 4 | 16 = 20.
    /// </summary>
    public enum operatorkind : long
    {
        /// <summary>
        /// Kind0 is zero and sets no bit, so (x &amp; Kind0) == Kind0 holds for every x.
        /// </summary>
        Kind0,
        Kind1,
        Kind2,
        Kind3 = 4L,
        Kind4 = 8L,
        Kind5 = 16L,
        Kind6 = 32L,
        Kind7 = 64L,
        Kind8 = 128L,
        Kind9 = 256L,
        Kind10 = 512L,
        Kind11 = 1024L,
        Kind12 = 2048L,
        Kind13 = 4096L,
        Kind14 = 8192L,
        Kind15 = 16384L,
        Kind16 = 32768L,
        Kind17 = 65536L,
        Kind18 = 131072L,
        Kind19 = 262144L,
        Kind20 = 524288L,
        Kind21 = 1048576L,
        Kind22 = 2097152L,
        Kind23 = 4194304L,
        Kind24 = 8388608L,
        Kind25 = 16777216L,
        Kind26 = 33554432L,
        Kind27 = 67108864L,
        Kind28 = 134217728L,
        Kind29 = 268435456L,
        Kind30 = 536870912L,
        Kind31 = 1073741824L,
        Kind32 = 2147483648L,
        Kind33 = 4294967296L,
        Kind34 = 8589934592L,
        Kind35 = 17179869184L,
        Kind36 = 34359738368L,
        Kind37 = 68719476736L,
        Kind38 = 137438953472L,
        Kind39 = 274877906944L,
        Kind40 = 549755813888L,
        Kind41 = 1099511627776L,
        Kind42 = 2199023255552L,
        Kind43 = 4398046511104L,
        Kind44 = 8796093022208L,
        Kind45 = 17592186044416L,
        Kind46 = 35184372088832L,
        Kind47 = 70368744177664L,
        Kind48 = 140737488355328L,
        Kind49 = 281474976710656L,
        Kind50 = 562949953421312L,
        Kind51 = 1125899906842624L,
        Kind52 = 2251799813685248L,
        Kind53 = 4503599627370496L,
        Kind54 = 9007199254740992L,
        Kind55 = 18014398509481984L,
        Kind56 = 36028797018963968L,
        Kind57 = 72057594037927936L,
        Kind58 = 144115188075855872L,
        Kind59 = 288230376151711744L,
        Kind60 = 576460752303423488L,
        Kind61 = 1152921504606846976L,
        Kind62 = 2305843009213693952L,
        /// <summary>
        /// Kind63 is 2^62, the highest bit of long below the sign bit.
        /// </summary>
        Kind63 = 4611686018427387904L,
        All = -9223372036854775807L
    }
}
