/*
 * Permission bits held in a long: k1 to k63 each set one bit, kn being 2 to the power n − 1, so
 * they combine with OR and are tested with AND; for example k1 | k4 is 1 + 8 = 9.
 */
using System;

namespace HistoryRecord.Model.Enum
{
    public enum EnumOperatorPurview:long
    {
        /// <summary>
        /// Sets no bit, so ANDing any mask with k0 gives zero.
        /// </summary>
        k0 = 0,
        k1 = 1,
        k2 = 2,
        k3 = 4,
        k4 = 8,
        k5 = 16,
        k6 = 32,
        k7 = 64,
        k8 = 128,
        k9 = 256,
        k10 = 512,
        k11 = 1024,
        k12 = 2048,
        k13 = 4096,
        k14 = 8192,
        k15 = 16384,
        k16 = 32768,
        k17 = 65536,
        k18 = 131072,
        k19 = 262144,
        k20 = 524288,
        k21 = 1048576,
        k22 = 2097152,
        k23 = 4194304,
        k24 = 8388608,
        k25 = 16777216,
        k26 = 33554432,
        k27 = 67108864,
        k28 = 134217728,
        k29 = 268435456,
        k30 = 536870912,
        k31 = 1073741824,
        /// <summary>
        /// From k32 on the values pass int.MaxValue, which the long base type holds; k63 is 2^62,
        /// the top bit under the sign bit.
        /// </summary>
        k32 = 2147483648,
        k33 = 4294967296,
        k34 = 8589934592,
        k35 = 17179869184,
        k36 = 34359738368,
        k37 = 68719476736,
        k38 = 137438953472,
        k39 = 274877906944,
        k40 = 549755813888,
        k41 = 1099511627776,
        k42 = 2199023255552,
        k43 = 4398046511104,
        k44 = 8796093022208,
        k45 = 17592186044416,
        k46 = 35184372088832,
        k47 = 70368744177664,
        k48 = 140737488355328,
        k49 = 281474976710656,
        k50 = 562949953421312,
        k51 = 1125899906842624,
        k52 = 2251799813685248,
        k53 = 4503599627370496,
        k54 = 9007199254740992,
        k55 = 18014398509481984,
        k56 = 36028797018963968,
        k57 = 72057594037927936,
        k58 = 144115188075855872,
        k59 = 288230376151711744,
        k60 = 576460752303423488,
        k61 = 1152921504606846976,
        k62 = 2305843009213693952,
        k63 = 4611686018427387904,
        All = -9223372036854775807,
        /// <summary>
        /// Unlike k1 to k63 these are not single bits: 100 is 4 + 32 + 64, the bits of k3, k6 and
        /// k7 together.
        /// </summary>
        k100 = 100,
        k101 = 101,
        k102 = 102
    }
}
