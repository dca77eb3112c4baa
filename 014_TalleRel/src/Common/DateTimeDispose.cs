/*
 * Expands a JSON string's synstarttime and synendtime into a comma-separated list of "year-month"
 * labels covering every month from start to end inclusive, each label followed by a comma. Only
 * characters 0–3 (year) and 5–6 (month) of each value are read.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
namespace TalleRel.Common
{
	internal class DateTimeDispose
	{
		public static string ComputationMonthTime(object para)
		{
			string text = "";
			try
			{
				JObject jObject = JObject.Parse((string)para);
				string text2 = jObject["synstarttime"].ToString();
				string text3 = jObject["synendtime"].ToString();
				string text4 = text2.Substring(0, 4);
				string text8 = text3.Substring(0, 4);
				string text5 = text2.Substring(5, 2);
				string text9 = text3.Substring(5, 2);
				int yearDiff = Convert.ToInt32(text8) - Convert.ToInt32(text4);
				if (yearDiff == 0)
				{
					int monthDiff = Convert.ToInt32(text9) - Convert.ToInt32(text5);
					// Within one year the loop runs monthDiff + 1 times; an end month earlier than
					// the start month yields an empty string.
					for (int i = 0; i <= monthDiff; i++)
					{
						string month = (Convert.ToInt32(text5) + i).ToString();
						if (month.Length == 1)
						{
							month = "0" + month;
						}
						text = text + (text4 + "-" + month) + ",";
					}
				}
				else
				{
					// Example: start month 11 and end month 2 one year later gives 2 + 12 - 11 =
					// 3, so months 11, 12, 01, 02 are emitted.
					int totalMonths = Convert.ToInt32(text9) + 12 * yearDiff - Convert.ToInt32(text5);
					for (int i = 0; i <= totalMonths; i++)
					{
						string month = "";
						string item = "";
						string year = "";
						int monthIndex = Convert.ToInt32(text5) + i;
						int yearOffset = 0;
						if (monthIndex > 12)
						{
							yearOffset = monthIndex / 12;
						}
						year = (Convert.ToInt32(text4) + yearOffset).ToString();
						// A multiple of 12 maps to December. The year is stepped back by one
						// because yearOffset already counted that month as the next year.
						if (monthIndex % 12 == 0)
						{
							month = "12";
							if (yearOffset > 0)
							{
								year = (Convert.ToInt32(year) - 1).ToString();
							}
						}
						else
						{
							month = (monthIndex - 12 * yearOffset).ToString();
						}
						if (month.Length == 1)
						{
							month = "0" + month;
						}
						item = year + "-" + month;
						text = text + item + ",";
					}
				}
			}
			catch (Exception ex)
			{
				// Missing keys, short strings or non-numeric parts land here; the result is then
				// an empty string.
				MyDebug.debug("ComputationMonthTime error:" + ex.Message);
			}
			return text;
		}
	}
}
