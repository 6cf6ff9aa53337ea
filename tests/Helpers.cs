using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Faxing.FaxRoutingSvcManager.Tests
{
    /// <summary>
    /// Each test starts from a machine with no settings files, GUI registry keys or data, the
    /// service stopped and Manual, and the test database holding the sample rows.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        public const string TestDsn = "GalraNoFaxTest";
        public const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\GalraNo Fax Routing";

        protected TestBase()
        {
            foreach (string f in new[] { "ServerParams.xml", "WorkingFolders.xml" })
            {
                File.Delete(AppParams.AppDir + f);
            }
            if (Directory.Exists(AppParams.AppDir + "AppData"))
            {
                Directory.Delete(AppParams.AppDir + "AppData", true);
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\GalraNo\EMR\FaxRouting", false);
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            ServerParams.Initialize(true);
            WorkingFolders.Initialize(true);
            Sql("DELETE FROM enterprises; DELETE FROM practices; DELETE FROM locations; DELETE FROM fax_result;",
                "INSERT INTO enterprises VALUES ('E1', 'North Group'), ('E2', 'South Group')",
                "INSERT INTO practices VALUES ('E1', 'P1', 'North Family'), ('E1', 'P2', 'North Heart'), ('E2', 'P1', 'South Kids')",
                "INSERT INTO locations VALUES ('L1', 'Main Street'), ('L2', 'Harbor')",
                "INSERT INTO fax_result VALUES ('F1', 'Dr. Adams', 'Adams Clinic', '5551234', 'Referral', 'D100', 'P200', 'Sent')");
        }

        private static readonly System.Collections.Generic.List<Timer> m_timers = new System.Collections.Generic.List<Timer>();

        public virtual void Dispose()
        {
            m_timers.ForEach(t => t.Dispose());
            m_timers.Clear();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // The main window's file watchers are not among its components: left running, they
                // would go on watching the files of later tests.
                if (f is frmFaxRoutingSvcManager)
                {
                    Get<FileSystemWatcher>(f, "faxDBFileWatcher").Dispose();
                    Get<FileSystemWatcher>(f, "logFileWatcher").Dispose();
                }
                f.Dispose();
            }
        }

        /// <summary>Runs statements on the test database.</summary>
        public static void Sql(params string[] statements)
        {
            using (OdbcConnection c = new OdbcConnection("DSN=" + TestDsn + ";UID=faxrouting;PWD=faxrouting"))
            {
                c.Open();
                foreach (string s in statements)
                {
                    foreach (string part in s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        new OdbcCommand(part, c).ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>A queue on the test database with its folders made.</summary>
        public static FaxQueue NewQueue(string name)
        {
            string folder = AppParams.AppDir + "AppData" + Path.DirectorySeparatorChar + name + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder + "Out");
            return new FaxQueue(folder, TestDsn, "faxrouting", "faxrouting", folder + "Out");
        }

        /// <summary>Writes the status DB: each row is FaxID, Queue, days old, ToName, DocumentType.</summary>
        public static void WriteStatusDB(params object[][] rows)
        {
            using (StreamWriter w = new StreamWriter(WorkingFolders.FaxDbsFolder + "FaxStatusDB.xml"))
            {
                w.WriteLine("<FaxStatusDB>");
                foreach (object[] r in rows)
                {
                    w.WriteLine("<FaxStatus><FaxID>{0}</FaxID><JobID>J{0}</JobID><Queue>{1}</Queue><QueueFolder>/in/{1}</QueueFolder>"
                        + "<RoutedFolder>/out</RoutedFolder><ModifiedTime>{2:yyyy-MM-ddTHH:mm:ss}</ModifiedTime><FromName>Sender</FromName>"
                        + "<FromCompany>Lab</FromCompany><ToName>{3}</ToName><ToCompany>Clinic</ToCompany><ToFaxNumber>555</ToFaxNumber>"
                        + "<DocumentType>{4}</DocumentType><SrvrRefID>S{0}</SrvrRefID><FaxService>Svc</FaxService><StatusCode>0</StatusCode>"
                        + "<StatusInfo>OK</StatusInfo></FaxStatus>", r[0], r[1], DateTime.Now.AddDays(-(int)r[2]), r[3], r[4]);
                }
                w.WriteLine("</FaxStatusDB>");
            }
        }

        /// <summary>Calls a method of the object, private ones too.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>A field of the object, private ones too.</summary>
        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Hands the next shown form of type T (a dialog or a message box) to act, from a timer
        /// that keeps running while the dialog's own loop runs.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            WhenShown(f => f is T, f => act((T)f));
        }

        /// <summary>As WhenShown, for the next message box: its text goes to act, then it is answered.</summary>
        public static void AnswerMessageBox(DialogResult answer, Action<string> act = null)
        {
            WhenShown(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                if (act != null)
                {
                    act((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                }
                f.DialogResult = answer;
            });
        }

        private static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            Timer timer = new Timer();
            m_timers.Add(timer);
            timer.Interval = 200;
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        /// <summary>The main window as frmSplash starts it: made with the splash, then shown.</summary>
        public static frmFaxRoutingSvcManager StartMain()
        {
            frmSplash splash = new frmSplash();
            Call(splash, "timer1_Tick", null, EventArgs.Empty);
            return Get<frmFaxRoutingSvcManager>(splash, "dlg");
        }
    }
}
