// TEMPORARY until stubs/HtmlUI has Chromium.Remote.CfrV8Context (proposal /tmp/stubreq/002/HtmlUI.002.cs); delete then.
namespace Chromium.Remote { public class CfrV8Context { } }
