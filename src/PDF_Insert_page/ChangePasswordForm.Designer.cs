namespace PDF_Insert_page
{
    partial class ChangePasswordForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordForm));
            label1 = new System.Windows.Forms.Label();
            txt_CurrentPassword = new System.Windows.Forms.TextBox();
            txt_NewPassword = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            txt_ConfirmPassword = new System.Windows.Forms.TextBox();
            btn_Change = new System.Windows.Forms.Button();
            btn_Cancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(53, 30);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(83, 15);
            label1.TabIndex = 0;
            label1.Text = "현재 패스워드";
            // 
            // txt_CurrentPassword
            // 
            txt_CurrentPassword.Location = new System.Drawing.Point(142, 27);
            txt_CurrentPassword.Name = "txt_CurrentPassword";
            txt_CurrentPassword.PasswordChar = '*';
            txt_CurrentPassword.Size = new System.Drawing.Size(156, 23);
            txt_CurrentPassword.TabIndex = 1;
            // 
            // txt_NewPassword
            // 
            txt_NewPassword.Location = new System.Drawing.Point(142, 61);
            txt_NewPassword.Name = "txt_NewPassword";
            txt_NewPassword.PasswordChar = '*';
            txt_NewPassword.Size = new System.Drawing.Size(156, 23);
            txt_NewPassword.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(41, 64);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(95, 15);
            label2.TabIndex = 2;
            label2.Text = "새로운 패스워드";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(53, 95);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(83, 15);
            label3.TabIndex = 4;
            label3.Text = "패스워드 확인";
            // 
            // txt_ConfirmPassword
            // 
            txt_ConfirmPassword.Location = new System.Drawing.Point(142, 92);
            txt_ConfirmPassword.Name = "txt_ConfirmPassword";
            txt_ConfirmPassword.PasswordChar = '*';
            txt_ConfirmPassword.Size = new System.Drawing.Size(156, 23);
            txt_ConfirmPassword.TabIndex = 5;
            // 
            // btn_Change
            // 
            btn_Change.BackColor = System.Drawing.Color.Red;
            btn_Change.ForeColor = System.Drawing.Color.White;
            btn_Change.Location = new System.Drawing.Point(196, 140);
            btn_Change.Name = "btn_Change";
            btn_Change.Size = new System.Drawing.Size(102, 33);
            btn_Change.TabIndex = 6;
            btn_Change.Text = "패스워드 변경";
            btn_Change.UseVisualStyleBackColor = false;
            btn_Change.Click += new System.EventHandler(btn_Change_Click);
            // 
            // btn_Cancel
            // 
            btn_Cancel.BackColor = System.Drawing.Color.Orange;
            btn_Cancel.Location = new System.Drawing.Point(95, 140);
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new System.Drawing.Size(83, 33);
            btn_Cancel.TabIndex = 7;
            btn_Cancel.Text = "취  소";
            btn_Cancel.UseVisualStyleBackColor = false;
            btn_Cancel.Click += new System.EventHandler(btn_Cancel_Click);
            // 
            // ChangePasswordForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(356, 202);
            Controls.Add(btn_Cancel);
            Controls.Add(btn_Change);
            Controls.Add(txt_ConfirmPassword);
            Controls.Add(label3);
            Controls.Add(txt_NewPassword);
            Controls.Add(label2);
            Controls.Add(txt_CurrentPassword);
            Controls.Add(label1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "ChangePasswordForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "패스워드 변경하기";
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_CurrentPassword;
        private System.Windows.Forms.TextBox txt_NewPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_ConfirmPassword;
        private System.Windows.Forms.Button btn_Change;
        private System.Windows.Forms.Button btn_Cancel;
    }
}
