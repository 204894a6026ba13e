// Stands in for Windows' regedit.exe, for its export: "regedit.exe /e FILE KEY".
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace RegistryExport
{
	/// <summary>
	/// Writes a registry key with its values and subkeys to a file in regedit's export text form
	/// ("Windows Registry Editor Version 5.00", UTF-16 with byte order mark, CRLF lines). The key
	/// is read through Microsoft.Win32.Registry, so under Mono MONO_REGISTRY_PATH applies.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Arguments: /e FILE KEY, KEY starting with HKEY_LOCAL_MACHINE (HKLM) or
		/// HKEY_CURRENT_USER (HKCU). Exit code 0 when written, 1 when the key doesn't exist,
		/// 2 for other arguments.
		/// </summary>
		static int Main(string[] args)
		{
			if (args.Length != 3 || !string.Equals(args[0], "/e", StringComparison.OrdinalIgnoreCase))
			{
				Console.Error.WriteLine("usage: regedit.exe /e FILE KEY");
				return 2;
			}
			string file = args[1];
			string keyName = args[2].TrimEnd('\\');

			// Windows-style paths: without MONO_IOMAP a backslash would be part of a file name.
			if (Path.DirectorySeparatorChar == '/')
			{
				file = file.Replace('\\', '/');
			}

			int slash = keyName.IndexOf('\\');
			string hiveName = slash < 0 ? keyName : keyName.Substring(0, slash);
			string subKeyName = slash < 0 ? string.Empty : keyName.Substring(slash + 1);

			RegistryKey hive;
			switch (hiveName.ToUpperInvariant())
			{
				case "HKEY_LOCAL_MACHINE":
				case "HKLM":
					hive = Registry.LocalMachine;
					break;
				case "HKEY_CURRENT_USER":
				case "HKCU":
					hive = Registry.CurrentUser;
					break;
				default:
					Console.Error.WriteLine("Unknown registry hive: " + hiveName);
					return 2;
			}

			using (RegistryKey key = subKeyName.Length == 0 ? hive : hive.OpenSubKey(subKeyName))
			{
				if (key == null)
				{
					Console.Error.WriteLine("The registry key does not exist: " + keyName);
					return 1;
				}

				// Sections are named with the full hive name and the path as asked for.
				string sectionName = hive.Name + (subKeyName.Length == 0 ? string.Empty : "\\" + subKeyName);
				using (StreamWriter writer = new StreamWriter(file, false, Encoding.Unicode))
				{
					writer.NewLine = "\r\n";
					writer.WriteLine("Windows Registry Editor Version 5.00");
					writer.WriteLine();
					WriteKey(writer, key, sectionName);
				}
			}
			return 0;
		}

		/// <summary>
		/// Writes the key's section, then those of its subkeys, depth first.
		/// </summary>
		static void WriteKey(TextWriter writer, RegistryKey key, string sectionName)
		{
			writer.WriteLine("[" + sectionName + "]");
			foreach (string valueName in key.GetValueNames())
			{
				string name = valueName.Length == 0 ? "@" : Quote(valueName);
				writer.WriteLine(name + "=" + FormatValue(key, valueName));
			}
			writer.WriteLine();

			foreach (string subKeyName in key.GetSubKeyNames())
			{
				using (RegistryKey subKey = key.OpenSubKey(subKeyName))
				{
					WriteKey(writer, subKey, sectionName + "\\" + subKeyName);
				}
			}
		}

		/// <summary>
		/// The value's data as regedit writes it: "text", dword:0000000a, hex:01,02,
		/// hex(2): (expandable text), hex(7): (multi-string), hex(b): (qword).
		/// </summary>
		static string FormatValue(RegistryKey key, string valueName)
		{
			object value = key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			switch (key.GetValueKind(valueName))
			{
				case RegistryValueKind.DWord:
					return "dword:" + ((int)value).ToString("x8");
				case RegistryValueKind.QWord:
					return "hex(b):" + Hex(BitConverter.GetBytes((long)value));
				case RegistryValueKind.Binary:
					return "hex:" + Hex((byte[])value);
				case RegistryValueKind.ExpandString:
					return "hex(2):" + Hex(Encoding.Unicode.GetBytes((string)value + "\0"));
				case RegistryValueKind.MultiString:
					return "hex(7):" + Hex(Encoding.Unicode.GetBytes(string.Join("\0", (string[])value) + "\0\0"));
				default:
					return Quote(Convert.ToString(value));
			}
		}

		/// <summary>
		/// Text in quotes, with backslashes and quotes escaped by a backslash.
		/// </summary>
		static string Quote(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// Bytes as two lower-case hex digits each, comma-separated.
		/// </summary>
		static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace('-', ',').ToLowerInvariant();
		}
	}
}
