/*
 * Finds the built programs relative to the test assembly and starts them. Mono builds a start info
 * that runs an exe under mono with the stub folder first on PATH, MONO_IOMAP=all and the shared
 * registry folder. Run starts any program and returns its trimmed standard output. The static
 * constructor points this process at that registry folder too, so AddUninstallKey writes keys the
 * started programs read.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

// Where the built programs are, and how the tests start them: under Mono, with MONO_IOMAP=all, the
// stand-ins of stubs/path on PATH and one registry folder of the tests' own.
public static class TestPaths
{
    /// <summary>
    /// Two folders up from the folder holding the test assembly: an assembly in /r/a/b gives /r.
    /// </summary>
    public static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestPaths).Assembly.CodeBase).LocalPath), "..", ".."));
    public static readonly string Bin = Path.Combine(Repo, "bin");
    public static readonly string RegistryFolder = NewTempDir("registry");

    static TestPaths()
    {
        // Field initializers run before this body, so the folder already exists here.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
    }

    public static string NewTempDir(string name)
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gw-" + name + "-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    public static void AddUninstallKey(string productCode, string installLocation)
    {
        using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productCode))
            key.SetValue("InstallLocation", installLocation);
    }

    public static ProcessStartInfo Mono(string exe, string workDir, string args = "")
    {
        var start = new ProcessStartInfo("mono", "--debug \"" + exe + "\" " + args);
        start.WorkingDirectory = workDir;
        start.UseShellExecute = false;
        start.EnvironmentVariables["PATH"] = Path.Combine(Repo, "stubs", "path") + ":" + Environment.GetEnvironmentVariable("PATH");
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["MONO_REGISTRY_PATH"] = RegistryFolder;
        return start;
    }

    public static string Run(string file, string args, string workDir)
    {
        var start = new ProcessStartInfo(file, args);
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        if (workDir != null)
            start.WorkingDirectory = workDir;
        using (var p = Process.Start(start))
        {
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }
    }
}
