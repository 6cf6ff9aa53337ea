/*
 * Exercises the non-UI parts the manager relies on: the status database, log writing and rollover,
 * and service control through the registry. It also covers saved server settings, database version
 * checks, the ODBC lookup, the data reader, rule matching and weights, the rule store, and the
 * upgrade check and install. Tests that change shared state put it back afterwards, such as
 * schema_version or an installed file, so that later tests find it as expected.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using GalraNo.AutoUpgrade;
using GalraNo.Data;
using GalraNo.Faxing.FaxRoutingInterface;
using GalraNo.Faxing.FaxUtilities;
using Microsoft.Win32;
using Xunit;

namespace GalraNo.Faxing.FaxRoutingSvcManager.Tests
{
    public class StatusAndLogTests : TestBase
    {
        [Fact]
        public void StatusDBRowsNewestFirstAndUnknownFaxIsNull()
        {
            // The third value orders the rows, smallest first: 3, 1 and 2 give F2, F3, F1.
            WriteStatusDB(new object[] { "F1", "Q", 3, "A", "" }, new object[] { "F2", "Q", 1, "B", "" }, new object[] { "F3", "Q", 2, "C", "" });
            // Filename must be set before LoadData. Pointing it at a missing file then yields no
            // rows rather than an error.
            FaxStatusDB.Filename = WorkingFolders.FaxDbsFolder + "FaxStatusDB.xml";
            FaxStatusDB.Instance.LoadData();

            Assert.Equal(new[] { "F2", "F3", "F1" }, FaxStatusDB.Instance.GetAllRows().Select(r => r["FaxID"]));
            Assert.Equal("C", FaxStatusDB.Instance.GetRow("F3")["ToName"]);
            Assert.Null(FaxStatusDB.Instance.GetRow("F9"));
            FaxStatusDB.Filename = WorkingFolders.FaxDbsFolder + "missing.xml";
            FaxStatusDB.Instance.LoadData();
            Assert.Empty(FaxStatusDB.Instance.GetAllRows());
        }

        [Fact]
        public void LogFileWritesLayoutWithinLevelAndRollsOver()
        {
            string folder = WorkingFolders.FaxLogFolder;
            // A freshly initialized log reads back empty.
            LogFile.Instance().Initialize(LogLevel.MODINFO, folder, 1, "Test", "1.0", AppParams.AppDir);
            Assert.Equal(string.Empty, LogFile.Instance().ReadLog());

            // The Log and error entries fall within MODINFO, but the Debug entry does not and is
            // not written, which leaves 2 lines.
            Logger.Log(System.Reflection.MethodBase.GetCurrentMethod(), "hello");
            NgDiags.Debug(null, "hidden");
            FaxErrors.PublishException(new InvalidOperationException("broken"), null);
            string[] lines = LogFile.Instance().ReadLog().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.True(char.IsDigit(lines[0][0]));
            // The first 24 characters are a time stamp with milliseconds followed by a space. What
            // follows is the level code, then the calling class and method, then the text.
            Assert.Equal("*LOG* StatusAndLogTests.LogFileWritesLayoutWithinLevelAndRollsOver: hello", lines[0].Substring(24));
            Assert.Equal("*ERR* InvalidOperationException: broken", lines[1].Substring(24));

            // Twenty lines of more than 100 characters each, over 2,000 bytes in all, must roll
            // the file over to Test.log.1. They must also leave the current Test.log under 1024
            // bytes.
            for (int i = 0; i < 20; i++)
            {
                Logger.Error(null, new string('x', 100));
            }
            Assert.True(File.Exists(folder + "Test.log.1"));
            Assert.True(new FileInfo(folder + "Test.log").Length < 1024);
        }
    }

    public class ServiceTests : TestBase
    {
        private static void SetService(ServiceStartMode start, ServiceControllerStatus status)
        {
            // A controller is constructed first. The service key is then written directly with the
            // numeric Start and Status values.
            new FaxSvcControl();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServiceKey, true))
            {
                key.SetValue("Start", (int)start);
                key.SetValue("Status", (int)status);
            }
        }

        [Fact]
        public void StartStopAndRestartFollowServiceState()
        {
            FaxSvcControl control = new FaxSvcControl();
            // Stopping a stopped service and restarting it both report success without changing
            // its state, so restart leaves it stopped.
            Assert.True(control.IsStopped);
            Assert.True(control.StopSvc());
            Assert.True(control.RestartSvc());
            Assert.True(control.IsStopped);

            Assert.True(control.StartSvc());
            Assert.True(control.IsRunning);
            // Starting a service that is already running also reports success.
            Assert.True(control.StartSvc());
            Assert.True(control.RestartSvc());
            Assert.True(control.IsRunning);
            Assert.True(control.StopSvc());
            Assert.True(control.IsStopped);
            // A change made elsewhere is seen by a controller that has already read the state.
            Assert.True(new FaxSvcControl().StartSvc());
            Assert.True(control.IsRunning);
        }

        [Fact]
        public void DisabledServiceDoesNotStart()
        {
            SetService(ServiceStartMode.Disabled, ServiceControllerStatus.Stopped);
            string message = null;
            AnswerMessageBox(DialogResult.OK, text => message = text);

            // StartSvc returns false, and the failure shows in a message box whose text names the
            // exception type.
            Assert.False(new FaxSvcControl().StartSvc());
            Assert.Contains("InvalidOperationException", message);
        }

        [Fact]
        public void AutomaticStoppedServiceStartsAtLoad()
        {
            SetService(ServiceStartMode.Automatic, ServiceControllerStatus.Stopped);
            // Loading the main form is expected to start a stopped service set to Automatic.
            frmFaxRoutingSvcManager main = StartMain();

            Assert.True(new FaxSvcControl().IsRunning);
            Assert.Equal("GalraNo Fax Routing Service is running (Automatic startup)", Get<StatusBarPanel>(main, "statusSvcState").Text);
        }
    }

    public class SettingsAndDatabaseTests : TestBase
    {
        [Fact]
        public void ServerParamsDefaultWithoutFileAndReadSavedFile()
        {
            // These are the defaults when no settings file exists.
            Assert.Equal(30, ServerParams.AgedData);
            Assert.Equal(25, ServerParams.SmtpPort);
            Assert.Equal(LogLevel.MODINFO, ServerParams.LogLevel);

            ServerParams.LogLevel = LogLevel.DEBUG;
            ServerParams.DataMaintenanceRunTime = new TimeSpan(3, 30, 0);
            ServerParams.SaveFile();
            ServerParams.LogLevel = LogLevel.ERROR;
            // Initialize(false) keeps the in-memory values, so ERROR stays. Initialize(true)
            // rereads the file that was saved with DEBUG.
            ServerParams.Initialize(false);
            Assert.Equal(LogLevel.ERROR, ServerParams.LogLevel);
            ServerParams.Initialize(true);
            Assert.Equal(LogLevel.DEBUG, ServerParams.LogLevel);
            Assert.Equal(new TimeSpan(3, 30, 0), ServerParams.DataMaintenanceRunTime);
        }

        [Fact]
        public void VerifyDBChecksLoginTablesAndSchemaVersion()
        {
            FaxQueue q = NewQueue("Q1");
            NgVersion.VerifyDB(q.DBClient);
            q.Password = "wrong";
            // A wrong password fails on connecting, with the ODBC driver's exception.
            Assert.Throws<System.Data.Odbc.OdbcException>(() => NgVersion.VerifyDB(q.DBClient));
            q.Password = "faxrouting";
            try
            {
                // A missing table is reported by its name. schema_version 0 is behind the software
                // and 2 is ahead of it, so these asserts fix the expected version at 1.
                Sql("RENAME TABLE locations TO locations_gone");
                Assert.Contains("locations", Assert.Throws<ApplicationException>(() => NgVersion.VerifyDB(q.DBClient)).Message);
                Sql("RENAME TABLE locations_gone TO locations", "UPDATE schema_info SET schema_version = 0");
                Assert.Equal("Database Schema Version is not up to date!", Assert.Throws<ApplicationException>(() => NgVersion.VerifyDB(q.DBClient)).Message);
                Sql("UPDATE schema_info SET schema_version = 2");
                Assert.Equal("Software Version is older than the database!", Assert.Throws<ApplicationException>(() => NgVersion.VerifyDB(q.DBClient)).Message);
            }
            finally
            {
                // Restored in finally so later tests find the database at version 1.
                Sql("UPDATE schema_info SET schema_version = 1");
            }
        }

        [Fact]
        public void SystemDSNKnownAndUnknown()
        {
            Assert.Equal(TestDsn, ODBCManager.GetSystemDSN(TestDsn).Name);
            Assert.Throws<ArgumentException>(() => ODBCManager.GetSystemDSN("NoSuchSource"));
        }

        [Fact]
        public void ReaderThrowsForUnknownColumn()
        {
            // The ? is an ODBC positional marker, and the single SmartParam supplies F1 for it.
            using (SmartDataReader reader = new SmartDataReader("SELECT * FROM fax_result WHERE fax_result_id = ?", NewQueue("Q1").DBClient,
                new[] { new SmartParam("id", "F1") }))
            {
                Assert.True(reader.Read());
                Assert.Equal("Referral", reader["doc_type"].Value);
                // An unknown column throws rather than returning an empty value.
                Assert.ThrowsAny<Exception>(() => reader["no_such_column"]);
                // Only one row has the id F1.
                Assert.False(reader.Read());
            }
        }
    }

    public class RoutingRuleTests : TestBase
    {
        /// <summary>
        /// Every rule is built as a LocationIDRule and given its kind through RuleType. Its queue's
        /// only non-empty value, "Q", is what GetRowsByQueue("Q") later matches.
        /// </summary>
        private static FaxRoutingRule Rule(FaxRoutingRuleType type, string data, string id = "Q0001")
        {
            FaxRoutingRule rule = new LocationIDRule();
            rule.RuleType = type;
            rule.RuleData = data;
            rule.RuleId = id;
            rule.Queue = new FaxQueue("", "Q", "", "", "");
            return rule;
        }

        [Fact]
        public void EvaluateMatchesIdsAndMasks()
        {
            Assert.True(Rule(FaxRoutingRuleType.enterprise, "E1").Evaluate("E1"));
            Assert.False(Rule(FaxRoutingRuleType.enterprise, "E1").Evaluate("E2"));
            Assert.True(Rule(FaxRoutingRuleType.practice, "E1,P1").Evaluate("E1,P1"));
            Assert.False(Rule(FaxRoutingRuleType.location, "L1").Evaluate("L2"));
            // "555+" matches "(555) 123-4" and "555" but not "4555". "1~5?" matches "157" and
            // "1257" but not "12357" or "15". Any change to mask handling must keep these cases.
            Assert.True(Rule(FaxRoutingRuleType.regex, "555+").Evaluate("(555) 123-4"));
            Assert.True(Rule(FaxRoutingRuleType.regex, "555+").Evaluate("555"));
            Assert.True(Rule(FaxRoutingRuleType.regex, "1~5?").Evaluate("157"));
            Assert.True(Rule(FaxRoutingRuleType.regex, "1~5?").Evaluate("1257"));
            Assert.False(Rule(FaxRoutingRuleType.regex, "1~5?").Evaluate("12357"));
            Assert.False(Rule(FaxRoutingRuleType.regex, "1~5?").Evaluate("15"));
            Assert.False(Rule(FaxRoutingRuleType.regex, "555+").Evaluate("4555"));
        }

        [Fact]
        public void MoreSpecificKindWeighsMore()
        {
            int[] weights = new[] { FaxRoutingRuleType.enterprise, FaxRoutingRuleType.practice, FaxRoutingRuleType.location, FaxRoutingRuleType.regex }
                .Select(t => Rule(t, "").RuleWeight).ToArray();
            // Sorting and then removing duplicates gives back the original only when the weights
            // rise strictly in this order. For example, 10, 20, 30, 40 would pass and 10, 10, 20,
            // 30 would not.
            Assert.Equal(weights.OrderBy(w => w).Distinct(), weights);
        }

        [Fact]
        public void StoreAddsReplacesDeletesInRuleIdOrder()
        {
            FaxRoutingRuleTable store = FaxRoutingRuleDB.Instance;
            // Rules are added out of id order, and the second Q0001 replaces the first. After
            // saving and reloading, E2 comes before 9+ because rows follow RuleId.
            store.UpdateRow(Rule(FaxRoutingRuleType.regex, "9+", "Q0002"));
            store.UpdateRow(Rule(FaxRoutingRuleType.enterprise, "E1", "Q0001"));
            store.UpdateRow(Rule(FaxRoutingRuleType.enterprise, "E2", "Q0001"));
            store.SaveData();
            store.LoadData();

            Assert.Equal(new[] { "E2", "9+" }, store.GetRowsByQueue("Q").Select(r => r["RuleData"]));
            Assert.Equal("regex", store.GetRowsByQueue("Q")[1]["RuleType"]);
            Assert.Empty(store.GetRowsByQueue("Other"));
            // Deleting by id removes only that one rule.
            store.DeleteRow("Q0001");
            Assert.Equal(new[] { "Q0002" }, store.GetRowsByQueue("Q").Select(r => r["RuleId"]));
        }
    }

    public class UpgradeTests : TestBase
    {
        /// <summary>
        /// This host is never reached directly, because UpdateServer's proxy answers every request
        /// for it.
        /// </summary>
        private const string ManifestUrl = "http://productupdates.example/ProductUpdates/FaxRoutingService/FaxRoutingManifest.xml";

        [Fact]
        public void MissingAndOlderFilesAreUpgrades()
        {
            Version current = new Version(AppParams.AppVer);
            using (new UpdateServer("<Manifest><File Name=\"NewTool.dll\" Version=\"1.0\" Size=\"10\" />"
                + "<File Name=\"GalraNo.Faxing.FaxRoutingSvcManager.exe\" Version=\"" + new Version(current.Major, current.Minor + 1) + "\" Size=\"20\" />"
                + "<File Name=\"GalraNo.Faxing.FaxRoutingSvcManager.Tests.dll\" Version=\"1.0.0.0\" Size=\"30\" />"
                + "<File Name=\"System.Memory.dll\" Version=\"1.0\" Size=\"40\" /></Manifest>"))
            {
                AutoUpgrade.AutoUpgrade upgrade = AutoUpgrade.AutoUpgrade.Create(ManifestUrl);
                Assert.True(upgrade.IsUpgradeAvailable());
                Assert.Equal(new[] { "NewTool.dll", "GalraNo.Faxing.FaxRoutingSvcManager.exe" }, upgrade.UpgradeFiles.Select(f => f.Name));
            }
            // The server is gone and the proxy restored, so nothing answers at this address and
            // the check reports no upgrade rather than throwing.
            Assert.False(AutoUpgrade.AutoUpgrade.Create("http://127.0.0.1:9/FaxRoutingManifest.xml").IsUpgradeAvailable());
        }

        [Fact]
        public void InstallPutsNewerFileInProgramFolder()
        {
            string installed = AppParams.AppDir + "NewTool.dll";
            // An existing older copy is in place and must be overwritten.
            File.WriteAllText(installed, "old copy");
            try
            {
                using (new UpdateServer("<Manifest><File Name=\"NewTool.dll\" Version=\"1.0\" Size=\"10\" /></Manifest>"))
                {
                    // Passing true makes the check also install the files it finds.
                    Assert.True(AutoUpgrade.AutoUpgrade.Create(ManifestUrl).IsUpgradeAvailable(true));
                }
                Assert.Equal("content of NewTool.dll", File.ReadAllText(installed));
            }
            finally
            {
                // Removed even on failure, so later tests see the file missing again.
                File.Delete(installed);
            }
        }
    }
}
