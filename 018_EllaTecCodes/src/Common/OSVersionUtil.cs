/*
 * Works out which Windows release is running by trying three sources in turn: a registry key under
 * HKEY_LOCAL_MACHINE, then a WMI query, then Environment.OSVersion. The first source that gives
 * any data decides the result. Text from the registry or WMI is matched by substring, and every
 * literal string comes from GetString by numeric id.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace EllaTec.Codes.Common
{
	public class OSVersionUtil
	{
		/// <summary>
		/// Implicit numbering makes Unknown 0 and WindowsVista 8; InnerError marks a caught
		/// exception, not an unrecognised release.
		/// </summary>
		public enum EnumOSVersion
		{
			InnerError = -1,
			Unknown,
			Windows7 = 7,
			WindowsVista,
			Windows10 = 10,
			Windows11 = 11
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static EnumOSVersion GetWindowsVersion()
		{
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(GetString(416382)))
				{
					// Every path inside this branch returns, so WMI and Environment.OSVersion are
					// used only when the key cannot be opened.
					if (registryKey != null)
					{
						// A missing value makes GetValue return null and ToString throw, which the
						// catch turns into InnerError.
						string data = registryKey.GetValue(GetString(416474)).ToString();
						string secondValue = registryKey.GetValue(GetString(416500)).ToString();
						// The first match wins, so the order of these checks matters.
						if (data.Contains(GetString(416540)))
						{
							return EnumOSVersion.Windows11;
						}
						if (data.Contains(GetString(416564)))
						{
							return EnumOSVersion.Windows10;
						}
						if (data.Contains(GetString(416588)))
						{
							return EnumOSVersion.Windows7;
						}
						if (data.Contains(GetString(416610)))
						{
							return EnumOSVersion.WindowsVista;
						}
						ErrorLog.AddLog(GetString(416640) + data);
						return EnumOSVersion.Unknown;
					}
				}
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(GetString(416664));
				// Only the first object is examined; an empty result falls through to
				// Environment.OSVersion.
				foreach (ManagementObject item in managementObjectSearcher.Get())
				{
					string text = item[GetString(416750)].ToString();
					if (text.Contains(GetString(416540)))
					{
						return EnumOSVersion.Windows11;
					}
					if (text.Contains(GetString(416564)))
					{
						return EnumOSVersion.Windows10;
					}
					if (text.Contains(GetString(416588)))
					{
						return EnumOSVersion.Windows7;
					}
					if (text.Contains(GetString(416610)))
					{
						return EnumOSVersion.WindowsVista;
					}
					ErrorLog.AddLog(GetString(416640) + text);
					return EnumOSVersion.Unknown;
				}
				OperatingSystem oSVersion = Environment.OSVersion;
				Version version = oSVersion.Version;
				// Windows 11 reports major version 10, so the build splits them: 10.0.22631 gives
				// Windows11, 10.0.19045 gives Windows10.
				if (version.Major == 10 && version.Build >= 22000)
				{
					return EnumOSVersion.Windows11;
				}
				if (version.Major == 10)
				{
					return EnumOSVersion.Windows10;
				}
				if (version.Major == 6 && version.Minor == 1)
				{
					return EnumOSVersion.Windows7;
				}
				if (version.Major == 6 && version.Minor == 0)
				{
					return EnumOSVersion.WindowsVista;
				}
				ErrorLog.AddLog(GetString(416640) + string.Format(GetString(416768), version.Major, version.Minor, version.Build));
				return EnumOSVersion.Unknown;
			}
			catch (Exception ex)
			{
				// Any exception from these sources is logged, not rethrown.
				ErrorLog.AddErrorLog(ex, GetString(416822));
				return EnumOSVersion.InnerError;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetString(int id)
		{
			return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
		}
	}
}
