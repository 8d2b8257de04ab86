namespace PDF_Insert_page
{
    partial class Form1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            listBox1 = new System.Windows.Forms.ListBox();
            listBox2 = new System.Windows.Forms.ListBox();
            button1 = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            checkBox1 = new System.Windows.Forms.CheckBox();
            checkBox2 = new System.Windows.Forms.CheckBox();
            checkBox3 = new System.Windows.Forms.CheckBox();
            label3 = new System.Windows.Forms.Label();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            splitContainer4 = new System.Windows.Forms.SplitContainer();
            lbl_UserPoints = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            파일FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            종료XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            설정ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            패스워드변경CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            사용자정보수정ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            도움말HToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            도움말HToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            업데이트ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer4).BeginInit();
            splitContainer4.Panel1.SuspendLayout();
            splitContainer4.Panel2.SuspendLayout();
            splitContainer4.SuspendLayout();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // listBox1
            // 
            listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new System.Drawing.Point(0, 0);
            listBox1.Name = "listBox1";
            listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            listBox1.Size = new System.Drawing.Size(533, 340);
            listBox1.TabIndex = 0;
            // 
            // listBox2
            // 
            listBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            listBox2.FormattingEnabled = true;
            listBox2.ItemHeight = 15;
            listBox2.Location = new System.Drawing.Point(0, 0);
            listBox2.Name = "listBox2";
            listBox2.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            listBox2.Size = new System.Drawing.Size(547, 340);
            listBox2.TabIndex = 1;
            // 
            // button1
            // 
            button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            button1.BackColor = System.Drawing.Color.PaleGreen;
            button1.Location = new System.Drawing.Point(953, 6);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(119, 56);
            button1.TabIndex = 2;
            button1.Text = "PDF 병합 시작";
            button1.UseVisualStyleBackColor = false;
            button1.Click += button1_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(205, 15);
            label1.TabIndex = 3;
            label1.Text = "끼워 넣을 PDF 파일을 드래그 하세요";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 9);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(189, 15);
            label2.TabIndex = 4;
            label2.Text = "대상 PDF 파일들을 드래그 하세요";
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new System.Drawing.Point(192, 7);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(130, 19);
            checkBox1.TabIndex = 5;
            checkBox1.Text = "빈페이지 추가 삽입";
            checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Location = new System.Drawing.Point(12, 7);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new System.Drawing.Size(154, 19);
            checkBox2.TabIndex = 6;
            checkBox2.Text = "간지페이지 홀수 맞추기";
            checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox3
            // 
            checkBox3.AutoSize = true;
            checkBox3.Location = new System.Drawing.Point(344, 7);
            checkBox3.Name = "checkBox3";
            checkBox3.Size = new System.Drawing.Size(154, 19);
            checkBox3.TabIndex = 7;
            checkBox3.Text = "선택 파일부터 끼워넣기";
            checkBox3.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 50);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(247, 15);
            label3.TabIndex = 8;
            label3.Text = "program by Example Developer.  2025. 10. 27";
            // 
            // progressBar1
            // 
            progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            progressBar1.Location = new System.Drawing.Point(0, 470);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(1084, 23);
            progressBar1.TabIndex = 9;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            splitContainer1.Location = new System.Drawing.Point(0, 24);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(checkBox2);
            splitContainer1.Panel2.Controls.Add(checkBox1);
            splitContainer1.Panel2.Controls.Add(checkBox3);
            splitContainer1.Panel2.Controls.Add(label3);
            splitContainer1.Panel2.Controls.Add(button1);
            splitContainer1.Size = new System.Drawing.Size(1084, 446);
            splitContainer1.SplitterDistance = 371;
            splitContainer1.TabIndex = 10;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(splitContainer3);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(splitContainer4);
            splitContainer2.Size = new System.Drawing.Size(1084, 371);
            splitContainer2.SplitterDistance = 533;
            splitContainer2.TabIndex = 0;
            // 
            // splitContainer3
            // 
            splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer3.Location = new System.Drawing.Point(0, 0);
            splitContainer3.Name = "splitContainer3";
            splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(label1);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(listBox1);
            splitContainer3.Size = new System.Drawing.Size(533, 371);
            splitContainer3.SplitterDistance = 27;
            splitContainer3.TabIndex = 0;
            // 
            // splitContainer4
            // 
            splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer4.Location = new System.Drawing.Point(0, 0);
            splitContainer4.Name = "splitContainer4";
            splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            splitContainer4.Panel1.Controls.Add(label4);
            splitContainer4.Panel1.Controls.Add(lbl_UserPoints);
            splitContainer4.Panel1.Controls.Add(label2);
            // 
            // splitContainer4.Panel2
            // 
            splitContainer4.Panel2.Controls.Add(listBox2);
            splitContainer4.Size = new System.Drawing.Size(547, 371);
            splitContainer4.SplitterDistance = 27;
            splitContainer4.TabIndex = 0;
            // 
            // lbl_UserPoints
            // 
            lbl_UserPoints.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lbl_UserPoints.AutoSize = true;
            lbl_UserPoints.Location = new System.Drawing.Point(447, 6);
            lbl_UserPoints.Name = "lbl_UserPoints";
            lbl_UserPoints.Size = new System.Drawing.Size(42, 15);
            lbl_UserPoints.TabIndex = 5;
            lbl_UserPoints.Text = "point :";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.Color.Red;
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(385, 6);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(56, 15);
            label4.TabIndex = 9;
            label4.Text = "[ Demo ]";
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 파일FToolStripMenuItem, 설정ToolStripMenuItem, 도움말HToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(1084, 24);
            menuStrip1.TabIndex = 11;
            menuStrip1.Text = "menuStrip1";
            // 
            // 파일FToolStripMenuItem
            // 
            파일FToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 종료XToolStripMenuItem });
            파일FToolStripMenuItem.Name = "파일FToolStripMenuItem";
            파일FToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            파일FToolStripMenuItem.Text = "파일(&F)";
            // 
            // 종료XToolStripMenuItem
            // 
            종료XToolStripMenuItem.Name = "종료XToolStripMenuItem";
            종료XToolStripMenuItem.Size = new System.Drawing.Size(113, 22);
            종료XToolStripMenuItem.Text = "종료(&X)";
            종료XToolStripMenuItem.Click += 종료XToolStripMenuItem_Click;
            // 
            // 설정ToolStripMenuItem
            // 
            설정ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 패스워드변경CToolStripMenuItem, 사용자정보수정ToolStripMenuItem });
            설정ToolStripMenuItem.Name = "설정ToolStripMenuItem";
            설정ToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            설정ToolStripMenuItem.Text = "설정(&S)";
            // 
            // 패스워드변경CToolStripMenuItem
            // 
            패스워드변경CToolStripMenuItem.Name = "패스워드변경CToolStripMenuItem";
            패스워드변경CToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            패스워드변경CToolStripMenuItem.Text = "패스워드 변경(&P)";
            패스워드변경CToolStripMenuItem.Click += 패스워드변경CToolStripMenuItem_Click;
            // 
            // 사용자정보수정ToolStripMenuItem
            // 
            사용자정보수정ToolStripMenuItem.Name = "사용자정보수정ToolStripMenuItem";
            사용자정보수정ToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            사용자정보수정ToolStripMenuItem.Text = "사용자 정보 수정(I)";
            사용자정보수정ToolStripMenuItem.Click += 사용자정보수정ToolStripMenuItem_Click;
            // 
            // 도움말HToolStripMenuItem
            // 
            도움말HToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 도움말HToolStripMenuItem1, 업데이트ToolStripMenuItem });
            도움말HToolStripMenuItem.Name = "도움말HToolStripMenuItem";
            도움말HToolStripMenuItem.Size = new System.Drawing.Size(72, 20);
            도움말HToolStripMenuItem.Text = "도움말(&H)";
            // 
            // 도움말HToolStripMenuItem1
            // 
            도움말HToolStripMenuItem1.Name = "도움말HToolStripMenuItem1";
            도움말HToolStripMenuItem1.Size = new System.Drawing.Size(131, 22);
            도움말HToolStripMenuItem1.Text = "도움말((&H)";
            도움말HToolStripMenuItem1.Click += 도움말HToolStripMenuItem1_Click;
            // 
            // 업데이트ToolStripMenuItem
            // 
            업데이트ToolStripMenuItem.Name = "업데이트ToolStripMenuItem";
            업데이트ToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            업데이트ToolStripMenuItem.Text = "업데이트";
            업데이트ToolStripMenuItem.Click += 업데이트ToolStripMenuItem_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1084, 493);
            Controls.Add(splitContainer1);
            Controls.Add(progressBar1);
            Controls.Add(menuStrip1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            MinimumSize = new System.Drawing.Size(1000, 300);
            Name = "Form1";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Form1";
            FormClosed += Form1_FormClosed;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel1.PerformLayout();
            splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer3).EndInit();
            splitContainer3.ResumeLayout(false);
            splitContainer4.Panel1.ResumeLayout(false);
            splitContainer4.Panel1.PerformLayout();
            splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer4).EndInit();
            splitContainer4.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.Label lbl_UserPoints;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 파일FToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 종료XToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 설정ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 패스워드변경CToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 도움말HToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 도움말HToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 사용자정보수정ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 업데이트ToolStripMenuItem;
        private System.Windows.Forms.Label label4;
    }
}
