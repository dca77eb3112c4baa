namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// 百度智能体回调的动作类型（只作 DaoBdtgServer.BaiduZhiNengTiApi_AskZhiNengTi 的参数类型；调用方没有用到任何成员）
    /// </summary>
    public enum EnumBdtgCallbackActionType
    {
    }
}
