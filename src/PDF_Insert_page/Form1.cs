/*
 * Merges PDFs by putting pages of one insert PDF in front of a series of target PDFs, then saving
 * everything as a single new PDF. Files reach the two list boxes by drag and drop, and Delete and
 * Ctrl+A edit them. On load the form asks ApiService for the user's points and registered
 * programs. registed_this, set from that program list, decides whether each inserted page costs
 * one point during the merge in button1_Click. The menu handlers open the password dialog, open
 * the user's web page, and start the update flow through UpdateClient and an external update.exe,
 * and closing the form sends a logout.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PDF_Insert_page
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// appName is the identifier sent to the update server and shown in update messages;
        /// app_name, with spaces, is matched against the server's program list and used in the
        /// title and the updater call.
        /// </summary>
        private const string appName    = "PDF_Insert_Page";
        private const string app_name   = "PDF Insert Page";
        /// <summary>
        /// Compared with the server's version by UpdateClient.IsNewer to decide whether an update
        /// is offered.
        /// </summary>
        private const string app_ver    = "0.2.3";
        /// <summary>
        /// Set in the constructor; its directory is the install folder and its file name is handed
        /// to the updater.
        /// </summary>
        private string appExePath;

        /// <summary>
        /// Read from the application config; the literal is used only when the UpdateServerBaseUrl
        /// key is missing.
        /// </summary>
        private string updateServerBaseUrl = System.Configuration.ConfigurationManager.AppSettings["UpdateServerBaseUrl"] ?? "http://203.0.113.10:3099";

        private string loggedInUserId;
        
        private string loggedInUserName;  
        
        /// <summary>
        /// Cached balance, refreshed by LoadUserPointsAsync and lowered during a merge; at zero or
        /// below, no further paid insertions happen.
        /// </summary>
        private int currentUserPoints;

        /// <summary>
        /// Set true only by CheckUserProgramsAsync when the server lists app_name; while true, the
        /// merge skips all point checks and deductions.
        /// </summary>
        private bool registed_this = false;

        private static readonly DateTime expirationDate = new DateTime(2025, 10, 31);

        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// The caller supplies the logged-in identity; every later server call uses loggedInUserId.
        /// </summary>
        public Form1(string userId, string userName)
        {
            InitializeComponent();
            appExePath = Application.ExecutablePath;
            loggedInUserId = userId;
            loggedInUserName = userName;
            this.Text = $"{app_name} - ver {app_ver}   [ {loggedInUserId} ] 님 환영합니다.";

            // Load is wired here, so the points and registration lookups run once when the form
            // loads.
            this.Load += Form1_Load;

            // Without AllowDrop the DragEnter and DragDrop handlers below never fire.
            listBox1.AllowDrop          = true;
            listBox2.AllowDrop          = true;
            listBox1.ScrollAlwaysVisible = true;
            listBox2.ScrollAlwaysVisible = true;
            // Items are full file paths, so long entries need horizontal scrolling.
            listBox1.HorizontalScrollbar = true;
            listBox2.HorizontalScrollbar = true;
            
            
            listBox1.DragEnter  += listBox_DragEnter;
            listBox2.DragEnter  += listBox_DragEnter;
            listBox1.DragDrop   += listBox_DragDrop;
            listBox2.DragDrop   += listBox_DragDrop;

            // One handler serves both lists and acts on whichever list raised the event.
            listBox1.KeyDown += ListBox_KeyDown_Delete;
            listBox2.KeyDown += ListBox_KeyDown_Delete;

            button1.Text = "PDF 병합 시작";
            // The progress bar stays hidden until a merge starts.
            progressBar1.Visible = false;
            progressBar1.Value = 0;

        }




        /// <summary>
        /// Handles Ctrl+A and Delete. After a delete, selection moves to the item that took the
        /// first deleted slot, or to the last item. Example: with A B C D and B, C selected,
        /// deleting leaves A D and selects index Min(1, 1), which is D.
        /// </summary>
        private void ListBox_KeyDown_Delete(object sender, KeyEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null)
                return;

            // Ctrl+A (또는 Cmd+A) 키 조합이면 전체 선택
            if (e.Control && e.KeyCode == Keys.A)
            {
                // Selecting every index works because the designer sets SelectionMode to
                // MultiExtended.
                for (int i = 0; i < listBox.Items.Count; i++)
                {
                    listBox.SetSelected(i, true);
                }
                // Marks the keystroke handled so the list box does no default processing for it.
                e.Handled = true;
                return;
            }            

            if (e.KeyCode == Keys.Delete)
            {
                // 선택된 항목이 없으면 아무런 동작도 하지 않음
                if (listBox.SelectedIndices.Count == 0)
                    return;

                // 가장 앞선 삭제되는인덱스를 저장
                int firstSelectedIndex = listBox.SelectedIndices[0];

                // 선택된 모든 항목 삭제
                foreach (var item in listBox.SelectedItems.Cast<object>().ToList())
                {
                    // Removal runs over a ToList snapshot, because SelectedItems shrinks as each
                    // item leaves the list.
                    listBox.Items.Remove(item);
                }

                // 삭제 후 남은 항목이 있으면 포커스를 이동
                if (listBox.Items.Count > 0)
                {
                    // 만약 삭제 전 첫 번째 선택된 항목이 마지막 항목이었거나 전부 삭제되었다면,
                    // 남은 항목의 개수에 맞게 인덱스 조정
                    listBox.SelectedIndex = Math.Min(firstSelectedIndex, listBox.Items.Count - 1);

                }

                // 이벤트를 이미 처리했음을 표시
                e.Handled = true;
            }
        }




        /// <summary>
        /// The points lookup finishes before the registration check starts; either can change the
        /// labels at the top of the right pane.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {

           await LoadUserPointsAsync();

           //사용자정보 확인하여 변경.
           await CheckUserProgramsAsync(loggedInUserId);

        }

        /// <summary>
        /// Only file drops get the Copy effect; any other data gets None, so DragDrop is not raised
        /// for it.
        /// </summary>
        private void listBox_DragEnter(object sender, DragEventArgs e)
        {
            // 드래그된 데이터에 파일 리스트가 있는지 확인합니다.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// 드래그 앤 드롭으로 파일이 추가될 때,
        /// .pdf 확장자 파일만 허용하고, 만약 origPdfListBox에
        /// 이미 항목이 존재하면 사용자에게 경고를 표시한 후 덮어씁니다.
        /// </summary>
        private void listBox_DragDrop(object sender, DragEventArgs e)
        {
            // Non-PDF files in the drop are skipped without notice.
            string[] droppedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            var targetListBox = (ListBox)sender;

            foreach (string file in droppedFiles)
            {
                // 파일 확장자 체크
                if (Path.GetExtension(file).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    // 만약 origPdfListBox이고 기존에 항목이 1개 이상 있다면
                    if (targetListBox == listBox1 && targetListBox.Items.Count >= 1)
                    {
                        // listBox1 keeps at most one file. Example: dropping three PDFs on an
                        // empty listBox1 adds the first, then the second triggers the warning,
                        // replaces it and returns, so the third is ignored and the second remains.
                        MessageBox.Show("원본 PDF는 1개의 파일만 추가할 수 있습니다.", "알림");
                        targetListBox.Items.Clear();
                        targetListBox.Items.Add(file);
                        return;
                    }

                    // listBox2 accepts any number of PDFs in drop order, duplicates included.
                    targetListBox.Items.Add(file);
                }
            }
        }

        /// <summary>
        /// 로그인된 사용자의 포인트 정보를 서버에서 가져와 라벨에 표시합니다.
        /// </summary>
        private async Task LoadUserPointsAsync()
        {
            // Without a user id no server call is made.
            if (string.IsNullOrEmpty(loggedInUserId))
            {
                lbl_UserPoints.Text = "사용자 ID 없음";
                return;
            }

            lbl_UserPoints.Text = "포인트 갱신 중...";
            // A null result and a result without User both go to the failure branch.
            var result = await ApiService.GetUserPointsAsync(loggedInUserId);

            if (result?.User != null)
            {
                currentUserPoints         = result.User.Points;
                // N0 prints a whole number with the current culture's group separators, for
                // example 12345 as 12,345 in many cultures.
                lbl_UserPoints.Text       = $"point: {currentUserPoints:N0}";
            }
            else
            {
                lbl_UserPoints.Text   = "포인트 조회 실패";
                MessageBox.Show("사용자 포인트 정보를 가져오는 데 실패했습니다.\n서버 연결을 확인하세요.",
                                "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        /// <summary>
        /// Fetches the program names registered to userId. A failed call or an empty list returns
        /// early and leaves registed_this and label4 unchanged.
        /// </summary>
        public async Task CheckUserProgramsAsync(string userId)
        { 

            var (success, message, programList) = await ApiService.GetUserProgramsAsync(userId);

            if (!success || programList == null) 
            { 
                return;
            }


            if (programList.Count == 0)
            {
                return;
            }

            foreach (var program in programList)
            {
                // The comparison is an exact, case-sensitive match against app_name.
                if (program == app_name)
                {
                    registed_this = true;

                    // label4 changes from the demo badge to a registered badge.
                    label4.Text = "[등록됨]";
                    label4.BackColor = System.Drawing.Color.Yellow;
                    label4.ForeColor = System.Drawing.Color.Black;



                }
            }

        }
        /// <summary>
        /// 파일이 이미 존재할 경우 _001, _002, ... 형식으로 새로운 파일명을 생성합니다.
        /// </summary>
        private string GetUniqueFilePath(string filePath)
        {
            // Appends _001, _002 and so on until no file with that name exists. Example:
            // report.pdf and report_001.pdf exist, so the result is report_002.pdf.
            string directory = Path.GetDirectoryName(filePath);
            string name      = Path.GetFileNameWithoutExtension(filePath);
            string ext       = Path.GetExtension(filePath);
            int    count     = 1;
            string newPath   = filePath;

            while (File.Exists(newPath))
            {
                // D3 pads count to three digits; past 999 the suffix simply grows to four digits.
                newPath = Path.Combine(directory, $"{name}_{count:D3}{ext}");
                count++;
            }
            return newPath;
        }

        /// <summary>
        /// "PDF 병합 시작" 버튼 클릭 시 실행됩니다.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {

            // 1. 유효성 검사 (UI 스레드에서 즉시 확인)
            if (listBox1.Items.Count != 1)
            {
                // The drop logic already keeps at most one file here, so this mainly catches an
                // empty list.
                MessageBox.Show("왼쪽 원본 PDF 목록(ListBox1)에는 1개의 파일만 있어야 합니다.", "오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (listBox2.Items.Count == 0)
            {
                MessageBox.Show("오른쪽 대상 PDF 목록(ListBox2)에 1개 이상의 파일을 추가해야 합니다.", "오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 2. 시작 파일(Index) 확인 (UI 스레드에서 수행)
            int startIndex = 0;
            // With checkBox3 ticked, inserting starts at the selected target, and the files before
            // it are copied unchanged.
            if (checkBox3.Checked)
            {
                if (listBox2.SelectedItem == null)
                {
                    MessageBox.Show("checkBox3가 체크되었습니다.\nListBox2에서 끼워넣기를 시작할 파일을 선택해주세요.", "선택 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // In a multi-select list SelectedIndex is the lowest selected index.
                startIndex = listBox2.SelectedIndex;
            }

            // 3. 파일 경로 확인 (UI 스레드에서 수행)
            string sourcePdfPath = listBox1.Items[0].ToString();
            PdfDocument finalOutputDoc = new PdfDocument();
            PdfDocument sourceDoc = null;

            try
            {
                // Import mode is required so that pages can be added to finalOutputDoc.
                sourceDoc = PdfSharp.Pdf.IO.PdfReader.Open(sourcePdfPath, PdfDocumentOpenMode.Import);
            }
            catch (Exception ex)
            {
                MessageBox.Show("[원본 PDF] 파일을 여는 데 실패했습니다.\n파일이 손상되었거나 암호가 걸려있을 수 있습니다.\n\n" + ex.Message, "파일 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 4. 원본 페이지 vs 대상 파일 수 확인
            int targetFilesCount = listBox2.Items.Count - startIndex;
            // One source page is needed per target file from startIndex on. Example: 5 targets
            // with startIndex 2 need 3 pages; a 2-page source is rejected. Extra source pages go
            // unused.
            if (sourceDoc.PageCount < targetFilesCount)
            {
                MessageBox.Show($"원본 PDF의 페이지 수({sourceDoc.PageCount}장)가 \n" +
                                $"끼워넣을 대상 파일 수({targetFilesCount}개)보다 적습니다.\n\n" +
                                $"(선택한 {startIndex + 1}번째 파일부터 총 {targetFilesCount}개)", "수량 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The try/finally that closes sourceDoc comes later, so early exits close it here.
                sourceDoc.Close();
                return;
            }
            
            // 5. 저장 경로 선택 (UI 스레드에서 수행)
            string savePath = string.Empty;
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = "PDF 파일 (*.pdf)|*.pdf";
                sfd.Title = "합쳐진 PDF 파일 저장";
                sfd.FileName = "페이지삽입_병합문서.pdf";
                // Cancelling the dialog ends the merge before any UI is locked.
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    sourceDoc.Close(); // 사용자가 취소하면 닫기
                    return;
                }
                savePath = sfd.FileName;
            }


            // --- UI 잠금 및 작업 시작 ---
            button1.Enabled = false;
            // The button stays disabled until the finally block, which blocks a second click
            // during the awaits below.
            button1.Text = "병합 중...";


            // 5. 마우스 커서 변경 (UI 스레드)
            this.Cursor = Cursors.WaitCursor;

            // 진행 표시줄 초기화
            progressBar1.Maximum = listBox2.Items.Count;
            // Value advances once per target file inside the loop.
            progressBar1.Value = 0;
            progressBar1.Visible = true;

            // insertedPageCount counts source pages placed, deductedPoints counts successful
            // deductions, and operationCancelled records an early break.
            int insertedPageCount = 0;
            int deductedPoints = 0;
            bool operationCancelled = false; // 포인트 부족 시 작업 중단용

            try
            {
                // Advances only for files at or after startIndex. Example: with startIndex 2,
                // files 0 and 1 get no page and file 2 gets source page 0.
                int sourcePageIndex = 0; // 원본 PDF 페이지를 가져올 인덱스

                for (int i = 0; i < listBox2.Items.Count; i++)
                {
                    string targetPdfPath = listBox2.Items[i].ToString();

                    // Each target is opened in Import mode and disposed once its pages are copied;
                    // an exception here goes to the catch below, and nothing is saved.
                    using (PdfDocument targetDoc = PdfSharp.Pdf.IO.PdfReader.Open(targetPdfPath, PdfDocumentOpenMode.Import))
                    {
                        // 현재 파일(i)이 끼워넣기 시작 인덱스(startIndex) 이상인 경우
                        if (i >= startIndex)
                        {
                            // 차감형 포인트 차감 (registed_this가 false인 경우에만)
                            if (!registed_this)
                            {
                                 // Checked before each paid insertion. On break, pages already
                                 // built stay in finalOutputDoc and are saved if at least one was
                                 // inserted.
                                 if (currentUserPoints <= 0) {
                                    MessageBox.Show($"포인트가 부족하여 {i + 1}번째 파일부터는 작업을 중단합니다.\n(현재까지 {insertedPageCount}장 삽입됨)", "포인트 부족", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    operationCancelled = true;
                                    break; // for i 루프 탈출
                                 }

                                 // The point is deducted before the page is added, so a failed
                                 // deduction means that file gets no insert page and is not
                                 // copied.
                                 var (deductionSuccess, deductionMessage, newPoints) = await ApiService.DeductPointAsync(loggedInUserId, 1);

                                 if (!deductionSuccess) {
                                    MessageBox.Show($"포인트 차감에 실패하여 {i + 1}번째 파일부터는 작업을 중단합니다.\n{deductionMessage}\n(현재까지 {insertedPageCount}장 삽입됨)", "포인트 차감 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    operationCancelled = true;                    
                                    break; // for i 루프 탈출
                                 }
                                // A negative newPoints is treated as no reported balance, and the
                                // cached value is lowered by one locally.
                                currentUserPoints = (newPoints >= 0) ? newPoints : currentUserPoints - 1;
                                deductedPoints++;
                            }


                            // [작업 1] 원본 PDF(Insert)의 현재 페이지 추가
                            PdfPage pageToInsert = sourceDoc.Pages[sourcePageIndex];
                            
                            // 홀수 페이지 맞추기 (대상 PDF가 시작하기 전)
                            if (checkBox2.Checked && finalOutputDoc.PageCount % 2 != 0)
                            {
                                // Pads to an even count so the insert page lands on an odd page
                                // number. Example: with 3 pages in the output, a blank page makes
                                // 4 and the insert becomes page 5.
                                finalOutputDoc.AddPage(new PdfPage()); 
                            }
                            finalOutputDoc.AddPage(pageToInsert); // 원본 페이지 추가
                            insertedPageCount++;

                            // 빈 페이지 추가 (대상 PDF가 시작하기 전)
                            if (checkBox1.Checked)
                            {
                                // Adds a blank page after the insert page. With both options on
                                // and an empty output, the insert is page 1, the blank page is 2
                                // and the target starts on page 3.
                                finalOutputDoc.AddPage(new PdfPage());
                            }
                            sourcePageIndex++; // 다음 원본 페이지로
                        }

                        // [작업 2] 대상 PDF(Target)의 모든 페이지 추가
                        foreach (PdfPage page in targetDoc.Pages)
                        {
                            // Every target page is appended, including for files before
                            // startIndex, which get no insert page.
                            finalOutputDoc.AddPage(page);
                        }
                    } 
                    // UI 스레드에서 직접 업데이트
                    progressBar1.Value = i + 1;
                } // for i 루프 끝

                // 5. 저장 및 완료
                if (operationCancelled && insertedPageCount == 0)
                {
                    // Nothing is written when the run stopped before any page was inserted.
                    MessageBox.Show("포인트 문제로 페이지가 한 장도 삽입되지 않아 파일 저장을 취소합니다.", "작업 취소", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // finally 블록에서 UI 정리하도록 try 블록 종료 (return 사용 안 함)
                }
                else
                {
                    // Even a path confirmed in the dialog gets a numbered name if the file already
                    // exists, so no existing file is overwritten.
                    savePath = GetUniqueFilePath(savePath);
                    finalOutputDoc.Save(savePath);

                    // Registered users see that no points were charged; others see the count
                    // actually deducted.
                    string pointMessage = registed_this ? "정품 등록, 포인트 차감 없음" : $"{deductedPoints} 포인트 차감";
                    string remainingMessage = operationCancelled ? "포인트 문제로 이후 파일은 처리하지 않았습니다." : $"총 {listBox2.Items.Count}개 파일 처리 완료";

                    MessageBox.Show($"총 {insertedPageCount}장의 페이지가 삽입되었습니다. ({pointMessage})\n({remainingMessage})\n파일이 저장되었습니다.",
                                        "작업 완료", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Opens the saved PDF with its associated application; any failure is ignored.
                    try
                    {
                        // 저장된 파일 바로 열기
                        Process.Start(new ProcessStartInfo(savePath) { UseShellExecute = true });
                    }
                    catch { /* 실행 실패해도 괜찮음 */ }
                }
            }
            catch (Exception ex) // 작업 중 오류 처리
            {
                // Any failure while opening targets or saving lands here, and the file is not
                // saved.
                MessageBox.Show("작업 중 오류가 발생했습니다.\n" + ex.Message, "병합 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // finally 블록에서 UI 정리
            }
            finally
            {
                // Runs after every path through the try block, including the zero-insert cancel,
                // and closes both documents.
                if (sourceDoc != null) sourceDoc.Close();
                finalOutputDoc.Close();

                // UI 업데이트 및 정리
                await LoadUserPointsAsync(); // 포인트 UI 갱신

                // 버튼 원상 복구 ("기간 만료" 아닐 시)
                if (button1.Text != "기간 만료")
                {
                    button1.Enabled = true;
                    button1.Text = "PDF 병합 시작";
                }

                // The cursor and progress bar are reset whether the merge succeeded or failed.
                this.Cursor = Cursors.Default;
                progressBar1.Value = 0;
                progressBar1.Visible = false;
            }
        }

        /// <summary>
        /// Opens the password dialog only when a user id is present.
        /// </summary>
        private void 패스워드변경CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(loggedInUserId))
            {
                MessageBox.Show("로그인 정보가 없습니다.", "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // ChangePasswordForm 열기
            using (var changePwForm = new ChangePasswordForm(loggedInUserId))
            {
                // Modal, and disposed when the using block ends.
                changePwForm.ShowDialog(); // 비밀번호 변경 창은 모달 다이얼로그로 띄움
            }
        }

        private void 종료XToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which sends the logout request.
            this.Close();
        }

        /// <summary>
        /// Shows usage steps and the current version in a message box.
        /// </summary>
        private void 도움말HToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            MessageBox.Show(
            $"PDF Insert Page\n\n버전: {app_ver}\n\n" +
            "\n1. 왼쪽 창\n" +
            "  - 삽입할 페이지(예: 간지 1~10장)가 포함된 1개의 PDF 파일을 드래그하세요.\n\n" +
            "2. 오른쪽 창\n" +
            "  - 대상이 되는 * *여러 PDF 파일(예: 본문 1~10장 PDF) * *을 드래그하세요.\n" +
            "  (왼쪽 파일의 각 페이지가 오른쪽 파일의 첫 페이지에 삽입됩니다.)\n\n" +
            "3. PDF 병합 시작 버튼을 누르면\n" +
            "   왼쪽 PDF의 1페이지 → 오른쪽 첫 번째 PDF 앞에 삽입\n" +
            "   왼쪽 PDF의 2페이지 → 오른쪽 두 번째 PDF 앞에 삽입\n" +
            "    … 이런 방식으로 페이지가 순서대로 삽입된 후\n" +
            "    모든 PDF가 하나의 파일로 자동 병합됩니다.\n\n" +
            "\n문의: support@pdftools.example",
            "도움말",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information);

        }

        /// <summary>
        /// Opens the user's account page in the default browser.
        /// </summary>
        private void 사용자정보수정ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            MessageBox.Show("홈페이지에서 정보를 수정하세요\n\n홈페이지가 열립니다."); 

            try
            {
                // The id is escaped so characters such as slashes stay inside one path segment; a
                // null id becomes empty.
                string targetUrl = "https://www.pdftools.example/openMypage/" + Uri.EscapeDataString(loggedInUserId ?? string.Empty);

                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = targetUrl,
                    UseShellExecute = true // 기본 브라우저로 열기
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("브라우저를 열 수 없습니다: " + ex.Message, "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Sends a logout for loggedInUserId when the form closes.
        /// </summary>
        private async void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
               // 서버에 로그아웃 요청 보내기
                 await ApiService.LogoutAsync(loggedInUserId);
        }



/// <summary>
/// Gets the latest release info, compares versions, asks the user, checks for update.exe, downloads
/// the package, starts the updater and exits. The menu item is disabled for the duration so the
/// flow cannot run twice.
/// </summary>
private async void 업데이트ToolStripMenuItem_Click(object sender, EventArgs e)
{
    string zipPath = "";
    업데이트ToolStripMenuItem.Enabled = false;
    try
    {
        var info = await UpdateClient.GetLatestAsync(updateServerBaseUrl, appName, CancellationToken.None);
        // Computed before the version box so the follow-up message depends on it.
        bool isNewVersion = UpdateClient.IsNewer(app_ver, info.Version);

        MessageBox.Show(
            $"[{appName}]\n현재 버전: {app_ver}\n최신 버전: {info.Version}",
            "버전 정보", MessageBoxButtons.OK, MessageBoxIcon.Information);

        if (!isNewVersion)
        {
            MessageBox.Show(
                $"[{appName}] 현재 최신버전({info.Version})을 사용하고 있습니다.",
                "업데이트 확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        if (MessageBox.Show(this,
            "새 버전 " + info.Version + "이 있습니다.\n지금 업데이트하시겠습니까?",
            app_name + " 업데이트",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        // 자기 자신을 덮어쓸 수 없으므로 별도의 업데이트 프로그램(update.exe)이 필요합니다.
        string installDir = Path.GetDirectoryName(appExePath) ?? Application.StartupPath;
        // The updater must sit next to the executable; without it the update stops before any
        // download.
        string updaterExe = Path.Combine(installDir, "update.exe");
        if (!File.Exists(updaterExe))
        {
            MessageBox.Show(
                "업데이트 프로그램(update.exe)을 찾을 수 없습니다.\n프로그램 폴더에 update.exe가 있어야 합니다.",
                "업데이트", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        Cursor = Cursors.WaitCursor;
        // zipPath is set only once the download finishes, so a failure before this point leaves
        // nothing to delete.
        zipPath = await UpdateClient.DownloadAsync(updateServerBaseUrl, appName, info, CancellationToken.None);

        // Passes the display name, package path, install folder, executable file name and checksum
        // to update.exe.
        UpdateClient.StartUpdater(updaterExe, app_name, zipPath, installDir,
            Path.GetFileName(appExePath), info.Checksum);
        // Cleared after the hand-off so the catch block never deletes a package the updater now
        // uses.
        zipPath = "";
        Application.Exit();
    }
    catch (Exception ex)
    {
        // Removes the downloaded package when the failure came after the download but before the
        // updater started.
        UpdateClient.DeletePackage(zipPath);
        MessageBox.Show(this,
            "[PDF_Insert_Page] 업데이트 중 오류가 발생했습니다:\n" + ex.Message,
            "업데이트 오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    finally
    {
        // Runs on early returns too, restoring the cursor and re-enabling the menu item.
        Cursor = Cursors.Default;
        업데이트ToolStripMenuItem.Enabled = true;
    }
}


    }
}
