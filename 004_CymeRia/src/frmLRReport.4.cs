/*
 * Aligns a main report series with its comparison series so both chart with the same length, and
 * builds date-axis labels. ValidateHourList receives both series as JSON strings. It deserializes
 * them by the model type T, pads the shorter list with zero rows for hours it lacks, rebuilds
 * xAxis from the longer list, and writes both back as JSON. The three date validators work on
 * lists directly, padding the shorter list with zero rows on consecutive days. ToColligateDateData
 * serializes a day list and adds one label per day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CymeRia
{
	public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
	{
		/// <summary>
		/// Appends to the caller's xAxis without clearing it, so labels already in the list stay
		/// ahead of the new ones; allData is replaced with JSON built at date granularity.
		/// </summary>
		private void ToColligateDateData(List<Code.ReportModel.ColligateDate> dayList, ref List<String> xAxis, ref String allData)
		{
			allData = this.ColligateToJson<Code.ReportModel.ColligateDate>(Code.ReportModel.TimeType.Date, dayList);
			foreach (Code.ReportModel.ColligateDate day in dayList)
			{
				xAxis.Add(Code.PublicClass.ToDate_Str(day.daytime));
			}
		}

		/// <summary>
		/// T only picks the branch, so any type other than Flux, Chat or Colligate leaves all three
		/// refs untouched. When both lists have equal counts, nothing is padded and xAxis is kept
		/// as passed in, even if the two lists hold different hours.
		/// </summary>
		private void ValidateHourList<T>(ref String hl, ref String chl, ref List<String> xAxis) where T : class
		{
			if (typeof(T) == typeof(Code.ReportModel.Flux))
			{
				List<Code.ReportModel.Flux> list = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Flux>>(hl);
				List<Code.ReportModel.Flux> compareList = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Flux>>(chl);
				// For example, if list holds hours "08", "09", "10" and compareList holds only
				// "09", xAxis becomes "08", "09", "10". compareList then becomes "09", "08", "10":
				// the padded rows are appended, so they are not sorted into place.
				if (list.Count > compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Flux li in list)
					{
						xAxis.Add(li.hour);
						// Find matches on hour alone and returns null when no row has that hour,
						// which triggers the zero row.
						if (compareList.Find(c => c.hour == li.hour) == null)
						{
							compareList.Add(new Code.ReportModel.Flux() { hour = li.hour, vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 });
						}
					}
				}
				else if (list.Count < compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Flux cli in compareList)
					{
						xAxis.Add(cli.hour);
						if (list.Find(c => c.hour == cli.hour) == null)
						{
							list.Add(new Code.ReportModel.Flux() { hour = cli.hour, vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 });
						}
					}
				}
				// Both strings are reserialized even when no padding happened, so callers always
				// get the serializer's output format back.
				hl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Flux>>(list);
				chl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Flux>>(compareList);
			}
			else if (typeof(T) == typeof(Code.ReportModel.Chat))
			{
				List<Code.ReportModel.Chat> list = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Chat>>(hl);
				List<Code.ReportModel.Chat> compareList = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Chat>>(chl);
				if (list.Count > compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Chat li in list)
					{
						xAxis.Add(li.hour);
						if (compareList.Find(c => c.hour == li.hour) == null)
						{
							compareList.Add(new Code.ReportModel.Chat() { hour = li.hour, vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 });
						}
					}
				}
				else if (list.Count < compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Chat cli in compareList)
					{
						xAxis.Add(cli.hour);
						if (list.Find(c => c.hour == cli.hour) == null)
						{
							list.Add(new Code.ReportModel.Chat() { hour = cli.hour, vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 });
						}
					}
				}
				hl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Chat>>(list);
				chl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Chat>>(compareList);
			}
			else if (typeof(T) == typeof(Code.ReportModel.Colligate))
			{
				List<Code.ReportModel.Colligate> list = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Colligate>>(hl);
				List<Code.ReportModel.Colligate> compareList = Code.PublicClass.JsonDeserialize<List<Code.ReportModel.Colligate>>(chl);
				if (list.Count > compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Colligate li in list)
					{
						xAxis.Add(li.hour);
						if (compareList.Find(c => c.hour == li.hour) == null)
						{
							compareList.Add(new Code.ReportModel.Colligate() { hour = li.hour, vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 });
						}
					}
				}
				else if (list.Count < compareList.Count)
				{
					xAxis.Clear();
					foreach (Code.ReportModel.Colligate cli in compareList)
					{
						xAxis.Add(cli.hour);
						if (list.Find(c => c.hour == cli.hour) == null)
						{
							list.Add(new Code.ReportModel.Colligate() { hour = cli.hour, vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 });
						}
					}
				}
				hl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Colligate>>(list);
				chl = Code.PublicClass.JsonSerializer<List<Code.ReportModel.Colligate>>(compareList);
			}
		}

		/// <summary>
		/// Assumes each list holds one row per consecutive day in ascending order, because padded
		/// dates continue from the last row's date. Example: ctdl holds one row dated D and tdl
		/// holds three, so missing is 2 and rows dated D+1 and D+2 are added. If ctdl is empty,
		/// padding starts from cfrom, so the first added row is cfrom plus one day, not cfrom
		/// itself.
		/// </summary>
		private void ValidateTrafficDateList(ref List<Code.ReportModel.FluxDate> tdl, ref List<Code.ReportModel.FluxDate> ctdl, DateTime from, DateTime cfrom)
		{
			if (tdl.Count > ctdl.Count)
			{
				int missing = tdl.Count - ctdl.Count;
				// cfrom is used only when the comparison list is empty; otherwise its last row
				// sets the start.
				DateTime start = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
				for (int i = 1; i <= missing; i++)
				{
					ctdl.Add(new Code.ReportModel.FluxDate() { daytime = start.AddDays(i), vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 });
				}
			}
			else if (tdl.Count < ctdl.Count)
			{
				int missing = ctdl.Count - tdl.Count;
				DateTime start = tdl.Count > 0 ? tdl.Last().daytime : from;
				for (int i = 1; i <= missing; i++)
				{
					tdl.Add(new Code.ReportModel.FluxDate() { daytime = start.AddDays(i), vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 });
				}
			}
		}

		/// <summary>
		/// Uses the same padding rule as ValidateTrafficDateList, applied to chat rows with every
		/// chat counter set to zero.
		/// </summary>
		private void ValidateChatDateList(ref List<Code.ReportModel.ChatDate> tdl, ref List<Code.ReportModel.ChatDate> ctdl, DateTime from, DateTime cfrom)
		{
			if (tdl.Count > ctdl.Count)
			{
				int missing = tdl.Count - ctdl.Count;
				DateTime start = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
				for (int i = 1; i <= missing; i++)
				{
					ctdl.Add(new Code.ReportModel.ChatDate() { daytime = start.AddDays(i), vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 });
				}
			}
			else if (tdl.Count < ctdl.Count)
			{
				int missing = ctdl.Count - tdl.Count;
				DateTime start = tdl.Count > 0 ? tdl.Last().daytime : from;
				for (int i = 1; i <= missing; i++)
				{
					tdl.Add(new Code.ReportModel.ChatDate() { daytime = start.AddDays(i), vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 });
				}
			}
		}

		/// <summary>
		/// Uses the same padding rule as ValidateTrafficDateList, applied to colligate rows with
		/// every counter set to zero.
		/// </summary>
		private void ValidateColligateDateList(ref List<Code.ReportModel.ColligateDate> tdl, ref List<Code.ReportModel.ColligateDate> ctdl, DateTime from, DateTime cfrom)
		{
			if (tdl.Count > ctdl.Count)
			{
				int missing = tdl.Count - ctdl.Count;
				DateTime start = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
				for (int i = 1; i <= missing; i++)
				{
					ctdl.Add(new Code.ReportModel.ColligateDate() { daytime = start.AddDays(i), vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 });
				}
			}
			else if (tdl.Count < ctdl.Count)
			{
				int missing = ctdl.Count - tdl.Count;
				DateTime start = tdl.Count > 0 ? tdl.Last().daytime : from;
				for (int i = 1; i <= missing; i++)
				{
					tdl.Add(new Code.ReportModel.ColligateDate() { daytime = start.AddDays(i), vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 });
				}
			}
		}
	}
}
