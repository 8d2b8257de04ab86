// Stand-in for the point server (accounts, sign-in, points) and the update server, which can't be had
// here. Not the real service: accounts live in memory, loaded at start from a JSON file.
// Usage: mono PointServer.exe <port> <accounts.json> [packages folder holding <appName>/<version>.zip]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace PointServer
{
    public class Account
    {
        public string Id { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string UserType { get; set; } = "user";
        public int Points { get; set; }
        public string Hp { get; set; }
        public string Email { get; set; }
        public string 상호 { get; set; }
        public string Hint { get; set; }
        public string HintAnswer { get; set; }
        public string 비고 { get; set; }
        public List<JsonElement> Programs { get; set; } = new List<JsonElement>();
    }

    public static class Server
    {
        private static readonly JsonSerializerOptions json = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            Console.WriteLine($"Stand-in server on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port and answers on a background thread, one request at a time.</summary>
        public static HttpListener Start(int port, string accountsFile, string packagesDir)
        {
            var accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile), json);
            var sessions = new Dictionary<string, string>();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch { break; }
                    try { Handle(context, accounts, sessions, packagesDir); }
                    catch (Exception ex)
                    {
                        try { Send(context.Response, 500, new { error = ex.Message }); }
                        catch { } // the client is gone
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Handle(HttpListenerContext context, List<Account> accounts, Dictionary<string, string> sessions, string packagesDir)
        {
            var request = context.Request;
            var response = context.Response;
            var parts = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var route = request.HttpMethod + " " + parts[0];
            Console.WriteLine($"{route} {request.Url.AbsolutePath}");
            JsonElement body = default;
            if (request.HasEntityBody)
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                body = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
            }
            string Field(string name) => body.ValueKind == JsonValueKind.Object && body.TryGetProperty(name, out var v) && v.ValueKind != JsonValueKind.Null
                ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()) : null;
            Account Find(string id) => accounts.FirstOrDefault(a => a.Id == id);
            Account FindByEmail() => accounts.FirstOrDefault(a => a.Email != null && a.Email == Field("email"));

            switch (route)
            {
                case "POST login":
                {
                    var account = Find(Field("id"));
                    if (account == null || account.Password != Field("password"))
                    {
                        Send(response, 401, new { error = "아이디 또는 비밀번호가 올바르지 않습니다." });
                        return;
                    }
                    var sid = Guid.NewGuid().ToString("N");
                    sessions[sid] = account.Id;
                    response.AddHeader("Set-Cookie", $"sid={sid}; Path=/; HttpOnly");
                    Send(response, 200, new { message = "로그인 성공", userType = account.UserType, name = account.Name, id = account.Id });
                    return;
                }
                case "POST register":
                {
                    var id = Field("id");
                    if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(Field("password")))
                        Send(response, 400, new { error = "아이디와 비밀번호를 입력하세요." });
                    else if (Find(id) != null)
                        Send(response, 409, new { error = "이미 사용 중인 아이디입니다." });
                    else
                    {
                        accounts.Add(new Account
                        {
                            Id = id, Password = Field("password"), Hp = Field("hp"), Email = Field("email"), 상호 = Field("상호"),
                            Name = Field("name"), Hint = Field("hint"), HintAnswer = Field("hintAnswer"), 비고 = Field("비고")
                        });
                        Send(response, 200, new { message = "회원가입 성공" });
                    }
                    return;
                }
                case "POST get-password-hint":
                {
                    var account = FindByEmail();
                    if (account == null)
                        Send(response, 404, new { error = "등록되지 않은 이메일입니다." });
                    else
                        Send(response, 200, new { hint = account.Hint, message = "힌트 조회 성공" });
                    return;
                }
                case "POST verify-hint-answer":
                {
                    var account = FindByEmail();
                    if (account != null && account.HintAnswer == Field("hintAnswer"))
                        Send(response, 200, new { success = true, message = "답변이 확인되었습니다." });
                    else
                        Send(response, 400, new { success = false, error = "답변이 일치하지 않습니다." });
                    return;
                }
                case "POST updatePoints":
                {
                    var admin = Find(Field("adminId"));
                    var account = Find(Field("id"));
                    if (admin == null || admin.UserType != "admin" || admin.Password != Field("adminPassword"))
                        Send(response, 403, new { error = "관리자 인증 실패" });
                    else if (account == null)
                        Send(response, 404, new { error = "사용자를 찾을 수 없습니다." });
                    else
                    {
                        account.Points = int.Parse(Field("points"));
                        Send(response, 200, new { success = true, message = "포인트 업데이트 성공", points = account.Points });
                    }
                    return;
                }
                case "POST logout":
                {
                    foreach (var sid in sessions.Where(s => s.Value == Field("id")).Select(s => s.Key).ToList())
                        sessions.Remove(sid);
                    Send(response, 200, new { message = "로그아웃 되었습니다." });
                    return;
                }
                case "GET update":
                    ServeUpdate(response, packagesDir, parts);
                    return;
            }

            // The rest need the session of that account, or of an admin.
            string targetId = request.HttpMethod == "GET" && parts.Length > 1 ? parts[1] : Field("id");
            var cookie = (request.Headers["Cookie"] ?? "").Split(';').Select(c => c.Trim())
                .FirstOrDefault(c => c.StartsWith("sid=", StringComparison.Ordinal));
            var caller = cookie != null && sessions.TryGetValue(cookie.Substring(4), out var callerId) ? Find(callerId) : null;
            var target = Find(targetId);
            if (caller == null)
            {
                Send(response, 401, new { error = "로그인이 필요합니다." });
                return;
            }
            if (caller.UserType != "admin" && caller.Id != targetId)
            {
                Send(response, 403, new { error = "권한이 없습니다." });
                return;
            }
            if (target == null)
            {
                Send(response, 404, new { error = "사용자를 찾을 수 없습니다." });
                return;
            }

            switch (route)
            {
                case "GET getUserPoints":
                    Send(response, 200, new { success = true, user = new { id = target.Id, points = target.Points, name = target.Name, userType = target.UserType } });
                    return;
                case "GET getUserPrograms":
                    Send(response, 200, new { programs = target.Programs });
                    return;
                case "POST deductPoint":
                {
                    int amount = int.Parse(Field("amount"));
                    if (target.Points < amount)
                    {
                        Send(response, 400, new { error = "포인트가 부족합니다." });
                        return;
                    }
                    target.Points -= amount;
                    Send(response, 200, new { success = true, message = "포인트 차감 성공", deductedAmount = amount, currentPoints = target.Points });
                    return;
                }
                case "PUT changeMyPassword":
                    if (target.Password != Field("currentPassword"))
                    {
                        Send(response, 400, new { success = false, error = "현재 비밀번호가 올바르지 않습니다." });
                        return;
                    }
                    target.Password = Field("newPassword");
                    Send(response, 200, new { success = true, message = "비밀번호가 변경되었습니다." });
                    return;
            }
            Send(response, 404, new { error = "없는 경로입니다." });
        }

        /// <summary>GET /update/{appName}/latest and GET /update/{appName}/{version}.zip from the packages folder.</summary>
        private static void ServeUpdate(HttpListenerResponse response, string packagesDir, string[] parts)
        {
            var dir = packagesDir == null || parts.Length != 3 ? null : Path.Combine(packagesDir, parts[1]);
            if (dir == null || !Directory.Exists(dir))
            {
                Send(response, 404, new { error = "업데이트 정보가 없습니다." });
                return;
            }
            if (parts[2] == "latest")
            {
                var latest = Directory.GetFiles(dir, "*.zip")
                    .Select(f => Version.TryParse(Path.GetFileNameWithoutExtension(f), out var v) ? (Version: v, File: f) : default)
                    .Where(p => p.Version != null).OrderByDescending(p => p.Version).FirstOrDefault();
                if (latest.File == null)
                {
                    Send(response, 404, new { error = "업데이트 정보가 없습니다." });
                    return;
                }
                using var sha = SHA256.Create();
                var checksum = string.Concat(sha.ComputeHash(File.ReadAllBytes(latest.File)).Select(b => b.ToString("x2")));
                Send(response, 200, new { version = Path.GetFileNameWithoutExtension(latest.File), checksum });
                return;
            }
            var package = Path.Combine(dir, Path.GetFileName(parts[2]));
            if (!parts[2].EndsWith(".zip") || !File.Exists(package))
            {
                Send(response, 404, new { error = "업데이트 파일이 없습니다." });
                return;
            }
            Write(response, 200, "application/zip", File.ReadAllBytes(package));
        }

        private static void Send(HttpListenerResponse response, int status, object data) =>
            Write(response, status, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(data, json));

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
