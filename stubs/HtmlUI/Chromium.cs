// Stand-in for the ChromiumFX types (Chromium.*) that the parts call: no browser is embedded.
// A frame logs each script that the program runs in it on its form; a JS value is a plain .NET value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Chromium
{
    public class CfxFrame
    {
        internal readonly Net.HtmlUI.HtmlUIForm Form;
        public string Name { get; }
        public string Url { get; set; }
        public bool IsMain => Name == "";
        internal CfxFrame(Net.HtmlUI.HtmlUIForm form, string name) { Form = form; Name = name ?? ""; }
        public void ExecuteJavaScript(string code, string scriptUrl = null, int startLine = 0) => Form?.Log(Name, code);
        public void ExecuteJavascript(string code, string scriptUrl = null, int startLine = 0) => ExecuteJavaScript(code);
        public void ExecuteJavaScriptAsync(string code) => ExecuteJavaScript(code);
    }

    public class CfxBrowser
    {
        readonly Net.HtmlUI.HtmlUIForm form;
        readonly Dictionary<string, Remote.CfrFrame> frames = new Dictionary<string, Remote.CfrFrame>();
        internal CfxBrowser(Net.HtmlUI.HtmlUIForm form) { this.form = form; }
        public Remote.CfrFrame MainFrame => GetFrame("");
        public Remote.CfrFrame GetFrame(string name)
        {
            lock (frames)
            {
                if (!frames.TryGetValue(name ?? "", out var f)) frames[name ?? ""] = f = new Remote.CfrFrame(form, name);
                return f;
            }
        }
        public Remote.CfrFrame GetFocusedFrame() => MainFrame;
        public void ExecuteJavascript(string code) => MainFrame.ExecuteJavaScript(code);
    }

    public class CfxBrowserHost
    {
        public double ZoomLevel { get; set; }
        public void NotifyMoveOrResizeStarted() { }
        public void NotifyScreenInfoChanged() { }
    }

    public static class CfxRuntime
    {
        public static void EnableHighDpiSupport() { }
    }
}

namespace Chromium.Remote
{
    public class CfrFrame : CfxFrame
    {
        internal CfrFrame(Net.HtmlUI.HtmlUIForm form, string name) : base(form, name) { }
    }

    public class CfrV8Value
    {
        public object Value { get; }
        readonly Dictionary<string, CfrV8Value> properties;
        readonly List<CfrV8Value> items;
        internal CfrV8Value(object value, Dictionary<string, CfrV8Value> properties = null, List<CfrV8Value> items = null)
        {
            Value = value; this.properties = properties; this.items = items;
        }

        public static CfrV8Value CreateString(string value) => new CfrV8Value(value);
        // 015 casts a string to a V8 value: a string converts to a V8 string value.
        public static implicit operator CfrV8Value(string value) => CreateString(value);
        public static CfrV8Value CreateInt(int value) => new CfrV8Value(value);
        public static CfrV8Value CreateUint(uint value) => new CfrV8Value(value);
        public static CfrV8Value CreateBool(bool value) => new CfrV8Value(value);
        public static CfrV8Value CreateDouble(double value) => new CfrV8Value(value);
        public static CfrV8Value CreateNull() => new CfrV8Value(null);
        public static CfrV8Value CreateUndefined() => new CfrV8Value(null);
        public static CfrV8Value CreateObject(object accessor = null) => new CfrV8Value(null, new Dictionary<string, CfrV8Value>());
        public static CfrV8Value CreateArray(int length) => new CfrV8Value(null, null, Enumerable.Repeat(CreateNull(), length).ToList());

        /// <summary>A .NET value as parsed from JSON (string, number, bool, null, dictionary, list).</summary>
        public static CfrV8Value FromObject(object value)
        {
            if (value is CfrV8Value v) return v;
            if (value is IDictionary<string, object> d)
                return new CfrV8Value(null, d.ToDictionary(p => p.Key, p => FromObject(p.Value)));
            if (value is IEnumerable e && !(value is string))
                return new CfrV8Value(null, null, e.Cast<object>().Select(FromObject).ToList());
            return new CfrV8Value(value);
        }

        public bool IsString => Value is string;
        public bool IsInt => Value is int;
        public bool IsUint => Value is uint;
        public bool IsBool => Value is bool;
        public bool IsDouble => Value is double || Value is decimal || Value is int;
        public bool IsNull => Value == null && properties == null && items == null;
        public bool IsUndefined => false;
        public bool IsObject => properties != null;
        public bool IsArray => items != null;
        public bool IsFunction => false;
        public string StringValue => Value is string s ? s : Value == null ? null : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public int IntValue => Value == null || Value is string ? 0 : Convert.ToInt32(Value);
        public uint UintValue => (uint)IntValue;
        public bool BoolValue => Value is bool b ? b : Value is string s ? s == "true" : IntValue != 0;
        public double DoubleValue => Value == null || Value is string ? 0 : Convert.ToDouble(Value);
        public int ArrayLength => items?.Count ?? 0;
        public CfrV8Value GetValue(int index) => items != null && index < items.Count ? items[index] : CreateUndefined();
        public CfrV8Value GetValue(string key) => properties != null && properties.TryGetValue(key, out var v) ? v : CreateUndefined();
        public bool SetValue(int index, CfrV8Value value) { items[index] = value; return true; }
        public bool SetValue(string key, CfrV8Value value, CfrV8PropertyAttribute attribute = CfrV8PropertyAttribute.None) { properties[key] = value; return true; }
        public bool HasValue(string key) => properties != null && properties.ContainsKey(key);

        /// <summary>The value as JSON, as the log shows it.</summary>
        public string ToJson()
        {
            if (items != null) return "[" + string.Join(",", items.Select(i => i.ToJson())) + "]";
            if (properties != null) return "{" + string.Join(",", properties.Select(p => Quote(p.Key) + ":" + p.Value.ToJson())) + "}";
            if (Value == null) return "null";
            if (Value is string s) return Quote(s);
            if (Value is bool b) return b ? "true" : "false";
            return StringValue;
        }
        static string Quote(string s) => new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(s);

        public override string ToString() => IsString || Value != null ? StringValue : items != null || properties != null ? ToJson() : "";
    }

    public enum CfrV8PropertyAttribute { None = 0, ReadOnly = 1, DontEnum = 2, DontDelete = 4 }
}

namespace Chromium.Remote.Event
{
    using Chromium.Remote;

    public class CfrV8HandlerExecuteEventArgs : EventArgs
    {
        public string Name { get; }
        public CfrV8Value Object { get; }
        public CfrV8Value[] Arguments { get; }
        public CfrV8Value ReturnValue { get; private set; }
        public string Exception { get; set; }
        public CfrV8HandlerExecuteEventArgs(string name, CfrV8Value[] arguments)
        {
            Name = name; Arguments = arguments ?? new CfrV8Value[0]; Object = CfrV8Value.CreateObject();
        }
        public void SetReturnValue(CfrV8Value value) => ReturnValue = value;
        public void SetReturnValue(object value) => ReturnValue = CfrV8Value.FromObject(value);
    }

    public delegate void CfrV8HandlerExecuteEventHandler(object sender, CfrV8HandlerExecuteEventArgs e);
}

namespace Chromium.Remote
{
    public class CfrV8Context
    {
    }
}
