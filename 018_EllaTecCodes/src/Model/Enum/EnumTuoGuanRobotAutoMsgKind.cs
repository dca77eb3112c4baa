namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// None (0) means no automatic robot message was sent.
    /// </summary>
    public enum EnumTuoGuanRobotAutoMsgKind
    {
        None = 0,
        /// <summary>
        /// 开场白
        /// </summary>
        KaiChangBaiResponse = 1,
        /// <summary>
        /// 话术剧本
        /// </summary>
        HuaShuJuBenResponse = 2,
        /// <summary>
        /// 知识库
        /// </summary>
        KnowledgeResponse = 3,

        /// <summary>
        /// 访客发送图片回复
        /// </summary>
        VisitorPictureMsgResponse = 4,
        /// <summary>
        /// 机器人无回复询问访客
        /// </summary>
        NoAnswerResponse = 5,
        /// <summary>
        /// 知识库询问问题
        /// </summary>
        KnowledgeResponseQuestion = 6,

        /// <summary>
        /// ChatGPT的知识库
        /// </summary>
        ChatGPTKnowledgeResponse = 7,

        /// <summary>
        /// 自动多轮对话
        /// </summary>
        BaiduAIKnowledgeResponse = 8

    }
}
