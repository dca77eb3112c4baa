/*
 * Holds one chat session record as twenty-two string properties, each a plain get/set over a
 * private backing field with no conversion or checks, so ids, times, counts and flags all arrive
 * and leave as text. Fifteen properties carry a TitleAttrbute whose title is a Chinese label, and
 * seven have none. The constructor runs EnsureRuntime before InitializeInstance, the same order
 * AsycMsgDataResult uses.
 */
using ZalneZo.Model;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    public partial class Chat
    {
        /// <summary>
        /// Backing fields are hidden from debugger variable windows, so a paused session shows only
        /// the properties; each holds null by C# default until something assigns it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string idValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sidValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string tickValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cidValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string keywordValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string createtimeValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string endtimeValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string ipValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string ipmarkValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string trailsValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lastcusnameValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string nowcusnameValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sermsgcountValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cusmsgcountValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vismsgcountValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string viscountValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string ismobileValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mark1Value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mark2Value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mark4Value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mark5Value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mark6Value;

        /// <summary>
        /// The title 编号 means number or ID; NoInlining on every accessor keeps the JIT from
        /// inlining it, so each read and write stays a real method call.
        /// </summary>
        [TitleAttrbute(title = "编号")]
        public string id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.idValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.idValue = value;
            }
        }

        /// <summary>
        /// sid carries no TitleAttrbute, unlike id and cid.
        /// </summary>
        public string sid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.sidValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.sidValue = value;
            }
        }

        /// <summary>
        /// tick is stored as a string; nothing here parses it as a number, so callers must convert
        /// it themselves.
        /// </summary>
        public string tick
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tickValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tickValue = value;
            }
        }

        /// <summary>
        /// Titled 永久身份, meaning permanent identity.
        /// </summary>
        [TitleAttrbute(title = "永久身份")]
        public string cid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cidValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cidValue = value;
            }
        }

        /// <summary>
        /// Titled 关键词, meaning keyword.
        /// </summary>
        [TitleAttrbute(title = "关键词")]
        public string keyword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.keywordValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.keywordValue = value;
            }
        }

        /// <summary>
        /// Titled 开始时间, start time; the text is kept exactly as set, so comparing two values is a
        /// string comparison: "10:00" sorts before "9:00" because '1' is less than '9'.
        /// </summary>
        [TitleAttrbute(title = "开始时间")]
        public string createtime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.createtimeValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.createtimeValue = value;
            }
        }

        /// <summary>
        /// Titled 结束时间, end time; nothing checks that it falls after createtime.
        /// </summary>
        [TitleAttrbute(title = "结束时间")]
        public string endtime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.endtimeValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.endtimeValue = value;
            }
        }

        /// <summary>
        /// No format check is made, so any text can be stored as the IP.
        /// </summary>
        [TitleAttrbute(title = "IP")]
        public string ip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.ipValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ipValue = value;
            }
        }

        /// <summary>
        /// ipmark is untitled and stored separately from ip; setting ip leaves ipmark unchanged.
        /// </summary>
        public string ipmark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.ipmarkValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ipmarkValue = value;
            }
        }

        /// <summary>
        /// Titled 来源, meaning source.
        /// </summary>
        [TitleAttrbute(title = "来源")]
        public string trails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.trailsValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.trailsValue = value;
            }
        }

        /// <summary>
        /// lastcusname and nowcusname are independent fields; assigning one never updates the
        /// other.
        /// </summary>
        public string lastcusname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lastcusnameValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.lastcusnameValue = value;
            }
        }

        public string nowcusname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.nowcusnameValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nowcusnameValue = value;
            }
        }

        /// <summary>
        /// Titled 客服消息数, the customer-service message count, held as text.
        /// </summary>
        [TitleAttrbute(title = "客服消息数")]
        public string sermsgcount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.sermsgcountValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.sermsgcountValue = value;
            }
        }

        /// <summary>
        /// Titled 机器人消息数, robot message count, which is the label the code attaches to cusmsgcount.
        /// </summary>
        [TitleAttrbute(title = "机器人消息数")]
        public string cusmsgcount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cusmsgcountValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cusmsgcountValue = value;
            }
        }

        /// <summary>
        /// Titled 访客消息数, visitor message count; no relation to viscount is enforced.
        /// </summary>
        [TitleAttrbute(title = "访客消息数")]
        public string vismsgcount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.vismsgcountValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.vismsgcountValue = value;
            }
        }

        /// <summary>
        /// viscount is untitled and set independently of vismsgcount.
        /// </summary>
        public string viscount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.viscountValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.viscountValue = value;
            }
        }

        /// <summary>
        /// Titled 是否留电, whether a phone number was left; the flag is a string, so no particular
        /// spelling of yes or no is enforced.
        /// </summary>
        [TitleAttrbute(title = "是否留电")]
        public string ismobile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.ismobileValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ismobileValue = value;
            }
        }

        /// <summary>
        /// Titled 进入对话的网址, the web address at which the conversation was entered.
        /// </summary>
        [TitleAttrbute(title = "进入对话的网址")]
        public string mark1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mark1Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mark1Value = value;
            }
        }

        /// <summary>
        /// Titled 来源网址, the source web address.
        /// </summary>
        [TitleAttrbute(title = "来源网址")]
        public string mark2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mark2Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mark2Value = value;
            }
        }

        /// <summary>
        /// Titled 可学习状态, meaning learnable status.
        /// </summary>
        [TitleAttrbute(title = "可学习状态")]
        public string mark4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mark4Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mark4Value = value;
            }
        }

        /// <summary>
        /// Titled 首次接待客服, the first customer-service agent to receive the session.
        /// </summary>
        [TitleAttrbute(title = "首次接待客服")]
        public string mark5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mark5Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mark5Value = value;
            }
        }

        /// <summary>
        /// mark6 is the only mark property without a title.
        /// </summary>
        public string mark6
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mark6Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mark6Value = value;
            }
        }

        /// <summary>
        /// EnsureRuntime must run before InitializeInstance, so the static call it forwards to
        /// happens ahead of any per-instance setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Chat()
        {
            Chat.EnsureRuntime();
            Chat.InitializeInstance(this);
        }

        /// <summary>
        /// ReturnsTrue and ReturnsFalse are static constants that read no instance state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnsTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnsFalse()
        {
            return false;
        }

        /// <summary>
        /// Invoked from each constructor, so this static call repeats for every Chat created rather
        /// than once per type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureRuntime()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
        }
    }
}
