/*
 * End-to-end tests for the updater form. A static constructor zips a two-file folder and starts a
 * background HTTP listener that serves the zip at /update.zip and a version manifest at every
 * other path. Each test sets the URL in an environment variable, moves into a fresh current folder
 * and optionally seeds version.txt. Run then pumps the form's message loop with a timer that
 * dismisses dialogs, clicks OK once and enforces a timeout. Assertions then inspect the files left
 * in that folder and the clicked and timedOut flags.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace GSCStudioUpdater.Tests
{
    // Runs the real form against an update server on 127.0.0.1 that serves version 2.0
    // and a zip of a.txt and sub/b.txt, in a new current folder for each test.
    public class Form1Tests
    {
        Form1 form;
        Label label;
        ProgressBar bar;
        Button ok;
        /// <summary>
        /// These are set by the timer in Run and read by the assertions afterwards.
        /// </summary>
        bool clicked, timedOut;

        static Form1Tests()
        {
            string source = NewFolder();
            File.WriteAllText(Path.Combine(source, "a.txt"), "a");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
            MemoryStream zip = new MemoryStream();
            // Recursion is on so the sub folder's file is zipped too, with entry names relative to
            // the source folder.
            new FastZip().CreateZip(zip, source, true, null, null);
            byte[] update = zip.ToArray();
            // Manifest format is version, a pipe, then the download URL.
            byte[] manifest = Encoding.ASCII.GetBytes("2.0|http://127.0.0.1:8766/update.zip");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8766/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // Any path other than the zip, including /version.txt, gets the manifest.
                    byte[] body = context.Request.Url.AbsolutePath == "/update.zip" ? update : manifest;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        void Start(string localVersion, string url = "http://127.0.0.1:8766/version.txt")
        {
            // The URL reaches the form through a process-wide variable, so it must be set before
            // the form is built.
            Environment.SetEnvironmentVariable("UPDATER_VERSION_URL", url);
            // Relative paths used by Start and AssertExtracted resolve against this folder, so
            // each test starts empty.
            Environment.CurrentDirectory = NewFolder();
            if (localVersion != null)
            {
                File.WriteAllText("version.txt", localVersion);
            }
            form = new Form1();
            // Single throws unless the form has exactly one control of that type.
            label = form.Controls.OfType<Label>().Single();
            bar = form.Controls.OfType<ProgressBar>().Single();
            ok = form.Controls.OfType<Button>().Single();
        }

        // Answers each message box with OK, clicks OK once it is enabled, and closes the form after 30 s.
        void Run()
        {
            DateTime start = DateTime.Now;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The list is copied first because closing a form changes OpenForms during the
                // loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    box.DialogResult = DialogResult.OK;
                }
                if (ok.Enabled && !clicked)
                {
                    clicked = true;
                    ok.PerformClick();
                }
                if (DateTime.Now - start > TimeSpan.FromSeconds(30))
                {
                    timedOut = true;
                    form.Close();
                }
            };
            timer.Start();
            // Blocks until the form closes; the timer ticks run inside this message loop.
            Application.Run(form);
            timer.Dispose();
        }

        static void AssertExtracted()
        {
            Assert.Equal("a", File.ReadAllText("a.txt"));
            Assert.Equal("b", File.ReadAllText(Path.Combine("sub", "b.txt")));
            Assert.Equal("2.0", File.ReadAllText("version.txt"));
            // The downloaded zip is expected to be deleted after extraction.
            Assert.False(File.Exists("update.zip"));
        }

        [Fact]
        public void NewerVersionIsDownloadedAndExtractedThenOkCloses()
        {
            Start("1.0");
            Assert.Equal("Checking for updates", label.Text);
            Assert.False(ok.Enabled);
            Run();
            AssertExtracted();
            Assert.Equal("Update Finished", label.Text);
            Assert.Equal(100, bar.Value);
            // clicked without timedOut means the form closed through OK rather than the 30 s
            // limit.
            Assert.True(clicked && !timedOut);
        }

        [Fact]
        public void SameVersionClosesWithoutDownloading()
        {
            Start("2.0");
            Run();
            // The form must close by itself, with OK never enabled.
            Assert.False(clicked || timedOut);
            Assert.False(File.Exists("a.txt") || File.Exists("update.zip"));
            Assert.Equal("2.0", File.ReadAllText("version.txt"));
        }

        [Fact]
        public void FirstRunDownloadsTheLatestVersion()
        {
            // No version.txt is written, so there is no local version.
            Start(null);
            Run();
            AssertExtracted();
        }

        // Nothing listens on 127.0.0.1:8767: the first case fails the check, the second the download.
        [Theory]
        [InlineData("http://127.0.0.1:8767/version.txt")]
        [InlineData("broken.txt")]
        public void FailureIsReportedAndKeepsTheOldVersion(string url)
        {
            string manifest = Path.Combine(NewFolder(), "broken.txt");
            File.WriteAllText(manifest, "2.0|http://127.0.0.1:8767/update.zip");
            // An absolute URL replaces the base, while "broken.txt" resolves to the file URI of
            // the manifest written above.
            Start("1.0", new Uri(new Uri(manifest), url).AbsoluteUri);
            Run();
            Assert.False(clicked || timedOut);
            Assert.False(File.Exists("a.txt"));
            Assert.Equal("1.0", File.ReadAllText("version.txt"));
        }
    }
}
