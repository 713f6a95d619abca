// Stand-in for the console's app framework: the page base class, the [PagePart] marker, the
// framework that carries requests between modules, the message box and the help launcher.
// Every request it carries is written as one line on standard output.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LandetroAppFramework
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PagePartAttribute : Attribute
    {
    }

    /// <summary>
    /// A console page: the navigation column on the left, a splitter, and the content panel.
    /// </summary>
    public class PageControl : UserControl
    {
        protected Panel navigationControl = new Panel();
        protected Panel panelPlaceHolder = new Panel();
        protected Splitter splitter = new Splitter();
        protected Panel panelPageContent = new Panel();

        public PageControl()
        {
            navigationControl.Controls.Add(panelPlaceHolder);
            Controls.Add(panelPageContent);
            Controls.Add(splitter);
            Controls.Add(navigationControl);
        }

        public string ID { get; set; }
        public string Caption { get; set; }
        public AppFramework Framework { get; set; }

        public virtual object OnRequest(string senderId, string method, params object[] list)
        {
            return null;
        }

        public virtual void OnSelect()
        {
        }

        public virtual void OnClose()
        {
        }
    }

    /// <summary>
    /// Carries requests between modules: each one is printed, and one addressed to a loaded page
    /// goes to that page's OnRequest.
    /// </summary>
    public class AppFramework
    {
        public List<PageControl> Pages = new List<PageControl>();
        public event Action<string> StatusBarChanged;

        public object SendRequest(string senderId, string targetId, string method, bool wait, params object[] list)
        {
            list = list ?? new object[0];
            Console.WriteLine("request {0} {1} {2} {3}", senderId, targetId, method, string.Join(" ", list));
            foreach (PageControl page in Pages)
            {
                if (page.ID == targetId)
                {
                    return page.OnRequest(senderId, method, list);
                }
            }
            return null;
        }

        public void SetStatusBar(string text, int icon, bool busy)
        {
            if (StatusBarChanged != null)
            {
                StatusBarChanged(text);
            }
        }
    }
}

namespace CommonUtils
{
    public class MsgBox
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Application.ProductName, buttons, icon);
        }
    }
}

namespace Utils
{
    public class HelpLauncher
    {
        public static void Launch(Control owner, string topicId)
        {
            Console.WriteLine("help {0}", topicId);
        }
    }
}
