using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// setup.exe runs from a folder of its own with upgrade.ini and upgrade.dat beside it,
// as a user starts it; the earlier version's Uninstall key lives in the tests' own registry folder.
public class SetupTests : IDisposable
{
    readonly string dir = TestPaths.NewTempDir("setup");
    readonly string productCode = "{" + Guid.NewGuid() + "}";

    public void Dispose()
    {
        try { Directory.Delete(dir, true); } catch { }
    }

    string Write(string name, string text)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    // upgrade.dat stands for the new installer: a script that lays its own a.cfg into the install
    // folder (or, leaving it unwritable, a link to a missing folder) and leaves a mark that it ran.
    Process StartSetup(string installDir, string cmdLog, bool locksCfg = false)
    {
        File.Copy(Path.Combine(TestPaths.Bin, "setup.exe"), Path.Combine(dir, "setup.exe"));
        Write("upgrade.ini", "[ProductName]\nDemo\n[PreProductCode]\n" + productCode + "\n[KillProcesses]\nELVIZOServer.exe\n[BackupFiles]\na.cfg\n");
        string dat = Write("upgrade.dat", "#!/bin/sh\n" + (locksCfg ? "ln -sf /nonexistent/a.cfg '" + installDir + "/a.cfg'" : "echo new > '" + installDir + "/a.cfg'") + "\necho ran > '" + dir + "/ran.txt'\n");
        Process.Start("chmod", "+x '" + dat + "'").WaitForExit();
        var start = TestPaths.Mono("setup.exe", dir);
        start.EnvironmentVariables["CMD_LOG"] = cmdLog;
        return Process.Start(start);
    }

    [Fact]
    public void UpgradeWithoutEarlierVersion_RunsAndDeletesUpgradeExe()
    {
        var setup = StartSetup(Path.Combine(dir, "none"), Path.Combine(dir, "cmd.log"));
        Assert.True(setup.WaitForExit(60000));
        Assert.True(File.Exists(Path.Combine(dir, "ran.txt")));
        Assert.False(File.Exists(Path.Combine(dir, "upgrade.exe")));
        Assert.False(File.Exists(Path.Combine(dir, "cmd.log")));
    }

    [Theory]
    [InlineData("Return", "old", false)]
    [InlineData("Tab Return", null, false)]
    [InlineData("Return", null, true)]
    public void UpgradeOverEarlierVersion_AsksBacksUpUninstallsAndRestores(string key, string cfgAfter, bool installerLocksCfg)
    {
        string install = Directory.CreateDirectory(Path.Combine(dir, "install")).FullName;
        File.WriteAllText(Path.Combine(install, "a.cfg"), "old");
                string cmdLog = Path.Combine(dir, "cmd.log");
        TestPaths.AddUninstallKey(productCode, install + "/");

        var setup = StartSetup(install, cmdLog, installerLocksCfg);
        string window = TestPaths.Run("xdotool", "search --sync --name \"Demo - InstallShield Wizard\"", null).Split('\n')[0];
        TestPaths.Run("xdotool", "key --window " + window + " " + key, null);
        Assert.True(setup.WaitForExit(60000));

        if (key != "Return")
        {
            Assert.False(File.Exists(Path.Combine(dir, "ran.txt")));
            Assert.False(File.Exists(cmdLog));
            return;
        }
        Assert.True(File.Exists(Path.Combine(dir, "ran.txt")));
        if (installerLocksCfg)
        {
            // A file that could not be restored stays in the backup folder.
            Assert.Equal("old", File.ReadAllText(Path.Combine(install, "cfg_bak", "a.cfg")));
            return;
        }
        Assert.Equal(cfgAfter, File.ReadAllText(Path.Combine(install, "a.cfg")).Trim());
        Assert.False(Directory.Exists(Path.Combine(install, "cfg_bak")));
        string[] commands = File.ReadAllLines(cmdLog);
        Assert.Equal(new[] { "TASKKILL.exe /F /IM ELVIZOServer.exe", "msiexec.exe /x " + productCode + " /qn" }, commands);
    }
}
