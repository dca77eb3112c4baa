/*
 * Keeps the history record client's shared UI state in one lazily created instance: the message
 * list, the current site's init data, the search filters, the sort and column settings, the scroll
 * position, the sound player and the app type flags. The constructor gives every list and filter
 * model an empty object, so callers can read them before anything is loaded without null checks.
 * The report and column-width paths are rebuilt on each read from HistoryInitData.websiteid, so
 * that data has to be set before those paths mean anything. CheckPurview and CheckOldPurview read
 * HistoryInitData's Purview dictionary or OldPurview bit mask, and they return false on any
 * exception. The constants hold display labels, an image size limit and HTML templates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using Dapper;
using HistoryRecord.Common.Extensions;
using HistoryRecord.Model;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.DeleteHistory;
using HistoryRecord.Model.Jsons.SaveSearch;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Common.Enums;
using HistoryRecord.Model.Enum;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 公共数据单例类
    /// </summary>
    public class PublicData
    {
        /// <summary>
        /// 默认报表名称
        /// </summary>
        private string _defaultReportName;

        /// <summary>
        /// <see cref="_instance"/>
        /// </summary>
        private static PublicData _instance;

        /// <summary>
        /// <see cref="_leaveMsgList"/>
        /// </summary>
        private List<LeaveMsgs> _leaveMsgList;


        /// <summary>
        /// <see cref="_historyInitData"/>
        /// </summary>
        private HistoryRecordInitData _historyInitData;

        /// <summary>
        /// <see cref="_hisDyRecordsFilters"/>
        /// </summary>
        private BusinessLogic.HistoryRecord.Condition.RecordsFilters _hisDyRecordsFilters;

        /// <summary>
        /// <see cref="_colList"/>
        /// </summary>
        private List<ColWidth> _colList;

        /// <summary>
        /// <see cref="_hisSearchFilters"/>
        /// </summary>
        private SearchFiltersModel _hisSearchFilters;

        /// <summary>
        /// <see cref="_sortProperty"/>
        /// </summary>
        private string _sortProperty;

        /// <summary>
        /// <see cref="_sortDirection"/>
        /// </summary>
        private string _sortDirection;

        /// <summary>
        /// 停留记录删除cookie 容器
        /// </summary>
        private TempRemoveVisitors _tempRemoveVisitors = new TempRemoveVisitors();

        /// <summary>
        /// 滚动条位置
        /// </summary>
        private int _scrollLeft;

        /// <summary>
        /// 音频播放器
        /// 防止垃圾回收自动释放此变量
        /// </summary>
        private SoundPlayer _sPlayer;

        /// <summary>
        /// <see cref="_htmlPage"/>
        /// </summary>
        private string _htmlPage;


        /// <summary>
        /// <see cref="_appType"/>
        /// </summary>
        private OtherAppType _appType;

        /// <summary>
        /// <see cref="_appTypeName"/>
        /// </summary>
        private string _appTypeName;

        /// <summary>
        /// <see cref="_robotName"/>
        /// </summary>
        private string _robotName;

        /// <summary>
        /// <see cref="_isShowDebugButton"/>
        /// </summary>
        private bool _isShowDebugButton;

        /// <summary>
        /// <see cref="_isShowApplyInfo"/>
        /// </summary>
        private bool _isShowApplyInfo;

        /// <summary>
        /// <see cref="_isSyncData"/>
        /// </summary>
        private bool _isSyncData;

        /// <summary>
        /// <see cref="_swtSiteList"/>
        /// </summary>
        private List<HistoryRecordInitData> _swtSiteList;

        /// <summary>
        /// <see cref="_personalUsageSettingsModel"/>
        /// </summary>
        private HistoryPersonalUsageSettingsModel _personalUsageSettingsModel;

        /// <summary>
        /// The constructor is private, so new objects come only from the Instance getter. Every
        /// collection and model starts empty rather than null.
        /// </summary>
        private PublicData()
        {
            // SwtSiteList starts as an empty list, so code that loops over the related sites runs
            // without a null check before the site list is filled in.
            SwtSiteList = new List<HistoryRecordInitData>();

            //批量操作留言，单条状态修改时，使用次参数防止回复消息状态修改时，调用锁定（等同于某些方法的静默操作）
            //当结束批量等操作后，应当进行true状态修改
            LeaveMsgBatchOperation = false;

            //根据条件筛选，而不是筛选器
            //什么筛选都没有选的时候，还是认为没有选择
            HisSearchFilters = new SearchFiltersModel();

            //应用信息默认为否
            IsShowApplyInfo = false;

            LeaveMsgList = new List<LeaveMsgs>();

            HistoryInitData = new HistoryRecordInitData();
            HisDyRecordsFilters = new BusinessLogic.HistoryRecord.Condition.RecordsFilters();
            ColList = new List<ColWidth>();
            SortProperty = string.Empty;
            SortDirection = string.Empty;
            // ScrollLeft starts at zero, which means no horizontal offset to restore until a table
            // switch records one.
            ScrollLeft = 0;
            // The player is created once and reused through SPlayer for as long as this instance
            // lives.
            SPlayer = new SoundPlayer();
            // The page marker starts on the response page until some caller changes it.
            HtmlPage = "response.html";
            // AppType starts as HistoryRecord, so IsPeldetraRevisit is false until AppType is set
            // to PeldetraRevisit.
            AppType = OtherAppType.HistoryRecord;
            RobotName = "';--have you ever seen a hacker like this handsome guy?";
            PersonalUsageSettingsModel = new HistoryPersonalUsageSettingsModel();
            
        }



        /// <summary>
        /// 实例方法
        /// </summary>
        public static PublicData Instance
        {
            // The first read creates the instance. Later reads return the same object until the
            // setter replaces it.
            get
            {
                if (_instance == null) _instance = new PublicData();
                return _instance;
            }
            // Assigning null here makes the next read build a fresh instance, with every field
            // back at its constructor default.
            set => _instance = value;
        }



        /// <summary>
        /// 留言记录列表数据
        /// </summary> 
        public List<LeaveMsgs> LeaveMsgList
        {
            get => _leaveMsgList;
            set => _leaveMsgList = value;
        }

        /// <summary>
        /// 是否处于留言批量操作中
        /// </summary>
        public bool LeaveMsgBatchOperation;

        /// <summary>
        /// This holds the current site's init data. websiteid drives both file paths, and Purview
        /// and OldPurview drive the permission checks, all read through Instance.
        /// </summary>
        public HistoryRecordInitData HistoryInitData
        {
            get => _historyInitData;
            set => _historyInitData = value;
        }

        /// <summary>
        /// 历史动态界面查询条件
        /// </summary>
        public BusinessLogic.HistoryRecord.Condition.RecordsFilters HisDyRecordsFilters
        {
            get => _hisDyRecordsFilters;
            set => _hisDyRecordsFilters = value;
        }

        /// <summary>
        /// 通用的客户端设置列表，配置在表  v2_objects
        /// </summary>
        public List<ColWidth> ColList
        {
            get => _colList;
            set => _colList = value;
        }

        /// <summary>
        /// 默认报表名称
        /// </summary>
        public string DefaultReportName
        {
            get
            {
                // A null or empty cached name triggers a lookup. If the lookup returns an empty
                // string, it is repeated on every read. Setting the value to "" also forces a
                // reload on the next read.
                if (string.IsNullOrEmpty(_defaultReportName))
                    //获取默认报表名称
                    _defaultReportName = ComReportConfig.GetDefaultReportName();
                return _defaultReportName;
            }
            set => _defaultReportName = value;
        }

        /// <summary>
        /// 当前自身报表地址
        /// </summary>
        public string SelfReportPath
        {
            get
            {
                // The path is not cached. A change to HistoryInitData.websiteid changes the result
                // on the very next read.
                var base3 = DBConn.GetLRDataPath(Instance.HistoryInitData.websiteid, "HistoryRecord.xml");
                
                // A missing file is only logged at debug level. The path is still returned, so
                // callers have to handle the file being absent.
                if (!File.Exists(base3 ))
                {
                    Logger.debug(@"未找到文件：" + base3+@"。检查是否已升级或已降级？");
                }
                return base3;
            }
        }

        /// <summary>
        /// 保存列表列宽的文件路径
        /// </summary>
        public string ColWidthConfigPath =>
            DBConn.GetLRDataPath(Instance.HistoryInitData.websiteid, "HistoryRecordColWidth.json");

        /// <summary>
        /// <see cref="_hisSearchFilters"/>.
        /// </summary> 
        public SearchFiltersModel HisSearchFilters
        {
            get => _hisSearchFilters;
            set => _hisSearchFilters = value;
        }

        /// <summary>
        /// 排序字段名称
        /// </summary>
        public string SortProperty
        {
            get => _sortProperty;
            set => _sortProperty = value;
        }

        /// <summary>
        /// 排序方向
        /// </summary>
        public string SortDirection
        {
            get => _sortDirection;
            set => _sortDirection = value;
        }

        /// <summary>
        /// 前台删除的访客
        /// </summary>
        public TempRemoveVisitors TempRemoveVisitors
        {
            get => _tempRemoveVisitors;
            set => _tempRemoveVisitors = value;
        }

        /// <summary>
        /// 滚动条位置
        /// 用来记录浏览器切表后还原滚动条
        /// 可以使页面划入划出的滚动条处在同一个位置
        /// </summary>
        public int ScrollLeft
        {
            get => _scrollLeft;
            set => _scrollLeft = value;
        }

        /// <summary>
        /// 音频播放器
        /// 防止垃圾回收自动释放此变量
        /// </summary>
        public SoundPlayer SPlayer
        {
            get => _sPlayer;
            set => _sPlayer = value;
        }

        /// <summary>
        /// 配合页面定位的变量
        /// </summary>
        public string HtmlPage
        {
            get => _htmlPage;
            set => _htmlPage = value;
        }

        /// <summary>
        /// 第三方应用类型
        /// </summary>
        public OtherAppType AppType
        {
            get => _appType;
            set => _appType = value;
        }

        /// <summary>
        /// 第三方应用类型名称
        /// </summary>
        public string AppTypeName
        {
            get => _appTypeName;
            set => _appTypeName = value;
        }

        /// <summary>
        /// 机器人名称
        /// </summary>
        public string RobotName
        {
            get => _robotName;
            set => _robotName = value;
        }

        /// <summary>
        /// UI texts of the language pack, by key (the pack is not in the repo: see LanguageHelper).
        /// </summary>
        public LanguageTable UiLang { get; } = new LanguageTable();

        /// <summary>
        /// 留言界面是否显示调试按钮
        /// </summary>
        public bool IsShowDebugButton
        {
            get => _isShowDebugButton;
            set => _isShowDebugButton = value;
        }

        /// <summary>
        /// 是否显示应用类型按钮（例如小工具）
        /// </summary>
        public bool IsShowApplyInfo
        {
            get => _isShowApplyInfo;
            set => _isShowApplyInfo = value;
        }

        /// <summary>
        /// 当前是否是运营中心同步超前点
        /// </summary>
        public bool IsSyncData
        {
            get => _isSyncData;
            set => _isSyncData = value;
        }

        /// <summary>
        /// 是否是来源筛选权限复访
        /// </summary>
        public bool IsPeldetraRevisit => AppType == OtherAppType.PeldetraRevisit;

        /// <summary>
        /// 独立站管理权限的相关站点，例如超前点可以管理3 4 5，则在能在权限下管理3 4 5
        /// </summary>
        public List<HistoryRecordInitData> SwtSiteList
        {
            get => _swtSiteList;
            set => _swtSiteList = value;
        }

        /// <summary>
        /// 检查权限
        /// </summary>
        /// <param name="enumPurview"></param>
        /// <returns></returns>

        public bool CheckPurview(EnumOperatorPurview enumPurview)
        {
            // The result stays false when Purview is null, when the key is missing, or when the
            // stored value is zero or negative.
            var isOk = false;
            try
            {
                // The lookup key is the enum member's name from ToString(). For example, a stored
                // value of 2 under that name gives true, and 0 gives false.
                if (Instance.HistoryInitData.Purview != null
                    &&
                    Instance.HistoryInitData.Purview.ContainsKey(enumPurview.ToString()))
                    if (Instance.HistoryInitData.Purview[enumPurview.ToString()] > 0)
                        isOk = true;
            }
            catch (Exception e)
            {
                // Any exception from the lookup is logged and swallowed, so a failure reads as no
                // permission instead of being thrown to the caller.
                Logger.debug("检查权限失败，类型不正确？" + e);
            }
            return isOk;
        }

        /// <summary>
        /// Check the obsolete permission
        /// </summary>
        /// <param name="enumPurview"></param>
        /// <returns></returns>

        public bool CheckOldPurview(EnumOperatorPurview enumPurview)
        {
            var isOk = false;
            try
            {
                // OldPurview is read as a bit mask. Zero or a negative value means no permission,
                // and the cast is skipped.
                if (Instance.HistoryInitData.OldPurview > 0)
                {
                    // The stored int is cast to the enum and ANDed with the request. For example,
                    // OldPurview 6 (bits 2 and 4) with a requested value of 4 gives 6 & 4 = 4,
                    // which is true; a requested value of 1 gives 0, which is false. If the
                    // requested value has several bits, any one shared bit is enough.
                    var operatorPurview = (EnumOperatorPurview)Instance.HistoryInitData.OldPurview;
                    isOk = (operatorPurview & enumPurview) > 0;
                }
            }
            catch (Exception e)
            {
                // As in CheckPurview, errors are logged and the method returns false.
                Logger.debug("check old limits fail：" + e);
            }
            return isOk;
        }

        /// <summary>
        /// 个人使用设置
        /// </summary> 
        public HistoryPersonalUsageSettingsModel PersonalUsageSettingsModel
        {
            get => _personalUsageSettingsModel;
            set => _personalUsageSettingsModel = value;
        }

        /// <summary>
        /// 检查是否是开发调试环境
        /// 只给运营中心调试用，客户端功能不使用此属性
        /// </summary>
        private bool? _IsDevelopEnvironment = null;

        public bool IsDevelopEnvironment
        {
            get
            {
                // The environment variable is read only once. Later reads use the cached result,
                // so changing the variable while the process runs has no effect.
                if (!_IsDevelopEnvironment.HasValue)
                {
                    try
                    {
                        var debugKey = Environment.GetEnvironmentVariable("LVS_DEB_GKEY");
                        // The variable must be non-empty and start with the fixed prefix. An unset
                        // variable, an empty one, or one with any other value gives false.
                        if (!debugKey.IsNullOrEmpty() && debugKey.StartsWith("BingLiaoZhanShen"))
                            _IsDevelopEnvironment = true;
                        else
                            _IsDevelopEnvironment = false;
                    }
                    catch
                    {
                        // Any failure while reading the variable counts as not a development
                        // environment, and that result is cached too.
                        _IsDevelopEnvironment = false;
                    }
                }
                // Both branches above assign a value, so by this point the default of
                // GetValueOrDefault is never used.
                return _IsDevelopEnvironment.GetValueOrDefault();
            }
        }

        /// <summary>
        /// These are fixed display labels for robot-originated messages, kept as constants so the
        /// same text is used wherever they appear.
        /// </summary>
        public class RobotNames
        {
            public const string BilibiliRobot = "B站机器人消息";
            public const string TecentRobot = "腾讯机器人消息";
        }

        // 图片最大长度限制
        public const int MaxImageLength = 1048576;



        /// <summary>
        /// 用来显示留言时的引用消息格式
        /// 无代码写入功能
        /// </summary>
        public const string VisitorMsgCiteMsgInfoTemplate =
            "<div class=\"visitormsg-citemsg-yinyong\"><b>{0}</b>{1}{2}</div><br />";

        /// <summary>
        /// 普通文本消息使用input元素隐藏储存额外信息
        /// </summary>
        public const string MsgWithNotDisplayInfoUseInputInHiddenInfoTemplate =
            "<input qudaodata-hiddendatatype=\"{0}\" qudaodata-hiddendatainfo=\"{1}\" type=\"hidden\" value=\"\" />";
    }
}
