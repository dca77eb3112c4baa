/*
 * Reads a text file embedded in the executing assembly as a manifest resource, building the
 * resource name from the assembly name, the folder and the file name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
	public static class ResourceLoader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string LoadText(string folder, string fileName)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			// Backslashes in folder become dots to match manifest naming, so folder Sql\Reports
			// becomes Sql.Reports.
			string text = assembly.GetName().Name + GetString(150676) + folder.Replace('\\', '.') + GetString(150676) + fileName;
			Stream stream = null;
			try
			{
				// A resource that is not found gives a null stream, which is turned into a
				// FileNotFoundException naming the resource.
				stream = assembly.GetManifestResourceStream(text) ?? throw new FileNotFoundException(GetString(416902) + text + GetString(416912));
				using StreamReader streamReader = new StreamReader(stream);
				return streamReader.ReadToEnd();
			}
			finally
			{
				stream?.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetString(int id)
		{
			return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
		}
	}
}
