namespace SyvoNo {
    /// <summary>
    /// 语音转文字内容请求参数实体类
    /// </summary>
    public class SpeechToTextRequestModel {
        /// <summary>
        /// * 音频文件格式，支持PCM（不压缩）、WAV（不压缩，PCM编码）、AMR（压缩格式）
        /// </summary>
        public string format { get; set; }
        /// <summary>
        /// ⋅* 采样率；支持的选项：8000（对应PCM、AMR格式）、16000（对应PCM、WAV格式）
        /// </summary>
        public string rate { get; set; }
        /// <summary>
        /// * 声道数，仅支持单声道，请填写固定值1
        /// </summary>
        public string channel { get; set; }
        /// <summary>
        /// * 用户的token，获取方式参考常见问题 https://ai.baidu.com/ai-doc/SPEECH/mk4cjo1gs
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 用户唯一标识，用来区分用户，计算UV值。建议填写能区分用户的机器 MAC 地址或 IMEI 码，长度为60以内。
        /// </summary>
        public string cuid { get; set; }
        /// <summary>
        /// 音频数据的原始长度，单位是字节
        /// </summary>
        public string len { get; set; }
        /// <summary>
        /// 语音文件的二进制数据，采用BASE64编码后的字符串，做base64编码时不带：data=image/jpeg;base64
        /// 可以使用https://ai.baidu.com/tech/speech/base64_page页面验证音频文件，确保音频格式正确后复制
        /// </summary>
        public string speech { get; set; }
    }
}
