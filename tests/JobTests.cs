using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace Miroro.Tests
{
    // Each test starts the program as a user does (Program.Main) on the stand-ins in stubs/ and plays its steps,
    // each polled until it holds. Message boxes are read as "caption|text" and, after a moment, closed, answered No.
    [TestFixture]
    public class JobTests
    {
        /// <summary>
        /// Two folders up from the test assembly's folder, which is taken as the folder holding
        /// stubs and tests.
        /// </summary>
        static readonly string Root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../..");
        /// <summary>
        /// Message boxes closed during the current test, in the order they were closed; SetUp gives
        /// each test a new list.
        /// </summary>
        List<string> boxes;

        [SetUp]
        public void SetUp()
        {
            this.boxes = new List<string>();
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Environment.SetEnvironmentVariable("WEB_ROOT", Root + "/stubs/web");
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", Root + "/stubs/gps");
        }

        [Test]
        public void StartReachesKlar()
        {
            // Passes once the form is idle and its cancel button is enabled.
            this.Run(10, Ready, f => Get<Button>(f, "cancelButton").Enabled);
        }

        [TestCase("deviceInfoText", "Infotekst ble ikke funnet!")]
        [TestCase("verifyGPS", "Et av de andre objektene ble ikke funnet")]
        [TestCase("withAudio", "Et av de andre objektene ble ikke funnet")]
        public void StartFailsWhenThePageLacksAnElement(string id, string message)
        {
            string site = CopyOf(Root + "/stubs/web");
            string page = site + "/www.miroro.example/garminWrite/pindex.html";
            // Drops every line of the copied page that contains the id in double quotes, so the
            // element with that id is missing from the page. The files under stubs stay untouched.
            File.WriteAllLines(page, File.ReadAllLines(page).Where(line => !line.Contains("\"" + id + "\"")));
            Environment.SetEnvironmentVariable("WEB_ROOT", site);
            // The last step clicks the audio picture after initialisation has failed, so the test
            // also fails if that click throws.
            this.Run(10, f => Status(f) == "Initialisering feilet", f => this.boxes.Count == 1, f => Click(Get<PictureBox>(f, "picWithAudio")));
            // The box has an empty caption, so the string starts with the bar.
            Assert.AreEqual("|" + message, this.boxes[0]);
        }

        [Test]
        public void AudioChoiceChecksTheRadioInThePage()
        {
            // Each choice must check its radio in the page and highlight its own picture and label
            // together, while the other choice's radio, picture and label are cleared.
            this.Run(10, Ready,
                f => Click(Get<PictureBox>(f, "picWithoutAudio")),
                f => Chosen(f, "withoutAudio", "picWithoutAudio", "lblUtenLyd") && !Chosen(f, "withAudio", "picWithAudio", "lblMedLyd"),
                f => Click(Get<PictureBox>(f, "picWithAudio")),
                f => Chosen(f, "withAudio", "picWithAudio", "lblMedLyd") && !Chosen(f, "withoutAudio", "picWithoutAudio", "lblUtenLyd"));
        }

        [Test]
        public void CancelClosesTheWindow()
        {
            // The form disposes itself here, so Run skips its own Close; closing the main form
            // already ends Application.Run.
            this.Run(10, Ready, f => Click(Get<Button>(f, "cancelButton")), f => f.IsDisposed);
        }

        [TestCase("3812345678")]
        [TestCase("381234567")]
        public void InstallWithAGpsThatIsNoSubscriberGivesTheLicenceWarning(string id)
        {
            string gps = CopyOf(Root + "/stubs/gps");
            // The first case leaves the device file as it is, and the second puts a shorter id in
            // its place. In both, the status must end with that id and the licence box must quote
            // it.
            File.WriteAllText(gps + "/Garmin/GarminDevice.xml", File.ReadAllText(gps + "/Garmin/GarminDevice.xml").Replace("3812345678", id));
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", gps);
            this.Run(20, Ready, Install, f => Status(f).StartsWith("Verifiserer ID:") && Status(f).EndsWith(" " + id), f => this.boxes.Count == 1, Ready);
            StringAssert.StartsWith("Lisens|Ditt GPS serialnummer ble ikke funnet", this.boxes[0]);
            StringAssert.EndsWith("oppgi gps serialnummer: " + id, this.boxes[0]);
        }

        [Test]
        public void InstallWithoutAGpsSaysSoAndGoesBack()
        {
            // CopyOf with no folders returns a new empty folder. GARMIN_DEVICE is therefore set,
            // but the folder has no Garmin/GarminDevice.xml, so no device is read.
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", CopyOf());
            DateTime end = DateTime.MaxValue;
            // The fifth step sets end one second ahead and holds at once, and the sixth waits
            // until that time. The run therefore lasts a further second, and the assert below then
            // requires that no second box appeared in that time.
            this.Run(20, Ready, Install, f => this.boxes.Count == 1, Ready, f => (end = DateTime.Now.AddSeconds(1)) > DateTime.Now, f => DateTime.Now > end);
            CollectionAssert.AreEqual(new[] { "Informasjon|Fant ingen tilkoblede GPS enheter.\nVennligst sett inn GPS enhet og prøv igjen." }, this.boxes);
        }

        [Test]
        public void InstallWithoutThePluginOffersTheDownload()
        {
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", null);
            this.Run(60, Ready, Install, f => this.boxes.Count == 1, Ready);
            StringAssert.StartsWith("Spørsmål|Garmin Communicator plugin er enten ikke installert", this.boxes[0]);
        }

        [Test]
        public void SubscriberGetsTheDataWrittenToTheGps()
        {
            string gps = CopyOf(Root + "/stubs/gps");
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", gps);
            // tests/site is copied over stubs/web into the same folder, so its files replace any
            // with the same relative path.
            Environment.SetEnvironmentVariable("WEB_ROOT", CopyOf(Root + "/stubs/web", Root + "/tests/site"));
            this.Run(30, Ready, Install,
                f => Status(f) == "Laster opp til enhet" && Get<ToolStripProgressBar>(f, "progress").Value == 100,
                f => this.boxes.Count == 1 && Get<ToolStripProgressBar>(f, "progress").Value == 100);
            StringAssert.StartsWith("Miroro.example|Gratulerer.", this.boxes[0]);
            FileAssert.AreEqual(Root + "/tests/site/www.miroro.example/garminWrite/fotoboks.gpi", gps + "/Garmin/POI/fotoboks.gpi");
        }

        [Test]
        public void WritePageWithoutAGpsGivesTheError()
        {
            Environment.SetEnvironmentVariable("GARMIN_DEVICE", CopyOf());
            Environment.SetEnvironmentVariable("WEB_ROOT", CopyOf(Root + "/stubs/web", Root + "/tests/site"));
            // Navigates straight to the write page and skips the install flow; the step returns
            // true so that Run moves on.
            this.Run(20, Ready, f => { Get<WebBrowser>(f, "browser").Navigate("http://www.miroro.example/garminWrite/verifiser.php"); return true; }, f => this.boxes.Count == 1);
            Assert.AreEqual("Feil|Ingen enheter ble funnet. Vennligst prøv igjen.", this.boxes[0]);
        }

        /// <summary>
        /// The idle state that tests wait for before acting, and return to after a box closes.
        /// </summary>
        static bool Ready(frmMain form)
        {
            return Status(form) == "Klar" && Get<Button>(form, "installButton").Enabled;
        }

        static bool Install(frmMain form)
        {
            return Click(Get<Button>(form, "installButton"));
        }

        static string Status(frmMain form)
        {
            return Get<ToolStripStatusLabel>(form, "lblStatus").Text;
        }

        static bool Chosen(frmMain form, string radio, string picture, string label)
        {
            return Get<WebBrowser>(form, "browser").Document.GetElementById(radio).GetAttribute("checked") == "checked"
                && Get<PictureBox>(form, picture).BackColor == Color.LightYellow && Get<Label>(form, label).Font.Bold;
        }

        static bool Click(Control control)
        {
            // Raises the Click event as a user's click would, without needing a visible control or
            // a mouse. Returns true so that it can serve as a step.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            return true;
        }

        static T Get<T>(frmMain form, string name)
        {
            // A name that no field has gives a null FieldInfo, and the NullReferenceException that
            // follows is caught by Run as a failure.
            return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static string CopyOf(params string[] folders)
        {
            string copy = Path.GetTempPath() + "/miroro-" + Guid.NewGuid();
            Directory.CreateDirectory(copy);
            foreach (string folder in folders)
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    // Keeps each file's path relative to its folder. For example, folder
                    // /r/stubs/web and file /r/stubs/web/a/b.html give copy + "/a/b.html". A later
                    // folder overwrites the files it shares with an earlier one.
                    string target = copy + file.Substring(folder.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            }
            return copy;
        }

        void Run(int seconds, params Func<frmMain, bool>[] steps)
        {
            int step = 0;
            frmMain form = null;
            Exception failure = null;
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The timer is created on this thread, so its ticks run on the message loop that the
            // program's Application.Run starts below. Every 50 ms it retries the step that did not
            // hold.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The form is looked up on each tick until it shows up in OpenForms, then kept.
                form = form ?? Application.OpenForms.OfType<frmMain>().FirstOrDefault();
                try
                {
                    // As many steps as hold in one tick are passed at once; the first that returns
                    // false waits for the next tick.
                    while (form != null && step < steps.Length && steps[step](form))
                    {
                        step++;
                    }
                    // The message reports the step reached, the status text and the boxes seen so
                    // far.
                    Assert.That(DateTime.Now < end, "Steg {0} ble ikke nådd; status '{1}', meldinger: {2}", step, form == null ? null : Status(form), string.Join(" / ", this.boxes));
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                    // Only the first exception is kept. Setting step to the end lets the tick
                    // below close the form, and the failure is rethrown once the loop ends.
                    step = steps.Length;
                }
                List<Form> open = Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToList();
                // Every window other than the main form is treated as a message box. Its Tag
                // stores a time 1.5 s after it was first seen, and it is answered only after that
                // time.
                foreach (Form box in open.Where(f => DateTime.Now > (DateTime)(f.Tag = f.Tag ?? DateTime.Now.AddSeconds(1.5))))
                {
                    // msgbox_text is a private field of Mono's message box form; when a box lacks
                    // it, the form's ToString is recorded instead.
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    this.boxes.Add(box.Text + "|" + (text == null ? box.ToString() : text.GetValue(box)));
                    // Setting DialogResult on a modal form closes it, and the call that showed it
                    // returns No.
                    box.DialogResult = DialogResult.No;
                }
                // The form is closed only after every step has held and no box is still open;
                // ExitThread then ends the message loop so that the entry point returns.
                if (step == steps.Length && open.Count == 0 && form != null && !form.IsDisposed)
                {
                    form.Close();
                    Application.ExitThread();
                }
            };
            timer.Start();
            // Runs Main on this thread and blocks until the message loop ends.
            typeof(frmMain).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();
            if (failure != null)
            {
                throw failure;
            }
            // If the form closed on its own before the last step held, step is still short of the
            // count, so this assert fails.
            Assert.AreEqual(steps.Length, step, "Vinduet lukket seg for tidlig");
        }
    }
}
