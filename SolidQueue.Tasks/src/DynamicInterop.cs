/*
 * Finds the file registered for a COM class in the 64-bit registry and makes an interop assembly
 * for it loadable in this process. When no file of matching major.minor version sits beside this
 * assembly, one is generated with InteropGenerator.exe. LoadDyanmicInterop builds an instance
 * whose constructor hooks AssemblyResolve before searching, then loads the interop by name so the
 * hook can supply the chosen file. The static helpers map a ProgID to a CLSID and a CLSID to a
 * server path, returning null when a key or value is missing.
 */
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

	/// <summary>
	/// Files in this assembly's folder whose name contains the server's file name but whose major
	/// or minor file version differs from the server's.
	/// </summary>
	private List<FileInfo> OtherVersionFiles { get; } = new List<FileInfo>();

	/// <summary>
	/// The file AssemblyResolve serves. If several files match the version, the last one enumerated
	/// wins.
	/// </summary>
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
			// For a server at C:\App\Foo.exe the name requested is Interop.Foo. Its simple name
			// contains Foo, so the hooked resolver answers with IdentifiedInteropDll.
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
		// Only this assembly's own folder is searched, not sub-folders. Any file whose name
		// contains the server's file name, ignoring case, is a candidate.
		string[] files = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
		foreach (string fileName in files)
		{
			FileInfo fileInfo = new FileInfo(fileName);
			if (!fileInfo.Name.Contains(fileNameWithoutExtension, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileName);
			// Only the major and minor parts are compared, so a server at 29.1.5 and a file at
			// 29.1.2 count as the same version.
			if (fileVersionInfo.FileMajorPart != versionInfo.FileMajorPart || fileVersionInfo.FileMinorPart != versionInfo.FileMinorPart)
			{
				OtherVersionFiles.Add(fileInfo);
			}
			else
			{
				IdentifiedInteropDll = fileInfo;
			}
		}
		if (IdentifiedInteropDll == null)
		{
			// Generation runs only when no candidate matched. Its failure throws, which
			// LoadDyanmicInterop turns into false.
			IdentifiedInteropDll = GenerateInterop();
		}
	}

	private Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
	{
		// Only the simple name before the first comma is tested, and only once an interop file is
		// known. Every other request returns null, leaving it to other resolvers.
		if (!string.IsNullOrWhiteSpace(DllPath) && args.Name.Split(',')[0].Contains(Path.GetFileNameWithoutExtension(DllPath), StringComparison.OrdinalIgnoreCase) && IdentifiedInteropDll != null)
		{
			return Assembly.LoadFrom(IdentifiedInteropDll.FullName);
		}
		return null;
	}

	private FileInfo GenerateInterop()
	{
		FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(DllPath);
		// The generator receives major.minor only, e.g. 29.1.
		string version = versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart;
		string outputFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Interop." + Path.GetFileNameWithoutExtension(DllPath) + ".dll");
		// With exactly one stale-version file, that file is overwritten in place. With none or
		// several, output goes to Interop.<name>.dll.
		if (OtherVersionFiles.Count == 1)
		{
			outputFilePath = OtherVersionFiles[0].FullName;
		}
		if (!GenerateInterop(DllPath, outputFilePath, AssemblyNamespace, version, out var errorMessage))
		{
			throw new Exception("Failed to generate interop: " + errorMessage);
		}
		return new FileInfo(outputFilePath);
	}

	private static bool GenerateInterop(string dllPath, string outputFilePath, string assemblyNamespace, string version, out string errorMessage)
	{
		string generatorPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "InteropGenerator.exe");
		if (!File.Exists(generatorPath))
		{
			errorMessage = "Interop Generator could not be found";
			return false;
		}
		ProcessStartInfo startInfo = new ProcessStartInfo(generatorPath, $"\"{dllPath}\" /out:\"{outputFilePath}\" /namespace:{assemblyNamespace} /version:{version}")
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
		// The combined output is returned as errorMessage either way. Success depends only on exit
		// code zero.
		return process.ExitCode == 0;
	}

	public static string GetClsidFromProgId(string progId)
	{
		if (string.IsNullOrWhiteSpace(progId))
		{
			throw new ArgumentNullException("progId");
		}
		using RegistryKey classesRootKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
		using RegistryKey progIdKey = classesRootKey.OpenSubKey(progId);
		if (progIdKey == null)
		{
			return null;
		}
		using RegistryKey clsidKey = progIdKey.OpenSubKey("CLSID");
		// The CLSID is the subkey's default value. A missing CLSID subkey or value yields null.
		return clsidKey?.GetValue(null)?.ToString();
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
		using RegistryKey classesRootKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
		using RegistryKey clsidRootKey = classesRootKey.OpenSubKey("CLSID");
		if (clsidRootKey == null)
		{
			return null;
		}
		using RegistryKey classIdKey = clsidRootKey.OpenSubKey(clsid);
		if (classIdKey == null)
		{
			return null;
		}
		// LocalServer32, an out-of-process server, is preferred over InprocServer32 when both are
		// registered.
		using (RegistryKey localServerKey = classIdKey.OpenSubKey("LocalServer32"))
		{
			if (localServerKey != null)
			{
				return GetPathFromKey(localServerKey);
			}
		}
		using RegistryKey inprocServerKey = classIdKey.OpenSubKey("InprocServer32");
		if (inprocServerKey == null)
		{
			return null;
		}
		return GetPathFromKey(inprocServerKey);
	}

	private static string GetPathFromKey(RegistryKey key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		string path = key.GetValue(null)?.ToString()?.Trim();
		if (string.IsNullOrWhiteSpace(path))
		{
			return null;
		}
		// A quoted value is cut at its closing quote, dropping arguments: "C:\Program
		// Files\X\x.exe" /automation gives C:\Program Files\X\x.exe.
		if (path.StartsWith("\""))
		{
			int closingQuote = path.IndexOf('"', 1);
			path = closingQuote > 0 ? path.Substring(1, closingQuote - 1) : path.Trim('"');
		}
		else if (!File.Exists(path))
		{
			// An unquoted value that is not itself a file is cut at the first space that leaves an
			// existing file: C:\Tools\x.exe /a gives C:\Tools\x.exe. If no such prefix exists, the
			// value is kept whole.
			int space = path.IndexOf(' ');
			while (space > 0 && !File.Exists(path.Substring(0, space)))
			{
				space = path.IndexOf(' ', space + 1);
			}
			if (space > 0)
			{
				path = path.Substring(0, space);
			}
		}
		// When the registered server is the .NET runtime shim, the real assembly path is read from
		// the CodeBase value instead.
		if (!path.Contains("mscoree.dll", StringComparison.OrdinalIgnoreCase))
		{
			return path;
		}
		string codeBase = key.GetValue("CodeBase")?.ToString();
		return codeBase != null && Uri.TryCreate(codeBase, UriKind.Absolute, out Uri codeBaseUri) && codeBaseUri.IsFile ? codeBaseUri.LocalPath : codeBase;
	}
}
