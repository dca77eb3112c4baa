namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 坐席的登录级别（ModSwtPoolLoginResult.LoginLevel 为其名称或名称的连接，如 "SU"、"SUSS"）
    /// </summary>
    public enum EnumLoginLevel
    {
        SU,
        SS
    }
}
