/*
 * Updates run in three steps, with each step's output feeding the next. GetLatestAsync reads the
 * newest version and its checksum. DownloadAsync fetches that version's package into the temp
 * folder and verifies it against the checksum. StartUpdater hands the verified package path and
 * the checksum to the updater process. IsNewer compares the current version with the reported one,
 * and every request shares one HttpClient.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace PDF_Insert_page
{
    /// <summary>
    /// Asks the update server for the newest version, downloads its package and hands it to update.exe.
    /// GET {baseUrl}/update/{appName}/latest answers {"version", "checksum"} (SHA-256 of the package, hex);
    /// GET {baseUrl}/update/{appName}/{version}.zip answers the package.
    /// </summary>
    public static class UpdateClient
    {
        /// <summary>
        /// The five-minute timeout also covers the package body, because GetAsync buffers the whole
        /// response before returning.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };

        public class UpdateInfo
        {
            [System.Text.Json.Serialization.JsonPropertyName("version")]
            public string Version { get; set; }

            [System.Text.Json.Serialization.JsonPropertyName("checksum")]
            public string Checksum { get; set; }
        }

        public static async Task<UpdateInfo> GetLatestAsync(string baseUrl, string appName, CancellationToken ct)
        {
            // Escaping keeps an app name with spaces or slashes as a single path segment.
            using var response = await httpClient.GetAsync($"{baseUrl}/update/{Uri.EscapeDataString(appName)}/latest", ct);
            response.EnsureSuccessStatusCode();
            var info = await response.Content.ReadFromJsonAsync<UpdateInfo>(cancellationToken: ct);
            // A null body or a reply missing either field is refused, so DownloadAsync can rely on
            // both Version and Checksum.
            if (string.IsNullOrEmpty(info?.Version) || string.IsNullOrEmpty(info.Checksum))
                throw new InvalidDataException("업데이트 서버의 응답에 버전 정보가 없습니다.");
            return info;
        }

        /// <summary>Compares dotted versions number by number, so "0.2.10" is newer than "0.2.3".</summary>
        public static bool IsNewer(string current, string latest)
        {
            // int.Parse throws FormatException on any part that is not a plain number, for example
            // "1.0-beta".
            var a = current.Split('.').Select(int.Parse).ToArray();
            var b = latest.Split('.').Select(int.Parse).ToArray();
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                // A missing part counts as zero, so "1.2" equals "1.2.0". For "0.2.3" against
                // "0.2.10", the first two parts match and 3 against 10 decides, giving true.
                int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
                if (x != y) return y > x;
            }
            // Equal versions give false, so only a strictly higher latest version counts as newer.
            return false;
        }

        public static async Task<string> DownloadAsync(string baseUrl, string appName, UpdateInfo info, CancellationToken ct)
        {
            // A fresh GUID in the name keeps two downloads of the same version from overwriting
            // each other.
            string path = Path.Combine(Path.GetTempPath(), $"{appName}_{info.Version}_{Guid.NewGuid():N}.zip");
            using (var response = await httpClient.GetAsync($"{baseUrl}/update/{Uri.EscapeDataString(appName)}/{Uri.EscapeDataString(info.Version)}.zip", ct))
            {
                response.EnsureSuccessStatusCode();
                // The whole package is held in memory before it is written to disk.
                File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
            }
            // Case is ignored, so an upper-case checksum from the server still matches the
            // lower-case output of Sha256.
            if (!string.Equals(Sha256(path), info.Checksum, StringComparison.OrdinalIgnoreCase))
            {
                // A package that fails verification is removed before the throw, so it does not
                // remain in the temp folder.
                DeletePackage(path);
                throw new InvalidDataException("다운로드한 업데이트 파일의 체크섬이 일치하지 않습니다.");
            }
            return path;
        }

        private static string Sha256(string path)
        {
            using var sha = SHA256.Create();
            using var stream = File.OpenRead(path);
            // Produces two lower-case hex digits per hash byte, which gives 64 characters for
            // SHA-256.
            return string.Concat(sha.ComputeHash(stream).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// update.exe waits for this process to end, installs the package and starts the program again
        /// with the arguments it was started with.
        /// </summary>
        public static void StartUpdater(string updaterExe, string appTitle, string zipPath, string installDir, string exeName, string checksum)
        {
            // The six fixed arguments come first. Skip(1) drops the executable path that
            // GetCommandLineArgs puts first, so only this run's own arguments follow them.
            var args = new[] { appTitle, zipPath, installDir, exeName, checksum, Process.GetCurrentProcess().Id.ToString() }
                .Concat(Environment.GetCommandLineArgs().Skip(1));
            // Every argument is quoted, so a path containing spaces still arrives as one argument.
            Process.Start(new ProcessStartInfo(updaterExe, string.Join(" ", args.Select(Quote))) { UseShellExecute = false });
        }

        /// <summary>
        /// Embedded quotes are escaped with a backslash: a"b becomes "a\"b".
        /// </summary>
        private static string Quote(string arg) => "\"" + arg.Replace("\"", "\\\"") + "\"";

        public static void DeletePackage(string path)
        {
            // A null, empty or already removed path is ignored, so this can be called whether or
            // not a download happened.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
                File.Delete(path);
        }
    }
}
