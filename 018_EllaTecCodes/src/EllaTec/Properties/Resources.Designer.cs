namespace EllaTec.Properties;


// 此代码由 StronglyTypedResourceBuilder
// 类生成器自动生成。
//
// 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen。
// (以 /str 作为命令选项)，或重新生成 VS 项目。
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
public class Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    /// <summary>
    ///   返回此类使用的缓存的 ResourceManager 实例。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EllaTec.Properties.Resources", typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///   使用此强类型资源类，为所有资源查找
    ///   重写当前线程的 CurrentUICulture 属性。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap menuItem1 {
        get {
            object obj = ResourceManager.GetObject("menuItem1", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap menuItem2 {
        get {
            object obj = ResourceManager.GetObject("menuItem2", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap menuItem3 {
        get {
            object obj = ResourceManager.GetObject("menuItem3", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap menuItem5 {
        get {
            object obj = ResourceManager.GetObject("menuItem5", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap menuItem6 {
        get {
            object obj = ResourceManager.GetObject("menuItem6", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon notify {
        get {
            object obj = ResourceManager.GetObject("notify", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon notify_empty {
        get {
            object obj = ResourceManager.GetObject("notify_empty", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap baidusousuo {
        get {
            object obj = ResourceManager.GetObject("baidusousuo", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap baiduxiaochengxu {
        get {
            object obj = ResourceManager.GetObject("baiduxiaochengxu", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap bing {
        get {
            object obj = ResourceManager.GetObject("bing", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap close {
        get {
            object obj = ResourceManager.GetObject("close", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap dragico {
        get {
            object obj = ResourceManager.GetObject("dragico", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon fanmang_logo {
        get {
            object obj = ResourceManager.GetObject("fanmang_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap guanwang {
        get {
            object obj = ResourceManager.GetObject("guanwang", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap gugesousuo {
        get {
            object obj = ResourceManager.GetObject("gugesousuo", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap haosou {
        get {
            object obj = ResourceManager.GetObject("haosou", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap keyunju {
        get {
            object obj = ResourceManager.GetObject("keyunju", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon likai_logo {
        get {
            object obj = ResourceManager.GetObject("likai_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap liukebao {
        get {
            object obj = ResourceManager.GetObject("liukebao", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap neibuduihua {
        get {
            object obj = ResourceManager.GetObject("neibuduihua", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon normal_logo {
        get {
            object obj = ResourceManager.GetObject("normal_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap notice_bg {
        get {
            object obj = ResourceManager.GetObject("notice_bg", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap shenma {
        get {
            object obj = ResourceManager.GetObject("shenma", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap sign01 {
        get {
            object obj = ResourceManager.GetObject("sign01", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap sougou {
        get {
            object obj = ResourceManager.GetObject("sougou", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap sousuo {
        get {
            object obj = ResourceManager.GetObject("sousuo", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap state_busy {
        get {
            object obj = ResourceManager.GetObject("state_busy", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap state_checkout {
        get {
            object obj = ResourceManager.GetObject("state_checkout", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap state_leave {
        get {
            object obj = ResourceManager.GetObject("state_leave", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap state_logout {
        get {
            object obj = ResourceManager.GetObject("state_logout", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap state_online {
        get {
            object obj = ResourceManager.GetObject("state_online", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap tengxunguanggao {
        get {
            object obj = ResourceManager.GetObject("tengxunguanggao", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon trans_logo {
        get {
            object obj = ResourceManager.GetObject("trans_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap weibo1 {
        get {
            object obj = ResourceManager.GetObject("weibo1", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap weikebao {
        get {
            object obj = ResourceManager.GetObject("weikebao", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Bitmap 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Bitmap wxbiz {
        get {
            object obj = ResourceManager.GetObject("wxbiz", resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   查找类似 BaiduRobotBaiduZhiKa009_06ChongZhiZhuJi 的本地化字符串。
    ///   The .resx with its text is not in the repo: the string answers a placeholder made from its name (hidden strings).
    /// </summary>
    public static string BaiduRobotBaiduZhiKa009_06ChongZhiZhuJi {
        get {
            return "#BaiduRobotBaiduZhiKa009_06ChongZhiZhuJi";
        }
    }
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon evmelio_logo {
        get {
            object obj = ResourceManager.GetObject("evmelio_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找 System.Drawing.Icon 类型的本地化资源。
    /// </summary>
    public static global::System.Drawing.Icon selritra_logo {
        get {
            object obj = ResourceManager.GetObject("selritra_logo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   查找类似 TrackDirectVisit 的本地化字符串。
    /// </summary>
    public static string TrackDirectVisit {
        get {
            return ResourceManager.GetString("TrackDirectVisit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TrackLinkVisit 的本地化字符串。
    /// </summary>
    public static string TrackLinkVisit {
        get {
            return ResourceManager.GetString("TrackLinkVisit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TrackNoKeyword 的本地化字符串。
    /// </summary>
    public static string TrackNoKeyword {
        get {
            return ResourceManager.GetString("TrackNoKeyword", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TrackPageVisit 的本地化字符串。
    /// </summary>
    public static string TrackPageVisit {
        get {
            return ResourceManager.GetString("TrackPageVisit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TrackSearchFormat 的本地化字符串。
    /// </summary>
    public static string TrackSearchFormat {
        get {
            return ResourceManager.GetString("TrackSearchFormat", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 TrackStayTimeFormat 的本地化字符串。
    /// </summary>
    public static string TrackStayTimeFormat {
        get {
            return ResourceManager.GetString("TrackStayTimeFormat", resourceCulture);
        }
    }
    
}
