namespace ObdaRa.Code
{
    public static class StaticConst
    {
        public static class LrStaticConst
        {
            /// <summary>
            /// 启动参数的密钥：主程序以程序名加密（EnumOtherAppName.ObdaRa）
            /// </summary>
            public const string EncryptKey = "ObdaRa";
            public const string ErrorCode = "启动参数错误，请从客服主程序打开此工具！";
            public const string Error = "错误";
        }
    }
}
