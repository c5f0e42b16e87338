/*
 * Drives a web page inside an embedded browser control so that a hosted page can write data to a
 * GPS device, with native buttons, a status label and a progress bar standing in for the page's
 * own controls. When the start page finishes loading, handles to its key elements are cached in
 * fields; the install button clicks the page's find-devices element, polls until a device is
 * detected, then clicks its verify element. Loading the verify page starts a one-second timer that
 * reads progress text from the page, and loading a third page reports a licence failure and
 * returns to the start page.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Miroro
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Element handles from the start page, assigned in Browser_DocumentCompleted and used
        /// later by the button and picture click handlers to trigger the page's own controls.
        /// </summary>
        HtmlElement findDevicesButton = null ;
        HtmlElement deviceSelect = null ;
        HtmlElement withAudioElement = null ;
        HtmlElement withoutAudioElement = null ;
        HtmlElement verifyGpsButton = null ;
        HtmlElement infoTextElement = null ;
        /// <summary>
        /// Held in a field so a later load of the verify page can dispose the previous polling
        /// timer before creating a new one.
        /// </summary>
        Timer verifyTimer = null;

        /// <summary>
        /// Shared by both picture click handlers, which swap these fonts between the two labels to
        /// mark the selected choice.
        /// </summary>
        Font fSelected = new Font("Tahoma", 12, FontStyle.Bold);
        Font fNormal = new Font("Tahoma", 12, FontStyle.Regular);
        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            this.browser.DocumentCompleted += Browser_DocumentCompleted;

            // Subscribing before navigating ensures the first DocumentCompleted for the start page
            // is handled.
            this.browser.Navigate("http://www.miroro.example/garminWrite/pindex.html");
        }

        void InjectAlertBlocker()
        {
            HtmlElement head = this.browser.Document.GetElementsByTagName("head")[0];
            HtmlElement scriptEl = this.browser.Document.CreateElement("script");
            // Replaces window.alert with a no-op, so alerts raised by the page's scripts do not
            // open modal boxes inside the hosted browser.
            scriptEl.SetAttribute("text", "window.alert = function () { }");
            head.AppendChild(scriptEl);
        }

        private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // URLs are compared as exact strings, so a page whose address differs in any
            // character, such as an added query string, matches none of the three branches.
            if (e.Url.ToString().Equals("http://www.miroro.example/garminWrite/pindex.html"))
            {
                InjectAlertBlocker();
                foreach (HtmlElement el in this.browser.Document.All)
                {
                    if (el.Id != null)
                    {
                        if (el.Id.Equals("findDevicesButton"))
                        {
                            findDevicesButton = el;
                        }
                        else if (el.Id.Equals("deviceSelect"))
                        {
                            deviceSelect = el;
                        }
                        else if (el.Id.Equals("withAudio"))
                        {
                            withAudioElement = el;
                        }
                        else if (el.Id.Equals("withoutAudio"))
                        {
                            withoutAudioElement = el;
                        }
                        else if (el.Id.Equals("verifyGPS"))
                        {
                            verifyGpsButton = el;
                        }
                        else if (el.Id.Equals("deviceInfoText"))
                        {
                            infoTextElement = el;
                        }

                    }
                }
                // Install is enabled only when all six elements were found, because the click
                // handlers call into them.
                if (infoTextElement != null && verifyGpsButton != null && withoutAudioElement != null && withAudioElement != null &&
                    deviceSelect != null && findDevicesButton != null)
                {

                    lblStatus.Text = "Klar";
                    installButton.Enabled = true;
                    cancelButton.Enabled = true;
                    
                }
                else
                {
                    lblStatus.Text = "Initialisering feilet";

                    // A missing info-text element gets its own message; any other missing element
                    // gets a general one.
                    if (infoTextElement == null)
                    {
                        MessageBox.Show("Infotekst ble ikke funnet!");
                    }
                    else
                    {
                        MessageBox.Show("Et av de andre objektene ble ikke funnet");
                    }
                }
            }
            else if (e.Url.ToString().Equals("http://www.miroro.example/garminWrite/verifiser.php"))
            {
                // Disposing the earlier timer keeps repeated visits to the verify page from
                // leaving several timers reading the same page.
                this.verifyTimer?.Dispose();
                Timer tickCheck = this.verifyTimer = new Timer();
                tickCheck.Interval = 1000;
                tickCheck.Tick += (checkSender, checkEvent) =>
                {
                    // The display element vanishes once the browser leaves the verify page, so the
                    // timer stops itself.
                    if (this.browser.Document.GetElementById("garminDisplay") == null)
                    {
                        tickCheck.Stop();
                        return;
                    }
                    string text = this.browser.Document.GetElementById("garminDisplay").InnerText;
                    // Takes one to three digits before a percent sign; for example "Sending to
                    // device 45 %" sets the bar to 45, and "250%" is clamped to 100.
                    Match percentText = Regex.Match(text, @"(\d{1,3})\s*%");
                    if (percentText.Success)
                    {
                        this.progress.Value = Math.Min(int.Parse(percentText.Groups[1].Value), 100);
                    }
                    if (text.ToLower().Contains("looking for"))
                    {
                        this.lblStatus.Text = "Ser etter tilkoblede enheter";
                    }
                    else if (text.ToLower().Contains("sending to"))
                    {
                        this.lblStatus.Text = "Laster opp til enhet";
                    }
                    else if (text.ToLower().Contains("data written"))
                    {
                        this.lblStatus.Text = "Gratulerer - din enhet er oppdatert";
                        this.progress.Value = 100;
                        tickCheck.Stop();
                        MessageBox.Show("Gratulerer.\nOppdatering var velykket.\nDu har nå den nyeste fotoboksvarslingen tilgjengelig på din GPS", "Miroro.example", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                    // A separate check, not part of the else-if chain, so a no-devices message is
                    // caught whichever progress phrase the text also contains.
                    if (text.ToLower().Contains("no devices found"))
                    {
                        tickCheck.Stop();
                        MessageBox.Show("Ingen enheter ble funnet. Vennligst prøv igjen.", "Feil", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }


                };
                tickCheck.Start();
            }
            else if (e.Url.ToString().Equals("http://www.miroro.example/hoved.html"))
            {
                // Takes the text after the first colon of the status label, which the verify step
                // set to the device ID; for example "Verifiserer ID: 1234567890" gives
                // "1234567890", and with no colon IndexOf returns -1, so the whole label is used.
                MessageBox.Show(String.Format("Ditt GPS serialnummer ble ikke funnet i listen over abonnenter.\nHvis du føler at dette ikke stemmer, kontakt oss på post@miroro.example og oppgi gps serialnummer: {0}", this.lblStatus.Text.Substring(this.lblStatus.Text.IndexOf(":") + 1).Trim()), "Lisens", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                GobackToStart();
            }
        }

        /// <summary>
        /// Clears progress, re-enables install and reloads the start page, which refreshes the
        /// cached elements through DocumentCompleted.
        /// </summary>
        public void GobackToStart()
        {
            this.lblStatus.Text = "Klar";
            this.progress.Value = 0;
            installButton.Enabled = true;
            this.browser.Navigate("http://www.miroro.example/garminWrite/pindex.html");

        }
        private void installButton_Click(object sender, EventArgs e)
        {
            // Relies on findDevicesButton having been cached by the start page load.
            this.findDevicesButton.InvokeMember("click");

            this.lblStatus.Text = "Leter etter GPS enheter";
            this.installButton.Enabled = false;
            Timer tickCheckIfEnabled = new Timer();
            tickCheckIfEnabled.Interval = 100;
            int numberOfAttemps = 0;
            tickCheckIfEnabled.Tick += (checkSender, checkEv) =>
            {

                // Polls every 100 ms; the page either disabling its find button or the info
                // element reporting text counts as the search having finished.
                if (this.findDevicesButton.Enabled == false || infoTextElement.InnerText!=null)
                {
                    tickCheckIfEnabled.Stop();

                    Timer tickDownload = new Timer();
                    // Waits 3.5 seconds after detection before clicking the page's verify element,
                    // then reads the info text once.
                    tickDownload.Interval = 3500;
                    tickDownload.Tick += (timeSender, timeEvent) =>
                    {
                        this.verifyGpsButton.InvokeMember("click");
                        tickDownload.Stop();
                        if (infoTextElement.InnerText == null)
                        {
                            GobackToStart();
                            MessageBox.Show("Fant ingen tilkoblede GPS enheter.\nVennligst sett inn GPS enhet og prøv igjen.", "Informasjon", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            string info = infoTextElement.InnerText;
                            int idStart = info.IndexOf("Id:") + 3;
                            // IndexOf returns -1 when "Id:" is absent, making idStart 2, so the
                            // full info text is shown; otherwise up to 11 characters after "Id:"
                            // are shown, for example " 3812345678" including the leading space,
                            // with Math.Min keeping the substring inside short strings.
                            this.lblStatus.Text = String.Format("Verifiserer ID: {0}", idStart < 3 ? info : info.Substring(idStart, Math.Min(11, info.Length - idStart)));
                        }
                    };
                    tickDownload.Start();
                }
                else
                {
                    // Roughly 30 seconds of polling (just over 300 ticks at 100 ms) pass before
                    // the user is offered the plugin download.
                    if (numberOfAttemps > 300)
                    {
                        tickCheckIfEnabled.Stop();
                        if (MessageBox.Show("Garmin Communicator plugin er enten ikke installert eller fungerer ikke tilfredstillende. Ønsker du å laste ned programmet nå?", "Spørsmål", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
                            // With UseShellExecute set, the URL opens in the system's default
                            // handler rather than being run as a local file.
                            myProcess.StartInfo.FileName = "http://www.miroro.example/communicatorPlugin/CommunicatorPlugin_420.exe";
                            myProcess.StartInfo.UseShellExecute = true;
                            myProcess.Start();
                            System.Windows.Forms.Application.Exit();
                        }
                        GobackToStart();
                        return;
                    }
                    numberOfAttemps++;
                }

            };
            tickCheckIfEnabled.Start();
        }

        /// <summary>
        /// Highlights the picture and its label on the native form, then clicks the matching page
        /// element so the page records the same choice; the null-conditional call skips the click
        /// if the element was not found.
        /// </summary>
        private void picWithAudio_Click(object sender, EventArgs e)
        {
            this.picWithAudio.BackColor = Color.LightYellow;
            this.picWithoutAudio.BackColor = Color.Transparent;
            this.lblMedLyd.Font = fSelected;
            this.lblUtenLyd.Font = fNormal;
            this.withAudioElement?.InvokeMember("click");
        }

        /// <summary>
        /// The mirror image of picWithAudio_Click, selecting the other option on both the form and
        /// the page.
        /// </summary>
        private void picWithoutAudio_Click(object sender, EventArgs e)
        {
            this.picWithoutAudio.BackColor = Color.LightYellow;
            this.picWithAudio.BackColor = Color.Transparent;
            this.lblUtenLyd.Font = fSelected;
            this.lblMedLyd.Font = fNormal;
            this.withoutAudioElement?.InvokeMember("click");
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
