/*
 * Starts the main window over prepared status, queue and log files, then checks what it lists,
 * filters, sorts, remembers between runs and shows on demand. Each test writes its input through
 * base helpers and starts the form with StartMain. It invokes the form's private event handlers by
 * name instead of clicking, then reads controls back by field name.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;
using Xunit;

namespace GalraNo.Faxing.FaxRoutingSvcManager.Tests
{
    public class MainWindowTests : TestBase
    {
        /// <summary>
        /// Returns the text of one column for every listed row, in display order. Column 0 is the
        /// fax id as shown and column 6 is the recipient name.
        /// </summary>
        private static string[] Rows(frmFaxRoutingSvcManager main, int column)
        {
            return Get<ListView>(main, "lvwFaxStatus").Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void StartShowsRecentRowsOfStatusDB()
        {
            // Each row is a fax id, a queue, a number, a recipient and a document type. The row
            // with 400 is expected to be left out, while the rows with 1 and 2 are listed.
            WriteStatusDB(new object[] { "F1", "Q1", 1, "Adams", "Referral" }, new object[] { "F2", "Q2", 2, "Baker", "" },
                new object[] { "F3", "Q1", 400, "Old", "Letter" });
            frmFaxRoutingSvcManager main = StartMain();

            Assert.True(main.Visible);
            Assert.Equal(new[] { "JF1", "JF2" }, Rows(main, 0));
            Assert.Equal(new[] { "Adams", "Baker" }, Rows(main, 6));
            Assert.Equal("2 routed", Get<StatusBarPanel>(main, "statusFaxCount").Text);
            Assert.StartsWith("View last 100", Get<StatusBarPanel>(main, "statusDisplayStyle").Text);
            // No service has been started, and its start mode reads as manual.
            Assert.Equal("GalraNo Fax Routing Service is stopped (Manual startup)", Get<StatusBarPanel>(main, "statusSvcState").Text);
        }

        [Fact]
        public void QueueDropDownFiltersRowsOfCheckedQueue()
        {
            WorkingFolders.ResetFaxQueues(1);
            WorkingFolders.SetFaxQueue(0, NewQueue("Q1"));
            WorkingFolders.SaveFile();
            // Only the first row belongs to the saved queue's data source.
            WriteStatusDB(new object[] { "F1", TestDsn, 1, "Adams", "" }, new object[] { "F2", "Other", 1, "Baker", "" });
            frmFaxRoutingSvcManager main = StartMain();
            Assert.Equal(2, Get<ListView>(main, "lvwFaxStatus").Items.Count);

            MenuItem queueItem = Get<ContextMenu>(main, "ctxMnuFaxStatus").MenuItems[2];
            Assert.Equal(TestDsn, queueItem.Text);
            // The clicked item is passed as sender, which is how the handler knows which queue was
            // chosen.
            Call(main, "ctxMenuItemQueues_Click", queueItem, EventArgs.Empty);
            Assert.Equal(new[] { "Adams" }, Rows(main, 6));
            Assert.Equal("1 routed", Get<StatusBarPanel>(main, "statusFaxCount").Text);
        }

        [Fact]
        public void ColumnClickSortsThenReverses()
        {
            WriteStatusDB(new object[] { "F1", "Q", 1, "Baker", "" }, new object[] { "F2", "Q", 1, "Adams", "" },
                new object[] { "F3", "Q", 1, "Cole", "" });
            frmFaxRoutingSvcManager main = StartMain();

            // The first click on column 6, the recipient, sorts ascending, and a second click on
            // the same column reverses the order.
            Call(main, "lvwFaxStatus_ColumnClick", Get<ListView>(main, "lvwFaxStatus"), new ColumnClickEventArgs(6));
            Assert.Equal(new[] { "Adams", "Baker", "Cole" }, Rows(main, 6));
            Call(main, "lvwFaxStatus_ColumnClick", Get<ListView>(main, "lvwFaxStatus"), new ColumnClickEventArgs(6));
            Assert.Equal(new[] { "Cole", "Baker", "Adams" }, Rows(main, 6));
        }

        [Fact]
        public void ExitKeepsLayoutForNextStart()
        {
            frmFaxRoutingSvcManager main = StartMain();
            // Width, size and location are changed before Exit, so the next StartMain must read
            // them back from the saved layout.
            Get<ColumnHeader>(main, "colToName").Width = 123;
            main.Size = new System.Drawing.Size(700, 450);
            main.Location = new System.Drawing.Point(30, 40);
            // Opens the log pane. The next start is expected to show it again, with the
            // service-info button pushed.
            Call(main, "menuDisplayLogHist_Click", null, EventArgs.Empty);
            Call(main, "menuLogCode_Click", null, EventArgs.Empty);
            // Exit is what saves the layout, and a second form is then started in the same
            // process.
            Call(main, "menuExit_Click", null, EventArgs.Empty);

            frmFaxRoutingSvcManager next = StartMain();
            Assert.Equal(123, Get<ColumnHeader>(next, "colToName").Width);
            Assert.Equal(new System.Drawing.Size(700, 450), next.Size);
            Assert.Equal(new System.Drawing.Point(30, 40), next.Location);
            Assert.True(Get<ToolBarButton>(next, "tbbShowSvcInfo").Pushed);
            Assert.False(Get<SplitContainer>(next, "spcMainForm").Panel2Collapsed);
            Assert.Equal(!Get<MenuItem>(main, "menuLogTimestamp").Checked, !Get<MenuItem>(next, "menuLogTimestamp").Checked);
            Assert.Equal(Get<MenuItem>(main, "menuLogCode").Checked, Get<MenuItem>(next, "menuLogCode").Checked);
        }

        [Fact]
        public void LogFilterShowsLinesOfEachLevel()
        {
            // Most lines carry a stamp, a level code and text, but the last two carry no level
            // code.
            File.WriteAllLines(WorkingFolders.FaxLogFolder + "GalraNo.Faxing.FaxRouting.log", new[] {
                "2026-12-14 10:00:00.000 *ERR* an error", "2026-12-14 10:00:01.000 *KEY* a key event",
                "2026-12-14 10:00:02.000 *INT* an internal step", "2026-12-14 10:00:03.000 *DBG* a debug note",
                "2026-12-14 10:00:04.000 *LOG* a log {entry}", "12 short", "undated continuation" });
            frmFaxRoutingSvcManager main = StartMain();
            Call(main, "menuDisplayLogHist_Click", null, EventArgs.Empty);
            RichTextBox pane = Get<RichTextBox>(main, "textStatus");
            // Runs one filter handler and returns the last word of each non-empty pane line,
            // joined by "|", for example "error|{entry}".
            Func<string, string> show = handler =>
            {
                Call(main, handler, null, EventArgs.Empty);
                return string.Join("|", pane.Text.Split('\n').Where(l => l.Length > 0).Select(l => l.Trim().Split(' ').Last()));
            };

            // *LOG* lines show at every level, and each wider filter adds one code: KEY, then INT,
            // then DBG together with the undated continuation line. The "12 short" line appears
            // under none of these filters.
            Assert.Equal("error|{entry}", show("menuLogLevelErrorsOnly_Click"));
            // Choosing a filter also sets the server log level.
            Assert.Equal(LogLevel.ERROR, ServerParams.LogLevel);
            Assert.Equal("error|event|{entry}", show("menuLogLevelKeyEvents_Click"));
            Assert.Equal("error|event|step|{entry}", show("menuLogLevelEverything_Click"));
            Assert.Equal("error|event|step|note|{entry}|continuation", show("menuLogLevelDebug_Click"));
            Assert.Equal(LogLevel.DEBUG, ServerParams.LogLevel);
            // The log code of each line is shown, the short line "12 short" too.
            Call(main, "menuLogCode_Click", null, EventArgs.Empty);
            Assert.Contains("*ERR* an error", pane.Text);
        }

        [Fact]
        public void ServiceButtonStartsThenStopsService()
        {
            frmFaxRoutingSvcManager main = StartMain();
            ToolBarButton button = Get<ToolBarButton>(main, "tbbSvcControl");

            // The same toolbar button toggles the service, and its text flips to the opposite
            // action.
            Call(main, "toolBar1_ButtonClick", null, new ToolBarButtonClickEventArgs(button));
            Assert.Equal("GalraNo Fax Routing Service is running (Manual startup)", Get<StatusBarPanel>(main, "statusSvcState").Text);
            Assert.Equal("Stop Service", button.Text);
            Call(main, "toolBar1_ButtonClick", null, new ToolBarButtonClickEventArgs(button));
            Assert.Equal("GalraNo Fax Routing Service is stopped (Manual startup)", Get<StatusBarPanel>(main, "statusSvcState").Text);
            Assert.Equal("Start Service", button.Text);
        }

        [Fact]
        public void HoverAndDoubleClickShowFaxDetails()
        {
            FaxQueue queue = NewQueue("Q1");
            // Writes a sidecar file next to the fax in the queue folder.
            File.WriteAllText(queue.FolderPath + "F1.FMI", "DocType=Referral\n");
            WorkingFolders.ResetFaxQueues(1);
            WorkingFolders.SetFaxQueue(0, queue);
            WorkingFolders.SaveFile();
            WriteStatusDB(new object[] { "F1", TestDsn, 1, "Adams", "Referral" });
            frmFaxRoutingSvcManager main = StartMain();
            ListView list = Get<ListView>(main, "lvwFaxStatus");
            list.Items[0].Selected = true;
            string details = null;
            // Details appear in a message box, and hovering must then give the same text as the
            // tooltip.
            AnswerMessageBox(DialogResult.OK, text => details = text);

            // OnDoubleClick is the ListView's own protected raiser, so the form's double-click
            // handler runs just as it would for a real double click.
            Call(list, "OnDoubleClick", EventArgs.Empty);
            Assert.Contains("To Company = Adams Clinic\n", details);
            Assert.Contains("Person ID = P200\nFax Status = Sent\nFrom Name = Sender\n", details);
            Assert.Contains("Queue Folder = /in/" + TestDsn, details);
            Call(main, "lvwFaxStatus_ItemMouseHover", list, new ListViewItemMouseHoverEventArgs(list.Items[0]));
            Assert.Equal(details, list.Items[0].ToolTipText);
        }

        [Fact]
        public void AboutShowsAssemblyVersion()
        {
            frmFaxRoutingSvcManager main = StartMain();
            string version = null;
            WhenShown<FrmAbout>(about => { version = Get<Label>(about, "lblVersion").Text; about.Close(); });

            Call(main, "menuAbout_Click", null, EventArgs.Empty);
            // The version is shown with three components.
            Assert.Equal("Version " + new Version(AppParams.AppVer).ToString(3), version);
        }

        [Fact]
        public void HelpContentsHandsHelpFileToViewer()
        {
            // The viewer is a shell script that writes its arguments to a file beside it, so the
            // test can see what the program handed over.
            string viewer = Path.GetTempFileName();
            string args = viewer + ".args";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + args + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The program's help call is expected to launch the viewer named in this variable.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            frmFaxRoutingSvcManager main = StartMain();

            Call(main, "mnuContents_Click", null, EventArgs.Empty);
            // The viewer runs as its own process, so the test waits up to 50 × 100 ms, 5 seconds
            // in all, for its output file to appear.
            for (int i = 0; i < 50 && !File.Exists(args); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Contains("GalraNo_FAX.chm", File.ReadAllText(args));
            Assert.True(File.Exists(AppParams.AppDir + "GalraNo_FAX.chm"));
        }
    }
}
