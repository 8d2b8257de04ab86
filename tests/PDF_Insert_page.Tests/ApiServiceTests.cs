/*
 * Each test points the static ApiService at a server and chains calls on it, so the session kept
 * after LoginAsync carries into the following calls of the same test. The Stand tests rely on
 * Stand.Account giving each account the password "pw-" plus its id, an email at mail.example, and
 * a fixed hint and answer. RawServer is given one canned reply per request the test makes, in
 * order, and its Requests are read back to check the exact Cookie header ApiService sent.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>Accounts and points through ApiService against the stand-in server, and ApiService's own rules.</summary>
public class ApiServiceTests
{
    [Fact]
    public async Task Login_OpensSession_WrongPasswordGivesServerMessage()
    {
        using var stand = Stand.With(Stand.Account("kim", 3));
        var (ok, _, data) = await ApiService.LoginAsync("kim", "pw-kim");
        Assert.True(ok);
        // The expected name is the one Stand.Account gives; "user" is the stub Account's default
        // UserType.
        Assert.Equal(("kim", "이름 kim", "user"), (data.Id, data.Name, data.UserType));
        Assert.Equal(3, (await ApiService.GetUserPointsAsync("kim")).User.Points);

        // A refused login reports failure and passes the server's error text through unchanged as
        // the message.
        var (failed, message, _) = await ApiService.LoginAsync("kim", "wrong");
        Assert.False(failed);
        Assert.Equal("아이디 또는 비밀번호가 올바르지 않습니다.", message);
        // The failed attempt also ends the earlier session, so reading points now gives null
        // instead of 3.
        Assert.Null(await ApiService.GetUserPointsAsync("kim"));
    }

    [Fact]
    public async Task Login_ServerUnreachable_FailsWithConnectionMessage()
    {
        // Nothing is expected to listen on this port, so the request fails before any HTTP answer
        // and the message carries the connection-failure prefix.
        ApiService.ServerBaseUrl = $"http://127.0.0.1:{Harness.FreePort()}";
        var (ok, message, _) = await ApiService.LoginAsync("kim", "pw-kim");
        Assert.False(ok);
        Assert.StartsWith("서버 연결 실패", message);
    }

    [Fact]
    public async Task DeductPoint_LowersPoints_UntilTooFew()
    {
        using var stand = Stand.With(Stand.Account("kim", 2));
        await ApiService.LoginAsync("kim", "pw-kim");
        // Without an amount, DeductPointAsync takes one point, so 2 becomes 1.
        Assert.Equal((true, 1), Pick(await ApiService.DeductPointAsync("kim")));
        var (ok, message, points) = await ApiService.DeductPointAsync("kim", 2);
        // Asking for 2 of the remaining 1 gets the server's 400 error. ApiService reports this as
        // failure with NewPoints -1, and the balance stays at 1.
        Assert.Equal((false, "포인트가 부족합니다.", -1), (ok, message, points));
        Assert.Equal(1, (await ApiService.GetUserPointsAsync("kim")).User.Points);
    }

    private static (bool, int) Pick((bool Success, string Message, int NewPoints) r) => (r.Success, r.NewPoints);

    [Fact]
    public async Task UpdatePoints_ByAdminOnly()
    {
        using var stand = Stand.With(Stand.Account("kim", 0), Stand.Account("boss", 0, userType: "admin"));
        // Admin rights come from the adminId and adminPassword sent with the request, not from a
        // session, so a plain user naming itself as admin is refused.
        Assert.Equal((false, "관리자 인증 실패"), await ApiService.UpdatePointsAsync("kim", 50, "kim", "pw-kim"));
        Assert.True((await ApiService.UpdatePointsAsync("kim", 50, "boss", "pw-boss")).Success);
        // Reading the points needs the account's own session, hence the login before checking the
        // 50.
        await ApiService.LoginAsync("kim", "pw-kim");
        Assert.Equal(50, (await ApiService.GetUserPointsAsync("kim")).User.Points);
    }

    [Fact]
    public async Task Register_NewAccountLogsIn_TakenIdRefused()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        // The hint lookup at the end shows that the fourth argument was stored as the email and
        // the seventh as the hint.
        Assert.True((await ApiService.RegisterAsync("lee", "pw1", "010", "lee@mail.example", "상점", "이", "힌트", "답", "메모")).Success);
        // A taken id gets the server's 409, and only its error text comes back.
        Assert.Equal((false, "이미 사용 중인 아이디입니다."), await ApiService.RegisterAsync("kim", "x", "", "", "", "", "", "", ""));
        Assert.True((await ApiService.LoginAsync("lee", "pw1")).Success);
        // A new account starts at 0 points because the stub leaves Points at its default.
        Assert.Equal(0, (await ApiService.GetUserPointsAsync("lee")).User.Points);
        Assert.Equal("힌트", (await ApiService.GetPasswordHintAsync("lee@mail.example")).PasswordHint);
    }

    [Fact]
    public async Task PasswordHint_AndAnswer()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        // No login is made here: the hint is found by email alone.
        Assert.Equal((true, "색"), Hint(await ApiService.GetPasswordHintAsync("kim@mail.example")));
        // An unknown email gives failure and a null hint.
        Assert.Equal((false, null), Hint(await ApiService.GetPasswordHintAsync("nobody@mail.example")));
        Assert.True((await ApiService.VerifyHintAnswerAsync("kim@mail.example", "blue")).Success);
        Assert.Equal((false, "답변이 일치하지 않습니다."), await ApiService.VerifyHintAnswerAsync("kim@mail.example", "red"));
    }

    private static (bool, string) Hint((bool Success, string Message, string PasswordHint) r) => (r.Success, r.PasswordHint);

    [Fact]
    public async Task Session_OfAnotherAccountIsRefused()
    {
        using var stand = Stand.With(Stand.Account("kim", 5), Stand.Account("lee", 5));
        await ApiService.LoginAsync("kim", "pw-kim");
        // With one account's session, reading another account's points is refused, and
        // GetUserPointsAsync reports that as null.
        Assert.Null(await ApiService.GetUserPointsAsync("lee"));
        Assert.False((await ApiService.DeductPointAsync("lee")).Success);
        // The 403 answers did not end the session: the signed-in account can still read its own 5
        // points.
        Assert.Equal(5, (await ApiService.GetUserPointsAsync("kim")).User.Points);
    }

    [Fact]
    public async Task Programs_ReadsStringsAndNamedObjects_SkipsTheRest()
    {
        // The raw Programs JSON holds a string, an object with a string name, a number, an object
        // without a name, and an object whose name is a number.
        using var stand = Stand.With(Stand.Account("kim", 0, "[\"A\", {\"name\":\"B\"}, 3, {\"id\":\"C\"}, {\"name\":4}]"));
        await ApiService.LoginAsync("kim", "pw-kim");
        var (ok, _, programs) = await ApiService.GetUserProgramsAsync("kim");
        Assert.True(ok);
        // Only plain strings and string names survive, in their original order.
        Assert.Equal(new[] { "A", "B" }, programs);
    }

    [Fact]
    public async Task SetCookie_KeepsNameValuePairs_DropsAttributesAndEmptyValues()
    {
        // The login reply sets three cookies: one with attributes, one with an empty value, and
        // one bare pair.
        using var server = new RawServer(
            RawServer.Reply(200, "Set-Cookie: sid=abc; Path=/; HttpOnly\r\nSet-Cookie: empty=; Path=/\r\nSet-Cookie: lang=ko\r\n", "{\"message\":\"ok\",\"id\":\"kim\"}"),
            RawServer.Reply(200, body: "{\"programs\":[]}"));
        Assert.True((await ApiService.LoginAsync("kim", "pw")).Success);
        await ApiService.GetUserProgramsAsync("kim");
        // Requests[1] is the programs call. It must carry only the non-empty name=value pairs
        // joined by "; ", with Path and HttpOnly removed.
        Assert.Contains("Cookie: sid=abc; lang=ko\r\n", server.Requests[1]);
    }

    [Fact]
    public async Task Login_WithoutCookie_Fails()
    {
        // The first login reply sets no cookie at all, and the second sets sid to empty; both
        // logins must fail.
        using var server = new RawServer(RawServer.Reply(200, body: "{\"message\":\"ok\",\"id\":\"kim\"}"), RawServer.Reply(200, "Set-Cookie: sid=; Path=/\r\n"));
        Assert.Equal("서버에서 로그인 세션을 발급하지 않았습니다. 서버 설정을 확인해주세요.", (await ApiService.LoginAsync("kim", "pw")).Message);
        Assert.False((await ApiService.LoginAsync("kim", "pw")).Success);
    }

    [Fact]
    public async Task Unauthorized_DropsSession_ForbiddenKeepsIt()
    {
        using var server = new RawServer(
            RawServer.Reply(200, "Set-Cookie: sid=abc\r\n", "{\"message\":\"ok\",\"id\":\"kim\"}"),
            RawServer.Reply(403, body: "{\"error\":\"권한 없음\"}"),
            RawServer.Reply(401, body: "{\"error\":\"세션 만료\"}"),
            RawServer.Reply(200, body: "{\"programs\":[]}"));
        await ApiService.LoginAsync("kim", "pw");
        // A 403 reports failure with the server's text but keeps the session.
        Assert.Equal((false, "권한 없음"), Msg(await ApiService.GetUserProgramsAsync("kim")));
        // A 401 also reports failure, and it drops the session.
        Assert.Equal((false, "세션 만료"), Msg(await ApiService.GetUserProgramsAsync("kim")));
        await ApiService.GetUserProgramsAsync("kim");
        // After the login, the 403 call and the 401 call both carried sid=abc, while the last call
        // carried none because the 401 had cleared it.
        Assert.Equal(new[] { true, true, false }, server.Requests.Skip(1).Select(r => r.Contains("Cookie: sid=abc")));
    }

    private static (bool, string) Msg((bool Success, string Message, System.Collections.Generic.List<string> Programs) r) => (r.Success, r.Message);
}
