/*
 * Static client for a points server. Each public method builds a URL from ServerBaseUrl, sends a
 * GET or a JSON body, and turns the outcome into a tuple or a nullable object instead of letting
 * exceptions escape. All methods share one HttpClient and one session-cookie string. LoginAsync is
 * the only place that cookie is captured, and CreateRequest attaches it to later calls, so login
 * must come first. GetUserPointsAsync, DeductPointAsync, UpdatePointsAsync, ChangeMyPasswordAsync
 * and GetUserProgramsAsync drop the cookie on a 401, while LogoutAsync drops it whatever happens,
 * after which a new login is needed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class ApiService
{
    /// <summary>
    /// Public and mutable, so reassigning it redirects every later request; endpoint paths are
    /// appended with a leading "/", so the value should not end in one.
    /// </summary>
    public static string ServerBaseUrl = "https://pointserver.example";
    /// <summary>
    /// One client is shared by every call. UseCookies is off, so the handler keeps no cookie jar
    /// and only the Cookie header written in CreateRequest is sent. Redirects are not followed, so
    /// a 3xx comes back as a non-success status and callers treat it as a failure.
    /// </summary>
    private static readonly HttpClient httpClient = new HttpClient(new HttpClientHandler
    {
        UseCookies = false,
        AllowAutoRedirect = false
    });
    /// <summary>
    /// Holds "name=value" pairs joined with "; " from the login response, and null means no
    /// session. It is one static value for the whole process and is read and written without
    /// locking.
    /// </summary>
    private static string? sessionCookie;

    private static HttpRequestMessage CreateRequest(HttpMethod method, string url)
    {
        var request = new HttpRequestMessage(method, url);
        // TryAddWithoutValidation skips header parsing, so the joined multi-cookie string is sent
        // exactly as stored.
        if (!string.IsNullOrEmpty(sessionCookie))
        {
            request.Headers.TryAddWithoutValidation("Cookie", sessionCookie);
        }
        return request;
    }

    private static HttpRequestMessage CreateJsonRequest(HttpMethod method, string url, object data)
    {
        // Built on CreateRequest, so JSON requests carry the session cookie too.
        var request = CreateRequest(method, url);
        request.Content = JsonContent.Create(data);
        return request;
    }

    /// <summary>
    /// Rebuilds sessionCookie from the Set-Cookie headers and returns true only if at least one
    /// pair was kept. It replaces the stored value outright, so a response with no Set-Cookie
    /// header clears the session.
    /// </summary>
    private static bool CaptureSessionCookie(HttpResponseMessage response)
    {
        if (!response.Headers.TryGetValues("Set-Cookie", out var cookiesFromServer))
        {
            sessionCookie = null;
            return false;
        }

        var cookieValues = new List<string>();
        foreach (var cookie in cookiesFromServer)
        {
            if (string.IsNullOrWhiteSpace(cookie))
            {
                continue;
            }

            // Keeps only the text before the first ';', which drops attributes. For example,
            // "sid=abc; Path=/; HttpOnly" becomes "sid=abc"; Split always yields at least one
            // element, even when there is no ';'.
            var cookiePair = cookie.Split(';')[0].Trim();
            var separatorIndex = cookiePair.IndexOf('=');
            // Covers both -1 (no '=') and 0 (empty name, as in "=abc").
            if (separatorIndex <= 0)
            {
                continue;
            }

            var cookieValue = cookiePair[(separatorIndex + 1)..].Trim();
            // A pair with an empty value, such as "sid=" from a deleting header, is not kept.
            if (!string.IsNullOrEmpty(cookieValue))
            {
                cookieValues.Add(cookiePair);
            }
        }

        // Two kept pairs "a=1" and "b=2" become "a=1; b=2", the form a Cookie request header uses.
        sessionCookie = cookieValues.Count == 0 ? null : string.Join("; ", cookieValues);

        return !string.IsNullOrEmpty(sessionCookie);
    }

    private static void ClearSessionIfUnauthorized(HttpResponseMessage response)
    {
        // Only 401 ends the session; 403 and other failures leave the cookie in place.
        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            sessionCookie = null;
        }
    }

    /// <summary>
    /// Body of the getUserPoints endpoint; Points stays 0 if the field is absent.
    /// </summary>
    public class UserPointsResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("success")]
        public bool Success { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("user")]
        public UserDetail? User { get; set; }

        public class UserDetail
        {
            [System.Text.Json.Serialization.JsonPropertyName("id")]
            public string? Id { get; set; }

            [System.Text.Json.Serialization.JsonPropertyName("points")]
            public int Points { get; set; }

            [System.Text.Json.Serialization.JsonPropertyName("name")]
            public string? Name { get; set; }
            [System.Text.Json.Serialization.JsonPropertyName("userType")]
            public string? UserType { get; set; }
        }
    }

    public static async Task<UserPointsResponse?> GetUserPointsAsync(string id)
    {
        // A null id becomes an empty segment, and escaping keeps characters such as '/' or '?' in
        // an id from changing the path.
        var url = $"{ServerBaseUrl}/getUserPoints/{Uri.EscapeDataString(id ?? string.Empty)}";
        
        try
        {
            // The 5-second countdown starts here and covers both the send and the body read, since
            // the same token is passed to both.
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            using var request = CreateRequest(HttpMethod.Get, url);
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

            using var response = await httpClient.SendAsync(request, cts.Token);
            // Runs before EnsureSuccessStatusCode because that call throws on a 401, and the catch
            // below would skip the clearing.
            ClearSessionIfUnauthorized(response);
            response.EnsureSuccessStatusCode();

            return await response.Content.ReadFromJsonAsync<UserPointsResponse>(options, cts.Token);
        }
        catch (HttpRequestException) 
        { 
            return null; // 서버 연결 실패
        }
        catch (Exception) 
        { 
            // Timeouts, non-success statuses and unreadable JSON all end here, so a null result
            // carries no reason.
            return null; 
        }
    }


    // 로그인 응답 모델
    public class LoginSuccessResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("userType")]
        public string? UserType { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("name")]
        public string? Name { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("id")]
        public string? Id { get; set; }
    }
    /// <summary>
    /// Only message and currentPoints are read by DeductPointAsync; deductedAmount is deserialized
    /// but unused.
    /// </summary>
    public class DeductPointResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("success")]
        public bool success { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? message { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("deductedAmount")]
        public int deductedAmount { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("currentPoints")]
        public int currentPoints { get; set; }
    }

    /// <summary>
    /// Error body. Some callers fall back from "error" to "message" before using their own default
    /// text.
    /// </summary>
    private class ServerError
    {
        [System.Text.Json.Serialization.JsonPropertyName("error")]
        public string? ErrorMessage { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }
    }

    public static async Task<(bool Success, string Message, LoginSuccessResponse? Data)> LoginAsync(string id, string password)
    {
        string url = $"{ServerBaseUrl}/login";
        var loginData = new { id = id, password = password };

        // Cleared before sending, so a failed or rejected login leaves no earlier session behind.
        sessionCookie = null;

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            using var request = CreateJsonRequest(HttpMethod.Post, url, loginData);
            using var response = await httpClient.SendAsync(request, cts.Token);

            if (response.IsSuccessStatusCode)
            {
                // A 2xx without a usable Set-Cookie is reported as a failure, because later calls
                // depend on the cookie.
                if (!CaptureSessionCookie(response))
                {
                    return (false, "서버에서 로그인 세션을 발급하지 않았습니다. 서버 설정을 확인해주세요.", null);
                }

                // No token is passed here, so the 5-second limit does not bound this read. If the
                // body deserializes to null, the dereference on the next line throws, and the
                // outer catch returns the connection-failure tuple.
                var data = await response.Content.ReadFromJsonAsync<LoginSuccessResponse>();
                return (true, data!.Message!, data);
            }
            else
            {
                // A non-JSON error body throws here and is reported through the outer catch with
                // the exception text.
                var err = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, err?.ErrorMessage ?? "알 수 없는 로그인 오류", null);
            }
        }
        catch (Exception ex) { return (false, $"서버 연결 실패: {ex.Message}", null); }
    }

    // 포인트 차감 요청
    public static async Task<(bool Success, string Message, int NewPoints)> DeductPointAsync(string id, int amount = 1)
    {
        // Sends id and amount (default 1) with the session cookie. It returns the server's
        // currentPoints on success and -1 as NewPoints on any failure.
        string url = $"{ServerBaseUrl}/deductPoint";
        var deductData = new { id = id, amount = amount };

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            using var request = CreateJsonRequest(HttpMethod.Post, url, deductData);
            using var response = await httpClient.SendAsync(request, cts.Token);
            ClearSessionIfUnauthorized(response);

            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadFromJsonAsync<DeductPointResponse>();
                return (true, data!.message!, data.currentPoints);
            }
            else
            {
                var err = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, err?.ErrorMessage ?? "차감 오류", -1);
            }
        }
        catch (Exception ex) { return (false, $"서버 연결 실패: {ex.Message}", -1); }
    }

    public static async Task<(bool Success, string Message)> UpdatePointsAsync(string userId, int points, string adminId, string adminPassword)
    {
        string url = $"{ServerBaseUrl}/updatePoints";
        // Admin credentials travel in the body with the target id and the new points value. The
        // timeout is 10 seconds, longer than the other calls.
        var updateData = new { id = userId, points = points, adminId = adminId, adminPassword = adminPassword };

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));
            using var request = CreateJsonRequest(HttpMethod.Post, url, updateData);
            using var response = await httpClient.SendAsync(request, cts.Token);
            ClearSessionIfUnauthorized(response);

            if (response.IsSuccessStatusCode)
            {
                // The success body is not read, so the message is always this fixed text.
                return (true, "포인트 업데이트 성공");
            }
            else
            {
                var errorMsg = "포인트 업데이트 실패";
                // The inner try keeps a non-JSON error body from reaching the outer catch. In that
                // case the default text is returned rather than a connection error.
                try
                {
                    var err = await response.Content.ReadFromJsonAsync<ServerError>();
                    // Prefers "error", then "message", then the default.
                    errorMsg = err?.ErrorMessage ?? err?.Message ?? errorMsg;
                }
                catch { }
                return (false, errorMsg);
            }
        }
        catch (Exception ex) { return (false, $"연결 실패: {ex.Message}"); }
    }

    // ★ 회원가입
    public static async Task<(bool Success, string Message)> RegisterAsync(string id, string password, string hp, string email, string sangho, string name, string hint, string hintAnswer, string bigo)
    {
        string url = $"{ServerBaseUrl}/register";
        var data = new
        {
            id = id,
            password = password,
            HP = hp,
            Email = email,
            상호 = sangho,
            name = name,
            hint = hint,
            hintAnswer = hintAnswer,
            비고 = bigo
        };

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            // PostAsJsonAsync bypasses CreateRequest, so no session cookie is sent, and the
            // response is not wrapped in using.
            var response = await httpClient.PostAsJsonAsync(url, data, cts.Token);

            if (response.IsSuccessStatusCode)
            {
                return (true, "회원가입 성공!");
            }
            else
            {
                var err = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, err?.ErrorMessage ?? "등록 오류");
            }
        }
        catch (Exception ex) { return (false, $"연결 실패: {ex.Message}"); }
    }

    // 이메일로 비밀번호 힌트 조회
    public class HintResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("hint")]
        public string? Hint { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }
    }

    public static async Task<(bool Success, string Message, string? PasswordHint)> GetPasswordHintAsync(string email)
    {
        // Posts the email without the session cookie and returns the server's hint as the third
        // element on success. The catch discards the exception detail.
        string url = $"{ServerBaseUrl}/get-password-hint";
        var requestData = new { email = email };

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);

            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadFromJsonAsync<HintResponse>();
                return (true, data!.Message!, data.Hint);
            }
            else
            {
                var err = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, err?.ErrorMessage ?? "실패", null);
            }
        }
        catch (Exception) { return (false, "연결 실패", null); }
    }

    // 비밀번호 힌트 답변을 서버에 검증 요청
    public class VerifyResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("success")]
        public bool Success { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }
    }

    public static async Task<(bool Success, string Message)> VerifyHintAnswerAsync(string email, string hintAnswer)
    {
        string url = $"{ServerBaseUrl}/verify-hint-answer";
        var requestData = new { email = email, hintAnswer = hintAnswer };

        try
        {
            // 15 seconds, the longest timeout in this class.
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(15));
            var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);

            // Success is decided by status code alone; VerifyResponse.Success is deserialized but
            // not consulted.
            if (response.IsSuccessStatusCode)
            {
                var data = await response.Content.ReadFromJsonAsync<VerifyResponse>();
                return (true, data!.Message!);
            }
            else
            {
                var err = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, err?.ErrorMessage ?? "검증 실패");
            }
        }
        catch (Exception) { return (false, "연결 실패"); }
    }

    // ---------------------------------------------------------
    // 내 비밀번호 변경 (로그인 상태에서 변경)
    // ---------------------------------------------------------
    public class ChangePasswordResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("success")]
        public bool Success { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("error")]
        public string? ErrorMessage { get; set; }
    }

    public static async Task<(bool Success, string Message)> ChangeMyPasswordAsync(string id, string currentPassword, string newPassword)
    {
        string url = $"{ServerBaseUrl}/changeMyPassword";
        var requestData = new { id = id, currentPassword = currentPassword, newPassword = newPassword };

        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
            // PUT with the session cookie, unlike the hint and registration calls.
            using var request = CreateJsonRequest(HttpMethod.Put, url, requestData);
            using var response = await httpClient.SendAsync(request, cts.Token);
            ClearSessionIfUnauthorized(response);

            // The body is read before the status check, so one DTO serves both outcomes; a
            // non-JSON body throws and yields the generic connection-error tuple.
            var data = await response.Content.ReadFromJsonAsync<ChangePasswordResponse>();
            // Both a 2xx and "success": true are required; a 2xx with false falls through to the
            // failure text.
            if (response.IsSuccessStatusCode && data?.Success == true)
            {
                return (true, data.Message ?? "변경 성공");
            }

            // Prefers "error", then "message", then the default.
            return (false, data?.ErrorMessage ?? data?.Message ?? "변경 실패");
        }
        catch (Exception)
        {
            return (false, "연결 오류");
        }
    }

    public static async Task<bool> LogoutAsync(string userId)
    {
        try
        {
            // The cookie is attached here, before the finally clears it, so the server still sees
            // the session being ended.
            using var request = CreateJsonRequest(HttpMethod.Post, $"{ServerBaseUrl}/logout", new { id = userId });
            // No cancellation token is passed, so only the client's own timeout bounds this call.
            using var response = await httpClient.SendAsync(request);
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
        finally
        {
            // Runs on success, failure and exception alike, so the local session always ends.
            sessionCookie = null;
        }
    }

    public static async Task<(bool Success, string Message, List<string> Programs)> GetUserProgramsAsync(string id)
    {
        // Same id escaping as GetUserPointsAsync; the timeout below is 8 seconds.
        var url = $"{ServerBaseUrl}/getUserPrograms/{Uri.EscapeDataString(id ?? string.Empty)}";
        try
        {
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(8));
            using var request = CreateRequest(HttpMethod.Get, url);
            using var response = await httpClient.SendAsync(request, cts.Token);
            ClearSessionIfUnauthorized(response);
            // Read as a string first so the same text can be parsed on either branch.
            var body = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                // For example, a 404 gives a message ending in "(404)" unless the body supplies
                // "error" or "message".
                var errMsg = $"프로그램 조회 실패 ({(int)response.StatusCode})";
                try
                {
                    var err = JsonSerializer.Deserialize<ServerError>(body);
                    errMsg = err?.ErrorMessage ?? err?.Message ?? errMsg;
                }
                catch { }
                return (false, errMsg, new List<string>());
            }

            var programs = new List<string>();
            // An empty or whitespace body is treated as "{}", which yields success with an empty
            // list instead of a parse exception.
            using var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body);
            // A missing or non-array "programs" also yields success with an empty list. Each item
            // may be a string or an object with a string "name", and other items are skipped; for
            // example, ["a", {"name":"b"}, 3] gives ["a", "b"].
            if (doc.RootElement.TryGetProperty("programs", out var arr) && arr.ValueKind == JsonValueKind.Array)
            {
                foreach (var item in arr.EnumerateArray())
                {
                    if (item.ValueKind == JsonValueKind.String)
                    {
                        programs.Add(item.GetString()!);
                    }
                    else if (item.ValueKind == JsonValueKind.Object && item.TryGetProperty("name", out var nameEl) && nameEl.ValueKind == JsonValueKind.String)
                    {
                        programs.Add(nameEl.GetString()!);
                    }
                }
            }

            return (true, "프로그램 조회 성공", programs);
        }
        catch (Exception ex)
        {
            // Unlike most methods, this one returns the raw exception message without a prefix.
            return (false, ex.Message, new List<string>());
        }
    }
}
