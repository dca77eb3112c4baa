namespace SyvoNo
{
    /// <summary>
    /// PermissionN holds bit 1 &lt;&lt; (N - 1), and Permission0 is zero, granting no bit.
    /// </summary>
    public enum SitePurview : long
    {
        Permission0 = 0L,
        Permission1 = 1L,
        Permission2 = 2L,
        Permission3 = 4L,
        Permission4 = 8L,
        Permission5 = 16L,
        Permission6 = 32L,
        Permission7 = 64L,
        Permission8 = 128L,
        Permission9 = 256L,
        Permission10 = 512L,
        Permission11 = 1024L,
        Permission12 = 2048L,
        Permission13 = 4096L,
        Permission14 = 8192L,
        Permission15 = 16384L,
        Permission16 = 32768L,
        Permission17 = 65536L,
        Permission18 = 131072L,
        Permission19 = 262144L,
        Permission20 = 524288L,
        Permission21 = 1048576L,
        Permission22 = 2097152L,
        Permission23 = 4194304L,
        Permission24 = 8388608L,
        Permission25 = 16777216L,
        Permission26 = 33554432L,
        Permission27 = 67108864L,
        Permission28 = 134217728L,
        Permission29 = 268435456L,
        Permission30 = 536870912L,
        Permission31 = 1073741824L,
        Permission32 = 2147483648L,
        Permission33 = 4294967296L,
        Permission34 = 8589934592L,
        Permission35 = 17179869184L,
        Permission36 = 34359738368L,
        Permission37 = 68719476736L,
        Permission38 = 137438953472L,
        Permission39 = 274877906944L,
        Permission40 = 549755813888L,
        Permission41 = 1099511627776L,
        Permission42 = 2199023255552L,
        /// <summary>
        /// Equals 2^42 - 1, the bits of Permission1 through Permission42. A new Permission43 (2^42)
        /// falls outside it unless this value becomes 2^43 - 1.
        /// </summary>
        All = 4398046511103L,
    }
}
