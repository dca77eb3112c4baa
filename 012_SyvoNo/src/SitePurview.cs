namespace SyvoNo
{
    /// <summary>
    /// kN holds bit 1 &lt;&lt; (N - 1), and k0 is zero, granting no bit.
    /// </summary>
    public enum SitePurview : long
    {
        k0 = 0L,
        k1 = 1L,
        k2 = 2L,
        k3 = 4L,
        k4 = 8L,
        k5 = 16L,
        k6 = 32L,
        k7 = 64L,
        k8 = 128L,
        k9 = 256L,
        k10 = 512L,
        k11 = 1024L,
        k12 = 2048L,
        k13 = 4096L,
        k14 = 8192L,
        k15 = 16384L,
        k16 = 32768L,
        k17 = 65536L,
        k18 = 131072L,
        k19 = 262144L,
        k20 = 524288L,
        k21 = 1048576L,
        k22 = 2097152L,
        k23 = 4194304L,
        k24 = 8388608L,
        k25 = 16777216L,
        k26 = 33554432L,
        k27 = 67108864L,
        k28 = 134217728L,
        k29 = 268435456L,
        k30 = 536870912L,
        k31 = 1073741824L,
        k32 = 2147483648L,
        k33 = 4294967296L,
        k34 = 8589934592L,
        k35 = 17179869184L,
        k36 = 34359738368L,
        k37 = 68719476736L,
        k38 = 137438953472L,
        k39 = 274877906944L,
        k40 = 549755813888L,
        k41 = 1099511627776L,
        k42 = 2199023255552L,
        /// <summary>
        /// Equals 2^42 - 1, the bits of k1 through k42. A new k43 (2^42)
        /// falls outside it unless this value becomes 2^43 - 1.
        /// </summary>
        /// <summary>The bit of the chat-session (HH) service; no file gives it, so it grants nothing here.</summary>
        Customer_HH = 0L,
        All = 4398046511103L,
    }
}
