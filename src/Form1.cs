/*
 * Updates an application in the working directory by comparing a remote version string with the
 * local version.txt. The constructor starts an asynchronous string download; its completion
 * handler either stops, or starts a file download on the same WebClient. The progress handler
 * drives the bar, and the file-completion handler extracts the zip, records the new version and
 * deletes the zip.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace GSCStudioUpdater
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// A single client serves both the version check and the zip download, so the file handlers
        /// are attached only once a file download starts.
        /// </summary>
        WebClient client = new WebClient();

        public Form1()
        {
            InitializeComponent();
            label1.Text = "Checking for updates";
            button1.Enabled = false;
            client.DownloadStringCompleted += Client_DownloadStringCompleted;
            // The environment variable overrides the built-in version URL.
            client.DownloadStringAsync(new Uri(Environment.GetEnvironmentVariable("UPDATER_VERSION_URL") ?? "https://updates.example/apps/GSCStudio/version.txt"));
        }

        private void Client_DownloadStringCompleted(object? sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Unable to check for updates.");
                this.Close();
                return;
            }
            // With no local version.txt, any remote version is treated as new.
            if (!File.Exists(Environment.CurrentDirectory + "/version.txt"))
            {
                if (MessageBox.Show("Updater will download the latest version avaliable.", "Unable to check version details.", MessageBoxButtons.OK) == DialogResult.OK)
                {
                    client.DownloadFileCompleted += Client_DownloadFileCompleted;
                    client.DownloadProgressChanged += Client_DownloadProgressChanged;
                    // The remote text is split on '|' as version|zipUrl; for "2.1|x", "2.1" is
                    // passed as user state so it can be saved after extraction.
                    client.DownloadFileAsync(new Uri(e.Result.Split('|')[1]), Environment.CurrentDirectory + "/update.zip", e.Result.Split('|')[0]);
                }
                return;
            }
            // This is an exact comparison, so a trailing newline in either string counts as a
            // different version and triggers a download.
            if (File.ReadAllText(Environment.CurrentDirectory + "/version.txt") == e.Result.Split('|')[0])
            {
                MessageBox.Show("You have the latest version installed");
                this.Close();
                return;
            }
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
            client.DownloadProgressChanged += Client_DownloadProgressChanged;
            client.DownloadFileAsync(new Uri(e.Result.Split('|')[1]), Environment.CurrentDirectory + "/update.zip", e.Result.Split('|')[0]);
        }

        private void Client_DownloadProgressChanged(object? sender, DownloadProgressChangedEventArgs e)
        {
            // The marquee style set in the designer is replaced once real percentages arrive.
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.Value = e.ProgressPercentage;
            label1.Text = "Downloading update...";
        }

        private void Client_DownloadFileCompleted(object? sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Unable to download the update.");
                this.Close();
                return;
            }
            string inFile = Environment.CurrentDirectory + "/update.zip";
            string outPath = Environment.CurrentDirectory;
            FastZip fastZip = new FastZip();
            label1.Text = "Extracting update..";
            fastZip.ExtractZip(inFile, outPath, null);
            // UserState holds the version passed to DownloadFileAsync, written only after
            // extraction succeeds.
            StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "/version.txt");
            sw.Write(e.UserState);
            sw.Close();
            File.Delete(Environment.CurrentDirectory + "/update.zip");
            label1.Text = "Update Finished";
            button1.Enabled = true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
