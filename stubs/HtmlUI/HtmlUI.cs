// Stand-in for the embedded browser library Net.HtmlUI: no page is rendered.
// HtmlUIForm is a real Form that shows the address it was asked to load, a log of every script that the
// program runs in the page or in a named frame ("frame> script"), and one input line where a page call is
// typed as the page would make it, object.function(arg, ...) or function(arg, ...), with JSON values.
// HTMLUI_SCRIPT names a file of such lines run once the form is shown ("wait N" pauses N ms),
// HTMLUI_LOG a file that gets the log too, HTMLUI_EXIT=1 closes the form after the script.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;

namespace Net.HtmlUI
{
    public static class HtmlUILauncher
    {
        public static readonly List<string> Schemes = new List<string>();
        public static bool InitializeChromium() => true;
        public static bool InitializeChromium(Action<object> beforeInitialize, Action<object> beforeCommandLineProcessing) => true;
        public static void RegisterEmbeddedScheme(Assembly assembly, string scheme, string domain = null)
        {
            lock (Schemes) Schemes.Add(scheme + "://" + domain);
        }
    }

    /// <summary>A page object: named functions and child objects, reached from the page by name.</summary>
    /// <summary>A value put on a page object (018 frmMain.9).</summary>
    public class JSProperty
    {
        public object Value { get; set; }
    }

    public class JSObject
    {
        internal readonly Dictionary<string, JSFunction> Functions = new Dictionary<string, JSFunction>();
        internal readonly Dictionary<string, JSObject> Objects = new Dictionary<string, JSObject>();
        internal readonly Dictionary<string, JSProperty> Properties = new Dictionary<string, JSProperty>();
        public ChromiumWebBrowser Browser { get; internal set; }

        public JSObject() { }

        /// <summary>An object that the page sees under a name; with a binder, its [JSFunction] methods are put on it.</summary>
        public JSObject(string name, BindingOptions bindingOptions = null)
        {
            if (bindingOptions == null) return;
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (JSFunction attribute in method.GetCustomAttributes(typeof(JSFunction), true))
                {
                    var target = method;
                    AddFunction(attribute.Name).Execute += (sender, e) => target.Invoke(this, new object[] { e });
                }
        }

        /// <summary>A value that the page sees under a name on this object.</summary>
        public void Add(string name, JSProperty property) => Properties[name] = property;

        /// <summary>A page function whose handler runs off the page's thread (here every handler does).</summary>
        public JSFunction RegisterAsyncJsFunction(string name, CfrV8HandlerExecuteEventHandler handler, bool isAsync = true)
        {
            var function = AddFunction(name);
            function.Execute += handler;
            return function;
        }

        /// <summary>Calls a page function with a value, in the main frame: JSON text as it is, other values as JSON.</summary>
        public void RunAsyncJSMethod(string name, object value)
        {
            var text = value?.ToString() ?? "";
            bool IsJsonText(string t) => t.StartsWith("{") || t.StartsWith("[");
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            var json = !(value is string || IsJsonText(text)) ? serializer.Serialize(value)
                : IsJsonText(text.TrimStart()) ? text : serializer.Serialize(text);
            Browser?.Browser.MainFrame.ExecuteJavaScript(name + "(" + json + ")");
        }

        public JSFunction AddFunction(string name)
        {
            lock (Functions) return Functions[name] = new JSFunction(name);
        }
        public void Add(string name, JSObject obj)
        {
            lock (Objects) Objects[name] = obj;
            obj.Browser = Browser;
        }

        internal JSFunction Find(string objectName, string functionName)
        {
            JSObject owner = this;
            if (!string.IsNullOrEmpty(objectName))
                lock (Objects) if (!Objects.TryGetValue(objectName, out owner)) return null;
            lock (owner.Functions) return owner.Functions.TryGetValue(functionName, out var f) ? f : null;
        }
    }

