/*
 * Tests UpdateClient against PointServer serving zip packages from a temp directory made for each
 * test, and tests update.exe run under mono. Each zip holds docs/notes.txt with "notes <version>",
 * so the installed file shows which package arrived.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using PDF_Insert_page;
using Xunit;

/// <summary>Updating through UpdateClient against the stand-in server, and update.exe installing the package.</summary>
public class UpdateTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own GUID-named directory.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

    private Stand Server(params string[] versions)
    {
        // The server reads packages from packages/<app>/<version>.zip.
        var app = Directory.CreateDirectory(Path.Combine(dir, "packages", "PDF_Insert_Page")).FullName;
        foreach (var version in versions)
        {
            using var zip = new ZipArchive(File.Create(Path.Combine(app, version + ".zip")), ZipArchiveMode.Create);
            using var writer = new StreamWriter(zip.CreateEntry("docs/notes.txt").Open());
            writer.Write("notes " + version);
        }
        return new Stand("[]", Path.Combine(dir, "packages"));
    }

    [Fact]
    public async Task NewerVersion_IsDownloaded_AndUpdaterInstallsItAndRestarts()
    {
        // The versions are out of order, and 0.2.10 must win over 0.2.9, which a plain string
        // comparison would not choose.
        using var stand = Server("0.2.3", "0.2.10", "0.2.9");
        var info = await UpdateClient.GetLatestAsync(stand.Url, "PDF_Insert_Page", CancellationToken.None);
        Assert.Equal("0.2.10", info.Version);
        Assert.True(UpdateClient.IsNewer("0.2.3", info.Version));
        var zip = await UpdateClient.DownloadAsync(stand.Url, "PDF_Insert_Page", info, CancellationToken.None);

        var install = Directory.CreateDirectory(Path.Combine(dir, "install")).FullName;
        // restart.sh writes the arguments it receives to "restarted", so the test can see what the
        // updater passed on.
        File.WriteAllText(Path.Combine(install, "restart.sh"), "#!/bin/sh\necho \"$@\" > \"" + install + "/restarted\"\n");
        Process.Start("chmod", "+x \"" + install + "/restart.sh\"").WaitForExit();
        // This short-lived process is the running program whose id the updater gets, and it must
        // have exited by the time the updater finishes.
        var program = Process.Start("sleep", "1");
        var updater = Process.Start("mono", $"\"{AppDomain.CurrentDomain.BaseDirectory}/update.exe\" \"PDF Insert Page\" \"{zip}\" \"{install}\" restart.sh {info.Checksum} {program.Id} kim \"pw 1\"");
        Assert.True(updater.WaitForExit(30000));
        Assert.True(program.HasExited);
        Assert.Equal(0, updater.ExitCode);
        Assert.Equal("notes 0.2.10", File.ReadAllText(Path.Combine(install, "docs", "notes.txt")));
        Assert.False(File.Exists(zip));
        // The restart may finish after the updater exits, so this waits up to about 5 s for the
        // file.
        for (int i = 0; i < 100 && !File.Exists(Path.Combine(install, "restarted")); i++) await Task.Delay(50);
        // "pw 1" is quoted on the command line and reaches restart.sh with its space intact.
        Assert.Equal("kim pw 1\n", File.ReadAllText(Path.Combine(install, "restarted")));
    }

    [Fact]
    public async Task Download_WithOtherChecksum_IsRefusedAndDeleted()
    {
        using var stand = Server("0.3.0");
        // The checksum does not match the served package, so the download must be refused.
        var info = new UpdateClient.UpdateInfo { Version = "0.3.0", Checksum = new string('0', 64) };
        // Counts the downloaded temp files first, so the count afterwards shows the refused
        // download left none behind.
        var before = Directory.GetFiles(Path.GetTempPath(), "PDF_Insert_Page_0.3.0_*").Length;
        await Assert.ThrowsAsync<InvalidDataException>(() => UpdateClient.DownloadAsync(stand.Url, "PDF_Insert_Page", info, CancellationToken.None));
        Assert.Equal(before, Directory.GetFiles(Path.GetTempPath(), "PDF_Insert_Page_0.3.0_*").Length);
        await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => UpdateClient.GetLatestAsync(stand.Url, "Other", CancellationToken.None));
    }

    [Fact]
    public void IsNewer_ComparesNumberByNumber()
    {
        Assert.True(UpdateClient.IsNewer("0.2.3", "0.2.10"));
        Assert.False(UpdateClient.IsNewer("0.2.10", "0.2.9"));
        Assert.False(UpdateClient.IsNewer("0.2.3", "0.2.3"));
        // A missing last part counts as lower, so "0.2.1" is newer than "0.2".
        Assert.True(UpdateClient.IsNewer("0.2", "0.2.1"));
        Assert.False(UpdateClient.IsNewer("1.0.0", "0.9.9"));
    }
}
