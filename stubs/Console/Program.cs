// Stand-in for the management console that hosts the page (the start). It loads the page
// assembly, shows each [PagePart] page above a status bar, and plays the other console modules:
// each line typed on standard input is a request to the page ("method arg ..."; quotes group
// words, whole numbers are passed as int). What the page sends is printed on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using LandetroAppFramework;

namespace ManagementConsole
{
    public class ConsoleForm : Form
    {
        public readonly AppFramework Framework = new AppFramework();
        private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel("Ready");

        public ConsoleForm(string pageAssembly)
        {
            // The page's pipe listener reports to the UI thread through this context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Text = "Management Console";
            Size = new System.Drawing.Size(1100, 600);
            StatusStrip statusBar = new StatusStrip();
            statusBar.Items.Add(statusText);
            Framework.StatusBarChanged += delegate(string text) { statusText.Text = text; };
            foreach (Type type in Assembly.LoadFrom(pageAssembly).GetTypes())
            {
                if (type.IsSubclassOf(typeof(PageControl)) && type.IsDefined(typeof(PagePartAttribute), false))
                {
                    PageControl page = (PageControl)Activator.CreateInstance(type);
                    page.Framework = Framework;
                    page.Dock = DockStyle.Fill;
                    Framework.Pages.Add(page);
                    Controls.Add(page);
                    Text = page.Caption + " - " + Text;
                }
            }
            Controls.Add(statusBar);
        }

        public string StatusText
        {
            get { return statusText.Text; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            foreach (PageControl page in Framework.Pages)
            {
                page.OnSelect();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (PageControl page in Framework.Pages)
            {
                page.OnClose();
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Delivers one typed request to the pages, as from another module.
        /// </summary>
        public void Deliver(string line)
        {
            List<object> words = new List<object>();
            foreach (Match match in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
            {
                string word = match.Groups[1].Success ? match.Groups[1].Value : match.Value;
                int number;
                words.Add(int.TryParse(word, out number) ? (object)number : word);
            }
            if (words.Count == 0)
            {
                return;
            }
            string method = words[0].ToString();
            words.RemoveAt(0);
            foreach (PageControl page in Framework.Pages)
            {
                page.OnRequest("console", method, words.ToArray());
            }
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string pageAssembly = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchedScanOperations.dll");
            ConsoleForm form = new ConsoleForm(pageAssembly);
            Thread input = new Thread(delegate()
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    string request = line;
                    form.BeginInvoke((MethodInvoker)delegate { form.Deliver(request); });
                }
            });
            input.IsBackground = true;
            form.HandleCreated += delegate { input.Start(); };
            Application.Run(form);
        }
    }
}
