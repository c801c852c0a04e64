/*
 * Downloads the installer of each waiting product in turn through one WebClient, showing combined
 * progress and, on failure, links for manual download. The constructor deletes old temp files and
 * checks free disk space before the first download starts. Each finished download moves its temp
 * file to the final path, marks the product Downloaded and starts the next Waiting product. Result
 * tells the caller the outcome: Ok after the last file, DownloadCanceled on cancel, or
 * DownloadFailed or InstallationFailed when the error panel is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Drawing;

namespace Devart.ShellInstaller
{
  internal partial class DownloadForm : Form
  {
    /// <summary>
    /// CreateParams adds this extended style while TopMost is true, so the window is created
    /// topmost; the Shown handler then turns TopMost off.
    /// </summary>
    private const int WS_EX_TOPMOST = 0x00000008;

    private WebClient _downloader;
    private List<Product> _productsToDownload;
    private Product _downloadingProduct;

    public DownloadForm(IEnumerable<Product> productsToDownload)
    {
      _productsToDownload = new List<Product>(productsToDownload);
      InitializeComponent();
      TopMost = true;

      Shown += (sender, e) => { TopMost = false; };
      MinimumSize = new Size(Size.Width, 0);
      MaximumSize = new Size(Size.Width, 1000);
      lbError.MaximumSize = new Size(lbError.Width, 0);
      lbError.AutoSize = true;
      lbDownload.Text = "Connecting...";

      _downloader = new WebClient();
      _downloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Downloader_DownloadProgressChanged);
      _downloader.DownloadFileCompleted += new AsyncCompletedEventHandler(Downloader_DownloadFileCompleted);
      FormClosing += new FormClosingEventHandler(DownloadForm_FormClosing);

      // When the check fails, ShowError has already switched the form to its error panel and no
      // download is started.
      if (CheckDiskSpace())
        NextDownload();
    }

    public InstallerResult Result { get; set; }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        if (TopMost)
          cp.ExStyle |= WS_EX_TOPMOST;
        return cp;
      }
    }

    private bool CheckDiskSpace()
    {
      long requiredSize = 0;
      foreach (var product in _productsToDownload)
      {
        Installer.SafeDelete(product.InstallerTempPath);
        requiredSize += product.InstallerSize;
      }

      // Only the drive of the first product's installer path is checked, so the list must hold at
      // least one product.
      var drive = Path.GetPathRoot(_productsToDownload[0].InstallerPath);
      var freeSize = GetFreeSize(drive);
      // A result of -1 means the drive was not found or not ready, and the check passes; otherwise
      // a 50 MB margin is required on top of the byte sizes.
      if (freeSize < 0 || freeSize >= requiredSize + 50 * 1024 * 1024)
        return true;

      // The message is given in megabytes, e.g. products needing 100 and 200 MB report 350 MB with
      // the margin.
      requiredSize = 0;
      foreach (var product in _productsToDownload)
        requiredSize += product.MegaBytesRequired;
      requiredSize += 50;

      var errorText = string.Format(CultureInfo.InvariantCulture, "There is not enough free space on partition {0}" + Environment.NewLine +
        "A total of {1} megabytes (MB) of free disk space is required." + Environment.NewLine +
        "Try Disk Cleanup and then restart the installation.",
        drive.TrimEnd(Path.DirectorySeparatorChar), requiredSize);

      Result = InstallerResult.InstallationFailed;
      ShowError(errorText);

      return false;
    }

    private long GetFreeSize(string driveName)
    {
      foreach (DriveInfo drive in DriveInfo.GetDrives())
        if (drive.IsReady && String.Equals(drive.Name, driveName, StringComparison.InvariantCultureIgnoreCase))
          return drive.TotalFreeSpace;
      return -1;
    }

    private void DownloadForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Closing while busy is refused; CancelAsync then raises the completion event with Cancelled
      // set, which deletes the temp file and calls Close again once the client is idle.
      if (_downloader.IsBusy)
        e.Cancel = true;
      _downloader.CancelAsync();
    }

    private bool NextDownload()
    {
      _downloadingProduct = null;
      // Takes the first Waiting product in list order; returns false when none is left.
      foreach (var product in _productsToDownload)
        if (product.State == ProductState.Waiting)
        {
          _downloadingProduct = product;
          break;
        }

      if (_downloadingProduct == null)
        return false;

      _downloader.DownloadFileAsync(new Uri(_downloadingProduct.DownloadLink), _downloadingProduct.InstallerTempPath);
      return true;
    }

    private void Downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      long downloaded = e.BytesReceived;
      long total = e.TotalBytesToReceive;
      // A larger size reported by the server replaces the stored size, so later totals use it.
      if (total > _downloadingProduct.InstallerSize)
        _downloadingProduct.InstallerSize = total;

      // Finished products count as downloaded and every other product counts toward the total,
      // e.g. 100 MB done, 20 of 50 MB current and 30 MB waiting give 120 of 180 MB, 66%.
      foreach (var product in _productsToDownload)
        if (product != _downloadingProduct)
        {
          if (product.State == ProductState.Downloaded)
            downloaded += product.InstallerSize;
          total += product.InstallerSize;
        }

      lbDownload.Text = string.Format(CultureInfo.InvariantCulture, "Downloaded {0:0.00} of {1:0.00} MB", (double)downloaded / (1024 * 1024), (double)total / (1024 * 1024));
      int progress = total > 0 ? (int)(100 * downloaded / total) : 0;
      pbDownload.Value = Math.Max(pbDownload.Minimum, Math.Min(pbDownload.Maximum, progress));
    }

    private void Downloader_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      if (e.Cancelled)
      {
        Installer.SafeDelete(_downloadingProduct.InstallerTempPath);
        Result = InstallerResult.DownloadCanceled;
        Close();
        return;
      }

      if (e.Error != null)
      {
        // The form stays open on the error panel and no further download starts.
        Result = InstallerResult.DownloadFailed;
        ShowError(e.Error.Message);
        return;
      }

      // The file reaches InstallerPath only after a complete download.
      File.Move(_downloadingProduct.InstallerTempPath, _downloadingProduct.InstallerPath);
      _downloadingProduct.State = ProductState.Downloaded;

      if (!NextDownload()) // last file downloaded
      {
        Result = InstallerResult.Ok;
        Close();
      }
    }

    private void ShowError(string error)
    {
      SuspendLayout();
      pnDownload.Visible = false;
      pnError.Visible = true;
      lbError.Text = error + Environment.NewLine + Environment.NewLine +
        "You can download missing files manually:";
      btCancel.Text = "&Close";
      AcceptButton = btCancel;

      // Links are stacked from 13 px below the error text, 3 px apart, and the panel grows to fit
      // the last one.
      int y = lbError.Bottom + 13;
      foreach (Product product in _productsToDownload)
      {
        // Temp files of all products are removed; files already moved to InstallerPath stay.
        Installer.SafeDelete(product.InstallerTempPath);
        var link = new LinkLabel();
        link.AutoSize = true;
        link.Text = product.DownloadLink;
        link.LinkClicked += (sender, e) => Process.Start(product.DownloadLink);
        link.Location = new Point(lbError.Left, y);
        y = link.Bottom + 3;
        link.Parent = pnError;
      }

      if (pnError.Height < y)
        pnError.Height = y;

      ResumeLayout(true);
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
      Close();
    }
  }
}
