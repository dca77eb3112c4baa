namespace HistoryRecord.Res {
    public class Records1 {
        public static readonly string String218;
        public static readonly string String228;
        public static readonly string String229;
        public static readonly string String230;
        public static readonly string String231;
        public static readonly string String294;
        public static readonly string String295;
        public static readonly string String296;
        public static readonly string String297;
        public static readonly string String235;
        // Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Records1() { }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] static Records1() {
            String218 = "标题";
            String228 = "序号";
            String229 = "消息内容";
            String230 = "访客标签";
            String231 = "Unknown";
            String294 = "第{0}条消息";
            String295 = "共{0}条";
            String296 = "匹配关键字：";
            String297 = "无匹配结果";
            String235 = "//Sender//Content";
        }
    }
}
