using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;

namespace Radio2MP3Project
{
    /// <summary>
    /// Provides a window that should be used for downloading a new version of JukeRec.
    /// </summary>
    public partial class UpgradeApplication : Window
    {
        /// <summary>
        /// This stays false unless the download finishes with no error and no cancellation. Read it
        /// after the window closes to learn the outcome.
        /// </summary>
        public bool isOk = false;
        /// <summary>
        /// Create and initialize the UpgradeApplication class.
        /// </summary>
        public UpgradeApplication()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires when Ok is pressed. Begins download process of new JukeRec.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            WebClient client = new WebClient();

            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Completed);
            client.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(ProgressChanged);

            // Licensed copies fetch the Pro build and trial copies fetch the trial build, and each
            // is saved to its own local path.
            if (GlobalClass.isTrial == false)
            {
                client.DownloadFileAsync(new Uri(GlobalClass.downloadLocationPro), GlobalClass.updateLocationPro);
            }
            else
            {
                client.DownloadFileAsync(new Uri(GlobalClass.downlodLocationTrial), GlobalClass.updateLocationTrial);
            }

            // Both buttons are disabled once the download starts, so it cannot be started twice or
            // the window closed with No mid-download.
            this.btnOk.IsEnabled = false;
            this.btnNo.IsEnabled = false;

        }

        /// <summary>
        /// Fires when No is pressed. Closes the UpgradeApplication.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fires when progress is made during the download process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // WebClient raises this on the thread that started the download, so the progress bar
            // can be set directly.
            this.progressDownload.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Fires when the download process is complete.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The window closes on every outcome, including a failed download.
            this.isOk = e.Error == null && !e.Cancelled;
            this.Close();
            
        }
    }
}
