// Stand-in for update.exe, the separate updater that the program starts from its own folder, since a
// running program can't replace itself. Not the real updater.
// Usage: update.exe <appTitle> <zipPath> <installDir> <exeName> <sha256> <pid> [program arguments...]
// Waits until process <pid> has exited, checks the package's SHA-256, extracts it over installDir,
// deletes the package and starts installDir/exeName again with the program arguments.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

static class Updater
{
    static int Main(string[] args)
    {
        string appTitle = args[0], zipPath = args[1], installDir = args[2], exeName = args[3], checksum = args[4];
        // Under Mono, WaitForExit does not wait for a process that is not our child: ask until it is gone.
        try { while (true) { Process.GetProcessById(int.Parse(args[5])).Dispose(); Thread.Sleep(200); } }
        catch (ArgumentException) { }

        string actual;
        using (var sha = SHA256.Create())
        using (var stream = File.OpenRead(zipPath))
            actual = string.Concat(sha.ComputeHash(stream).Select(b => b.ToString("x2")));
        if (!string.Equals(actual, checksum, StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(zipPath);
            Console.Error.WriteLine($"[{appTitle}] 업데이트 파일의 체크섬이 일치하지 않습니다.");
            return 1;
        }

        using (var zip = ZipFile.OpenRead(zipPath))
        {
            foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
            {
                var target = Path.Combine(installDir, entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                entry.ExtractToFile(target, true);
            }
        }
        File.Delete(zipPath);

        var programArgs = string.Join(" ", args.Skip(6).Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
        Process.Start(new ProcessStartInfo(Path.Combine(installDir, exeName), programArgs) { UseShellExecute = false, WorkingDirectory = installDir });
        Console.WriteLine($"[{appTitle}] 업데이트 완료");
        return 0;
    }
}
