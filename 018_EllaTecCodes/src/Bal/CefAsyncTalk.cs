using Chromium.Remote.Event;
using Net.HtmlUI;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// The main window that the handlers act on and answer the page through.
		/// </summary>
		private frmMain _parentForm;

		/// <summary>
		/// The page's name of a function, by number: a hidden string (its placeholder "#n" here).
		/// </summary>
		private static string GetFunctionName(int number)
		{
			return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(number);
		}

		/// <summary>
		/// A list of pairs rather than a dictionary, so registration follows the order written in
		/// the constructor, and the Add overload lets the collection initializer take two-value
		/// entries.
		/// </summary>
		private sealed class FunctionTable : List<KeyValuePair<int, CfrV8HandlerExecuteEventHandler>>
		{
			public void Add(int nameId, CfrV8HandlerExecuteEventHandler handler)
			{
				Add(new KeyValuePair<int, CfrV8HandlerExecuteEventHandler>(nameId, handler));
			}
		}

		/// <summary>
		/// Meant to be built once for the main window, since its constructor registers every
		/// function on this one object.
		/// </summary>
		public CefAsyncTalk(frmMain parentForm)
		{
			// Kept so the handlers can act on the main window after the page calls them; the
			// bridge holds this reference for as long as it lives.
			_parentForm = parentForm;

			// Each number is passed to GetFunctionName to get the name the page's scripts call.
			// Two entries resolving to the same name would register that name twice, so the
			// numbers must stay distinct.
			var functions = new FunctionTable
			{
				{ 634090, OnJsCall001 },
				{ 634114, OnJsCall002 },
				{ 634138, OnJsCall003 },
				{ 623180, OnJsCall004 },
				{ 634180, OnJsCall005 },
				{ 634200, OnJsCall006 },
				{ 634234, OnJsCall007 },
				{ 634258, OnJsCall008 },
				{ 634296, OnJsCall009 },
				{ 634332, OnJsCall010 },
				{ 634366, OnJsCall011 },
				{ 634404, OnJsCall012 },
				{ 634442, OnJsCall013 },
				{ 634474, OnJsCall014 },
				{ 634498, OnJsCall015 },
				{ 634520, OnJsCall016 },
				{ 634550, OnJsCall017 },
				{ 634588, OnJsCall018 },
				{ 634608, OnJsCall019 },
				{ 634644, OnJsCall020 },
				{ 634680, OnJsCall021 },
				{ 634712, OnJsCall022 },
				{ 634748, OnJsCall023 },
				{ 634782, OnJsCall024 },
				{ 634806, OnJsCall025 },
				{ 634834, OnJsCall026 },
				{ 634874, OnJsCall027 },
				{ 634906, OnJsCall028 },
				{ 634940, OnJsCall029 },
				{ 634996, OnJsCall030 },
				{ 635032, OnJsCall031 },
				{ 635074, OnJsCall032 },
				{ 635116, OnJsCall033 },
				{ 635148, OnJsCall034 },
				{ 635184, OnJsCall035 },
				{ 635214, OnJsCall036 },
				{ 635242, OnJsCall037 },
				{ 635276, OnJsCall038 },
				{ 635310, OnJsCall039 },
				{ 635356, OnJsCall040 },
				{ 635408, OnJsCall041 },
				{ 635460, OnJsCall042 },
				{ 635518, OnJsCall043 },
				{ 635572, OnJsCall044 },
				{ 635626, OnJsCall045 },
				{ 635686, OnJsCall046 },
				{ 635724, OnJsCall047 },
				{ 635782, OnJsCall048 },
				{ 635840, OnJsCall049 },
				{ 635892, OnJsCall050 },
				{ 635932, OnJsCall051 },
				{ 245454, OnJsCall052 },
				{ 635976, OnJsCall053 },
				{ 636008, OnJsCall054 },
				{ 636058, GetNMAMAuthInfo },
				{ 636092, OnJsCall056 },
				{ 636144, OnJsCall057 },
				{ 636190, OnJsCall058 },
				{ 636238, OnJsCall059 },
				{ 636286, OnJsCall060 },
				{ 636324, OnJsCall061 },
				{ 636368, OnJsCall062 },
				{ 636394, OnJsCall063 },
				{ 636422, OnJsCall064 },
				{ 636462, OnJsCall065 },
				{ 636494, OnJsCall066 },
				{ 636534, OnJsCall067 },
				{ 636596, OnJsCall068 },
				{ 636624, OnJsCall069 },
				{ 636656, OnJsCall070 },
				{ 636696, OnJsCall071 },
				{ 636734, OnJsCall072 },
				{ 636772, OnJsCall073 },
				{ 636806, OnJsCall074 },
				{ 636836, OnJsCall075 },
				{ 636866, OnJsCall076 },
				{ 636888, OnJsCall077 },
				{ 636910, OnJsCall078 },
				{ 636934, OnJsCall079 },
				{ 636958, OnJsCall080 },
				{ 636988, OnJsCall081 },
				{ 637018, OnJsCall082 },
				{ 637058, OnJsCall083 },
				{ 637098, OnJsCall084 },
				{ 637132, OnJsCall085 },
				{ 637166, OnJsCall086 },
				{ 637206, OnJsCall087 },
				{ 637276, OnJsCall088 },
				{ 637316, OnJsCall089 },
				{ 637352, OnJsCall090 },
				{ 637386, OnJsCall091 },
				{ 637406, OnJsCall092 },
				{ 637440, OnJsCall093 },
				{ 637472, OnJsCall094 },
				{ 95290, OnJsCall095 },
				{ 637492, OnJsCall096 },
				{ 637530, OnJsCall097 },
				{ 637560, OnJsCall098 },
				{ 637594, OnJsCall099 },
				{ 637626, OnJsCall100 },
				{ 637660, OnJsCall101 },
				{ 637692, OnJsCall102 },
				{ 637722, OnJsCall103 },
				{ 637748, OnJsCall104 },
				{ 637772, OnJsCall105 },
				{ 637804, OnJsCall106 },
				{ 637832, OnJsCall107 },
				{ 637858, OnJsCall108 },
				{ 637888, OnJsCall109 },
				{ 637920, OnJsCall110 },
				{ 637956, OnJsCall111 },
				{ 637988, OnJsCall112 },
				{ 638022, OnJsCall113 },
				{ 638060, OnJsCall114 },
				{ 638092, OnJsCall115 },
				{ 638126, OnJsCall116 },
				{ 638164, OnJsCall117 },
				{ 638192, OnJsCall118 },
				{ 638222, OnJsCall119 },
				{ 638256, OnJsCall120 },
				{ 638320, OnJsCall121 },
				{ 638384, OnJsCall122 }
			};

			// Every handler is bound here, so the page can only call the functions once the
			// constructor has finished.
			foreach (var function in functions)
			{
				// Execute is an event, so += adds this handler alongside any already attached; the
				// returned function object is not kept after subscribing.
				AddFunction(GetFunctionName(function.Key)).Execute += function.Value;
			}
		}
	}
}
