namespace TalleRel.Model.Jsons.SetParameter
{
    /// <summary>
    /// 保存参数的返回结果
    /// </summary>
    public class SetParaResultModel
    {
        public bool success { get; set; }
        public string error { get; set; }
    }
}
