/*
 * Helpers that point ApiService at a local HTTP server and drive WinForms code on one shared UI
 * thread. Stand starts PointServer.Server on a free port with a temp accounts file, and RawServer
 * replays given raw HTTP responses in order while keeping each request head. Ui starts, once, an
 * STA thread that runs a message loop with a hidden host form and a 100 ms timer. The timer
 * answers message boxes and save dialogs by reading the forms' private fields through Get.
 * ApiService.ServerBaseUrl and Harness's static fields are shared by every test, which is why
 * parallel test runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The stand-in server from stubs/ on a free port, with the test's own accounts, set as ApiService's server.</summary>
public sealed class Stand : IDisposable
{
    public readonly string Url;
    private readonly HttpListener listener;

    public Stand(string accountsJson, string packagesDir = null)
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, accountsJson);
        int port = Harness.FreePort();
        listener = PointServer.Server.Start(port, file, packagesDir);
        // Sets the shared ApiService.ServerBaseUrl, so every later call in the test goes to this
        // server until another Stand or RawServer replaces it.
        Url = ApiService.ServerBaseUrl = $"http://127.0.0.1:{port}";
    }

    /// <summary>
    /// Interpolates the values without escaping, so id must not hold quotes; programs is inserted
    /// as raw JSON, and Account("a", 5) gives id "a", password "pw-a" and points 5.
    /// </summary>
    public static string Account(string id, int points, string programs = "[]", string userType = "user") =>
        $"{{\"id\":\"{id}\",\"password\":\"pw-{id}\",\"name\":\"이름 {id}\",\"userType\":\"{userType}\",\"points\":{points},\"email\":\"{id}@mail.example\",\"hint\":\"색\",\"hintAnswer\":\"blue\",\"programs\":{programs}}}";

    /// <summary>
    /// With no accounts the file holds "[]".
    /// </summary>
    public static Stand With(params string[] accounts) => new Stand("[" + string.Join(",", accounts) + "]");

    public void Dispose() => listener.Close();
}

/// <summary>A server that answers each request with the next of the given raw HTTP responses and keeps the requests.</summary>
public sealed class RawServer : IDisposable
{
    public readonly List<string> Requests = new List<string>();
    /// <summary>
    /// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
    /// </summary>
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public RawServer(params string[] responses)
    {
        listener.Start();
        ApiService.ServerBaseUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        // Accepts exactly one connection per response, in the given order, and stops accepting
        // after the last one.
        Task.Run(() =>
        {
            foreach (var response in responses)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)stream.ReadByte());
                // Substring(15) skips the 15 characters of "Content-Length:"; with no such header
                // the length is 0 and no body is read.
                var length = head.ToString().Split('\n').Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    .Select(l => int.Parse(l.Substring(15).Trim())).FirstOrDefault();
                for (int i = 0; i < length; i++) stream.ReadByte();
                // Only the head is kept; the lock is there because the test thread reads Requests
                // while this task adds to it.
                lock (Requests) Requests.Add(head.ToString());
                var bytes = Encoding.UTF8.GetBytes(response);
                stream.Write(bytes, 0, bytes.Length);
            }
        });
    }

    /// <summary>
    /// Content-Length counts UTF-8 bytes, so "é" counts 2, and each entry in headers must end with
    /// "\r\n". Connection: close makes the client open a new connection per request, matching one
    /// accept per response.
    /// </summary>
    public static string Reply(int status, string headers = "", string body = "{}") =>
        $"HTTP/1.1 {status} X\r\nContent-Type: application/json\r\nConnection: close\r\n{headers}Content-Length: {Encoding.UTF8.GetByteCount(body)}\r\n\r\n{body}";

    public void Dispose() => listener.Stop();
}

public static class Harness
{
    /// <summary>Texts of the message boxes answered so far; the next Yes/No box is answered with Answer.</summary>
    public static readonly List<string> Messages = new List<string>();
    public static DialogResult Answer = DialogResult.Yes;
    /// <summary>What the next save dialog is given.</summary>
    public static string SavePath;

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static Form host;

    /// <summary>
    /// Runs body on the one UI thread of the tests (Mono's WinForms posts every await back to the first
    /// UI thread), answering message boxes and save dialogs, and closes the forms it left open.
    /// </summary>
    public static void Ui(Func<Task> body)
    {
        // Only the first call builds the thread, and the host form then lives for all later tests.
        if (host == null)
        {
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                host = new Form { ShowInTaskbar = false };
                // Reading Handle creates the window, so BeginInvoke can post to it before
                // Application.Run starts.
                _ = host.Handle;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
        }
        Messages.Clear();
        var done = new TaskCompletionSource<bool>();
        // Exceptions from body go into done, so they surface on the test thread through Wait.
        host.BeginInvoke(new Action(async () =>
        {
            try { await body(); done.SetResult(true); }
            catch (Exception ex) { done.SetException(ex); }
            // Runs after body whether it passed or threw, so no form leaks into the next test.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList()) form.Dispose();
        }));
        Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "UI timed out");
    }

    /// <summary>
    /// The timer fires every 100 ms while a dialog stays open, so each form is handled only once.
    /// </summary>
    private static readonly HashSet<Form> answered = new HashSet<Form>();

    private static void AnswerDialogs()
    {
        foreach (var form in Application.OpenForms.Cast<Form>().ToList())
        {
            if (!answered.Add(form)) continue;
            if (form.GetType().Name == "MessageBoxForm")
            {
                Messages.Add((string)Get(form, "msgbox_text"));
                var buttons = (Button[])Get(form, "buttons");
                // The "&" mnemonic is removed before comparing with Answer, for example "Yes". A
                // box without that button, such as an OK-only box, gets its first button.
                var button = buttons.FirstOrDefault(b => b?.Text.Replace("&", "") == Answer.ToString()) ?? buttons.First(b => b != null);
                form.BeginInvoke(new Action(button.PerformClick)); // after this tick, so that a box it opens is answered too
            }
            else if (form.GetType().Name == "DialogForm" && Get(form, "owner") is SaveFileDialog dialog)
            {
                ((ComboBox)Get(dialog, "fileNameComboBox")).Text = SavePath;
                form.BeginInvoke(new Action(((Button)Get(dialog, "openSaveButton")).PerformClick));
            }
        }
    }

    /// <summary>
    /// Checks up to 202 times with 50 ms between checks, about 10 s, before throwing. Awaiting
    /// keeps the UI thread free to run the code under test.
    /// </summary>
    public static async Task Until(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            if (i > 200) throw new TimeoutException("condition not met");
            await Task.Delay(50);
        }
    }

    public static object Get(object target, string name)
    {
        // Walks up the base types because GetField does not return private fields declared on a
        // base class.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null) return field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    public static T Get<T>(object target, string name) => (T)Get(target, name);

    public static object Call(object target, string name, params object[] args) =>
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
}
