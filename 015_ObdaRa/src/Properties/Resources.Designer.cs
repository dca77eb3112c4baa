namespace ObdaRa.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObdaRa.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型的资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   授权服务器的 API 处理程序（MainServerHost/api/...）: "TelneFenKF.ashx"
        /// </summary>
        internal static string TelneFenKF_API {
            get {
                return "TelneFenKF.ashx";
            }
        }

        /// <summary>
        ///   action: "AddApp"
        /// </summary>
        internal static string Auth_AddApp {
            get {
                return "AddApp";
            }
        }

        /// <summary>
        ///   action: "CreateKFAccountUrl"
        /// </summary>
        internal static string Auth_CreateKFAccountUrl {
            get {
                return "CreateKFAccountUrl";
            }
        }

        /// <summary>
        ///   action: "DelKFAccount"
        /// </summary>
        internal static string Auth_DelKFAccount {
            get {
                return "DelKFAccount";
            }
        }

        /// <summary>
        ///   action: "DeleteApp"
        /// </summary>
        internal static string Auth_DeleteApp {
            get {
                return "DeleteApp";
            }
        }

        /// <summary>
        ///   action: "GetAppList"
        /// </summary>
        internal static string Auth_GetAppList {
            get {
                return "GetAppList";
            }
        }

        /// <summary>
        ///   action: "GetAuthPage"
        /// </summary>
        internal static string Auth_GetAuthPage {
            get {
                return "GetAuthPage";
            }
        }

        /// <summary>
        ///   action: "GetKFAccountList"
        /// </summary>
        internal static string Auth_GetKFAccountList {
            get {
                return "GetKFAccountList";
            }
        }

        /// <summary>
        ///   action: "GetKFAccountUrl"
        /// </summary>
        internal static string Auth_GetKFAccountUrl {
            get {
                return "GetKFAccountUrl";
            }
        }

        /// <summary>
        ///   action: "GetKaiChangBai"
        /// </summary>
        internal static string Auth_GetKaiChangBai {
            get {
                return "GetKaiChangBai";
            }
        }

        /// <summary>
        ///   action: "HuiFang"
        /// </summary>
        internal static string Auth_HuiFang {
            get {
                return "HuiFang";
            }
        }

        /// <summary>
        ///   action: "HuiFangBatch"
        /// </summary>
        internal static string Auth_HuiFangBatch {
            get {
                return "HuiFangBatch";
            }
        }

        /// <summary>
        ///   action: "HuiFangRecord"
        /// </summary>
        internal static string Auth_HuiFangRecord {
            get {
                return "HuiFangRecord";
            }
        }

        /// <summary>
        ///   action: "HuiFangRecordSub"
        /// </summary>
        internal static string Auth_HuiFangRecordSub {
            get {
                return "HuiFangRecordSub";
            }
        }

        /// <summary>
        ///   action: "HuiFangTerm"
        /// </summary>
        internal static string Auth_HuiFangTerm {
            get {
                return "HuiFangTerm";
            }
        }

        /// <summary>
        ///   action: "IsAuth"
        /// </summary>
        internal static string Auth_IsAuth {
            get {
                return "IsAuth";
            }
        }

        /// <summary>
        ///   action: "SyncDataChatDB"
        /// </summary>
        internal static string Auth_SyncDataChatDB {
            get {
                return "SyncDataChatDB";
            }
        }

        /// <summary>
        ///   action: "SyncDataCustomerDB"
        /// </summary>
        internal static string Auth_SyncDataCustomerDB {
            get {
                return "SyncDataCustomerDB";
            }
        }

        /// <summary>
        ///   action: "UpdateApp"
        /// </summary>
        internal static string Auth_UpdateApp {
            get {
                return "UpdateApp";
            }
        }

        /// <summary>
        ///   action: "UpdateKaiChangBai"
        /// </summary>
        internal static string Auth_UpdateKaiChangBai {
            get {
                return "UpdateKaiChangBai";
            }
        }

        /// <summary>
        ///   客户端 token 的键名: "ClientToken"
        /// </summary>
        internal static string ClientToken {
            get {
                return "ClientToken";
            }
        }

        /// <summary>
        ///   action: "UpdateCustomerInfo"
        /// </summary>
        internal static string UpdateCustomerInfo {
            get {
                return "UpdateCustomerInfo";
            }
        }

        /// <summary>
        ///   日志文字: "本地数据库结构更新失败"
        /// </summary>
        internal static string DBUpdateError_296 {
            get {
                return "本地数据库结构更新失败";
            }
        }
    }
}
