using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using PDF_Insert_page;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using static Harness;

/// <summary>What the window does, through Form1 and ChangePasswordForm as the program joins them.</summary>
public class FormTests
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own folder, and names like
    /// out.pdf never clash between tests.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
    /// <summary>
    /// This Programs JSON makes the account count as registered: the form shows the registered
    /// label and charges no points.
    /// </summary>
    private const string Registered = "[\"PDF Insert Page\"]";

    /// <summary>Signs in as the program does, opens Form1 and waits for its load.</summary>
    private static void WithForm(Stand stand, string id, Func<Form1, Task> body) => Ui(async () =>
    {
        await ApiService.LoginAsync(id, "pw-" + id);
        var form = new Form1(id, "이름");
        form.Show();
        // The label counts as settled once it neither starts with "point :" nor ends with "...".
        // The settled text is "point: 2", with no space before the colon.
        await Until(() => !Get<Label>(form, "lbl_UserPoints").Text.StartsWith("point :") && !Get<Label>(form, "lbl_UserPoints").Text.EndsWith("..."));
        // Awaiting the program check here guarantees that label4 is set before the body reads it.
        await form.CheckUserProgramsAsync(id);
        await body(form);
    });

    /// <summary>
    /// Writes one page per given width, in points; these widths are the markers the merge tests
    /// read back.
    /// </summary>
    private string Pdf(string name, params int[] widths)
    {
        using var doc = new PdfDocument();
        foreach (var width in widths) doc.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(width);
        var path = Path.Combine(dir, name);
        doc.Save(path);
        return path;
    }

    private static int[] Widths(string path)
    {
        // Casting to int returns the whole-point widths written by Pdf unchanged.
        using var doc = PdfReader.Open(path, PdfDocumentOpenMode.Import);
        return doc.Pages.Cast<PdfPage>().Select(p => (int)p.Width.Point).ToArray();
    }

    /// <summary>Insert pages 101..103; targets T1 (201, 202), T2 (211), T3 (221, 222, 223); a blank page is 595 wide.</summary>
    private async Task<string> Merge(Form1 form, string save, int inserts = 3, int targets = 3, Action<Form1> setup = null)
    {
        var listBox1 = Get<ListBox>(form, "listBox1");
        var listBox2 = Get<ListBox>(form, "listBox2");
        listBox1.Items.Clear();
        listBox2.Items.Clear();
        // With inserts set to 0, listBox1 stays empty; otherwise it gets one insert file holding
        // the first inserts widths of 101..103.
        if (inserts > 0) listBox1.Items.Add(Pdf("insert.pdf", new[] { 101, 102, 103 }.Take(inserts).ToArray()));
        var all = new[] { Pdf("T1.pdf", 201, 202), Pdf("T2.pdf", 211), Pdf("T3.pdf", 221, 222, 223) };
        // All three target files are always written, but only the first targets of them are
        // listed.
        listBox2.Items.AddRange(all.Take(targets).ToArray());
        setup?.Invoke(form);
        // The merge saves to SavePath, so it is set before the click. The returned path is the
        // requested one, even when a taken name makes the file land elsewhere.
        SavePath = Path.Combine(dir, save);
        var button = Get<Button>(form, "button1");
        button.PerformClick();
        // The run counts as finished only when the button is enabled with its start text and the
        // progress bar is hidden, so the method never returns mid-run.
        await Until(() => button.Enabled && button.Text == "PDF 병합 시작" && !Get<ProgressBar>(form, "progressBar1").Visible);
        return SavePath;
    }

    [Fact]
    public void Merge_PutsEachInsertPageBeforeItsTarget_RegisteredPaysNothing()
    {
        using var stand = Stand.With(Stand.Account("kim", 0, Registered));
        WithForm(stand, "kim", async form =>
        {
            Assert.Equal("[등록됨]", Get<Label>(form, "label4").Text);
            var saved = await Merge(form, "out.pdf");
            // Insert page k goes just before target k: 101 before T1, 102 before T2, 103 before
            // T3.
            Assert.Equal(new[] { 101, 201, 202, 102, 211, 103, 221, 222, 223 }, Widths(saved));
            // A registered account gets the three-page message noting that no points were
            // deducted.
            Assert.Contains(Messages, m => m.StartsWith("총 3장의 페이지가 삽입되었습니다. (정품 등록, 포인트 차감 없음)"));
        });
    }

    [Fact]
    public void Merge_BlankPageAfterInsert_AndBlankPageToKeepInsertsOdd()
    {
        using var stand = Stand.With(Stand.Account("kim", 0, Registered));
        WithForm(stand, "kim", async form =>
        {
            var checkBox1 = Get<CheckBox>(form, "checkBox1");
            var checkBox2 = Get<CheckBox>(form, "checkBox2");
            checkBox1.Checked = true;
            // checkBox1 puts a blank 595-wide page right after each insert page.
            Assert.Equal(new[] { 101, 595, 201, 202, 102, 595, 211, 103, 595, 221, 222, 223 }, Widths(await Merge(form, "blank.pdf")));
            checkBox1.Checked = false;
            checkBox2.Checked = true;
            // checkBox2 pads so each insert page lands on an odd page. 101, 201 and 202 fill pages
            // 1 to 3, so a blank becomes page 4 and 102 becomes page 5. 102 and 211 fill pages 5
            // and 6, so 103 is already on page 7. The last target needs no padding.
            Assert.Equal(new[] { 101, 201, 202, 595, 102, 211, 103, 221, 222, 223 }, Widths(await Merge(form, "odd.pdf")));
        });
    }

    [Fact]
    public void Merge_FromSelectedTarget_LeavesEarlierTargetsWithoutInsert()
    {
        using var stand = Stand.With(Stand.Account("kim", 0, Registered));
        WithForm(stand, "kim", async form =>
        {
            // checkBox3 with the second target selected starts inserting at T2. T1 is copied
            // unchanged, and the two insert pages go before T2 and T3.
            var saved = await Merge(form, "from2.pdf", inserts: 2, setup: f =>
            {
                Get<CheckBox>(f, "checkBox3").Checked = true;
                Get<ListBox>(f, "listBox2").SelectedIndex = 1;
            });
            Assert.Equal(new[] { 201, 202, 101, 211, 102, 221, 222, 223 }, Widths(saved));
        });
    }

    [Fact]
    public void Merge_DemoAccount_PaysAPointPerInsert_StopsWhenPointsRunOut()
    {
        using var stand = Stand.With(Stand.Account("kim", 2));
        WithForm(stand, "kim", async form =>
        {
            // An account without the registered program is a demo account, which pays one point
            // per insert.
            Assert.Equal("[ Demo ]", Get<Label>(form, "label4").Text);
            Assert.Equal("point: 2", Get<Label>(form, "lbl_UserPoints").Text);
            var saved = await Merge(form, "demo.pdf");
            // With 2 points only the first two targets get their insert. T3 is left out of the
            // file entirely rather than copied without an insert.
            Assert.Equal(new[] { 101, 201, 202, 102, 211 }, Widths(saved));
            Assert.Contains(Messages, m => m.StartsWith("포인트가 부족하여 3번째 파일부터는 작업을 중단합니다."));
            Assert.Contains(Messages, m => m.StartsWith("총 2장의 페이지가 삽입되었습니다. (2 포인트 차감)"));
            // Both the label and the server show 0 after the two deductions.
            Assert.Equal("point: 0", Get<Label>(form, "lbl_UserPoints").Text);
            Assert.Equal(0, (await ApiService.GetUserPointsAsync("kim")).User.Points);
        });
    }

    [Fact]
    public void Merge_DemoAccountWithoutPoints_SavesNothing()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        WithForm(stand, "kim", async form =>
        {
            // With 0 points no page can be inserted, so nothing is written at the save path.
            Assert.False(File.Exists(await Merge(form, "none.pdf")));
            Assert.Contains("포인트 문제로 페이지가 한 장도 삽입되지 않아 파일 저장을 취소합니다.", Messages);
        });
    }

    [Fact]
    public void Merge_ExistingFileName_SavesUnderNextFreeName()
    {
        using var stand = Stand.With(Stand.Account("kim", 0, Registered));
        WithForm(stand, "kim", async form =>
        {
            File.WriteAllText(Path.Combine(dir, "taken.pdf"), "old");
            await Merge(form, "taken.pdf", targets: 1);
            // The existing taken.pdf keeps its content; since it is the only file with that name,
            // the output goes to taken_001.pdf.
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "taken.pdf")));
            Assert.Equal(new[] { 101, 201, 202 }, Widths(Path.Combine(dir, "taken_001.pdf")));
        });
    }

    [Fact]
    public void Merge_Checks_WarnAndSaveNothing()
    {
        using var stand = Stand.With(Stand.Account("kim", 0, Registered));
        WithForm(stand, "kim", async form =>
        {
            await Merge(form, "a.pdf", inserts: 0);
            Assert.Equal("왼쪽 원본 PDF 목록(ListBox1)에는 1개의 파일만 있어야 합니다.", Messages.Last());
            await Merge(form, "b.pdf", targets: 0);
            Assert.Equal("오른쪽 대상 PDF 목록(ListBox2)에 1개 이상의 파일을 추가해야 합니다.", Messages.Last());
            await Merge(form, "c.pdf", inserts: 2);
            Assert.StartsWith("원본 PDF의 페이지 수(2장)가 \n끼워넣을 대상 파일 수(3개)보다 적습니다.", Messages.Last());
            // checkBox3 checked with no target selected is refused with its own warning.
            await Merge(form, "d.pdf", setup: f => Get<CheckBox>(f, "checkBox3").Checked = true);
            Assert.StartsWith("checkBox3가 체크되었습니다.", Messages.Last());
            // None of the refused runs wrote a.pdf through d.pdf.
            Assert.Empty(Directory.GetFiles(dir, "?.pdf"));
        });
    }

    [Fact]
    public void Load_PointsFailure_ShowsFailureAndErrorBox()
    {
        using var stand = Stand.With(Stand.Account("kim", 7));
        Ui(async () =>
        {
            var form = new Form1("kim", "이름"); // no session: the server refuses the points
            form.Show();
            await Until(() => Messages.Count > 0);
            // A refused points request leaves the failure text on the label and an error box as
            // the first message.
            Assert.Equal("포인트 조회 실패", Get<Label>(form, "lbl_UserPoints").Text);
            Assert.Equal("사용자 포인트 정보를 가져오는 데 실패했습니다.\n서버 연결을 확인하세요.", Messages[0]);
        });
    }

    [Fact]
    public void DragDrop_AddsPdfFilesOnly_SecondInsertFileReplacesTheFirst()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        WithForm(stand, "kim", form =>
        {
            var listBox1 = Get<ListBox>(form, "listBox1");
            var listBox2 = Get<ListBox>(form, "listBox2");
            // Only .pdf names pass, in any case: b.PDF is kept and c.txt is dropped without a
            // message.
            Drop(listBox2, "/d/a.pdf", "/d/b.PDF", "/d/c.txt");
            Drop(listBox1, "/d/first.pdf", "/d/note.doc");
            // listBox1 holds a single insert file. The second drop replaces first.pdf and gives
            // the one warning, while note.doc from the first drop was skipped silently.
            Drop(listBox1, "/d/second.pdf");
            Assert.Equal(new object[] { "/d/a.pdf", "/d/b.PDF" }, listBox2.Items.Cast<object>());
            Assert.Equal(new object[] { "/d/second.pdf" }, listBox1.Items.Cast<object>());
            Assert.Equal(new[] { "원본 PDF는 1개의 파일만 추가할 수 있습니다." }, Messages);
            return Task.CompletedTask;
        });
    }

    private static void Drop(ListBox listBox, params string[] files)
    {
        var data = new DataObject(DataFormats.FileDrop, files);
        var enter = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
        Call(listBox, "OnDragEnter", enter);
        // The list box must answer a drag enter with Copy, or a real drop would be refused.
        Assert.Equal(DragDropEffects.Copy, enter.Effect);
        Call(listBox, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
    }

    [Fact]
    public void ListKeys_CtrlASelectsAll_DeleteRemovesSelectedAndSelectsNext()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        WithForm(stand, "kim", form =>
        {
            var listBox = Get<ListBox>(form, "listBox2");
            listBox.Items.AddRange(new object[] { "a.pdf", "b.pdf", "c.pdf", "d.pdf" });
            // Ctrl+A selects every item.
            Call(listBox, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
            Assert.Equal(4, listBox.SelectedItems.Count);

            listBox.ClearSelected();
            listBox.SetSelected(2, true);
            listBox.SetSelected(1, true);
            // Delete removes b and c at indices 1 and 2. It then selects d, which now sits at
            // index 1, the lowest removed index.
            Call(listBox, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal(new object[] { "a.pdf", "d.pdf" }, listBox.Items.Cast<object>());
            Assert.Equal("d.pdf", listBox.SelectedItem);
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void ChangePassword_ChecksFieldsBeforeCallingTheServer()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        Ui(async () =>
        {
            var form = new ChangePasswordForm("kim");
            form.Show();
            foreach (var name in new[] { "txt_CurrentPassword", "txt_NewPassword", "txt_ConfirmPassword" })
                Assert.Equal('*', Get<TextBox>(form, name).PasswordChar);
            // Each row breaks one local rule: blank fields (a lone space counts as blank), fewer
            // than 4 characters, a mismatched confirmation, or a new password equal to the current
            // one.
            foreach (var (current, next, confirm, warning) in new[]
            {
                ("pw-kim", " ", " ", "모든 비밀번호 필드를 입력해야 합니다."),
                ("pw-kim", "abc", "abc", "새 비밀번호는 4자 이상이어야 합니다."),
                ("pw-kim", "abcd", "abce", "새 비밀번호와 확인 비밀번호가 일치하지 않습니다."),
                ("pw-kim", "pw-kim", "pw-kim", "새 비밀번호는 현재 비밀번호와 달라야 합니다."),
            })
            {
                await ChangePassword(form, current, next, confirm);
                Assert.Equal(warning, Messages.Last());
            }
            // The form stays open after every warning.
            Assert.True(form.Visible);
            // Logging in with abcd still fails, so none of the rows changed the password on the
            // server.
            Assert.False((await ApiService.LoginAsync("kim", "abcd")).Success);
        });
    }

    [Fact]
    public void ChangePassword_ReachesServer_WrongCurrentStaysOpen_SuccessClosesWithOk()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        Ui(async () =>
        {
            await ApiService.LoginAsync("kim", "pw-kim");
            var form = new ChangePasswordForm("kim");
            form.Show();
            // A wrong current password passes the local checks, but the server refuses it; its
            // text is shown and the form stays open.
            await ChangePassword(form, "wrong", "new-pw", "new-pw");
            Assert.Equal("현재 비밀번호가 올바르지 않습니다.", Messages.Last());
            Assert.True(form.Visible);

            await ChangePassword(form, "pw-kim", "new-pw", "new-pw");
            // Success sets DialogResult to OK and shows the server's success text.
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal("비밀번호가 변경되었습니다.", Messages.Last());
            Assert.True((await ApiService.LoginAsync("kim", "new-pw")).Success);
        });
    }

    private static async Task ChangePassword(Form form, string current, string next, string confirm)
    {
        Get<TextBox>(form, "txt_CurrentPassword").Text = current;
        Get<TextBox>(form, "txt_NewPassword").Text = next;
        Get<TextBox>(form, "txt_ConfirmPassword").Text = confirm;
        // The wait ends on a message newer than those counted before the click, and only once the
        // form is enabled again.
        int count = Messages.Count;
        Get<Button>(form, "btn_Change").PerformClick();
        await Until(() => Messages.Count > count && form.Enabled);
    }

    [Fact]
    public void Exit_LogsOutOnTheServer()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        WithForm(stand, "kim", async form =>
        {
            // The session cookie is read from ApiService's private field so the test can keep
            // using it after the form logs out.
            var cookie = (string)typeof(ApiService).GetField("sessionCookie", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The server may drop the session a little after the click, so its answer is polled up
            // to 100 times at 50 ms intervals.
            Get<ToolStripMenuItem>(form, "종료XToolStripMenuItem").PerformClick();
            using var client = new HttpClient();
            async Task<int> Status()
            {
                var request = new HttpRequestMessage(HttpMethod.Get, stand.Url + "/getUserPoints/kim");
                request.Headers.Add("Cookie", cookie);
                return (int)(await client.SendAsync(request)).StatusCode;
            }
            for (int i = 0; i < 100 && await Status() == 200; i++) await Task.Delay(50);
            // A 401 means the logout removed every session of the account, including this cookie.
            Assert.Equal(401, await Status());
        });
    }

    [Fact]
    public void EditUserInfo_OpensTheAccountPage()
    {
        // Mono 6.8 never reaches xdg-open (see README); it first runs the address itself if the
        // working folder holds an executable of that name, so a script there stands for the browser.
        var browser = Path.Combine(dir, "https:/www.pdftools.example/openMypage/kim");
        // The account page address becomes a folder path here, whose last part is an executable
        // script that writes its own $0 into the file "opened".
        Directory.CreateDirectory(Path.GetDirectoryName(browser));
        File.WriteAllText(browser, "#!/bin/sh\necho \"$0\" > \"" + dir + "/opened\"\n");
        Process.Start("chmod", "+x \"" + browser + "\"").WaitForExit();
        var cwd = Environment.CurrentDirectory;
        // The working folder must be dir for that lookup, and the finally block restores it for
        // the other tests.
        Environment.CurrentDirectory = dir;
        using var stand = Stand.With(Stand.Account("kim", 0));
        try
        {
            WithForm(stand, "kim", async form =>
            {
                Get<ToolStripMenuItem>(form, "사용자정보수정ToolStripMenuItem").PerformClick();
                await Until(() => File.Exists(Path.Combine(dir, "opened")));
                Assert.Equal(new[] { "홈페이지에서 정보를 수정하세요\n\n홈페이지가 열립니다." }, Messages);
            });
        }
        finally { Environment.CurrentDirectory = cwd; }
        // The script recorded the address it was started with, so this checks that the menu opened
        // the page of the signed-in account.
        Assert.EndsWith("https://www.pdftools.example/openMypage/kim\n", File.ReadAllText(Path.Combine(dir, "opened")));
    }

    [Fact]
    public void Help_ShowsHelpBox()
    {
        using var stand = Stand.With(Stand.Account("kim", 0));
        WithForm(stand, "kim", form =>
        {
            Get<ToolStripMenuItem>(form, "도움말HToolStripMenuItem1").PerformClick();
            // Help shows exactly one box, whose text starts with the program name and version
            // 0.2.3.
            Assert.StartsWith("PDF Insert Page\n\n버전: 0.2.3", Messages.Single());
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void Update_SaysLatest_OrAsksForNewerVersion()
    {
        // Packages go under the app name the form asks for; the 0.2.3 package matches the current
        // version.
        var packages = Directory.CreateDirectory(Path.Combine(dir, "packages", "PDF_Insert_Page")).FullName;
        File.WriteAllText(Path.Combine(packages, "0.2.3.zip"), "same");
        // Built with new Stand instead of Stand.With to pass the packages folder, so the account
        // JSON is wrapped in brackets by hand.
        using var stand = new Stand("[" + Stand.Account("kim", 0) + "]", Path.Combine(dir, "packages"));
        WithForm(stand, "kim", async form =>
        {
            // The form's private update address is pointed at the local server through reflection.
            typeof(Form1).GetField("updateServerBaseUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, stand.Url);
            var menu = Get<ToolStripMenuItem>(form, "업데이트ToolStripMenuItem");
            menu.PerformClick();
            await Until(() => menu.Enabled);

            // 0.2.10 counts as newer than 0.2.3 only because versions are compared number by
            // number.
            File.WriteAllText(Path.Combine(packages, "0.2.10.zip"), "newer");
            // Answering No stops before any download. Answer is reset in finally so later tests
            // get Yes.
            Answer = DialogResult.No;
            try
            {
                menu.PerformClick();
                await Until(() => menu.Enabled);
            }
            finally { Answer = DialogResult.Yes; }
            // The first click gives the version box and then the already-latest message; the
            // second gives the version box and then the update question.
            Assert.Equal(new[]
            {
                "[PDF_Insert_Page]\n현재 버전: 0.2.3\n최신 버전: 0.2.3", "[PDF_Insert_Page] 현재 최신버전(0.2.3)을 사용하고 있습니다.",
                "[PDF_Insert_Page]\n현재 버전: 0.2.3\n최신 버전: 0.2.10", "새 버전 0.2.10이 있습니다.\n지금 업데이트하시겠습니까?",
            }, Messages);
        });
    }

    [Fact]
    public void Start_LogsInAndOpensForm1_WrongPasswordShowsServerMessage()
    {
        using var stand = Stand.With(Stand.Account("kim", 4));
        var main = typeof(Form1).Assembly.GetType("PDF_Insert_page.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        string title = null, points = null;
        Ui(() => Task.CompletedTask); // the tests' UI thread comes first
        Messages.Clear();
        var thread = new System.Threading.Thread(() => // the program's own start thread
        {
            // This WinForms timer runs on Main's thread and keeps ticking during Main's message
            // boxes and Application.Run. Each tick closes open message boxes, recording their
            // text, and closes Form1 once its points label reads 4.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Messages.Add((string)Get(box, "msgbox_text"));
                    box.Close();
                }
                var form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                points = form == null ? null : Get<Label>(form, "lbl_UserPoints").Text;
                // Form1 is closed only after the points have loaded, so the title read is the one
                // a signed-in user sees.
                if (points != "point: 4") return;
                title = form.Text;
                form.Close();
            };
            timer.Start();
            // The wrong password runs first, so Main shows the server message and returns; the
            // right one then runs Form1 until the timer closes it.
            main.Invoke(null, new object[] { new[] { "kim", "wrong" } });
            main.Invoke(null, new object[] { new[] { "kim", "pw-kim" } });
        });
        // WinForms needs a single-threaded apartment, which Main's [STAThread] does not supply on
        // a thread created here.
        thread.SetApartmentState(System.Threading.ApartmentState.STA);
        thread.Start();
        // The 30-second cap makes a hung form fail the test instead of blocking it.
        Assert.True(thread.Join(30000));
        Assert.Equal("PDF Insert Page - ver 0.2.3   [ kim ] 님 환영합니다.", title);
        // Only the wrong-password message appears; the successful start showed no box.
        Assert.Equal(new[] { "아이디 또는 비밀번호가 올바르지 않습니다." }, Messages);
    }
}