    /// <summary>A page function; as an attribute it names a method that a JSObject bound with a binder puts on the page.</summary>
    public class BindingOptions
    {
        public static readonly BindingOptions DefaultBinder = new BindingOptions();
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class JSFunction : Attribute
    {
        public string Name { get; }
        public event CfrV8HandlerExecuteEventHandler Execute;
        public JSFunction(string name) { Name = name; }
        internal CfrV8Value Invoke(CfrV8Value[] arguments)
        {
            var e = new CfrV8HandlerExecuteEventArgs(Name, arguments);
            Execute?.Invoke(this, e);
            return e.ReturnValue;
        }
    }

    public class LoadHandlerStub
    {
        public event Chromium.Event.CfxOnLoadEndEventHandler OnLoadEnd;
        internal void RaiseLoadEnd(CfxFrame frame) => OnLoadEnd?.Invoke(this, new Chromium.Event.CfxOnLoadEndEventArgs { Frame = frame });
    }

    public class ChromiumWebBrowser
    {
        internal readonly HtmlUIForm Form;
        readonly Dictionary<string, JSObject> frameObjects = new Dictionary<string, JSObject>();
        public CfxBrowser Browser { get; }
        public CfxBrowserHost BrowserHost { get; } = new CfxBrowserHost();
        public JSObject GlobalObject { get; }
        public LoadHandlerStub LoadHandler { get; } = new LoadHandlerStub();
        public CfxRequestHandler RequestHandler { get; } = new CfxRequestHandler();
        public CfxContextMenuHandler ContextMenuHandler { get; } = new CfxContextMenuHandler();
        public bool IsDisposed => Form.IsDisposed;
        public string Url { get; private set; }

        internal ChromiumWebBrowser(HtmlUIForm form)
        {
            Form = form;
            Browser = new CfxBrowser(form);
            GlobalObject = new JSObject { Browser = this };
        }

        public JSObject GlobalObjectForFrame(string frameName)
        {
            lock (frameObjects)
            {
                if (!frameObjects.TryGetValue(frameName, out var o)) frameObjects[frameName] = o = new JSObject { Browser = this };
                return o;
            }
        }

        internal IEnumerable<JSObject> Roots()
        {
            yield return GlobalObject;
            lock (frameObjects) foreach (var o in frameObjects.Values.ToList()) yield return o;
        }

        public void LoadUrl(string url)
        {
            Url = url;
            Form.ShowAddress(url);
            LoadHandler.RaiseLoadEnd(Browser.MainFrame);
        }
        public void ExecuteJavascript(string code) => Browser.MainFrame.ExecuteJavaScript(code);
        public void ExecuteScriptAsync(string code) => ExecuteJavascript(code);
        /// <summary>There is no page: the script is logged and no value comes back.</summary>
        public void EvaluateJavascript(string code, Action<CfrV8Value, object> callback = null) => ExecuteJavascript(code);
        public void ShowDevTools() => Form.Log("devtools", "shown");
    }

    public class ChromiumBrowser : ChromiumWebBrowser
    {
        internal ChromiumBrowser(HtmlUIForm form) : base(form) { }
    }

    public class HtmlUIForm : Form
    {
        readonly TextBox address = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
        readonly TextBox log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        readonly TextBox input = new TextBox { Dock = DockStyle.Bottom };
        static readonly object fileLock = new object();

        public ChromiumWebBrowser Chromium { get; }
        public ChromiumWebBrowser ChromiumWebBrowser => Chromium;
        public JSObject GlobalObject => Chromium.GlobalObject;
        public LoadHandlerStub LoadHandler => Chromium.LoadHandler;
        public CfxRequestHandler RequestHandler => Chromium.RequestHandler;
        public CfxContextMenuHandler ContextMenuHandler => Chromium.ContextMenuHandler;
        public bool Resizable { get; set; } = true;

        public HtmlUIForm() : this(null) { }
        public HtmlUIForm(string url, bool styled = true)
        {
            Chromium = new ChromiumBrowser(this);
            Size = new Size(900, 600);
            Controls.Add(log);
            Controls.Add(input);
            Controls.Add(address);
            input.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                var line = input.Text;
                input.Clear();
                new Thread(() => Call(line)) { IsBackground = true }.Start();
            };
            Shown += (s, e) => RunScript();
            if (url != null) Chromium.LoadUrl(url);
        }

