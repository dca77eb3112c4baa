using Chromium.Remote.Event;
using Net.HtmlUI;
using System.Collections.Generic;
using System.Threading;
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
			// A handler is joined to a number where its own error log is tagged with that same
			// hidden string (the page name); the entries left as comments are names whose handler
			// is not shown to stand in any piece, so they are not registered.
			// Two entries resolving to the same name would register that name twice, so the
			// numbers must stay distinct.
			var functions = new FunctionTable
			{
				// handler stands nowhere: { 634090, OnJsCall001 },
				// handler stands nowhere: { 634114, OnJsCall002 },
				// handler stands nowhere: { 634138, OnJsCall003 },
				// handler stands nowhere: { 623180, OnJsCall004 },
				// handler stands nowhere: { 634180, OnJsCall005 },
				// handler stands nowhere: { 634200, OnJsCall006 },
				// handler stands nowhere: { 634234, OnJsCall007 },
				// handler stands nowhere: { 634258, OnJsCall008 },
				// handler stands nowhere: { 634296, OnJsCall009 },
				// handler stands nowhere: { 634332, OnJsCall010 },
				// handler stands nowhere: { 634366, OnJsCall011 },
				// handler stands nowhere: { 634404, OnJsCall012 },
				// handler stands nowhere: { 634442, OnJsCall013 },
				// handler stands nowhere: { 634474, OnJsCall014 },
				// handler stands nowhere: { 634498, OnJsCall015 },
				// handler stands nowhere: { 634520, OnJsCall016 },
				// handler stands nowhere: { 634550, OnJsCall017 },
				// handler stands nowhere: { 634588, OnJsCall018 },
				// handler stands nowhere: { 634608, OnJsCall019 },
				// handler stands nowhere: { 634644, OnJsCall020 },
				// handler stands nowhere: { 634680, OnJsCall021 },
				// handler stands nowhere: { 634712, OnJsCall022 },
				// handler stands nowhere: { 634748, OnJsCall023 },
				// handler stands nowhere: { 634782, OnJsCall024 },
				// handler stands nowhere: { 634806, OnJsCall025 },
				// handler stands nowhere: { 634834, OnJsCall026 },
				// handler stands nowhere: { 634874, OnJsCall027 },
				// handler stands nowhere: { 634906, OnJsCall028 },
				// handler stands nowhere: { 634940, OnJsCall029 },
				// handler stands nowhere: { 634996, OnJsCall030 },
				{ 635032, SaveChatInputSetting },
				// handler stands nowhere: { 635074, OnJsCall032 },
				// handler stands nowhere: { 635116, OnJsCall033 },
				// handler stands nowhere: { 635148, OnJsCall034 },
				// handler stands nowhere: { 635184, OnJsCall035 },
				// handler stands nowhere: { 635214, OnJsCall036 },
				// handler stands nowhere: { 635242, OnJsCall037 },
				// handler stands nowhere: { 635276, OnJsCall038 },
				// handler stands nowhere: { 635310, OnJsCall039 },
				// handler stands nowhere: { 635356, OnJsCall040 },
				{ 635408, w5T4aR82LQK },
				// handler stands nowhere: { 635460, OnJsCall042 },
				{ 635518, U2Y4aNrJ5Zx },
				// handler stands nowhere: { 635572, OnJsCall044 },
				{ 635626, Lr14aasdE3W },
				// handler stands nowhere: { 635686, OnJsCall046 },
				// handler stands nowhere: { 635724, OnJsCall047 },
				// handler stands nowhere: { 635782, OnJsCall048 },
				// handler stands nowhere: { 635840, OnJsCall049 },
				// handler stands nowhere: { 635892, OnJsCall050 },
				// handler stands nowhere: { 635932, OnJsCall051 },
				// handler stands nowhere: { 245454, OnJsCall052 },
				// handler stands nowhere: { 635976, OnJsCall053 },
				// handler stands nowhere: { 636008, OnJsCall054 },
				{ 636058, GetNMAMAuthInfo },
				// handler stands nowhere: { 636092, OnJsCall056 },
				// handler stands nowhere: { 636144, OnJsCall057 },
				// handler stands nowhere: { 636190, OnJsCall058 },
				// handler stands nowhere: { 636238, OnJsCall059 },
				// handler stands nowhere: { 636286, OnJsCall060 },
				// handler stands nowhere: { 636324, OnJsCall061 },
				// handler stands nowhere: { 636368, OnJsCall062 },
				// handler stands nowhere: { 636394, OnJsCall063 },
				// handler stands nowhere: { 636422, OnJsCall064 },
				// handler stands nowhere: { 636462, OnJsCall065 },
				// handler stands nowhere: { 636494, OnJsCall066 },
				// handler stands nowhere: { 636534, OnJsCall067 },
				// handler stands nowhere: { 636596, OnJsCall068 },
				// handler stands nowhere: { 636624, OnJsCall069 },
				// handler stands nowhere: { 636656, OnJsCall070 },
				// handler stands nowhere: { 636696, OnJsCall071 },
				// handler stands nowhere: { 636734, OnJsCall072 },
				// handler stands nowhere: { 636772, OnJsCall073 },
				// handler stands nowhere: { 636806, OnJsCall074 },
				// handler stands nowhere: { 636836, OnJsCall075 },
				// handler stands nowhere: { 636866, OnJsCall076 },
				// handler stands nowhere: { 636888, OnJsCall077 },
				// handler stands nowhere: { 636910, OnJsCall078 },
				// handler stands nowhere: { 636934, OnJsCall079 },
				// handler stands nowhere: { 636958, OnJsCall080 },
				// handler stands nowhere: { 636988, OnJsCall081 },
				// handler stands nowhere: { 637018, OnJsCall082 },
				// handler stands nowhere: { 637058, OnJsCall083 },
				// handler stands nowhere: { 637098, OnJsCall084 },
				// handler stands nowhere: { 637132, OnJsCall085 },
				// handler stands nowhere: { 637166, OnJsCall086 },
				// handler stands nowhere: { 637206, OnJsCall087 },
				// handler stands nowhere: { 637276, OnJsCall088 },
				// handler stands nowhere: { 637316, OnJsCall089 },
				// handler stands nowhere: { 637352, OnJsCall090 },
				// handler stands nowhere: { 637386, OnJsCall091 },
				// handler stands nowhere: { 637406, OnJsCall092 },
				// handler stands nowhere: { 637440, OnJsCall093 },
				// handler stands nowhere: { 637472, OnJsCall094 },
				{ 95290, GetOperationType },
				// handler stands nowhere: { 637492, OnJsCall096 },
				// handler stands nowhere: { 637530, OnJsCall097 },
				// handler stands nowhere: { 637560, OnJsCall098 },
				// handler stands nowhere: { 637594, OnJsCall099 },
				// handler stands nowhere: { 637626, OnJsCall100 },
				// handler stands nowhere: { 637660, OnJsCall101 },
				// handler stands nowhere: { 637692, OnJsCall102 },
				// handler stands nowhere: { 637722, OnJsCall103 },
				// handler stands nowhere: { 637748, OnJsCall104 },
				// handler stands nowhere: { 637772, OnJsCall105 },
				// handler stands nowhere: { 637804, OnJsCall106 },
				// handler stands nowhere: { 637832, OnJsCall107 },
				// handler stands nowhere: { 637858, OnJsCall108 },
				// handler stands nowhere: { 637888, OnJsCall109 },
				// handler stands nowhere: { 637920, OnJsCall110 },
				// handler stands nowhere: { 637956, OnJsCall111 },
				// handler stands nowhere: { 637988, OnJsCall112 },
				// handler stands nowhere: { 638022, OnJsCall113 },
				// handler stands nowhere: { 638060, OnJsCall114 },
				// handler stands nowhere: { 638092, OnJsCall115 },
				// handler stands nowhere: { 638126, OnJsCall116 },
				// handler stands nowhere: { 638164, OnJsCall117 },
				// handler stands nowhere: { 638192, OnJsCall118 },
				// handler stands nowhere: { 638222, OnJsCall119 },
				// handler stands nowhere: { 638256, OnJsCall120 },
				// handler stands nowhere: { 638320, OnJsCall121 },
				// handler stands nowhere: { 638384, OnJsCall122 },
			};

			// Every handler is bound here, so the page can only call the functions once the
			// constructor has finished.
			foreach (var function in functions)
			{
				// Execute is an event, so += adds this handler alongside any already attached; the
				// returned function object is not kept after subscribing.
				AddFunction(GetFunctionName(function.Key)).Execute += function.Value;
			}

			// Handlers that no hidden name above is shown to belong to are put on the page under
			// their own method names, so that each of them can still be called from the page.
			var namedFunctions = new CfrV8HandlerExecuteEventHandler[]
			{
				// CefAsyncTalk.2.cs
				jGR4aYofyZK,
				wI54aXGWKiq,
				aaM4aUkXv9j,
				// CefAsyncTalk.4.cs
				QueueTask1,
				QueueTask2,
				QueueTask3,
				QueueTask4,
				GetSystemName,
				GetWorkshopName,
				QueueTask5,
				QueueTask6,
				SaveDataFile,
				DeleteDataFile,
				GetDataFilePage,
				// CefAsyncTalk.5.cs
				SwitchChat,
				SetCurrentChat,
				lrWebkit011Click,
				lrWebkit012Click,
				lrWebkit013Click,
				lrWebkit014Click,
				ExecutePoolAction,
				lrWebkit015Click,
				GetSiteSetting,
				// CefAsyncTalk.6.cs
				GetKyjMeterial,
				TransferKyjChat,
				UpdateKyjVisitorRemarkName,
				ShareAddress,
				PlanTodayRoute,
				PlanSingleRoute,
				ConvertCoordinate,
				LoadSignInMap,
				OpenJobNumberLogin,
				ConvertWgs84ToBd09,
				ToggleChatMute,
				// CefAsyncTalk.7.cs
				QueueStringArgument1,
				QueueStringArgument2,
				QueueStringArgument3,
				QueueStringArgument4,
				QueueStringArgument5,
				QueueStringArgument6,
				QueueStringArgument7,
				GetSystemSettingInfo,
				QueueValueArgument1,
				QueueValueArgument2,
				QueueValueArgument3,
				QueueValueArgument4,
				QueueValueArgument5,
				QueueValueArgument6,
				QueueValueArgument7,
				QueueValueArgument8,
				QueueValueArgument9,
				QueueValueArgument10,
				QueueValueArgument11,
				// CefAsyncTalk.8.cs
				zK84Y3xUDof,
				G6Z4Yw2o7V4,
				wQL4YqcvYOy,
				yTA4YxKAnQo,
				H1i4YW2VAi2,
				RFD4Yy0iX00,
				F0C4YcGL3Od,
				pwx4YfWZIcN,
				yF44YEPtXUF,
				oeu4Y9yiOBf,
				vfB4Ygt6laH,
				v0m4YvlcW6P,
				fgx4Ynjaacd,
				FNd4YrvKOvL,
				// CefAsyncTalk.28.cs
				JA_SendImage,
				JA_PathEmoji,
				JA_LisEmoji,
			};
			foreach (var handler in namedFunctions)
			{
				AddFunction(handler.Method.Name).Execute += handler;
			}

			// The workers that no handler reaches get handlers of their own (below).
			foreach (var worker in GetWorkerFunctions())
			{
				AddFunction(worker.Key).Execute += worker.Value;
			}
		}
	}

	/// <summary>
	/// The page functions of the workers that stand in this class's pieces (CefAsyncTalk.10 to .27) with no
	/// handler to reach them: the handlers that queue workers (CefAsyncTalk.4 to .8) name workers that stand
	/// nowhere, and no piece shows which of these bodies is theirs. As those handlers do, each passes its first
	/// argument (as text, empty when the page gives none) to its worker on the thread pool; the worker answers
	/// the page itself. Registered by the constructor under the worker's name with a small first letter.
	/// </summary>
	public partial class CefAsyncTalk : JSObject
	{
		private static string FirstArgument(CfrV8HandlerExecuteEventArgs e)
		{
			return e.Arguments.Length > 0 && e.Arguments[0] != null ? e.Arguments[0].ToString() : "";
		}

		/// <summary>
		/// The page names of the handlers below, in the order of the pieces.
		/// </summary>
		private List<KeyValuePair<string, CfrV8HandlerExecuteEventHandler>> GetWorkerFunctions()
		{
			return new List<KeyValuePair<string, CfrV8HandlerExecuteEventHandler>>
			{
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("client_TalkAsync", JsClient_TalkAsync),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("set_TalkSendFinish", JsSet_TalkSendFinish),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("client_GetTalkSign", JsClient_GetTalkSign),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("client_CopyChatMsg", JsClient_CopyChatMsg),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("client_ConvertContent", JsClient_ConvertContent),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getChatHistory", JsGetChatHistory),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("inviteEvaluation", JsInviteEvaluation),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getInviterList", JsGetInviterList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("chatActionNotify", JsChatActionNotify),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asynctalk_Invoked", JsAsynctalk_Invoked),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asynSendMessge", JsAsynSendMessge),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("doIPCPreEvent", JsDoIPCPreEvent),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("doSelectChat", JsDoSelectChat),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("convertVideoToText", JsConvertVideoToText),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getVideoText", JsGetVideoText),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("translateText", JsTranslateText),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getTempFileList", JsGetTempFileList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("setMyCus", JsSetMyCus),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("exportChatHistory", JsExportChatHistory),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("sessionAgain", JsSessionAgain),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("noOpCallback", JsNoOpCallback),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("sendMsg", JsSendMsg),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("onasyncTalk", JsOnasyncTalk),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("syncDouYinKFHistoryMsg", JsSyncDouYinKFHistoryMsg),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("syncXiaoHSHistoryMsg", JsSyncXiaoHSHistoryMsg),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("syncChatHistoryMsg", JsSyncChatHistoryMsg),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("qb04XhsSWFJ", JsQb04XhsSWFJ),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("cef_TransferVisitor_CallJS", JsCef_TransferVisitor_CallJS),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("cef_BaiDu_NM_Upload_CallJS_Auto", JsCef_BaiDu_NM_Upload_CallJS_Auto),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getBaiduNaturalManageLikeWordList", JsGetBaiduNaturalManageLikeWordList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("getBaiduNaturalManageWordSegMen", JsGetBaiduNaturalManageWordSegMen),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("submitKeyWord", JsSubmitKeyWord),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("doRobotReply", JsDoRobotReply),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("robot", JsRobot),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asyncDyMiniCardList", JsAsyncDyMiniCardList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asyncDyKfundCardList", JsAsyncDyKfundCardList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asyncDyQCardList", JsAsyncDyQCardList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asyncDyQuickReplyList", JsAsyncDyQuickReplyList),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("asyncDyInsertTxt", JsAsyncDyInsertTxt),
				new KeyValuePair<string, CfrV8HandlerExecuteEventHandler>("closeChat41", JsCloseChat41),
			};
		}

		// CefAsyncTalk.10.cs
		private void JsClient_TalkAsync(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(client_TalkAsync), FirstArgument(e));
		}

		// CefAsyncTalk.10.cs
		private void JsSet_TalkSendFinish(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(set_TalkSendFinish), FirstArgument(e));
		}

		// CefAsyncTalk.10.cs
		private void JsClient_GetTalkSign(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(client_GetTalkSign), FirstArgument(e));
		}

		// CefAsyncTalk.10.cs
		private void JsClient_CopyChatMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(client_CopyChatMsg), FirstArgument(e));
		}

		// CefAsyncTalk.10.cs
		private void JsClient_ConvertContent(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(client_ConvertContent), FirstArgument(e));
		}

		// CefAsyncTalk.11.cs
		private void JsGetChatHistory(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetChatHistory), FirstArgument(e));
		}

		// CefAsyncTalk.11.cs
		private void JsInviteEvaluation(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(InviteEvaluation), FirstArgument(e));
		}

		// CefAsyncTalk.11.cs
		private void JsGetInviterList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetInviterList), FirstArgument(e));
		}

		// CefAsyncTalk.11.cs
		private void JsChatActionNotify(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(ChatActionNotify), FirstArgument(e));
		}

		// CefAsyncTalk.13.cs
		private void JsAsynctalk_Invoked(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(Asynctalk_Invoked), FirstArgument(e));
		}

		// CefAsyncTalk.14.cs
		private void JsAsynSendMessge(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSendMessge), FirstArgument(e));
		}

		// CefAsyncTalk.15.cs
		private void JsDoIPCPreEvent(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(DoIPCPreEvent), FirstArgument(e));
		}

		// CefAsyncTalk.15.cs
		private void JsDoSelectChat(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(DoSelectChat), FirstArgument(e));
		}

		// CefAsyncTalk.16.cs
		private void JsConvertVideoToText(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(ConvertVideoToText), FirstArgument(e));
		}

		// CefAsyncTalk.16.cs
		private void JsGetVideoText(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetVideoText), FirstArgument(e));
		}

		// CefAsyncTalk.16.cs
		private void JsTranslateText(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(TranslateText), FirstArgument(e));
		}

		// CefAsyncTalk.16.cs
		private void JsGetTempFileList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetTempFileList), FirstArgument(e));
		}

		// CefAsyncTalk.17.cs
		private void JsSetMyCus(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SetMyCus), FirstArgument(e));
		}

		// CefAsyncTalk.17.cs
		private void JsExportChatHistory(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(ExportChatHistory), FirstArgument(e));
		}

		// CefAsyncTalk.17.cs
		private void JsSessionAgain(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SessionAgain), FirstArgument(e));
		}

		// CefAsyncTalk.17.cs
		private void JsNoOpCallback(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(NoOpCallback), FirstArgument(e));
		}

		// CefAsyncTalk.17.cs
		private void JsSendMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SendMsg), FirstArgument(e));
		}

		// CefAsyncTalk.18.cs
		private void JsOnasyncTalk(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(onasyncTalk), FirstArgument(e));
		}

		// CefAsyncTalk.19.cs
		private void JsSyncDouYinKFHistoryMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SyncDouYinKFHistoryMsg), FirstArgument(e));
		}

		// CefAsyncTalk.19.cs
		private void JsSyncXiaoHSHistoryMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SyncXiaoHSHistoryMsg), FirstArgument(e));
		}

		// CefAsyncTalk.19.cs
		private void JsSyncChatHistoryMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SyncChatHistoryMsg), FirstArgument(e));
		}

		// CefAsyncTalk.22.cs
		private void JsQb04XhsSWFJ(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(qb04XhsSWFJ), FirstArgument(e));
		}

		// CefAsyncTalk.23.cs
		private void JsCef_TransferVisitor_CallJS(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(Cef_TransferVisitor_CallJS), FirstArgument(e));
		}

		// CefAsyncTalk.23.cs
		private void JsCef_BaiDu_NM_Upload_CallJS_Auto(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(Cef_BaiDu_NM_Upload_CallJS_Auto), FirstArgument(e));
		}

		// CefAsyncTalk.24.cs
		private void JsGetBaiduNaturalManageLikeWordList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetBaiduNaturalManageLikeWordList), FirstArgument(e));
		}

		// CefAsyncTalk.24.cs
		private void JsGetBaiduNaturalManageWordSegMen(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetBaiduNaturalManageWordSegMen), FirstArgument(e));
		}

		// CefAsyncTalk.24.cs
		private void JsSubmitKeyWord(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SubmitKeyWord), FirstArgument(e));
		}

		// CefAsyncTalk.25.cs
		private void JsDoRobotReply(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(doRobotReply), FirstArgument(e));
		}

		// CefAsyncTalk.26.cs
		private void JsRobot(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(Robot), FirstArgument(e));
		}

		// CefAsyncTalk.27.cs
		private void JsAsyncDyMiniCardList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDyMiniCardList), FirstArgument(e));
		}

		// CefAsyncTalk.27.cs
		private void JsAsyncDyKfundCardList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDyKfundCardList), FirstArgument(e));
		}

		// CefAsyncTalk.27.cs
		private void JsAsyncDyQCardList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDyQCardList), FirstArgument(e));
		}

		// CefAsyncTalk.27.cs
		private void JsAsyncDyQuickReplyList(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDyQuickReplyList), FirstArgument(e));
		}

		// CefAsyncTalk.27.cs
		private void JsAsyncDyInsertTxt(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDyInsertTxt), FirstArgument(e));
		}

		// CefAsyncTalk.Swt.cs: closing a chat (the chat's id, the seat's id as the page views it); its handler stood
		// nowhere. It answers the page itself (RemoveChatItem in "chatList", or HandleCloseChat in "chat").
		private void JsCloseChat41(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string chatID = FirstArgument(e);
			string swtID = e.Arguments.Length > 1 && e.Arguments[1] != null ? e.Arguments[1].ToString() : "";
			ThreadPool.QueueUserWorkItem(state => CloseChat41(chatID, swtID));
		}
	}

	/// <summary>
	/// The kinds of result that the voice, translation and temp-file workers (CefAsyncTalk.16) hand to the page side.
	/// </summary>
	public enum EnumJsCode
	{
		语音转换,
		获取语音文字,
		翻译文本,
		获取临时文件列表,
	}

	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// Raised by the CefAsyncTalk.16 workers with the kind of result and its JSON text; a worker whose event has no
		/// handler attached drops its result (as its comment says).
		/// </summary>
		public event System.Action<EnumJsCode, string> JSChange;
	}
}
