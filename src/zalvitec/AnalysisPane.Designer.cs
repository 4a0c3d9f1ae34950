namespace zalvitec
{
    partial class AnalysisPane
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalysisPane));
            this.gridResults = new System.Windows.Forms.DataGridView();
            this.btnCancel = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblProgressInfo = new System.Windows.Forms.Label();
            this.btnGenerateStats = new System.Windows.Forms.Button();
            this.btnTagCloud = new System.Windows.Forms.Button();
            this.btnNewSheet = new System.Windows.Forms.Button();
            this.btnPaste = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.PictureBox();
            this.btnHome = new System.Windows.Forms.Button();
            this.imgLegend1 = new System.Windows.Forms.PictureBox();
            this.btnKeywordAnalysis = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLegend1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridResults
            // 
            this.gridResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridResults.BackgroundColor = System.Drawing.Color.White;
            this.gridResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridResults.DefaultCellStyle = dataGridViewCellStyle1;
            this.gridResults.GridColor = System.Drawing.Color.White;
            this.gridResults.Location = new System.Drawing.Point(0, 168);
            this.gridResults.Margin = new System.Windows.Forms.Padding(6);
            this.gridResults.Name = "gridResults";
            this.gridResults.RowHeadersVisible = false;
            this.gridResults.RowHeadersWidth = 10;
            this.gridResults.Size = new System.Drawing.Size(632, 1003);
            this.gridResults.TabIndex = 4;
            this.gridResults.DataSourceChanged += new System.EventHandler(this.gridResults_DataSourceChanged);
            this.gridResults.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridResults_CellContentClick);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Location = new System.Drawing.Point(315, 115);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.TabStop = true;
            this.btnCancel.Text = "cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnCancel_LinkClicked);
            // 
            // lblProgressInfo
            // 
            this.lblProgressInfo.AutoSize = true;
            this.lblProgressInfo.Location = new System.Drawing.Point(402, 115);
            this.lblProgressInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblProgressInfo.Name = "lblProgressInfo";
            this.lblProgressInfo.Size = new System.Drawing.Size(70, 25);
            this.lblProgressInfo.TabIndex = 11;
            this.lblProgressInfo.Text = "label1";
            this.lblProgressInfo.Visible = false;
            // 
            // btnGenerateStats
            // 
            this.btnGenerateStats.BackColor = System.Drawing.Color.Transparent;
            this.btnGenerateStats.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnGenerateStats.Enabled = false;
            this.btnGenerateStats.FlatAppearance.BorderSize = 0;
            this.btnGenerateStats.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGenerateStats.Image = global::zalvitec.Properties.Resources.chart_ico;
            this.btnGenerateStats.Location = new System.Drawing.Point(519, 8);
            this.btnGenerateStats.Name = "btnGenerateStats";
            this.btnGenerateStats.Size = new System.Drawing.Size(88, 84);
            this.btnGenerateStats.TabIndex = 13;
            this.btnGenerateStats.UseVisualStyleBackColor = false;
            this.btnGenerateStats.Click += new System.EventHandler(this.btnGenerateStats_Click);
            // 
            // btnTagCloud
            // 
            this.btnTagCloud.BackColor = System.Drawing.Color.Transparent;
            this.btnTagCloud.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTagCloud.Enabled = false;
            this.btnTagCloud.FlatAppearance.BorderSize = 0;
            this.btnTagCloud.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTagCloud.Image = global::zalvitec.Properties.Resources.tagcloud;
            this.btnTagCloud.Location = new System.Drawing.Point(420, 8);
            this.btnTagCloud.Name = "btnTagCloud";
            this.btnTagCloud.Size = new System.Drawing.Size(88, 84);
            this.btnTagCloud.TabIndex = 12;
            this.btnTagCloud.UseVisualStyleBackColor = true;
            this.btnTagCloud.Click += new System.EventHandler(this.btnTagCloud_Click);
            // 
            // btnNewSheet
            // 
            this.btnNewSheet.BackColor = System.Drawing.Color.Transparent;
            this.btnNewSheet.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNewSheet.Enabled = false;
            this.btnNewSheet.FlatAppearance.BorderSize = 0;
            this.btnNewSheet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNewSheet.Image = global::zalvitec.Properties.Resources.newSheet;
            this.btnNewSheet.Location = new System.Drawing.Point(220, 8);
            this.btnNewSheet.Name = "btnNewSheet";
            this.btnNewSheet.Size = new System.Drawing.Size(88, 84);
            this.btnNewSheet.TabIndex = 10;
            this.btnNewSheet.UseVisualStyleBackColor = true;
            this.btnNewSheet.Click += new System.EventHandler(this.btnNewSheet_Click);
            // 
            // btnPaste
            // 
            this.btnPaste.BackColor = System.Drawing.Color.Transparent;
            this.btnPaste.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPaste.Enabled = false;
            this.btnPaste.FlatAppearance.BorderSize = 0;
            this.btnPaste.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPaste.Image = global::zalvitec.Properties.Resources.cellPaste;
            this.btnPaste.Location = new System.Drawing.Point(115, 8);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(88, 84);
            this.btnPaste.TabIndex = 9;
            this.btnPaste.UseVisualStyleBackColor = true;
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // progressBar
            // 
            this.progressBar.Image = global::zalvitec.Properties.Resources.loading;
            this.progressBar.Location = new System.Drawing.Point(0, 112);
            this.progressBar.Margin = new System.Windows.Forms.Padding(6);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(298, 36);
            this.progressBar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.progressBar.TabIndex = 7;
            this.progressBar.TabStop = false;
            this.progressBar.Visible = false;
            // 
            // btnHome
            // 
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHome.FlatAppearance.BorderSize = 0;
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHome.Image = global::zalvitec.Properties.Resources.logo;
            this.btnHome.Location = new System.Drawing.Point(10, 5);
            this.btnHome.Margin = new System.Windows.Forms.Padding(0);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(88, 84);
            this.btnHome.TabIndex = 3;
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // imgLegend1
            // 
            this.imgLegend1.BackColor = System.Drawing.Color.White;
            this.imgLegend1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imgLegend1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.imgLegend1.ErrorImage = null;
            this.imgLegend1.Image = ((System.Drawing.Image)(resources.GetObject("imgLegend1.Image")));
            this.imgLegend1.InitialImage = ((System.Drawing.Image)(resources.GetObject("imgLegend1.InitialImage")));
            this.imgLegend1.Location = new System.Drawing.Point(0, 1168);
            this.imgLegend1.Margin = new System.Windows.Forms.Padding(40, 4, 40, 20);
            this.imgLegend1.Name = "imgLegend1";
            this.imgLegend1.Size = new System.Drawing.Size(632, 96);
            this.imgLegend1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgLegend1.TabIndex = 14;
            this.imgLegend1.TabStop = false;
            // 
            // btnKeywordAnalysis
            // 
            this.btnKeywordAnalysis.BackColor = System.Drawing.Color.Transparent;
            this.btnKeywordAnalysis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnKeywordAnalysis.Enabled = false;
            this.btnKeywordAnalysis.FlatAppearance.BorderSize = 0;
            this.btnKeywordAnalysis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnKeywordAnalysis.Image = ((System.Drawing.Image)(resources.GetObject("btnKeywordAnalysis.Image")));
            this.btnKeywordAnalysis.Location = new System.Drawing.Point(320, 8);
            this.btnKeywordAnalysis.Name = "btnKeywordAnalysis";
            this.btnKeywordAnalysis.Size = new System.Drawing.Size(88, 84);
            this.btnKeywordAnalysis.TabIndex = 15;
            this.btnKeywordAnalysis.UseVisualStyleBackColor = false;
            this.btnKeywordAnalysis.Click += new System.EventHandler(this.btnKeywordAnalysis_Click);
            // 
            // AnalysisPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnKeywordAnalysis);
            this.Controls.Add(this.imgLegend1);
            this.Controls.Add(this.btnGenerateStats);
            this.Controls.Add(this.btnTagCloud);
            this.Controls.Add(this.btnNewSheet);
            this.Controls.Add(this.btnPaste);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.gridResults);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.lblProgressInfo);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MinimumSize = new System.Drawing.Size(632, 500);
            this.Name = "AnalysisPane";
            this.Size = new System.Drawing.Size(632, 1264);
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLegend1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.DataGridView gridResults;
        private System.Windows.Forms.LinkLabel btnCancel;
        private System.Windows.Forms.PictureBox progressBar;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnPaste;
        private System.Windows.Forms.Button btnNewSheet;
        private System.Windows.Forms.Label lblProgressInfo;
        private System.Windows.Forms.Button btnTagCloud;
        private System.Windows.Forms.Button btnGenerateStats;
        private System.Windows.Forms.PictureBox imgLegend1;
        private System.Windows.Forms.Button btnKeywordAnalysis;
    }
}
