using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace SolidQueue;

public class DynamicInterop
{
	private string AssemblyNamespace { get; }

	private string DllPath { get; }

	private List<FileInfo> MatchingFiles { get; } = new List<FileInfo>();

	private FileInfo IdentifiedInteropDll { get; }

	/// <summary>
	/// Returns false and writes to the Application event log (on Windows) instead of throwing when the interop
	/// cannot be found, generated or loaded.
	/// </summary>
	public static bool LoadDyanmicInterop(string clsid, string assemblyNamespace)
	{
		try
		{
			DynamicInterop dynamicInterop = new DynamicInterop(clsid, assemblyNamespace);
			// The interop assembly name is "Interop." plus the COM server file name. Loading it
			// fires AssemblyResolve, which redirects to the identified or generated file.
			return Assembly.Load("Interop." + Path.GetFileNameWithoutExtension(dynamicInterop.DllPath)) != null;
		}
		catch (Exception ex)
		{
			// Where there is no registry there is no event log either (not Windows): the interop is
			// reported unavailable without writing the entry.
			if (OperatingSystem.IsWindows())
			{
				EventLog.WriteEntry("Application", ex.Message, EventLogEntryType.Error);
			}
			return false;
		}
	}

	private DynamicInterop(string clsid, string assemblyNamespace)
	{
		AssemblyNamespace = assemblyNamespace;
		AppDomain currentDomain = AppDomain.CurrentDomain;
		// The resolve handler must be attached before any load, and it stays attached for the life
		// of the process.
		currentDomain.AssemblyResolve += AppDomain_AssemblyResolve;
		currentDomain.AssemblyLoad += delegate
		{
		};
		currentDomain.TypeResolve += delegate
		{
			return null;
		};
		DllPath = FindPathByClassId(clsid);
		if (string.IsNullOrWhiteSpace(DllPath) || !File.Exists(DllPath))
		{
			throw new ArgumentException("Could not find the dll path for the given clsid", "clsid");
		}
		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(DllPath);
		FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(DllPath);
		// Files whose major.minor version differs from the COM server are kept as candidates for
		// regeneration. A file with a matching version is reused. If several match, the last one
		// enumerated wins.
		string[] files = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
		foreach (string fileName in files)
		{
			FileInfo fileInfo = new FileInfo(fileName);
			if (!fileInfo.Name.Contains(fileNameWithoutExtension, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			FileVersionInfo versionInfo2 = FileVersionInfo.GetVersionInfo(fileName);
			if (versionInfo2.FileMajorPart != versionInfo.FileMajorPart || versionInfo2.FileMinorPart != versionInfo.FileMinorPart)
			{
				MatchingFiles.Add(fileInfo);
			}
			else
			{
				IdentifiedInteropDll = fileInfo;
			}
		}
		if (IdentifiedInteropDll == null)
		{
			// Generation only runs when no file in the application folder matches the server
			// version, and it throws when the generator fails.
			IdentifiedInteropDll = GenerateInterop();
		}
	}

	private Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
	{
		if (!string.IsNullOrWhiteSpace(DllPath) && args.Name.Split(',')[0].Contains(Path.GetFileNameWithoutExtension(DllPath), StringComparison.OrdinalIgnoreCase) && IdentifiedInteropDll != null)
		{
			return Assembly.LoadFrom(IdentifiedInteropDll.FullName);
		}
		return null;
	}

	private FileInfo GenerateInterop()
	{
		FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(DllPath);
		// The version is passed as major.minor only, for example "31.2", which is the same pair
		// that is compared when looking for existing files.
		string version = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart;
		string text = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Interop." + Path.GetFileNameWithoutExtension(DllPath) + ".dll");
		// If exactly one file of a different version exists, it is overwritten in place. Otherwise
		// the default "Interop.<server>.dll" path is used.
		if (MatchingFiles.Count == 1)
		{
			text = MatchingFiles[0].FullName;
		}
		if (!GenerateInterop(DllPath, text, AssemblyNamespace, version, out var errorMessage))
		{
			throw new Exception("Failed to generate interop: " + errorMessage);
		}
		return new FileInfo(text);
	}

	private static bool GenerateInterop(string dllPath, string outputFilePath, string assemblyNamespace, string version, out string errorMessage)
	{
		string text = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "InteropGenerator.exe");
		if (!File.Exists(text))
		{
			errorMessage = "Interop Generator could not be found";
			return false;
		}
		ProcessStartInfo startInfo = new ProcessStartInfo(text, $"\"{dllPath}\" /out:\"{outputFilePath}\" /namespace:{assemblyNamespace} /version:{version}")
		{
			CreateNoWindow = true,
			WindowStyle = ProcessWindowStyle.Hidden,
			RedirectStandardOutput = true,
			RedirectStandardError = true
		};
		Process process = Process.Start(startInfo);
		// This waits with no timeout. The generator writes its reasons to standard output; both
		// outputs are read only after exit, so very large output could fill the pipe and stall it.
		process.WaitForExit();
		errorMessage = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
		return process.ExitCode == 0;
	}

	public static string GetClsidFromProgId(string progId)
	{
		if (string.IsNullOrWhiteSpace(progId))
		{
			throw new ArgumentNullException("progId");
		}
		using RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
		using RegistryKey registryKey2 = registryKey.OpenSubKey(progId);
		if (registryKey2 == null)
		{
			return null;
		}
		using RegistryKey registryKey3 = registryKey2.OpenSubKey("CLSID");
		return registryKey3?.GetValue(null)?.ToString();
	}

	public static string FindPath(string progId)
	{
		if (string.IsNullOrWhiteSpace(progId))
		{
			throw new ArgumentNullException("progId");
		}
		string clsidFromProgId = GetClsidFromProgId(progId);
		if (string.IsNullOrWhiteSpace(clsidFromProgId))
		{
			return null;
		}
		return FindPathByClassId(clsidFromProgId);
	}

	public static string FindPathByClassId(string clsid)
	{
		if (string.IsNullOrWhiteSpace(clsid))
		{
			throw new ArgumentNullException("clsid");
		}
		using RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
		using RegistryKey registryKey2 = registryKey.OpenSubKey("CLSID");
		if (registryKey2 == null)
		{
			return null;
		}
		using RegistryKey registryKey3 = registryKey2.OpenSubKey(clsid);
		if (registryKey3 == null)
		{
			return null;
		}
		// An out-of-process server registration is preferred over an in-process one.
		using (RegistryKey key = registryKey3.OpenSubKey("LocalServer32"))
		{
			if (key != null)
			{
				return GetPathFromKey(key);
			}
		}
		using RegistryKey key2 = registryKey3.OpenSubKey("InprocServer32");
		if (key2 == null)
		{
			return null;
		}
		return GetPathFromKey(key2);
	}

	private static string GetPathFromKey(RegistryKey key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		string text = key.GetValue(null)?.ToString()?.Trim();
		if (string.IsNullOrWhiteSpace(text))
		{
			return null;
		}
		if (text.StartsWith("\""))
		{
			int closingQuote = text.IndexOf('"', 1);
			text = closingQuote > 0 ? text.Substring(1, closingQuote - 1) : text.Trim('"');
		}
		else if (!File.Exists(text))
		{
			int space = text.IndexOf(' ');
			while (space > 0 && !File.Exists(text.Substring(0, space)))
			{
				space = text.IndexOf(' ', space + 1);
			}
			if (space > 0)
			{
				text = text.Substring(0, space);
			}
		}
		// When the registered server is the .NET runtime shim, the real assembly path is read from
		// the CodeBase value instead.
		if (!text.Contains("mscoree.dll", StringComparison.OrdinalIgnoreCase))
		{
			return text;
		}
		string codeBase = key.GetValue("CodeBase")?.ToString();
		return codeBase != null && Uri.TryCreate(codeBase, UriKind.Absolute, out Uri codeBaseUri) && codeBaseUri.IsFile ? codeBaseUri.LocalPath : codeBase;
	}
}
