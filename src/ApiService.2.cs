/*
 * A static client for a JSON HTTP server covering point lookup, login, point deduction, admin
 * point updates, registration, password hints and answers, password change and logout. Every
 * method builds its URL from the shared base URL plus a fixed path, sends one shared HttpClient
 * request (an anonymous object serialized as JSON, or a GET), and reports the outcome through its
 * return value instead of throwing, because each body ends in a catch. On a non-success status,
 * most methods read the body as a ServerError and show its error field, falling back to a fixed
 * Korean message. The request timeout comes from a per-call CancellationTokenSource of 5, 10 or 15
 * seconds. Logout has no such token.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;

public static class ApiService
{
    /// <summary>
    /// Each method reads this field when it builds its URL, so a new value takes effect on the next
    /// call of any method.
    /// </summary>
    public static string ServerBaseUrl = "https://api.example"; 
    
    /// <summary>
    /// One client instance serves every method. It has no timeout set here, so per-call limits come
    /// only from the cancellation tokens.
    /// </summary>
    private static readonly HttpClient httpClient = new HttpClient();

    // === DTOs ===
    public class UserPointsResponse
    {
        /// <summary>
        /// Each property is bound through JsonPropertyName, so the C# property names can change
        /// without affecting the wire format.
        /// </summary>
        [JsonPropertyName("success")]
        public bool Success { get; set; }
        [JsonPropertyName("user")]
        public UserDetail User { get; set; }

        /// <summary>
        /// Nested user record returned inside the points lookup; it stays null if the server omits
        /// "user".
        /// </summary>
        public class UserDetail
        {
            [JsonPropertyName("id")]
            public string Id { get; set; }
            [JsonPropertyName("points")]
            public int Points { get; set; }
            [JsonPropertyName("name")]
            public string Name { get; set; }
            [JsonPropertyName("userType")]
            public string UserType { get; set; }
        }
    }

    public class LoginSuccessResponse
    {
        [JsonPropertyName("message")]
        public string Message { get; set; }
        [JsonPropertyName("userType")]
        public string UserType { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// The properties are lowercase but still bound by the attributes. DeductPointAsync only reads
    /// message and currentPoints.
    /// </summary>
    public class DeductPointResponse
    {
        [JsonPropertyName("success")]
        public bool success { get; set; }
        [JsonPropertyName("message")]
        public string message { get; set; }
        [JsonPropertyName("deductedAmount")]
        public int deductedAmount { get; set; }
        [JsonPropertyName("currentPoints")]
        public int currentPoints { get; set; }
    }

    /// <summary>
    /// Private shape for error bodies. Most callers read only ErrorMessage, and UpdatePointsAsync
    /// also falls back to Message.
    /// </summary>
    private class ServerError
    {
        [JsonPropertyName("error")]
        public string ErrorMessage { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; }
    }

    public class HintResponse
    {
        [JsonPropertyName("hint")]
        public string Hint { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; }
    }

    public class VerifyResponse
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Used for both success and failure bodies of the password change, so it carries the success
    /// flag, the message and the error.
    /// </summary>
    public class ChangePasswordResponse
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; }
        [JsonPropertyName("error")]
        public string ErrorMessage { get; set; }
    }

    // === API 메서드 ===
    public static async Task<UserPointsResponse> GetUserPointsAsync(string id)
    {
        // The id becomes the last path segment as given.
        string url = $"{ServerBaseUrl}/getUserPoints/{id}";
        try
        {
            // When the token fires after 5 seconds, the request is cancelled and the exception is
            // caught below, so a timeout returns null just like any other failure.
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                // Case-insensitive matching also binds keys that differ only in case from the
                // attribute names.
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                // A non-success status makes GetFromJsonAsync throw, so callers get null for a
                // missing user, a server error or a timeout alike, with no way to tell them apart.
                return await httpClient.GetFromJsonAsync<UserPointsResponse>(url, options, cts.Token);
            }
        }
        catch (HttpRequestException) { return null; }
        catch (Exception) { return null; }
    }

    public static async Task<(bool IsSuccess, string Message, LoginSuccessResponse Data)> LoginAsync(string id, string password)
    {
        string url = $"{ServerBaseUrl}/login"; 
        // Serialized with the keys "id" and "password".
        var loginRequest = new { id = id, password = password };
        try
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                var response = await httpClient.PostAsJsonAsync(url, loginRequest, cts.Token);
                if (response.IsSuccessStatusCode)
                {
                    // The body read is not passed the token, so the 5-second limit covers only the
                    // request itself.
                    var data = await response.Content.ReadFromJsonAsync<LoginSuccessResponse>();
                    return (true, data.Message, data);
                }
                else
                {
                    var error = await response.Content.ReadFromJsonAsync<ServerError>();
                    // If the error body is not JSON, this read throws and the outer catch returns
                    // the connection-failure message instead.
                    return (false, error?.ErrorMessage ?? "알 수 없는 로그인 오류", null);
                }
            }
        }
        catch (Exception ex) { return (false, $"서버 연결 실패: {ex.Message}", null); }
    }

    /// <summary>
    /// NewPoints is -1 on every failure path, so callers can treat -1 as "no balance known".
    /// </summary>
    public static async Task<(bool Success, string Message, int NewPoints)> DeductPointAsync(string id, int amount = 1)
    {
        string url = $"{ServerBaseUrl}/deductPoint";
        // The server expects the key "userId" here, unlike login's "id".
        var requestData = new { userId = id, amount = amount };
        try
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<DeductPointResponse>();
                    // The tuple's success comes from the HTTP status only; the body's success flag
                    // and deductedAmount are not consulted.
                    return (true, result.message, result.currentPoints);
                }
                else
                {
                    var error = await response.Content.ReadFromJsonAsync<ServerError>();
                    return (false, error?.ErrorMessage ?? "차감 오류", -1);
                }
            }
        }
        catch (Exception ex) { return (false, $"서버 연결 실패: {ex.Message}", -1); }
    }

    /// <summary>
    /// The admin credentials travel in the same body as the target user and point value. This call
    /// allows 10 seconds instead of 5.
    /// </summary>
    public static async Task<(bool Success, string Message)> UpdatePointsAsync(string userId, int points, string adminId, string adminPassword)
    {
        string url = $"{ServerBaseUrl}/updatePoints";
        var requestData = new { userId = userId, points = points, adminId = adminId, adminPassword = adminPassword };
        try
        {
            // 10초 타임아웃 설정
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10)))
            {
                var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);
                
                if (response.IsSuccessStatusCode)
                {
                    // The success body is not read.
                    return (true, "포인트 업데이트 성공");
                }
                else
                {
                    // 에러 메시지 파싱 시도
                    string errorMsg = "포인트 업데이트 실패";
                    // This inner try keeps the default message when the error body is not JSON,
                    // instead of letting the outer catch report a connection failure.
                    try 
                    {
                        var errObj = await response.Content.ReadFromJsonAsync<ServerError>();
                        // The fallback order is error, then message, then the default. For
                        // example, a body of {"message":"x"} yields "x".
                        errorMsg = errObj?.ErrorMessage ?? errObj?.Message ?? errorMsg;
                    }
                    catch { }
                    
                    return (false, errorMsg);
                }
            }
        }
        catch (Exception ex)
        {
            return (false, $"연결 실패: {ex.Message}");
        }
    }

    public static async Task<(bool Success, string Message)> RegisterAsync(string id, string password, string hp, string email, string sangho, string name, string hint, string hintAnswer, string bigo)
    {
        string url = $"{ServerBaseUrl}/register";
        // The property names come from the parameter names, so renaming a parameter changes the
        // JSON key sent to the server.
        var regData = new { id, password, hp, email, sangho, name, hint, hintAnswer, bigo };
        try
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                var response = await httpClient.PostAsJsonAsync(url, regData, cts.Token);
                // The success body is ignored and a fixed message is returned.
                if (response.IsSuccessStatusCode) return (true, "회원가입 성공!");
                var error = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, error?.ErrorMessage ?? "등록 오류");
            }
        }
        catch (Exception ex) { return (false, $"연결 실패: {ex.Message}"); }
    }

    public static async Task<(bool Success, string Message, string Hint)> GetPasswordHintAsync(string email)
    {
        string url = $"{ServerBaseUrl}/get-password-hint";
        var requestData = new { email = email };
        try
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<HintResponse>();
                    // Message and Hint both come from the server body.
                    return (true, result.Message, result.Hint);
                }
                var error = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, error?.ErrorMessage ?? "실패", null);
            }
        }
        catch (Exception) { return (false, "연결 실패", null); }
    }

    public static async Task<(bool Success, string Message)> VerifyHintAnswerAsync(string email, string hintAnswer)
    {
        string url = $"{ServerBaseUrl}/verify-hint-answer";
        var requestData = new { email = email, hintAnswer = hintAnswer };
        try
        {
            // A 15-second limit, the longest in this class.
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(15)))
            {
                var response = await httpClient.PostAsJsonAsync(url, requestData, cts.Token);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<VerifyResponse>();
                    // Success is taken from the status code, not from VerifyResponse.Success.
                    return (true, result.Message);
                }
                var error = await response.Content.ReadFromJsonAsync<ServerError>();
                return (false, error?.ErrorMessage ?? "검증 실패");
            }
        }
        catch (Exception) { return (false, "연결 실패"); }
    }

    public static async Task<(bool Success, string Message)> ChangeMyPasswordAsync(string id, string currentPassword, string newPassword)
    {
        string url = $"{ServerBaseUrl}/changeMyPassword";
        var requestData = new { id = id, currentPassword = currentPassword, newPassword = newPassword };

        try
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                // This method uses PUT, unlike the POST calls elsewhere in the class.
                var response = await httpClient.PutAsJsonAsync(url, requestData, cts.Token);
                // The body is parsed before the status is checked, for both outcomes. A non-JSON
                // body throws here and yields "연결 오류".
                var result = await response.Content.ReadFromJsonAsync<ChangePasswordResponse>();

                // Both conditions must hold: a 200 response whose body has success false still
                // takes the failure branch.
                if (response.IsSuccessStatusCode && result?.Success == true)
                {
                    return (true, result.Message ?? "변경 성공");
                }
                else
                {
                    // The fallback order is the error field, then the message field, then the
                    // default.
                    return (false, result?.ErrorMessage ?? result?.Message ?? "변경 실패");
                }
            }
        }
        catch (Exception) { return (false, "연결 오류"); }
    }

    public static async Task<bool> LogoutAsync(string userId)
    {
        try
        {
            var url = $"{ServerBaseUrl}/logout";
            // No cancellation token is passed, so only the client's own default timeout applies.
            var response = await httpClient.PostAsJsonAsync(url, new { userId = userId });
            // Only the status matters; the body is never read.
            return response.IsSuccessStatusCode;
        }
        catch { return false; }
    }
}
