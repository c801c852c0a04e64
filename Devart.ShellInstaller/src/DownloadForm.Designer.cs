namespace Devart.ShellInstaller
{
  partial class DownloadForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadForm));
      this.pbDownload = new System.Windows.Forms.ProgressBar();
      this.lbDownload = new System.Windows.Forms.Label();
      this.btCancel = new System.Windows.Forms.Button();
      this.pnDownload = new System.Windows.Forms.Panel();
      this.pnError = new System.Windows.Forms.Panel();
      this.picError = new System.Windows.Forms.PictureBox();
      this.lbError = new System.Windows.Forms.Label();
      this.pnButtons = new System.Windows.Forms.Panel();
      this.pnDownload.SuspendLayout();
      this.pnError.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picError)).BeginInit();
      this.pnButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // pbDownload
      // 
      this.pbDownload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pbDownload.Location = new System.Drawing.Point(16, 22);
      this.pbDownload.Name = "pbDownload";
      this.pbDownload.Size = new System.Drawing.Size(352, 23);
      this.pbDownload.TabIndex = 0;
      // 
      // lbDownload
      // 
      this.lbDownload.AutoSize = true;
      this.lbDownload.Location = new System.Drawing.Point(15, 48);
      this.lbDownload.Name = "lbDownload";
      this.lbDownload.Size = new System.Drawing.Size(63, 13);
      this.lbDownload.TabIndex = 2;
      this.lbDownload.Text = "lbDownload";
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(297, 0);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 3;
      this.btCancel.Text = "&Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // pnDownload
      // 
      this.pnDownload.Controls.Add(this.pbDownload);
      this.pnDownload.Controls.Add(this.lbDownload);
      this.pnDownload.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnDownload.Location = new System.Drawing.Point(0, 0);
      this.pnDownload.Name = "pnDownload";
      this.pnDownload.Size = new System.Drawing.Size(384, 64);
      this.pnDownload.TabIndex = 4;
      // 
      // pnError
      // 
      this.pnError.Controls.Add(this.picError);
      this.pnError.Controls.Add(this.lbError);
      this.pnError.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnError.Location = new System.Drawing.Point(0, 64);
      this.pnError.Name = "pnError";
      this.pnError.Size = new System.Drawing.Size(384, 48);
      this.pnError.TabIndex = 5;
      this.pnError.Visible = false;
      // 
      // picError
      // 
      this.picError.Image = ((System.Drawing.Image)(resources.GetObject("picError.Image")));
      this.picError.Location = new System.Drawing.Point(12, 6);
      this.picError.Name = "picError";
      this.picError.Size = new System.Drawing.Size(32, 32);
      this.picError.TabIndex = 3;
      this.picError.TabStop = false;
      // 
      // lbError
      // 
      this.lbError.Location = new System.Drawing.Point(50, 12);
      this.lbError.Name = "lbError";
      this.lbError.Size = new System.Drawing.Size(322, 17);
      this.lbError.TabIndex = 0;
      this.lbError.Text = "lbError";
      // 
      // pnButtons
      // 
      this.pnButtons.Controls.Add(this.btCancel);
      this.pnButtons.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnButtons.Location = new System.Drawing.Point(0, 112);
      this.pnButtons.Name = "pnButtons";
      this.pnButtons.Size = new System.Drawing.Size(384, 37);
      this.pnButtons.TabIndex = 6;
      // 
      // DownloadForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(384, 261);
      this.Controls.Add(this.pnButtons);
      this.Controls.Add(this.pnError);
      this.Controls.Add(this.pnDownload);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "DownloadForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Downloading Visual Studio Shell";
      this.pnDownload.ResumeLayout(false);
      this.pnDownload.PerformLayout();
      this.pnError.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.picError)).EndInit();
      this.pnButtons.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ProgressBar pbDownload;
    private System.Windows.Forms.Label lbDownload;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Panel pnDownload;
    private System.Windows.Forms.Panel pnError;
    private System.Windows.Forms.Label lbError;
    private System.Windows.Forms.Panel pnButtons;
    private System.Windows.Forms.PictureBox picError;
  }
}
