// Stand-in for a browser engine: Mono's WebBrowser control creates it when MONO_BROWSER_ENGINE=webkit. It draws
// nothing; it reads http://HOST/PATH from $WEB_ROOT/HOST/PATH (XHTML), hands Mono its DOM and does what the
// miroro.example pages use: radio and submit clicks, meta refresh. It also stands in for the Garmin Communicator
// plug-in, on Garmin's element ids; the GPS is the folder $GARMIN_DEVICE (none set: the plug-in is not installed).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser
    {
        XmlDocument page;
        string url;
        int navigations;
        SynchronizationContext ui;
        System.Windows.Forms.Control control;

        public bool Load(IntPtr handle, int width, int height)
        {
            this.ui = SynchronizationContext.Current;
            this.control = System.Windows.Forms.Control.FromHandle(handle);
            return true;
        }

        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) { }
        /// <summary>
        /// A browser engine would show the markup or data handed to these Render calls and run the
        /// script given to ExecuteScript; here all of it is dropped, so the control only ever holds
        /// pages read from under WEB_ROOT.
        /// </summary>
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void ExecuteScript(string script) { }

        public bool Initialized { get { return true; } }
        public IWindow Window { get { return null; } }
        public bool Offline { get; set; }
        public INavigation Navigation { get { return (INavigation)Dom.Wrap(this, this, typeof(INavigation)); } }
        public IDocument Document { get { return (IDocument)Dom.Wrap(this, this.page, typeof(IDocument)); } }

#pragma warning disable 67
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;
#pragma warning restore 67
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;

        // A load is posted to the UI thread, as a browser's is; a newer navigation replaces one still pending.
        internal void Go(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }
            int navigation = ++this.navigations;
            this.Later(0, () =>
            {
                if (navigation == this.navigations)
                {
                    this.Open(address);
                }
            });
        }

        // Mono's WinForms asks for a reload "if expired" each time the control is enabled, disabled or hidden (around
        // every message box) and drops its document until a load finishes. The pages never expire: as Internet
        // Explorer's refresh, the engine keeps its page and gives the control its document back, with no new load.
        internal void Reload()
        {
            if (this.page != null)
            {
                typeof(System.Windows.Forms.WebBrowserBase).GetField("documentReady", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this.control, true);
            }
        }

        void Open(string address)
        {
            this.LoadStarted(this, new LoadStartedEventArgs(address, ""));
            this.page = new XmlDocument();
            // The page is parsed as XML, so a page that is not well-formed throws here, where a
            // browser would still show it; with WEB_ROOT unset, FileOf's Path.Combine throws
            // instead of loading anything.
            this.page.Load(FileOf(new Uri(address)));
            this.url = address;
            this.LoadCommited(this, new LoadCommitedEventArgs(address));
            XmlElement display = this.ById("garminDisplay");
            if (display != null)
            {
                this.WriteToDevice(display);
            }
            this.LoadFinished(this, new LoadFinishedEventArgs(address));
            foreach (XmlElement meta in this.page.GetElementsByTagName("meta"))
            {
                string content = meta.GetAttribute("content");
                if (meta.GetAttribute("http-equiv") == "refresh")
                {
                    // A browser waits the number of seconds written before url=, but here the
                    // refresh is posted at once. The search for "url=" is case-sensitive, unlike a
                    // browser's. For example, content "3; url=next.html" goes straight to
                    // next.html, resolved against the current page.
                    this.Go(this.Resolve(content.Substring(content.IndexOf("url=") + 4)));
                }
            }
        }

        internal void Click(XmlElement element)
        {
            string type = element.GetAttribute("type");
            if (element.GetAttribute("id") == "findDevicesButton")
            {
                this.FindDevices(element);
            }
            else if (type == "radio")
            {
                foreach (XmlElement radio in Dom.Below(this.page, null).Where(e => e.GetAttribute("name") == element.GetAttribute("name")))
                {
                    radio.RemoveAttribute("checked");
                }
                element.SetAttribute("checked", "checked");
            }
            else if (type == "submit")
            {
                // Submitting only navigates to the action of an ancestor that has one, with no
                // query string and no body, where a browser would send the form's named fields.
                this.Go(this.Resolve(((XmlElement)element.SelectSingleNode("ancestor::*[@action]")).GetAttribute("action")));
            }
        }

        internal XmlElement ById(string id)
        {
            return Dom.Below(this.page, null).FirstOrDefault(e => e.GetAttribute("id") == id);
        }

        // The plug-in's device search: the button is disabled while it reads the GPS.
        void FindDevices(XmlElement button)
        {
            string folder = Environment.GetEnvironmentVariable("GARMIN_DEVICE");
            if (folder == null)
            {
                return;
            }
            button.SetAttribute("disabled", "disabled");
            XmlElement select = this.ById("deviceSelect");
            XmlElement info = this.ById("deviceInfoText");
            this.Later(1000, () =>
            {
                XmlDocument device = ReadDevice(folder);
                if (device != null)
                {
                    select.AppendChild(select.OwnerDocument.CreateElement("option")).InnerText = Model(device);
                    info.InnerText = Model(device) + " Id: " + device.GetElementsByTagName("Id")[0].InnerText;
                }
                button.RemoveAttribute("disabled");
            });
        }

        // The plug-in's write: the data file that garminDisplay names goes to the GPS's Garmin/POI folder.
        void WriteToDevice(XmlElement display)
        {
            string folder = Environment.GetEnvironmentVariable("GARMIN_DEVICE");
            if (folder == null)
            {
                return;
            }
            display.InnerText = "Looking for devices...";
            XmlDocument device = ReadDevice(folder);
            if (device == null)
            {
                this.Later(1000, () => display.InnerText = "No devices found");
                return;
            }
            string source = FileOf(new Uri(this.Resolve(display.GetAttribute("data-file"))));
            for (int percent = 0; percent <= 100; percent += 25)
            {
                string text = "Sending to " + Model(device) + ": " + percent + "%";
                this.Later(1000 + percent * 40, () => display.InnerText = text);
            }
            this.Later(6000, () =>
            {
                string poi = Path.Combine(folder, "Garmin", "POI");
                Directory.CreateDirectory(poi);
                File.Copy(source, Path.Combine(poi, Path.GetFileName(source)), true);
                display.InnerText = "Data written";
            });
        }

        static XmlDocument ReadDevice(string folder)
        {
            string file = Path.Combine(folder, "Garmin", "GarminDevice.xml");
            if (!File.Exists(file))
            {
                return null;
            }
            XmlDocument device = new XmlDocument();
            device.Load(file);
            return device;
        }

        static string Model(XmlDocument device)
        {
            return device.GetElementsByTagName("Description")[0].InnerText;
        }

        static string FileOf(Uri address)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("WEB_ROOT"), address.Host, address.AbsolutePath.TrimStart('/'));
        }

        string Resolve(string relative)
        {
            return new Uri(new Uri(this.url), relative).ToString();
        }

        void Later(int milliseconds, Action action)
        {
            Task.Delay(milliseconds).ContinueWith(task => this.ui.Post(state => action(), null));
        }
    }
}
