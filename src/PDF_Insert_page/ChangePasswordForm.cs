/*
 * A dialog that collects the current, new and confirmation passwords, checks them locally, then
 * sends the change through ApiService.ChangeMyPasswordAsync for the user id given at construction.
 * On success it closes with DialogResult.OK. On failure it stays open with the fields intact.
 * Cancel closes it with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PDF_Insert_page
{
    public partial class ChangePasswordForm : Form
    {
        // currentUserId: 현재 로그인된 사용자 ID (서버 전송용)
        private string currentUserId;

        // 생성자: userId를 인자로 받음
        public ChangePasswordForm(string userId)
        {
            InitializeComponent();
            // This is kept only to identify the user in the change request.
            currentUserId = userId;
        }

        private async void btn_Change_Click(object sender, EventArgs e)
        {
            string currPwd = txt_CurrentPassword.Text;
            string newPwd = txt_NewPassword.Text;
            string confPwd = txt_ConfirmPassword.Text;

            // Whitespace-only input counts as empty.
            if (string.IsNullOrWhiteSpace(currPwd) || string.IsNullOrWhiteSpace(newPwd) || string.IsNullOrWhiteSpace(confPwd))
            {
                MessageBox.Show("모든 비밀번호 필드를 입력해야 합니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Counts characters, so "abc" is rejected and "abcd" passes.
            if (newPwd.Length < 4)
            {
                MessageBox.Show("새 비밀번호는 4자 이상이어야 합니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (newPwd != confPwd)
            {
                MessageBox.Show("새 비밀번호와 확인 비밀번호가 일치하지 않습니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Runs last, after the other checks have passed.
            if (currPwd == newPwd)
            {
                MessageBox.Show("새 비밀번호는 현재 비밀번호와 달라야 합니다.", "입력 오류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // UI 잠금
            this.Enabled = false;
            btn_Change.Text = "변경 중...";
            // The whole form is disabled while the request runs, so the button cannot be clicked
            // twice.
            this.Cursor = Cursors.WaitCursor;

            // [중요] ApiService의 공통 메서드를 호출합니다.
            var (success, message) = await ApiService.ChangeMyPasswordAsync(currentUserId, currPwd, newPwd);

            // UI 해제
            this.Enabled = true;
            btn_Change.Text = "변경하기";
            this.Cursor = Cursors.Default;

            // ChangeMyPasswordAsync catches its own exceptions, so control always reaches the
            // re-enable step above before this branch.
            if (success)
            {
                MessageBox.Show(message, "성공", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The caller of ShowDialog sees OK only on this path.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // The message is either the server's text or the service's fallback.
                MessageBox.Show(message, "실패", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // DialogResult.Cancel을 반환하여 폼을 닫음
            this.DialogResult = DialogResult.Cancel;
            // The caller sees Cancel.
            this.Close();
        }
    }
}
