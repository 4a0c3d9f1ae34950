namespace zalvitec
{
    partial class FormCategoryOptions
    {
        private void InitializeComponent()
        {
            this.chkAutoCats = new System.Windows.Forms.CheckBox();
            this.chkUserCats = new System.Windows.Forms.CheckBox();
            this.chkDoNotShow = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.chkAutoCats.Location = new System.Drawing.Point(12, 12);
            this.chkAutoCats.Name = "chkAutoCats";
            this.chkAutoCats.Size = new System.Drawing.Size(230, 20);
            this.chkAutoCats.Text = "Show auto categories";
            this.chkUserCats.Location = new System.Drawing.Point(12, 38);
            this.chkUserCats.Name = "chkUserCats";
            this.chkUserCats.Size = new System.Drawing.Size(230, 20);
            this.chkUserCats.Text = "Show user categories";
            this.chkDoNotShow.Location = new System.Drawing.Point(12, 74);
            this.chkDoNotShow.Name = "chkDoNotShow";
            this.chkDoNotShow.Size = new System.Drawing.Size(230, 20);
            this.chkDoNotShow.Text = "Don't show this again";
            this.btnOK.Location = new System.Drawing.Point(86, 108);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(167, 108);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(254, 143);
            this.Controls.Add(this.chkAutoCats);
            this.Controls.Add(this.chkUserCats);
            this.Controls.Add(this.chkDoNotShow);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCategoryOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Categorisation Options";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox chkAutoCats;
        private System.Windows.Forms.CheckBox chkUserCats;
        private System.Windows.Forms.CheckBox chkDoNotShow;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
