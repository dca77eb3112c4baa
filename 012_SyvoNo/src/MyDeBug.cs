/*
 * Sends diagnostic text to the debugger output and to a log file in a folder named by
 * LRPara.LRDataName inside the user's Personal folder. Each debug overload builds a string and
 * hands it to Log with errsetting.txt, while DumpLog reads a log back line by line through debug.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
	public class MyDeBug
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Log(string logMessage, string filename)
		{
			// Any I/O failure is discarded, so logging never throws to the caller.
			try
			{
				// Parts are joined with backslashes, and the folder is created on first use.
				string text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";
				StreamWriter streamWriter;
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				text += filename;
				// A new file is created, or an existing one appended to, so entries pile up across
				// runs.
				if (!File.Exists(text))
				{
					streamWriter = File.CreateText(text);
				}
				else
				{
					streamWriter = File.AppendText(text);
				}
				streamWriter.Write("\r\nLog Entry : ");
				// The placeholders are swapped, so the date comes before the time.
				streamWriter.WriteLine("{1} {0}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
				streamWriter.WriteLine("{0}", logMessage);
				streamWriter.WriteLine("-------------------------------");
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DumpLog(string filename)
		{
			try
			{
				string text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				text += filename;
				StreamReader streamReader = File.OpenText(text);
				string msg;
				while ((msg = streamReader.ReadLine()) != null)
				{
					// Each line goes through debug, which appends it to errsetting.txt as a new
					// entry.
					MyDeBug.debug(msg);
				}
				streamReader.Close();
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void debug(string s)
		{
			Debug.WriteLine(s);
			MyDeBug.Log(s, "errsetting.txt");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void debug(object o)
		{
			Debug.WriteLine(o.ToString());
			MyDeBug.Log(o.ToString(), "errsetting.txt");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void debug(Exception ex)
		{
			Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
			MyDeBug.Log(ex.Message + "\r\n" + ex.StackTrace, "errsetting.txt");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void debug(string s, object[] oo)
		{
			object[] array = oo;
			for (int i = 0; i < array.Length; i++)
			{
				object obj = array[i];
				// Each element adds its text plus a comma, and a null adds just the comma: "x"
				// with {1, null} gives "x1,,".
				s = s + ((obj != null) ? obj.ToString() : null) + ",";
			}
			Debug.WriteLine(s);
			MyDeBug.Log(s, "errsetting.txt");
		}
	}
}
