/*
 * Holds permission bits in a 64-bit enum, combined with bitwise OR and tested with AND. Apart from
 * k0 = 0, each kN for N from 1 to 63 is 2 to the power N-1, so k1 is bit 0 and k63 is bit 62.
 */
namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 操作员权限
    /// </summary>
    public enum EnumOperatorPurview : long
    {
        /// <summary>
        /// k0 has no bits set, so mask &amp; k0 is always zero, and a mask equal to k0 holds no
        /// permission.
        /// </summary>
        k0 = 0L,
        k1 = 1L,
        k2 = 2L ,
        k3 = 4L,
        k4 = 8L,
        k5 = 16L ,
        k6 = 32L ,
        k7 = 64L ,
        k8 = 128L ,
        k9 = 256L ,
        k10 = 512L ,
        k11 = 1024L ,
        k12 = 2048L ,
        k13 = 4096L ,
        k14 = 8192L ,
        k15 = 16384L ,
        k16 = 32768L ,
        k17 = 65536L ,
        k18 = 131072L ,
        k19 = 262144L ,
        k20 = 524288L,
        k21 = 1048576L ,
        k22 = 2097152L ,
        k23 = 4194304L ,
        k24 = 8388608L ,
        k25 = 16777216L ,
        k26 = 33554432L ,
        k27 = 67108864L ,
        k28 = 134217728L ,
        k29 = 268435456L ,
        k30 = 536870912L ,
        k31 = 1073741824L ,
        k32 = 2147483648L ,
        k33 = 4294967296L ,
        k34 = 8589934592L ,
        k35 = 17179869184L ,
        k36 = 34359738368L ,
        k37 = 68719476736L ,
        k38 = 137438953472L ,
        k39 = 274877906944L ,
        k40 = 549755813888L ,
        k41 = 1099511627776L ,
        k42 = 2199023255552L ,
        k43 = 4398046511104L ,
        k44 = 8796093022208L ,
        k45 = 17592186044416L ,
        k46 = 35184372088832L ,
        k47 = 70368744177664L ,
        k48 = 140737488355328L ,
        k49 = 281474976710656L ,
        k50 = 562949953421312L ,
        k51 = 1125899906842624L ,
        k52 = 2251799813685248L ,
        k53 = 4503599627370496L ,
        k54 = 9007199254740992L ,
        k55 = 18014398509481984L ,
        k56 = 36028797018963968L ,
        k57 = 72057594037927936L ,
        k58 = 144115188075855872L ,
        k59 = 288230376151711744L ,
        k60 = 576460752303423488L ,
        k61 = 1152921504606846976L ,
        k62 = 2305843009213693952L ,
        /// <summary>
        /// k63 is 2^62 = 4611686018427387904, the highest positive single bit of a long.
        /// </summary>
        k63 = 4611686018427387904L ,
        /// <summary>
        /// All is long.MinValue + 1. Its bit pattern has only bit 63 and bit 0 set, not every bit
        /// from k1 to k63.
        /// </summary>
        All = -9223372036854775807L,
        /// <summary>
        /// k100 to k103 are plain numbers, not single bits. For example, 100 = 64 + 32 + 4, which
        /// has the same bits as k7 | k6 | k3.
        /// </summary>
        k100 = 100L,
        k101 = 101L,
        k102 = 102L,
        k103 = 103L,
    }
}
