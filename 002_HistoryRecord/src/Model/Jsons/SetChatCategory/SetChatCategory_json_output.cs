namespace HistoryRecord.Model.Jsons.SetChatCategory {
    /// <summary>
    /// One selectable chat category as shown to the user, with icon, text, id and checked state.
    /// </summary>
    public class SetChatCategory_json_output {
        /// <summary>
        /// 分类图标
        /// </summary>
        public string IconImg {
            get;
            set;
        }

        /// <summary>
        /// 分类文本
        /// </summary>
        public string Text {
            get;
            set;
        }

        /// <summary>
        /// 分类ID
        /// </summary>
        public int id {
            get;
            set;
        }

        /// <summary>
        /// 选择状态
        /// </summary>
        public bool IsChecked {
            get;
            set;
        }
    }
}
