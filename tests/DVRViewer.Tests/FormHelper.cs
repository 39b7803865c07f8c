using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms share one X connection; tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ixnoZa.DVR.Tests
{
    /// <summary>
    /// Reaches the private controls and handlers of the forms, as the designer wires them.
    /// </summary>
    static class FormHelper
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        public static void Click(object owner, string menuItem)
        {
            Field<MenuItem>(owner, menuItem).PerformClick();
        }

        public static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, Private).Invoke(owner, args);
        }

        /// <summary>
        /// The five fields of an account, the port as text, in the dialog's order.
        /// </summary>
        public static string[] Fields(Account a)
        {
            return new[] { a.Description, a.IP, a.Port.ToString(), a.User, a.Password };
        }

        /// <summary>
        /// Selects the first account in the login dialog and clicks Login.
        /// </summary>
        public static void LoginToFirstAccount(LoginForm login)
        {
            Field<ListView>(login, "listViewAccount").Items[0].Selected = true;
            Click(login, "menuItemLogin");
        }

        /// <summary>
        /// Writes the account book that LoginForm loads from the folder of DVRViewer.exe.
        /// </summary>
        public static string WriteBook(params Account[] accounts)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(LoginForm).Assembly.Location), "DVRAccounts.xml");
            AccountBook book = new AccountBook();
            foreach (Account account in accounts) book.Add(account);
            book.Save(file);
            return file;
        }

        /// <summary>
        /// Runs the action once a form of that type, other than the one excepted, is open and
        /// visible, e.g. a modal dialog or message box that the form under test opens.
        /// </summary>
        public static void WhenShown<T>(Action<T> action, Form except = null) where T : Form
        {
            EventHandler idle = null;
            idle = delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible && form != except)
                    {
                        Application.Idle -= idle;
                        action((T)form);
                        return;
                    }
                }
            };
            Application.Idle += idle;
        }

        public static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 24 && Math.Abs(a.G - b.G) < 24 && Math.Abs(a.B - b.B) < 24;
        }

        /// <summary>
        /// Runs the message loop until the condition holds; false after the timeout.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
