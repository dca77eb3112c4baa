namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Only Success (0) means the request worked; Err tells the client to show the message the
    /// server returned.
    /// </summary>
    public enum EnumAuthCode
    {
        /// <summary>
        /// 请求服务端成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 消息错误，客户端需要根据返回的提示消息进行提示
        /// </summary>
        Err = 1,
        //没有数据可查询，数据转换出错
        DataConvertNull = 2,
        //没有对接数据
        NoData = 3,
        //授权服务端连接错误
        AuthServiceErr = 4,
        //授权服务端无返回信息
        ResponseEmpty = 5,
        //请求过程产生异常
        Exception = 6,
        //没有在请求前先进行存储
        QueryBeforeSave = 7,
        //数据量超了
        OutLimit = 8,
        //没有软件授权
        NotAuth = 9,
    }
}
