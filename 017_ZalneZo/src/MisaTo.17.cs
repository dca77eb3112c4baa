using System;
using System.Threading;
using System.Runtime.CompilerServices;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
    partial class MisaTo : JSObject
	{
		

		/// <summary>
		/// 保存抖音平台入驻号参数
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveDYPublicpara(object param)
		{
			// Starts as an empty object, so a response that fails the check below is still
			// reported to the page as an empty object rather than as nothing.
			JObject jObject = new JObject();
			try
			{
				JObject publicobjec = new JObject();
				ns4potExoM6gIbiPbJt(publicobjec, oEqucCEXUvltcbfSIih(21618), TCqDFeE3xTxFoH7YmOK(param.ToString()));
				ns4potExoM6gIbiPbJt(publicobjec, oEqucCEXUvltcbfSIih(2886), TCqDFeE3xTxFoH7YmOK(VYkDT2EvnMgLrKu0YmO(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ()))));
				ns4potExoM6gIbiPbJt(publicobjec, oEqucCEXUvltcbfSIih(2900), TCqDFeE3xTxFoH7YmOK(PHgfcrEUtYugUlO0i80(aOoujLEj2LpcJxwKriW(noSa4UEaaQdhQ8nqnRP())).ToString()));
				string url = (string)Lfv8QVE8ND1eCCy0xCq(oHI9CblSIXoPkQ3L4ww(new string[]
				{
					(string)oEqucCEXUvltcbfSIih(26794),
					(string)gGElwVESkkfFwWNtg1X(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())),
					(string)oEqucCEXUvltcbfSIih(22174),
					(string)VYkDT2EvnMgLrKu0YmO(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())),
					(string)oEqucCEXUvltcbfSIih(22192),
					((PublicData)zrPdFkEo7WxHZt6wfqJ()).sn
				}), oEqucCEXUvltcbfSIih(26888));
				// The third argument, 30, is passed to SendHttpPost along with the URL and the
				// JSON body.
				string robot = HttpUtil.SendHttpPost(url, publicobjec.ToString(), 30000);
				// The response is parsed only when this check gives a non-zero result. Otherwise
				// the empty object from above is reported.
				bool flag = WAxDT6EsvvHB8bsI89B(robot) != 0;
				if (flag)
				{
					// The cast throws if the response parses to a non-object token. The catch
					// below then reports the error message instead.
					jObject = (JObject)FCEERBEpPUkgKcZfG1Y(robot);
				}
				// The edit is recorded after the request whatever the server answered, and is
				// skipped only if an exception was thrown first.
				wxdj7nE7CFubo1L11KU(OperationType.XIUGAI, OperationContent.DOUYIN, "");
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(20886), jObject == null ? null : jObject.ToString(), oEqucCEXUvltcbfSIih(1700)));
			}
			catch (Exception ex)
			{
				i77iYvEzYByAHlk8LUT(oEqucCEXUvltcbfSIih(20920), ex);
				// The catch also answers the page, so each call gets exactly one reply.
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(1660), PKwOFpEu03reCnBhkvB(oEqucCEXUvltcbfSIih(18976)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDYPublic(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// The argument is an empty string because AsyncGetDYPublic never reads its parameter.
			FmKHxvEIS6egwOa8sl7(new WaitCallback(this.AsyncGetDYPublic), "");
		}

		/// <summary>
		/// 获取抖音平台入驻号参数
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncGetDYPublic(object param)
		{
			JObject jObject = new JObject();
			try
			{
				// When this check fails, the page is told once and no request is sent.
				bool authData = this.GetAuthData((string)oEqucCEXUvltcbfSIih(26946));
				if (!authData)
				{
					fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), oEqucCEXUvltcbfSIih(19762));
					return;
				}
				string url = (string)Lfv8QVE8ND1eCCy0xCq(oHI9CblSIXoPkQ3L4ww(new string[]
				{
					(string)oEqucCEXUvltcbfSIih(24176),
					(string)gGElwVESkkfFwWNtg1X(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())),
					(string)oEqucCEXUvltcbfSIih(22174),
					(string)VYkDT2EvnMgLrKu0YmO(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())),
					(string)oEqucCEXUvltcbfSIih(22192),
					((PublicData)zrPdFkEo7WxHZt6wfqJ()).sn
				}), oEqucCEXUvltcbfSIih(26888));
				string text = (string)OPDHd1lc4YjnASSwjpT(url);
				bool response = WAxDT6EsvvHB8bsI89B(text) != 0;
				if (response)
				{
					jObject = (JObject)FCEERBEpPUkgKcZfG1Y(text);
				}
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(21582), jObject == null ? null : jObject.ToString(), oEqucCEXUvltcbfSIih(1700)));
			}
			catch (Exception ex)
			{
				i77iYvEzYByAHlk8LUT(oEqucCEXUvltcbfSIih(20766), ex);
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(1660), PKwOFpEu03reCnBhkvB(oEqucCEXUvltcbfSIih(20786)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 保存抖音华叔menu信息
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveDYHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			// When this check on APPName is true, nothing is queued and the page gets no reply at
			// all.
			flag = SyrFvKEQq4G7INdThcn(((PublicData)zrPdFkEo7WxHZt6wfqJ()).APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				// The first page argument is used only when it exists, is not null and is not
				// empty. Otherwise an empty string is queued, and parsing it later throws into the
				// catch.
				if (((Array)hmYkayE2i4L4jJyIMO4(e)).Length != 0 && Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]) != null && !I9jD63EVktTDSuimr05(((object[])hmYkayE2i4L4jJyIMO4(e))[0].ToString()))
				{
					param = Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]).ToString();
				}
				FmKHxvEIS6egwOa8sl7(new WaitCallback(this.AsyncSaveDYHuaShuMsg), param);
			}
		}

		/// <summary>
		/// 保存抖音华数menu信息
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveDYHuaShuMsg(object param)
		{
			JObject jObject = new JObject();
			string text;
			string menuId = "";
			try
			{
				JObject jObject2 = (JObject)FCEERBEpPUkgKcZfG1Y(param.ToString());
				bool flag2 = WBZ2CkE6v37wQbqjXyV(jObject2, oEqucCEXUvltcbfSIih(18258)) != null;
				if (flag2)
				{
					// The id is read out before it is removed, so it is used for the operation
					// record but is not sent in the request body.
					menuId = dXlCYeEKASEs8rLuq4k(jObject2, oEqucCEXUvltcbfSIih(18258)).ToString();
					isLKmREMT0bk3sjIMHE(jObject2, oEqucCEXUvltcbfSIih(18258));
				}
				HttpHandler httpHandler = new HttpHandler();
				W9WomDE1a8K30Wdyt4p(httpHandler, HttpMethod.Post);
				a8l3pGEC0rH8Cuu6ojK(httpHandler, true);
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2848), gGElwVESkkfFwWNtg1X(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())));
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2864), wbQK4gE4CdGBVQxQTHN(jObject2.ToString()));
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2886), VYkDT2EvnMgLrKu0YmO(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())));
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2900), PHgfcrEUtYugUlO0i80(aOoujLEj2LpcJxwKriW(noSa4UEaaQdhQ8nqnRP())).ToString());
				string url = (string)Lfv8QVE8ND1eCCy0xCq(oEqucCEXUvltcbfSIih(22352), oEqucCEXUvltcbfSIih(26888));
				text = (string)qAo8VFEL55yGJh0Ay9W(httpHandler, url);
				// When this is false, the response body is parsed. When it is true, a reply is
				// built with a false flag and the handler's message.
				bool response = C56VtxEHS3iswDbC34N(httpHandler);
				if (!response)
				{
					jObject = (JObject)FCEERBEpPUkgKcZfG1Y(bnwY2dEAhZZCQEVOHOI(text));
				}
				else
				{
					ns4potExoM6gIbiPbJt(jObject, oEqucCEXUvltcbfSIih(3162), vbeGQ7EGpuuc8GemHDo(false));
					ns4potExoM6gIbiPbJt(jObject, oEqucCEXUvltcbfSIih(3180), TCqDFeE3xTxFoH7YmOK(OlgaboEBo56DerU2S7F(httpHandler)));
				}
				wxdj7nE7CFubo1L11KU(OperationType.XIUGAI, OperationContent.MORENHUASHU, menuId);
			}
			catch (Exception ex)
			{
				// The full exception text is logged, including the stack, before the generic error
				// is sent to the page.
				mlvAjdET7F4Mkp8R5OX(iXS72PEFqJ4K56hJiXf(oEqucCEXUvltcbfSIih(26960), ex.ToString()));
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(1660), PKwOFpEu03reCnBhkvB(oEqucCEXUvltcbfSIih(18976)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 抖音智能体单个分类语音话术同步接口
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_DY(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			flag = SyrFvKEQq4G7INdThcn(((PublicData)zrPdFkEo7WxHZt6wfqJ()).APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				// The same argument rule applies as in SaveDYHuaShuMsg: an empty string is queued
				// when the first argument is absent, null or empty.
				if (((Array)hmYkayE2i4L4jJyIMO4(e)).Length != 0 && Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]) != null && !I9jD63EVktTDSuimr05(((object[])hmYkayE2i4L4jJyIMO4(e))[0].ToString()))
				{
					param = Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]).ToString();
				}
				FmKHxvEIS6egwOa8sl7(new WaitCallback(this.AsyncSetCategoriesSpeech_DY), param);
			}
		}

		/// <summary>
		/// 抖音智能体单个分类语音话术同步接口
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_DY(object param)
		{
			JObject jObject = new JObject();
			string text;
			try
			{
				HttpHandler httpHandler = new HttpHandler();
				W9WomDE1a8K30Wdyt4p(httpHandler, HttpMethod.Post);
				a8l3pGEC0rH8Cuu6ojK(httpHandler, true);
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2848), gGElwVESkkfFwWNtg1X(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())));
				// The raw page argument is sent unparsed. An empty argument is therefore posted as
				// is rather than failing locally.
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2864), wbQK4gE4CdGBVQxQTHN(param.ToString()));
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2886), VYkDT2EvnMgLrKu0YmO(LdCAajEeoXZ3oOr6Lf5(zrPdFkEo7WxHZt6wfqJ())));
				KbOAWlEcBhcrmCjmIPA(httpHandler, oEqucCEXUvltcbfSIih(2900), PHgfcrEUtYugUlO0i80(aOoujLEj2LpcJxwKriW(noSa4UEaaQdhQ8nqnRP())).ToString());
				string url = (string)Lfv8QVE8ND1eCCy0xCq(oEqucCEXUvltcbfSIih(22512), oEqucCEXUvltcbfSIih(26888));
				text = (string)qAo8VFEL55yGJh0Ay9W(httpHandler, url);
				bool response = C56VtxEHS3iswDbC34N(httpHandler);
				if (!response)
				{
					jObject = (JObject)FCEERBEpPUkgKcZfG1Y(bnwY2dEAhZZCQEVOHOI(text));
				}
				else
				{
					ns4potExoM6gIbiPbJt(jObject, oEqucCEXUvltcbfSIih(3162), vbeGQ7EGpuuc8GemHDo(false));
					ns4potExoM6gIbiPbJt(jObject, oEqucCEXUvltcbfSIih(3180), TCqDFeE3xTxFoH7YmOK(OlgaboEBo56DerU2S7F(httpHandler)));
				}
			}
			catch (Exception ex)
			{
				mlvAjdET7F4Mkp8R5OX(iXS72PEFqJ4K56hJiXf(oEqucCEXUvltcbfSIih(26996), ex.ToString()));
				fR3TmqEWADpNqjyQ1bo(NKwKQ3Et8mRFimXRBMB(dqw40tEYDGE6u9c9jVD(uN0wyvEn6lMhtixGu5R(this.pForm)), oEqucCEXUvltcbfSIih(1634)), mab6erEOPiyAi4fqb97(oEqucCEXUvltcbfSIih(1660), PKwOFpEu03reCnBhkvB(oEqucCEXUvltcbfSIih(21414)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 抖音智能体单个分类设置数据同步接口
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_DY(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			flag = SyrFvKEQq4G7INdThcn(((PublicData)zrPdFkEo7WxHZt6wfqJ()).APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				// The same argument rule applies as in the other handlers above.
				if (((Array)hmYkayE2i4L4jJyIMO4(e)).Length != 0 && Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]) != null && !I9jD63EVktTDSuimr05(((object[])hmYkayE2i4L4jJyIMO4(e))[0].ToString()))
				{
					param = Sy6FN5EbDoj45FkaRG4(((object[])hmYkayE2i4L4jJyIMO4(e))[0]).ToString();
				}
				FmKHxvEIS6egwOa8sl7(new WaitCallback(this.AsyncSetCategoriesData_DY), param);
			}
		}
	}
}
