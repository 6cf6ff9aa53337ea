/*
 * Drives the manager's dialogs inside the test process and checks that their changes reach the
 * saved settings, the queue list, the rule store and the update list. It also starts the whole
 * program under a private X display to click through an upgrade. Each dialog test arranges data
 * with base helpers and registers a WhenShown handler before the click or handler call that opens
 * the dialog. That handler fills in and closes the dialog, and the test then asserts on the
 * calling form and on files reloaded from disk. UpdateServer answers the update site's requests,
 * in process by replacing the default web proxy and for a separate process through its port passed
 * as http_proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;
using Xunit;

namespace GalraNo.Faxing.FaxRoutingSvcManager.Tests
{
    public class DialogTests : TestBase
    {
        [Fact]
        public void ServerPropertiesOkSavesSettingsAndLogMenuFollows()
        {
            frmFaxRoutingSvcManager main = StartMain();
            // The handler is registered before the menu call below opens the dialog, so it is in
            // place when the dialog appears. It edits the SchedulerProps object the property grid
            // shows and presses OK.
            WhenShown<frmServerConfig>(dialog =>
            {
                SchedulerProps props = (SchedulerProps)Get<PropertyGrid>(dialog, "prpServer").SelectedObject;
                props.AgedData = 12;
                props.LoggingLevel = LogLevel.DEBUG;
                props.SmtpServer = "mail.example";
                Get<Button>(dialog, "btnOK").PerformClick();
            });

            // Once the dialog has closed, the main form's log-level menu must already reflect the
            // new level.
            Call(main, "menuCfgServerProps_Click", null, EventArgs.Empty);
            Assert.True(Get<MenuItem>(main, "menuLogLevelDebug").Checked);
            // Initialize(true) rereads the settings file, so these asserts prove OK wrote to disk
            // and not only to memory.
            ServerParams.Initialize(true);
            Assert.Equal(12, ServerParams.AgedData);
            Assert.Equal(LogLevel.DEBUG, ServerParams.LogLevel);
            Assert.Equal("mail.example", ServerParams.SmtpServer);
        }

        /// <summary>Types the queue's folders, data source and login into the queue dialog.</summary>
        private static void FillQueueDialog(FrmFaxFolder folder, FaxQueue q)
        {
            Get<TextBox>(folder, "txtFaxFolder").Text = q.FolderPath;
            Get<TextBox>(folder, "txtDefaultDestinationFolder").Text = q.DefaultTargetPath;
            Get<TextBox>(folder, "txtLoginName").Text = "faxrouting";
            Get<TextBox>(folder, "txtPassword").Text = "faxrouting";
            // The chosen data source must be one the combo lists, and TestDsn is also expected to
            // be a known system source elsewhere.
            Get<ComboBox>(folder, "cmbDataSource").SelectedItem = TestDsn;
        }

        [Fact]
        public void AddFolderSavesQueueAndListsItInFaxQueueMenu()
        {
            FaxQueue q = NewQueue("Q1");
            frmFaxRoutingSvcManager main = StartMain();
            // Two handlers nest here: the outer one works in the folder list, and inside it the
            // queue-dialog handler is registered before btnAddFolder opens that dialog.
            WhenShown<FrmWorkingFolders>(folders =>
            {
                WhenShown<FrmFaxFolder>(folder =>
                {
                    FillQueueDialog(folder, q);
                    Get<Button>(folder, "btnOK").PerformClick();
                });
                Get<Button>(folders, "btnAddFolder").PerformClick();
                // A new row holds the folder path and then the data source, in that column order.
                Assert.Equal(new[] { q.FolderPath, TestDsn }, Get<ListView>(folders, "lvwFaxFolders").Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Get<Button>(folders, "btnOK").PerformClick();
            });

            Call(main, "menuCfgWorkingFolderProps_Click", null, EventArgs.Empty);
            // Item 2 of the status context menu is the queue entry, and its text is the queue's
            // data source.
            Assert.Equal(TestDsn, Get<ContextMenu>(main, "ctxMnuFaxStatus").MenuItems[2].Text);
            // Adding a queue is expected to mark the service for restart, which is read from the
            // form's private field.
            Assert.True(Get<bool>(main, "m_bRestartService"));
            WorkingFolders.Initialize(true);
            Assert.Equal(q.FolderPath, WorkingFolders.FaxQueues.Single().FolderPath);
            Assert.Equal("faxrouting", WorkingFolders.FaxQueues.Single().LoginName);
        }

        [Fact]
        public void EditRulesAfterChangeSavesQueueThenShowsItsRules()
        {
            FaxQueue q = NewQueue("Q1");
            // The folder list is shown modelessly on its own, without the main form.
            FrmWorkingFolders folders = new FrmWorkingFolders();
            folders.Show();
            string rulesQueue = null;
            WhenShown<FrmFaxFolder>(folder =>
            {
                FillQueueDialog(folder, q);
                WhenShown<frmRulesListDialog>(list =>
                {
                    rulesQueue = list.Queue.DataSource;
                    Get<Button>(list, "cmdClose").PerformClick();
                });
                // Editing rules on a queue that is not yet listed makes the dialog add the queue
                // first. The rules-list handler records which data source it received and then
                // closes.
                Get<Button>(folder, "cmdEditRules").PerformClick();
            });

            Get<Button>(folders, "btnAddFolder").PerformClick();
            // These asserts run after the click returns, by which point both nested handlers have
            // run.
            Assert.Equal(TestDsn, rulesQueue);
            Assert.Equal(q.FolderPath, Get<ListView>(folders, "lvwFaxFolders").Items[0].Text);
            Get<Button>(folders, "btnOK").PerformClick();
            WorkingFolders.Initialize(true);
            Assert.Equal(q.FolderPath, WorkingFolders.FaxQueues.Single().FolderPath);
        }

        /// <summary>
        /// Saves one rule per type/data pair straight to the rule store, then loads the rules into
        /// a fresh queue. RuleId is the data source plus a four-digit number from i / 2 + 1, so
        /// ("location", "L1", "regex", "555+") gives ids ending 0001 and 0002. Callers must pass an
        /// even number of strings, and a type name not in FaxRoutingRuleType makes Enum.Parse
        /// throw.
        /// </summary>
        private static FaxQueue SavedQueueWithRules(params string[] typeAndData)
        {
            FaxQueue q = NewQueue("Q1");
            for (int i = 0; i < typeAndData.Length; i += 2)
            {
                // Every rule is built as an EnterpriseIDRule whatever its kind; the RuleType set
                // below is what gets stored.
                FaxRoutingRule rule = new EnterpriseIDRule();
                rule.RuleId = q.DataSource + (i / 2 + 1).ToString("0000");
                rule.Queue = q;
                rule.RuleType = (FaxRoutingRuleType)Enum.Parse(typeof(FaxRoutingRuleType), typeAndData[i]);
                rule.RuleData = typeAndData[i + 1];
                rule.DestinationFolder = q.DefaultTargetPath;
                FaxRoutingRuleDB.Instance.UpdateAndSave(rule);
            }
            // Without this call the queue's FaxRoutingRules would not include the rules just
            // saved.
            q.LoadRules();
            return q;
        }

        /// <summary>
        /// Each row becomes its first three columns joined by ", ", for example "1, location, Main
        /// Street".
        /// </summary>
        private static string[] ListRows(frmRulesListDialog list)
        {
            return Get<ListView>(list, "lvwRules").Items.Cast<ListViewItem>()
                .Select(i => string.Join(", ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text))).ToArray();
        }

        [Fact]
        public void DeleteFolderDeletesItsRulesOnlyOnOk()
        {
            FaxQueue q = SavedQueueWithRules("location", "L1");
            WorkingFolders.ResetFaxQueues(1);
            WorkingFolders.SetFaxQueue(0, q);
            WorkingFolders.SaveFile();
            // Cancel runs first so the rule is still on disk for the OK pass. After Cancel the
            // count stays at 1, and after OK it drops to 0.
            foreach (string button in new[] { "btnCancel", "btnOK" })
            {
                FrmWorkingFolders folders = new FrmWorkingFolders();
                WhenShown<FrmWorkingFolders>(dialog =>
                {
                    Get<ListView>(dialog, "lvwFaxFolders").Items[0].Selected = true;
                    // Answers Yes to the delete confirmation that the delete button raises.
                    AnswerMessageBox(DialogResult.Yes);
                    Get<Button>(dialog, "btnDelFolder").PerformClick();
                    Get<Button>(dialog, button).PerformClick();
                });
                folders.ShowDialog();
                // Reloads the store from disk so the count reflects what the dialog saved, not
                // cached rows.
                FaxRoutingRuleDB.Instance.LoadData();
                Assert.Equal(button == "btnOK" ? 0 : 1, FaxRoutingRuleDB.Instance.GetRowsByQueue(TestDsn).Length);
            }
        }

        [Fact]
        public void RulesListAddsRuleWithNameAndRemoveRenumbers()
        {
            FaxQueue q = SavedQueueWithRules("location", "L1", "regex", "555+");
            frmRulesListDialog list = new frmRulesListDialog();
            list.Queue = q;
            list.Show();
            // The third column shows a name looked up from the rule data, so L1 appears as a
            // street name while the regex mask appears as typed.
            Assert.Equal(new[] { "1, location, Main Street", "2, regex, 555+" }, ListRows(list));
            WhenShown<frmRuleEditorDialog>(editor =>
            {
                // With two rules already present, the editor numbers the new rule 3.
                Assert.Equal("3", Get<Label>(editor, "lblRuleNumber").Text);
                Get<ComboBox>(editor, "cboRuleType").Text = "enterprise";
                Get<ListView>(editor, "lvwRuleData").Items["E2"].Selected = true;
                Get<TextBox>(editor, "txtDestinationFolder").Text = q.DefaultTargetPath;
                Get<Button>(editor, "cmdOK").PerformClick();
            });

            Call(list, "cmdNew_Click", null, EventArgs.Empty);
            Assert.Equal("3, enterprise, South Group", ListRows(list)[2]);
            Get<ListView>(list, "lvwRules").Items[0].Selected = true;
            AnswerMessageBox(DialogResult.Yes);
            // Removing rule 1 closes the gap everywhere: the regex rule becomes 1 and the new
            // enterprise rule becomes 2. This holds in the list, in the store's RuleIds and in the
            // queue's own rules.
            Call(list, "cmdRemove_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "1, regex, 555+", "2, enterprise, South Group" }, ListRows(list));
            Assert.Equal(new[] { TestDsn + "0001", TestDsn + "0002" }, FaxRoutingRuleDB.Instance.GetRowsByQueue(TestDsn).Select(r => r["RuleId"]));
            Assert.Equal(new[] { "555+", "E2" }, q.FaxRoutingRules.Select(r => r.RuleData));
        }

        [Fact]
        public void RuleEditorGroupsPracticesAndSelectEditsRule()
        {
            FaxQueue q = SavedQueueWithRules("enterprise", "E1");
            frmRulesListDialog list = new frmRulesListDialog();
            list.Queue = q;
            list.Show();
            Get<ListView>(list, "lvwRules").Items[0].Selected = true;
            bool okBeforeChoice = true;
            WhenShown<frmRuleEditorDialog>(editor =>
            {
                // Kinds are offered from broadest to narrowest, and the existing rule's data is
                // preselected.
                Assert.Equal(new[] { "enterprise", "practice", "location", "regex" }, Get<ComboBox>(editor, "cboRuleType").Items.Cast<string>());
                Assert.True(Get<ListView>(editor, "lvwRuleData").Items["E1"].Selected);
                Get<ComboBox>(editor, "cboRuleType").Text = "practice";
                ListView data = Get<ListView>(editor, "lvwRuleData");
                // For the practice kind, the data list is grouped by enterprise, with group E1
                // holding two practices.
                Assert.Equal(new[] { "E1", "E2" }, data.Groups.Cast<ListViewGroup>().Select(g => g.Name));
                Assert.Equal(2, data.Groups["E1"].Items.Count);
                // Captured before any data item is selected, because OK is expected to stay
                // disabled until a choice is made.
                okBeforeChoice = Get<Button>(editor, "cmdOK").Enabled;
                data.Items["E1,P2"].Selected = true;
                Get<Button>(editor, "cmdOK").PerformClick();
            });

            Call(list, "cmdEditRule_Click", null, EventArgs.Empty);
            Assert.False(okBeforeChoice);
            Assert.Equal("1, practice, North Heart", ListRows(list)[0]);
            Assert.Equal("E1,P2", q.FaxRoutingRules.Single().RuleData);
            Assert.Equal(FaxRoutingRuleType.practice, q.FaxRoutingRules.Single().RuleType);
        }

        [Fact]
        public void RulesTestReportsMatchNoMatchAndSkip()
        {
            // Four rules, one of each kind in this order, give one report line per kind to check.
            FaxQueue q = SavedQueueWithRules("location", "L2", "enterprise", "E1", "regex", "555+", "practice", "E1,P1");
            frmRulesTest test = new frmRulesTest();
            test.Queue = q;
            test.Show();
            // The fax's enterprise E1, practice P1, location L1 and number 555-1234 are what each
            // rule is measured against.
            Get<ListView>(test, "lvwEnterprise").Items["E1"].Selected = true;
            Get<ListView>(test, "lvwPractice").Items["P1"].Selected = true;
            Get<ListView>(test, "lvwLocation").Items["L1"].Selected = true;
            Get<TextBox>(test, "txtFaxNumber").Text = "555-1234";
            string report = null;
            // The report arrives in a message box, and its text is captured here.
            AnswerMessageBox(DialogResult.OK, text => report = text);

            Call(test, "cmdOK_Click", null, EventArgs.Empty);
            // Trace: rule 1 wants L2 but the fax has L1, so it does not match. Rule 2 matches at
            // weight 10 and rule 3's mask matches at 40. Rule 4, at weight 20, is below the 40
            // already matched, so it is skipped rather than evaluated.
            Assert.Equal("Rule 1 Location Id L2 and fax L1 Don't Match\n"
                + "Rule 2 Enterprise Id E1 and fax E1 Match at weight 10\n"
                + "Rule 3 Fax Mask 555+ and fax 555-1234 Match at weight 40\n"
                + "Rule 4 Practice Id E1,P1 and fax E1,P1 Skipped because weight is 20\n", report);
        }

        [Fact]
        public void CheckForUpdatesListsNewerFileFromUpdateServer()
        {
            // The manifest lists one file missing from the program folder and the program itself
            // at its own version. Only the missing file is expected as an update.
            using (UpdateServer server = new UpdateServer("<Manifest><File Name=\"NewTool.dll\" Version=\"1.0.0.0\" Size=\"4096\" />"
                + "<File Name=\"GalraNo.Faxing.FaxRoutingSvcManager.exe\" Version=\"" + AppParams.AppVer + "\" Size=\"9000\" /></Manifest>"))
            {
                frmCheckForUpdates dialog = new frmCheckForUpdates();
                dialog.Show();
                // Calls the timer handler directly instead of waiting for the timer to fire.
                Call(dialog, "timCheckForUpdates_Tick", null, EventArgs.Empty);

                ListViewItem item = Get<ListView>(dialog, "lvwUpdates").Items.Cast<ListViewItem>().Single();
                // A size of 4096 in the manifest is listed as "4", that is 4096 / 1024.
                Assert.Equal(new[] { "NewTool.dll", "1.0.0.0", "4" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.True(Get<Button>(dialog, "cmdUpdate").Enabled);
                Assert.StartsWith("Version ", Get<Label>(dialog, "lblVersion").Text);
            }
        }
    }

    public class UpdateExitTests : TestBase
    {
        /// <summary>A display of the program's own, so that no window of the tests takes its clicks.</summary>
        private static readonly string Display = ":" + new Random().Next(200, 400);

        /// <summary>Runs xdotool on the program's display and waits for it.</summary>
        private static void Xdo(string args)
        {
            // Standard output is redirected so it does not mix into the test runner's console.
            ProcessStartInfo start = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["DISPLAY"] = Display;
            Process xdo = Process.Start(start);
            // Waits up to 60 seconds and kills a hung xdotool before the assert fails. The
            // one-second pause afterwards lets the program redraw before the next step.
            bool done = xdo.WaitForExit(60000);
            if (!done)
            {
                xdo.Kill();
            }
            Assert.True(done, "xdotool " + args);
            Thread.Sleep(1000);
        }

        [Fact]
        public void UpdateInstallsFilesThenProgramEndsWithLayoutSaved()
        {
            // AppDir ends with a separator, since the file name is appended to it directly.
            string installed = AppParams.AppDir + "NewTool.dll";
            // This is where Mono's registry emulation keeps the main form's saved values for the
            // current user.
            string layout = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                ".mono/registry/CurrentUser/software/galrano/emr/faxrouting/gui/mainform/values.xml");
            // The display is served by Xvfb, and the one-second pause lets it come up before the
            // program connects.
            Process xvfb = Process.Start("Xvfb", Display + " -screen 0 1280x1024x24");
            Thread.Sleep(1000);
            try
            {
                using (UpdateServer server = new UpdateServer("<Manifest><File Name=\"NewTool.dll\" Version=\"1.0\" Size=\"10\" /></Manifest>"))
                {
                    // A separate process does not see the WebRequest.DefaultWebProxy that
                    // UpdateServer sets, so the proxy reaches it through http_proxy instead.
                    ProcessStartInfo start = new ProcessStartInfo("mono", "GalraNo.Faxing.FaxRoutingSvcManager.exe");
                    start.UseShellExecute = false;
                    start.WorkingDirectory = AppParams.AppDir;
                    start.EnvironmentVariables["DISPLAY"] = Display;
                    start.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + server.Port;
                    Process program = Process.Start(start);
                    try
                    {
                        // Help, then Check for updates, then Update, clicked where they are drawn.
                        Xdo("search --sync --onlyvisible --name \"GalraNo Fax Routing Service Manager\" mousemove --window %1 192 10 click 1");
                        // Moves from the Help menu down to its Check for updates item and clicks
                        // it.
                        Xdo("mousemove_relative 50 39 click 1");
                        // Gives the dialog time to fetch the manifest before Update is clicked.
                        Thread.Sleep(3000);
                        Xdo("search --sync --onlyvisible --name \"Check For Updates\" mousemove --window %1 398 240 click 1");
                        // Updating is expected to end the program by itself within 60 seconds.
                        Assert.True(program.WaitForExit(60000));
                    }
                    finally
                    {
                        if (!program.HasExited)
                        {
                            program.Kill();
                        }
                    }
                }
                // The installed file and the saved layout are checked only after the program is
                // gone and the server is disposed.
                Assert.Equal("content of NewTool.dll", File.ReadAllText(installed));
                Assert.Contains("Location.X", File.ReadAllText(layout));
            }
            finally
            {
                // Runs even on failure, so the display and the installed file do not carry over
                // into later tests.
                xvfb.Kill();
                File.Delete(installed);
            }
        }
    }

    /// <summary>
    /// The test's own update server: the program's web requests go to it as their proxy, and it
    /// answers the manifest for FaxRoutingManifest.xml and "content of NAME" for any other file.
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        /// <summary>
        /// m_oldProxy is captured at construction so that Dispose can put back whatever proxy was
        /// set before.
        /// </summary>
        private readonly HttpListener m_listener = new HttpListener();
        private readonly IWebProxy m_oldProxy = WebRequest.DefaultWebProxy;

        /// <summary>The port it listens on, for a program started as its own process.</summary>
        public readonly int Port = new Random().Next(20000, 40000);

        public UpdateServer(string manifest)
        {
            // "*" accepts every host name on the port, so requests for the update site's host that
            // arrive through the proxy still match. The port is drawn from 20000 to 39999, since
            // Next excludes its upper bound.
            m_listener.Prefixes.Add("http://*:" + Port + "/");
            m_listener.Start();
            // From here on, every in-process WebRequest that uses the default proxy comes to this
            // listener, whatever host its URL names.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
            new Thread(() =>
            {
                // Serves one request per pass on a background thread, so the thread never keeps
                // the process alive. After Close, GetContext throws, the catch absorbs it, and
                // IsListening turns false and ends the loop.
                while (m_listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = m_listener.GetContext();
                        // Only the last path segment decides the answer, so every folder on the
                        // update site serves the same files.
                        string name = Path.GetFileName(c.Request.Url.AbsolutePath);
                        byte[] body = Encoding.UTF8.GetBytes(name == "FaxRoutingManifest.xml" ? manifest : "content of " + name);
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Closing the listener stops the request loop, and the earlier proxy is then restored for
        /// the tests that follow.
        /// </summary>
        public void Dispose()
        {
            m_listener.Close();
            WebRequest.DefaultWebProxy = m_oldProxy;
        }
    }
}