        public void LoadUrl(string url) => Chromium.LoadUrl(url);
        public void ExecuteJavascript(string code) => Chromium.ExecuteJavascript(code);
        public void EvaluateJavascript(string code, Action<CfrV8Value, object> callback = null) => Chromium.EvaluateJavascript(code, callback);
        public void ShowDevTools() => Chromium.ShowDevTools();

        internal void ShowAddress(string url) => OnUi(() => address.Text = url);

        /// <summary>Adds one line to the log on the form and to the HTMLUI_LOG file.</summary>
        public void Log(string frame, string text)
        {
            var line = (string.IsNullOrEmpty(frame) ? "main" : frame) + "> " + text;
            var file = Environment.GetEnvironmentVariable("HTMLUI_LOG");
            if (!string.IsNullOrEmpty(file))
                lock (fileLock)
                    for (int attempt = 0; ; attempt++)
                        try
                        {
                            // shared for reading: a test or a person may read the log while it grows
                            using (var stream = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                            using (var writer = new StreamWriter(stream)) writer.WriteLine(line);
                            break;
                        }
                        catch (IOException) when (attempt < 50) { Thread.Sleep(10); }   // a reader holds it for a moment
            OnUi(() => log.AppendText(line + Environment.NewLine));
        }

        readonly List<Action> pendingUi = new List<Action>();

        /// <summary>Runs a change of the form's controls on its own thread; before the form has a window, once it has one.</summary>
        void OnUi(Action action)
        {
            lock (pendingUi)
                if (!IsHandleCreated) { pendingUi.Add(action); return; }
            try { BeginInvoke(action); }
            catch (InvalidOperationException) { }   // the form is gone
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (pendingUi)
            {
                foreach (var action in pendingUi) action();
                pendingUi.Clear();
            }
        }

        // a name may be a hidden string's placeholder, such as #115728
        static readonly Regex callPattern = new Regex(@"^\s*(?:([\w$#]+)\.)?([\w$#]+)\s*\((.*)\)\s*;?\s*$", RegexOptions.Singleline);

        /// <summary>Calls the handler registered under a name, as the page would, and logs what it returned.</summary>
        public CfrV8Value Call(string line)
        {
            Log("call", line);
            var m = callPattern.Match(line ?? "");
            if (!m.Success) { Log("error", "not a call: " + line); return null; }
            var function = Chromium.Roots().Select(r => r.Find(m.Groups[1].Value, m.Groups[2].Value)).FirstOrDefault(f => f != null)
                // a function put on the page under a dotted name ("Cache.GetAll") is called as it is written
                ?? (m.Groups[1].Success ? Chromium.Roots().Select(r => r.Find("", m.Groups[1].Value + "." + m.Groups[2].Value)).FirstOrDefault(f => f != null) : null);
            if (function == null) { Log("error", "no such function: " + m.Groups[1].Value + "." + m.Groups[2].Value); return null; }
            try
            {
                var values = (object[])new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject("[" + m.Groups[3].Value + "]");
                var result = function.Invoke(values.Select(CfrV8Value.FromObject).ToArray());
                Log("return", result == null ? "undefined" : result.ToJson());
                return result;
            }
            catch (Exception ex)
            {
                Log("error", ex.ToString());
                return null;
            }
        }

        void RunScript()
        {
            var file = Environment.GetEnvironmentVariable("HTMLUI_SCRIPT");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            new Thread(() =>
            {
                foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
                {
                    var wait = Regex.Match(line, @"^\s*wait\s+(\d+)\s*$");
                    if (wait.Success) Thread.Sleep(int.Parse(wait.Groups[1].Value));
                    else Call(line);
                }
                if (Environment.GetEnvironmentVariable("HTMLUI_EXIT") == "1")
                    OnUi(Close);
            }) { IsBackground = true }.Start();
        }
    }
}
