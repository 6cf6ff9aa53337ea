/*
 * Runs the window that monitors and controls the fax routing Windows service. The window holds a
 * list of routed faxes read from an XML status database, a log pane, and start/stop controls. Load
 * initializes settings, the log file, the queue drop-down and a file watcher, restores layout from
 * the current user's registry, may start the service, and then starts a 250 ms timer. Each tick
 * updates the clock and calls RefreshViews, which restarts the service when asked to and rebuilds
 * the fax list at most every 30 seconds after the status file changes. Menu and toolbar handlers
 * change filters and log options and redraw at once, and layout is written back to the registry on
 * closing.
 */
namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.ServiceProcess;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;
    using Microsoft.Win32;
    using GalraNo.Faxing.FaxRoutingInterface;
    using GalraNo.Faxing.FaxUtilities;
    using System.Data;
    using System.Reflection;
    using GalraNo.Data;

    public class frmFaxRoutingSvcManager : Form
    {
        /// <summary>
        /// Status filter for the fax list; the member names are compared as text with row status
        /// strings and stored by name in the registry under CurrentFilter, so renaming a member
        /// changes both.
        /// </summary>
        private enum FaxLVDisplayFilter
        {
            All,
            Pending,
            Sent,
            Failed
        }
        #region Controls

        private MainMenu mainMenu1;
        private MenuItem menuConfigure;
        private MenuItem menuCfgServerProps;
        private MenuItem menuCfgWorkingFolderProps;
        private Timer timer1;
        private IContainer components;
        private ImageList ilsToolbar;
        private ContextMenu ctxMnuFaxStatus;
        private MenuItem menuView;
        private MenuItem menuHelp;
        private MenuItem menuFile;
        private MenuItem menuAbout;
        private MenuItem menuExit;
        private MenuItem menuViewAllItems;
        private MenuItem menuItem5;
        private MenuItem menuViewRefresh;
        private Icon icoSvcRunning;
        private Icon icoSvcStopped;
        private MenuItem ctxMenuItemAllQueues;
        private StatusBar statusBar1;
        private StatusBarPanel statusUserInfo;
        private StatusBarPanel statusDisplayStyle;
        private StatusBarPanel statusFaxCount;
        private StatusBarPanel statusSvcState;
        private ImageList ilsStatus;
        private StatusBarPanel statusBarClock;
        private FileSystemWatcher logFileWatcher;
        private FileSystemWatcher faxDBFileWatcher;
        private MenuItem menuLogging;
        private MenuItem menuLogTimestamp;
        private MenuItem menuLogCode;
        private MenuItem menuDisplayLogHist;
        /// <summary>
        /// Current list filter; restored by LoadGUISettings and saved by SaveGUISettings.
        /// </summary>
        private FaxLVDisplayFilter m_enCurrentFilter = FaxLVDisplayFilter.All;
        /// <summary>
        /// Set when working folders are reconfigured; the next RefreshViews call clears it and
        /// restarts the service.
        /// </summary>
        private bool m_bRestartService = false;
        private ToolBar toolBar1;
        private ToolBarButton tbbFaxJobQueue;
        private ToolBarButton tbbSep1;
        private ToolBarButton tbbShowSvcInfo;
        private ToolBarButton tbbSep2;
        private ToolBarButton tbbSvcControl;
        private ToolBarButton tbbSep3;
        /// <summary>
        /// Subscribers receive one message per startup step; OnProgressUpdate raises it only when
        /// someone is attached.
        /// </summary>
        public EventHandler<ProgressEventArg> ProgressUpdate;
        private MenuItem menuItem8;
        private MenuItem menuLogLevelDebug;
        private MenuItem menuLogLevelEverything;
        private MenuItem menuLogLevelKeyEvents;
        private MenuItem menuLogLevelErrorsOnly;
        private System.Windows.Forms.ToolTip toolTip1;
        private ToolBarButton tbbRefreshView;
        private MenuItem menuDisplayStyle;
        private MenuItem menuLast100;
        private MenuItem menuItem9;
        private MenuItem menuViewAll;
        private SplitContainer spcMainForm;
        private ListView lvwFaxStatus;
        private ColumnHeader colJobNo;
        private ColumnHeader colToName;
        private ColumnHeader colToCompany;
        private ColumnHeader colFaxNumber;
        private ColumnHeader colFromName;
        private ColumnHeader colFromCompany;
        private ColumnHeader colDocType;
        private ColumnHeader colDestinationFolder;
        private ColumnHeader colSourceFolder;
        private ColumnHeader colScheduledTime;
        private ToolBarButton tbbFaxJobQueueStatus;
        private RichTextBox textStatus;
        private MenuItem menuItem1;
        private MenuItem mnuContents;
        private MenuItem mnuCheckForUpdates;
        #endregion

        /// <summary>
        /// Created in Load from the configured HTTP port.
        /// </summary>
        private ServerStatusProxy _svrStatusProxy;

        /// <summary>
        /// Used as the caption of every message box this form shows.
        /// </summary>
        public static string AppName
        {
            get { return "GalraNo.Faxing.FaxRoutingSvcManager"; }
        }

        public frmFaxRoutingSvcManager()
        {
            InitializeComponent();
            // Both status icons are embedded resources looked up relative to this type's
            // namespace, so the resource names must keep the Icons. prefix.
            icoSvcRunning = new Icon(GetType(), "Icons.ServerOK.ico");
            icoSvcStopped = new Icon(GetType(), "Icons.ServerDown.ico");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their handlers. The fax-status context menu starts with
        /// All Queues and a separator at positions 0 and 1, and LoadQueueMenu depends on that when
        /// it removes everything from position 2 on. The timer ticks every 250 ms.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFaxRoutingSvcManager));
            mainMenu1 = new MainMenu(components);
            menuFile = new MenuItem();
            menuExit = new MenuItem();
            menuView = new MenuItem();
            menuViewAllItems = new MenuItem();
            menuItem5 = new MenuItem();
            menuDisplayStyle = new MenuItem();
            menuLast100 = new MenuItem();
            menuViewAll = new MenuItem();
            menuItem9 = new MenuItem();
            menuViewRefresh = new MenuItem();
            menuConfigure = new MenuItem();
            menuCfgServerProps = new MenuItem();
            menuCfgWorkingFolderProps = new MenuItem();
            menuLogging = new MenuItem();
            menuLogTimestamp = new MenuItem();
            menuLogCode = new MenuItem();
            menuDisplayLogHist = new MenuItem();
            menuItem8 = new MenuItem();
            menuLogLevelErrorsOnly = new MenuItem();
            menuLogLevelKeyEvents = new MenuItem();
            menuLogLevelEverything = new MenuItem();
            menuLogLevelDebug = new MenuItem();
            menuHelp = new MenuItem();
            mnuContents = new MenuItem();
            mnuCheckForUpdates = new MenuItem();
            menuAbout = new MenuItem();
            timer1 = new Timer(components);
            logFileWatcher = new FileSystemWatcher();
            ctxMnuFaxStatus = new ContextMenu();
            ctxMenuItemAllQueues = new MenuItem();
            menuItem1 = new MenuItem();
            ilsToolbar = new ImageList(this.components);
            ilsStatus = new ImageList(this.components);
            statusBar1 = new StatusBar();
            statusUserInfo = new StatusBarPanel();
            statusDisplayStyle = new StatusBarPanel();
            statusFaxCount = new StatusBarPanel();
            statusSvcState = new StatusBarPanel();
            statusBarClock = new StatusBarPanel();
            toolBar1 = new ToolBar();
            tbbFaxJobQueueStatus = new ToolBarButton();
            tbbSep1 = new ToolBarButton();
            tbbShowSvcInfo = new ToolBarButton();
            tbbSep2 = new ToolBarButton();
            tbbSvcControl = new ToolBarButton();
            tbbSep3 = new ToolBarButton();
            tbbRefreshView = new ToolBarButton();
            faxDBFileWatcher = new FileSystemWatcher();
            toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            spcMainForm = new SplitContainer();
            lvwFaxStatus = new ListView();
            colJobNo = new ColumnHeader();
            colScheduledTime = new ColumnHeader();
            colSourceFolder = new ColumnHeader();
            colDestinationFolder = new ColumnHeader();
            colFromName = new ColumnHeader();
            colFromCompany = new ColumnHeader();
            colToName = new ColumnHeader();
            colToCompany = new ColumnHeader();
            colFaxNumber = new ColumnHeader();
            colDocType = new ColumnHeader();
            textStatus = new RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.logFileWatcher)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusUserInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusDisplayStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusFaxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusSvcState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarClock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.faxDBFileWatcher)).BeginInit();
            this.spcMainForm.Panel1.SuspendLayout();
            this.spcMainForm.Panel2.SuspendLayout();
            this.spcMainForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new MenuItem[] { menuFile, menuView, menuConfigure, menuLogging, menuHelp });
            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MenuItems.AddRange(new MenuItem[] { menuExit });
            this.menuFile.Text = "&File";
            // 
            // menuExit
            // 
            this.menuExit.Index = 0;
            this.menuExit.Text = "E&xit";
            this.menuExit.Select += new EventHandler(ShowUsrHelp);
            this.menuExit.Click += new EventHandler(menuExit_Click);
            // 
            // menuView
            // 
            this.menuView.Index = 1;
            this.menuView.MenuItems.AddRange(new MenuItem[] { menuViewAllItems, menuItem5, menuDisplayStyle, menuItem9, menuViewRefresh });
            this.menuView.Text = "&View";
            // 
            // menuViewAllItems
            // 
            this.menuViewAllItems.Checked = true;
            this.menuViewAllItems.Index = 0;
            this.menuViewAllItems.RadioCheck = true;
            this.menuViewAllItems.Text = "&All Items";
            this.menuViewAllItems.Select += new EventHandler(ShowUsrHelp);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // menuDisplayStyle
            // 
            this.menuDisplayStyle.Index = 2;
            this.menuDisplayStyle.MenuItems.AddRange(new MenuItem[] { menuLast100, menuViewAll });
            this.menuDisplayStyle.Text = "&Display Style";
            // 
            // menuLast100
            // 
            this.menuLast100.Checked = true;
            this.menuLast100.Index = 0;
            this.menuLast100.Text = "&Last 100 (Auto Refresh)";
            this.menuLast100.Click += new EventHandler(menuDisplayStyle_Click);
            // 
            // menuViewAll
            // 
            this.menuViewAll.Index = 1;
            this.menuViewAll.Text = "&All";
            this.menuViewAll.Click += new EventHandler(menuDisplayStyle_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 3;
            this.menuItem9.Text = "-";
            // 
            // menuViewRefresh
            // 
            this.menuViewRefresh.Index = 4;
            this.menuViewRefresh.Text = "&Refresh View";
            this.menuViewRefresh.Select += new EventHandler(ShowUsrHelp);
            this.menuViewRefresh.Click += new EventHandler(menuViewRefresh_Click);
            // 
            // menuConfigure
            // 
            this.menuConfigure.Index = 2;
            this.menuConfigure.MenuItems.AddRange(new MenuItem[] { menuCfgServerProps, menuCfgWorkingFolderProps });
            this.menuConfigure.Text = "&Configure";
            // 
            // menuCfgServerProps
            // 
            this.menuCfgServerProps.Index = 0;
            this.menuCfgServerProps.Text = "Configure &Server Properties...";
            this.menuCfgServerProps.Select += new EventHandler(ShowUsrHelp);
            this.menuCfgServerProps.Click += new EventHandler(menuCfgServerProps_Click);
            // 
            // menuCfgWorkingFolderProps
            // 
            this.menuCfgWorkingFolderProps.Index = 1;
            this.menuCfgWorkingFolderProps.Text = "Configure &Working Folders...";
            this.menuCfgWorkingFolderProps.Select += new EventHandler(ShowUsrHelp);
            this.menuCfgWorkingFolderProps.Click += new EventHandler(menuCfgWorkingFolderProps_Click);
            // 
            // menuLogging
            // 
            this.menuLogging.Index = 3;
            this.menuLogging.MenuItems.AddRange(new MenuItem[] { menuLogTimestamp, menuLogCode, menuDisplayLogHist, menuItem8 });
            this.menuLogging.Text = "&Logging";
            // 
            // menuLogTimestamp
            // 
            this.menuLogTimestamp.Checked = true;
            this.menuLogTimestamp.Index = 0;
            this.menuLogTimestamp.Text = "Show &Timestamp";
            this.menuLogTimestamp.Click += new EventHandler(menuLogTimestamp_Click);
            // 
            // menuLogCode
            // 
            this.menuLogCode.Checked = true;
            this.menuLogCode.Index = 1;
            this.menuLogCode.Text = "Show Log &Code";
            this.menuLogCode.Click += new EventHandler(menuLogCode_Click);
            // 
            // menuDisplayLogHist
            // 
            this.menuDisplayLogHist.Checked = true;
            this.menuDisplayLogHist.Index = 2;
            this.menuDisplayLogHist.Text = "Display Log &History";
            this.menuDisplayLogHist.Click += new EventHandler(menuDisplayLogHist_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 3;
            this.menuItem8.MenuItems.AddRange(new MenuItem[] {                
                menuLogLevelErrorsOnly,
                menuLogLevelKeyEvents,
                menuLogLevelEverything,
                menuLogLevelDebug});
            this.menuItem8.Text = "Log Display Filter";
            // 
            // menuLogLevelErrorsOnly
            // 
            this.menuLogLevelErrorsOnly.Index = 0;
            this.menuLogLevelErrorsOnly.Text = "Errors Only";
            this.menuLogLevelErrorsOnly.Click += new EventHandler(menuLogLevelErrorsOnly_Click);
            // 
            // menuLogLevelKeyEvents
            // 
            this.menuLogLevelKeyEvents.Checked = true;
            this.menuLogLevelKeyEvents.Index = 1;
            this.menuLogLevelKeyEvents.Text = "Key Events";
            this.menuLogLevelKeyEvents.Click += new EventHandler(menuLogLevelKeyEvents_Click);
            // 
            // menuLogLevelEverything
            // 
            this.menuLogLevelEverything.Index = 2;
            this.menuLogLevelEverything.Text = "Everything";
            this.menuLogLevelEverything.Click += new EventHandler(menuLogLevelEverything_Click);
            // 
            // menuLogLevelDebug
            // 
            this.menuLogLevelDebug.Index = 3;
            this.menuLogLevelDebug.Text = "Debug";
            this.menuLogLevelDebug.Click += new EventHandler(menuLogLevelDebug_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.Index = 4;
            this.menuHelp.MenuItems.AddRange(new MenuItem[] { this.mnuContents, this.mnuCheckForUpdates, this.menuAbout });
            this.menuHelp.Text = "&Help";
            // 
            // mnuContents
            // 
            this.mnuContents.Index = 0;
            this.mnuContents.Text = "&Contents";
            this.mnuContents.Click += new EventHandler(mnuContents_Click);
            // 
            // mnuCheckForUpdates
            // 
            this.mnuCheckForUpdates.Index = 1;
            this.mnuCheckForUpdates.Text = "Check for &updates";
            this.mnuCheckForUpdates.Click += new EventHandler(mnuCheckForUpdates_Click);
            // 
            // menuAbout
            // 
            this.menuAbout.Index = 2;
            this.menuAbout.Text = "&About ...";
            this.menuAbout.Select += new EventHandler(ShowUsrHelp);
            this.menuAbout.Click += new EventHandler(menuAbout_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 250;
            this.timer1.Tick += new EventHandler(timer1_Tick);
            // 
            // logFileWatcher
            // 
            this.logFileWatcher.EnableRaisingEvents = true;
            this.logFileWatcher.SynchronizingObject = this;
            // 
            // ctxMnuFaxStatus
            // 
            this.ctxMnuFaxStatus.MenuItems.AddRange(new MenuItem[] { this.ctxMenuItemAllQueues, this.menuItem1 });
            // 
            // ctxMenuItemAllQueues
            // 
            this.ctxMenuItemAllQueues.Checked = true;
            this.ctxMenuItemAllQueues.Index = 0;
            this.ctxMenuItemAllQueues.RadioCheck = true;
            this.ctxMenuItemAllQueues.Text = "&All Queues";
            this.ctxMenuItemAllQueues.Select += new EventHandler(ShowUsrHelp);
            this.ctxMenuItemAllQueues.Click += new EventHandler(this.ctxMenuItemQueues_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "-";
            // 
            // ilsToolbar
            // 
            this.ilsToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsToolbar.ImageStream")));
            this.ilsToolbar.TransparentColor = System.Drawing.Color.Beige;
            this.ilsToolbar.Images.SetKeyName(0, "");
            this.ilsToolbar.Images.SetKeyName(1, "");
            this.ilsToolbar.Images.SetKeyName(2, "");
            this.ilsToolbar.Images.SetKeyName(3, "RescheduleFaxes");
            this.ilsToolbar.Images.SetKeyName(4, "");
            this.ilsToolbar.Images.SetKeyName(5, "");
            this.ilsToolbar.Images.SetKeyName(6, "");
            this.ilsToolbar.Images.SetKeyName(7, "");
            this.ilsToolbar.Images.SetKeyName(8, "ServiceRunning");
            this.ilsToolbar.Images.SetKeyName(9, "ServiceStopped");
            this.ilsToolbar.Images.SetKeyName(10, "");
            this.ilsToolbar.Images.SetKeyName(11, "ViewLog");
            this.ilsToolbar.Images.SetKeyName(12, "RefreshView.ico");
            // 
            // ilsStatus
            // 
            this.ilsStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsStatus.ImageStream")));
            this.ilsStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.ilsStatus.Images.SetKeyName(0, "");
            this.ilsStatus.Images.SetKeyName(1, "");
            this.ilsStatus.Images.SetKeyName(2, "");
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 421);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new StatusBarPanel[] {statusUserInfo, statusDisplayStyle, statusFaxCount, statusSvcState, statusBarClock});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(864, 22);
            this.statusBar1.TabIndex = 3;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusUserInfo
            // 
            this.statusUserInfo.Name = "statusUserInfo";
            this.statusUserInfo.Text = "UserInfo";
            this.statusUserInfo.Width = 200;
            // 
            // statusDisplayStyle
            // 
            this.statusDisplayStyle.Name = "statusDisplayStyle";
            this.statusDisplayStyle.Text = "Display Style";
            this.statusDisplayStyle.Width = 130;
            // 
            // statusFaxCount
            // 
            this.statusFaxCount.Name = "statusFaxCount";
            this.statusFaxCount.Text = "Fax Count";
            this.statusFaxCount.Width = 170;
            // 
            // statusSvcState
            // 
            this.statusSvcState.AutoSize = StatusBarPanelAutoSize.Spring;
            this.statusSvcState.Name = "statusSvcState";
            this.statusSvcState.Text = "statusBarPanel4";
            this.statusSvcState.Width = 277;
            // 
            // statusBarClock
            // 
            this.statusBarClock.Name = "statusBarClock";
            this.statusBarClock.Text = "00:00:00 AM";
            this.statusBarClock.Width = 70;
            // 
            // faxDBFileWatcher
            // 
            this.faxDBFileWatcher.EnableRaisingEvents = true;
            this.faxDBFileWatcher.SynchronizingObject = this;
            this.faxDBFileWatcher.Changed += new FileSystemEventHandler(this.faxDBFileWatcher_Changed);
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = ToolBarAppearance.Flat;
            this.toolBar1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolBar1.Buttons.AddRange(new ToolBarButton[] {tbbFaxJobQueueStatus, tbbSep1, tbbShowSvcInfo, tbbSep2, tbbSvcControl, tbbSep3, tbbRefreshView});
            this.toolBar1.ButtonSize = new System.Drawing.Size(48, 24);
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.ilsToolbar;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(864, 53);
            this.toolBar1.TabIndex = 0;
            this.toolBar1.TextAlign = ToolBarTextAlign.Right;
            this.toolBar1.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // tbbFaxJobQueueStatus
            // 
            this.tbbFaxJobQueueStatus.DropDownMenu = this.ctxMnuFaxStatus;
            this.tbbFaxJobQueueStatus.ImageIndex = 0;
            this.tbbFaxJobQueueStatus.Name = "tbbFaxJobQueueStatus";
            this.tbbFaxJobQueueStatus.Style = ToolBarButtonStyle.DropDownButton;
            this.tbbFaxJobQueueStatus.Text = "Fax Queue";
            this.tbbFaxJobQueueStatus.ToolTipText = "Used to control the Fax Queue Status table view";
            // 
            // tbbSep1
            // 
            this.tbbSep1.Name = "tbbSep1";
            this.tbbSep1.Style = ToolBarButtonStyle.Separator;
            // 
            // tbbShowSvcInfo
            // 
            this.tbbShowSvcInfo.ImageIndex = 11;
            this.tbbShowSvcInfo.Name = "tbbShowSvcInfo";
            this.tbbShowSvcInfo.Pushed = true;
            this.tbbShowSvcInfo.Style = ToolBarButtonStyle.ToggleButton;
            this.tbbShowSvcInfo.Text = "Log Display";
            this.tbbShowSvcInfo.ToolTipText = "Toggles Fax Service log record view";
            // 
            // tbbSep2
            // 
            this.tbbSep2.Name = "tbbSep2";
            this.tbbSep2.Style = ToolBarButtonStyle.Separator;
            // 
            // tbbSvcControl
            // 
            this.tbbSvcControl.ImageKey = "ServiceStopped";
            this.tbbSvcControl.Name = "tbbSvcControl";
            this.tbbSvcControl.Text = "Start Service";
            this.tbbSvcControl.ToolTipText = "Controls Fax Service start and stop";
            // 
            // tbbSep3
            // 
            this.tbbSep3.Name = "tbbSep3";
            this.tbbSep3.Style = ToolBarButtonStyle.Separator;
            // 
            // tbbRefreshView
            // 
            this.tbbRefreshView.ImageKey = "RefreshView.ico";
            this.tbbRefreshView.Name = "tbbRefreshView";
            this.tbbRefreshView.Text = "Refresh View";
            this.tbbRefreshView.ToolTipText = "Refresh display";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 8000;
            this.toolTip1.InitialDelay = 750;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipIcon = ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Fax Details";
            this.toolTip1.UseAnimation = false;
            this.toolTip1.UseFading = false;
            // 
            // spcMainForm
            // 
            this.spcMainForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcMainForm.Location = new System.Drawing.Point(0, 53);
            this.spcMainForm.Name = "spcMainForm";
            this.spcMainForm.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.spcMainForm.Panel1.Controls.Add(this.lvwFaxStatus);
            this.spcMainForm.Panel2.Controls.Add(this.textStatus);
            this.spcMainForm.Size = new System.Drawing.Size(864, 368);
            this.spcMainForm.SplitterDistance = 201;
            this.spcMainForm.TabIndex = 13;
            // 
            // lvwFaxStatus
            // 
            this.lvwFaxStatus.AllowColumnReorder = true;
            this.lvwFaxStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvwFaxStatus.Columns.AddRange(new ColumnHeader[] {
            this.colJobNo,
            this.colScheduledTime,
            this.colSourceFolder,
            this.colDestinationFolder,
            this.colFromName,
            this.colFromCompany,
            this.colToName,
            this.colToCompany,
            this.colFaxNumber,
            this.colDocType});
            this.lvwFaxStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwFaxStatus.FullRowSelect = true;
            this.lvwFaxStatus.Location = new System.Drawing.Point(0, 0);
            this.lvwFaxStatus.MultiSelect = false;
            this.lvwFaxStatus.Name = "lvwFaxStatus";
            this.lvwFaxStatus.ShowItemToolTips = true;
            this.lvwFaxStatus.Size = new System.Drawing.Size(864, 201);
            this.lvwFaxStatus.SmallImageList = this.ilsStatus;
            this.lvwFaxStatus.TabIndex = 2;
            this.lvwFaxStatus.UseCompatibleStateImageBehavior = false;
            this.lvwFaxStatus.View = System.Windows.Forms.View.Details;
            this.lvwFaxStatus.ItemMouseHover += new ListViewItemMouseHoverEventHandler(lvwFaxStatus_ItemMouseHover);
            this.lvwFaxStatus.ColumnClick += new ColumnClickEventHandler(lvwFaxStatus_ColumnClick);
            this.lvwFaxStatus.DoubleClick += new EventHandler(menuFaxDetails_Click);
            // 
            // colJobNo
            // 
            this.colJobNo.Text = "Job#";
            // 
            // colScheduledTime
            // 
            this.colScheduledTime.Text = "Scheduled Time";
            this.colScheduledTime.Width = 130;
            // 
            // colSourceFolder
            // 
            this.colSourceFolder.Text = "Source Folder";
            this.colSourceFolder.Width = 150;
            // 
            // colDestinationFolder
            // 
            this.colDestinationFolder.Text = "Destination Folder";
            this.colDestinationFolder.Width = 200;
            // 
            // colFromName
            // 
            this.colFromName.Text = "From Name";
            // 
            // colFromCompany
            // 
            this.colFromCompany.Text = "From Company";
            // 
            // colToName
            // 
            this.colToName.Text = "To Name";
            // 
            // colToCompany
            // 
            this.colToCompany.Text = "To Company";
            // 
            // colFaxNumber
            // 
            this.colFaxNumber.Text = "Fax Number";
            // 
            // colDocType
            // 
            this.colDocType.Text = "Doc Type";
            // 
            // textStatus
            // 
            this.textStatus.AcceptsTab = true;
            this.textStatus.BackColor = System.Drawing.SystemColors.ControlText;
            this.textStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textStatus.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.textStatus.Location = new System.Drawing.Point(0, 0);
            this.textStatus.Name = "textStatus";
            this.textStatus.ReadOnly = true;
            this.textStatus.Size = new System.Drawing.Size(864, 163);
            this.textStatus.TabIndex = 18;
            this.textStatus.Text = "";
            this.textStatus.WordWrap = false;
            // 
            // frmFaxRoutingSvcManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(864, 443);
            this.Controls.Add(this.spcMainForm);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.toolBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "frmFaxRoutingSvcManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GalraNo Fax Routing Service Manager";
            this.Load += new EventHandler(this.frmFaxSvcManager_Load);
            this.Closing += new CancelEventHandler(this.frmFaxSvcManager_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.logFileWatcher)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusUserInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusDisplayStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusFaxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusSvcState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarClock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.faxDBFileWatcher)).EndInit();
            this.spcMainForm.Panel1.ResumeLayout(false);
            this.spcMainForm.Panel2.ResumeLayout(false);
            this.spcMainForm.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void menuCfgWorkingFolderProps_Click(object sender, EventArgs e)
        {
            // On OK the queue list may have changed, so the drop-down is rebuilt now and the
            // restart is left to the next timer tick.
            FrmWorkingFolders frm = new FrmWorkingFolders();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.m_bStatusChanged = true;
                // The service restart is deferred to RefreshViews, which runs within about 250 ms,
                // rather than done inside the dialog handler.
                this.m_bRestartService = true;
                LoadQueueMenu();
            }
        }

        private void menuCfgServerProps_Click(object sender, EventArgs e)
        {
            frmServerConfig frm = new frmServerConfig();
            // Server settings take effect without a restart; only the log-level menu is resynced
            // to the possibly new level and the list is marked for refresh.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                this.m_bStatusChanged = true;
                SetLogLevelOnMenu(ServerParams.LogLevel);
            }
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // "T" is the culture's long time pattern, so the clock follows regional settings.
            this.statusBarClock.Text = DateTime.Now.ToString("T");
            RefreshViews();
        }

        public void UpdateGUISvcControls(FaxSvcControl fsc)
        {
            // The start mode, for example Automatic, is appended to both the running and the
            // stopped text.
            string strStartMode = string.Format(" ({0} startup)", FaxSvcControl.GetSvcStartMode().ToString());

            // Only the running and stopped states update the controls; a pending state leaves the
            // button, its Tag and the status panel as they were.
            if (fsc.IsRunning)
            {
                // The Tag records which state the button last showed; ChangeSvcState reads it to
                // decide whether a click means stop or start.
                this.tbbSvcControl.Tag = ServiceControllerStatus.Running;
                this.tbbSvcControl.Text = "Stop Service";
                this.tbbSvcControl.ImageKey = "ServiceRunning";
                this.statusSvcState.Icon = this.icoSvcRunning;
                this.statusSvcState.Text = "GalraNo Fax Routing Service is running" + strStartMode;
            }
            else if (fsc.IsStopped)
            {
                this.tbbSvcControl.Tag = ServiceControllerStatus.Stopped;
                this.tbbSvcControl.Text = "Start Service";
                this.tbbSvcControl.ImageKey = "ServiceStopped";
                this.statusSvcState.Icon = this.icoSvcStopped;
                this.statusSvcState.Text = "GalraNo Fax Routing Service is stopped" + strStartMode;
            }
        }

        /// <summary>
        /// Called on every timer tick and guarded by bInside, so a tick that arrives while a
        /// previous call is still inside it returns at once.
        /// </summary>
        public void RefreshViews()
        {
            if (!bInside)
            {
                System.Windows.Forms.Cursor cursorSave = this.Cursor;

                // The wait cursor is set on the list only, and the form's cursor saved above is
                // what the list gets back in the finally block.
                this.lvwFaxStatus.Cursor = Cursors.WaitCursor;

                this.bInside = true;
                try
                {
                    // Restart service as needed
                    if (m_bRestartService)
                    {
                        // The flag is cleared before the restart attempt, so a failed restart is
                        // reported once and not retried on every tick.
                        m_bRestartService = false;
                        FaxSvcControl faxSvcControl = new FaxSvcControl();
                        if (!faxSvcControl.RestartSvc())
                        {
                            MessageBox.Show("Failed to restart service", AppName);
                        }
                        this.UpdateGUISvcControls(faxSvcControl);
                    }

                    // Update display as needed
                    TimeSpan diffResult = DateTime.Now.Subtract(this.m_lastViewUpdate);

                    // Update the view every 30 seconds
                    if (diffResult > TimeSpan.FromSeconds(30) && menuLast100.Checked && this.m_bStatusChanged)
                    {
                        // All three conditions must hold: more than 30 seconds since the last
                        // rebuild, Last 100 mode, and a change seen by the watcher. For example,
                        // if the file changes 10 s after a rebuild, the list is rebuilt on the
                        // first tick past 30 s; in View All mode it is never rebuilt here.
                        UpdateStatusDisplay();
                        this.m_bStatusChanged = false;
                        this.m_lastViewUpdate = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    // log the error
                    FaxErrors.PublishException(ex, MethodBase.GetCurrentMethod());
                    // MessageBox.Show pumps messages, so timer ticks keep arriving while it is
                    // open; bInside stays true until finally, which makes those ticks return at
                    // once.
                    MessageBox.Show(ex.Message, AppName);
                }
                finally
                {
                    this.lvwFaxStatus.Cursor = cursorSave;
                    this.bInside = false;
                }
            }
        }
        /// <summary>
        /// Reentrancy guard for RefreshViews; set on entry and cleared in its finally block.
        /// </summary>
        private bool bInside = false;

        /// <summary>
        /// Returns true for every status when the filter is All; otherwise the status must equal
        /// the filter's name exactly, with matching case.
        /// </summary>
        private bool IsRowInSelectFilter(string status)
        {
            bool isRowEnabled = false;
            // Only one filter will be applied at a time
            if (m_enCurrentFilter == FaxLVDisplayFilter.All)
            {
                //No filter is applied
                isRowEnabled = true;
            }
            else if (status == m_enCurrentFilter.ToString())
            {
                isRowEnabled = true;
            }
            return isRowEnabled;
        }

    /// <summary>
    /// Gives the same result as IsRowInSelectFilter: for Sent, Failed or Pending only the matching
    /// status string passes, and All lets everything through.
    /// </summary>
    private bool RowSelectFilter(string faxStatus)
    {
      bool showFax = false;

      //Only one filter will be applied at a time
      switch (m_enCurrentFilter)
      {
        case FaxLVDisplayFilter.Sent:
          if (faxStatus == "Sent") showFax = true;
          break;
        case FaxLVDisplayFilter.Failed:
          if (faxStatus == "Failed") showFax = true;
          break;
        case FaxLVDisplayFilter.Pending:
          if (faxStatus == "Pending") showFax = true;
          break;
        default: //No filter is applied
          showFax = true;
          break;
      }
      return showFax;
    }
    /// <summary>
    /// Starts true so the first timer-driven rebuild is not held back waiting for a file change.
    /// </summary>
    private bool m_bStatusChanged = true;
    /// <summary>
    /// Starts at construction time, so the timer path cannot rebuild the list until 30 seconds
    /// later; Load rebuilds it directly instead.
    /// </summary>
    private DateTime m_lastViewUpdate = DateTime.Now;

    /// <summary>
    /// The watcher has the form as SynchronizingObject, so this runs on the UI thread; it only sets
    /// a flag, so a burst of write events leads to one throttled rebuild in RefreshViews.
    /// </summary>
    private void faxDBFileWatcher_Changed(object sender, FileSystemEventArgs e)
    {
      this.m_bStatusChanged = true;
    }

    /// <summary>
    /// Checks are made in this order, so if several items were checked Key Events would win; the
    /// fall-through also yields Key Events.
    /// </summary>
    private LogLevel GetLogLevelOnMenu()
    {
      if (menuLogLevelKeyEvents.Checked) return LogLevel.MODINFO;
      if (menuLogLevelErrorsOnly.Checked) return LogLevel.ERROR;
      if (menuLogLevelEverything.Checked) return LogLevel.DETAILED;
      if (menuLogLevelDebug.Checked) return LogLevel.DEBUG;
      // Fixed defect 15507 by setting key events as default
      return LogLevel.MODINFO;
    }

    /// <summary>
    /// Keeps the four level items mutually exclusive; a level not listed here leaves the checks
    /// unchanged.
    /// </summary>
    private void SetLogLevelOnMenu(LogLevel level)
    {
      switch (level)
      {
        case LogLevel.DEBUG:
          menuLogLevelDebug.Checked = true;
          menuLogLevelErrorsOnly.Checked = false;
          menuLogLevelKeyEvents.Checked = false;
          menuLogLevelEverything.Checked = false;
          break;
        case LogLevel.DETAILED:
          menuLogLevelDebug.Checked = false;
          menuLogLevelErrorsOnly.Checked = false;
          menuLogLevelKeyEvents.Checked = false;
          menuLogLevelEverything.Checked = true;
          break;
        case LogLevel.MODINFO:
          menuLogLevelDebug.Checked = false;
          menuLogLevelErrorsOnly.Checked = false;
          menuLogLevelKeyEvents.Checked = true;
          menuLogLevelEverything.Checked = false;
          break;
        case LogLevel.ERROR:
          menuLogLevelDebug.Checked = false;
          menuLogLevelErrorsOnly.Checked = true;
          menuLogLevelKeyEvents.Checked = false;
          menuLogLevelEverything.Checked = false;
          break;
      }
    }
    /// <summary>
    /// Any exception while reading or rendering the log is swallowed, leaving the pane as it was.
    /// </summary>
    private void UpdateLogDisplay()
    {
      try
      {
        // When the log panel is collapsed the box is not visible and the log file is not read at
        // all.
        if (this.textStatus.Visible)
        {
          if (textStatus.CanFocus)
          {
            textStatus.Focus();
          }
          StringBuilder sb = new StringBuilder();
          StringBuilder sbRTF = new StringBuilder();

          // The whole log is read each time and RtfBuilder filters it by the checked level and
          // formats it, with timestamp and code columns as the menu checks ask.
          sb.Append(GalraNo.Faxing.FaxUtilities.LogFile.Instance().ReadLog());
          LogLevel level = GetLogLevelOnMenu();
          RtfBuilder.LoggedActivities(sb, sbRTF, menuLogTimestamp.Checked, menuLogCode.Checked, level);
          textStatus.Rtf = sbRTF.ToString();

          // Placing the caret after the last character and scrolling to it keeps the newest
          // entries in view after each redraw.
          textStatus.Select(textStatus.Text.Length, 0);
          textStatus.ScrollToCaret();
        }
      }
      catch
      {
        // dont fuss about it.
      }
    }

    /// <summary>
    /// Rebuilds the fax list from the status database while keeping the selection and check marks,
    /// and is called by RefreshViews, the refresh commands, filter changes and Load.
    /// </summary>
    private void UpdateStatusDisplay()
    {
        // Working folders are re-read on each rebuild so a changed database folder is picked up
        // here as well.
        WorkingFolders.Initialize(true);
        FaxStatusDB.Filename = WorkingFolders.FaxDbsFolder + "FaxStatusDB.xml";
        if (Path.GetDirectoryName(FaxStatusDB.Filename) != this.faxDBFileWatcher.Path)
        {
            // Raising is turned off while Path changes and turned back on afterwards, so the
            // watcher follows the status file into its new folder.
            this.faxDBFileWatcher.EnableRaisingEvents = false;
            this.faxDBFileWatcher.Path = Path.GetDirectoryName(FaxStatusDB.Filename);
            this.faxDBFileWatcher.EnableRaisingEvents = true;
        }
        FaxStatusDB.Instance.LoadData();
        // Selection and check state are keyed by each item's Tag, the fax id, because the items
        // are about to be cleared and recreated.
        Hashtable selected = new Hashtable();
        Hashtable isChecked = new Hashtable();
        foreach (ListViewItem item in lvwFaxStatus.Items)
        {
            if (item.Tag != null && item.Tag is string)
            {
                if (item.Selected)
                {
                    selected[item.Tag] = item.Selected;
                }
                if (item.Checked)
                {
                    isChecked[item.Tag] = item.Checked;
                }
            }
        }
        try
        {
            Cursor.Current = Cursors.WaitCursor;
            lvwFaxStatus.BeginUpdate();
            lvwFaxStatus.Items.Clear();
            int QFCount = 0;
            DataRow[] drAllRows = FaxStatusDB.Instance.GetAllRows();
            string appliedQueue = string.Empty;
            // The checked entry of the queue drop-down picks the queue; if none is checked
            // appliedQueue stays empty and only rows whose Queue is an empty string match.
            foreach (MenuItem autoCreatedMenu in ctxMnuFaxStatus.MenuItems)
            {
                if (autoCreatedMenu.Checked)
                {
                    appliedQueue = autoCreatedMenu.Text;
                    break;
                }
            }
            foreach (DataRow dr in drAllRows)
            {
                DateTime todaysDate = DateTime.Now;
                // Rows count as aged by date only. For example, with AgedData 7 on day 10 the
                // cut-off is day 3, so rows modified on day 4 or later are shown and day 3 is not.
                DateTime endDate = todaysDate.AddDays(ServerParams.AgedData * -1);

                // Any menu text containing All Queues shows every queue; otherwise the row's Queue
                // must equal the menu text exactly.
                if (appliedQueue.Contains("All Queues") || dr["Queue"].ToString().Equals(appliedQueue))
                {
                    if (DateTime.Compare(DateTime.Parse(dr["ModifiedTime"].ToString()).Date, endDate.Date) > 0)
                    {
                        AddDataToView(dr);
                        QFCount++;
                    }
                }
                // The limit is tested after every row, whether or not it was added, so in Last 100
                // mode the loop stops once 100 rows are shown; with View All checked every row is
                // scanned.
                if (QFCount >= 100 && menuViewAll.Checked == false)
                {
                    break;
                }
            }
            foreach (ListViewItem item in lvwFaxStatus.Items)
            {
                // Items whose fax id was not selected or checked before are explicitly unselected
                // and unchecked.
                item.Selected = selected.ContainsKey(item.Tag);
                item.Checked = isChecked.ContainsKey(item.Tag);
            }
            string cFilter = string.Empty;
            if (m_enCurrentFilter != FaxLVDisplayFilter.All)
            {
                cFilter = m_enCurrentFilter.ToString();
            }
            // With the All filter cFilter is empty, so the panel reads View all or View last 100
            // with nothing after it.
            if (menuViewAll.Checked)
            {
                statusDisplayStyle.Text = "View all " + cFilter;
            }
            else
            {
                statusDisplayStyle.Text = "View last 100 " + cFilter;
            }
            // The count is of rows added to the list, not of rows in the database.
            statusFaxCount.Text = string.Format("{0} routed", QFCount);
        }
        finally
        {
            lvwFaxStatus.EndUpdate();
            Cursor.Current = Cursors.Default;
        }
    }

    /// <summary>
    /// Returns the fax id of the first selected item, or an empty string when nothing is selected;
    /// MultiSelect is off, so there is at most one.
    /// </summary>
    private string CurrentViewSelection()
    {
      string faxID = string.Empty;

      if (lvwFaxStatus.SelectedItems.Count > 0)
      {
        faxID = lvwFaxStatus.SelectedItems[0].Tag.ToString();
      }
      return faxID;
    }

    private void menuViewRefresh_Click(object sender, EventArgs e)
    {
      // The log is redrawn only when its panel is shown; the fax list is always rebuilt.
      if (this.tbbShowSvcInfo.Pushed)
        this.UpdateLogDisplay();
      
      UpdateStatusDisplay();
    }

    private void menuAbout_Click(object sender, EventArgs e)
    {
      FrmAbout frm = new FrmAbout();
      frm.ShowDialog();
    }

    private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      // Routes toolbar clicks to the same actions as the matching menu items; the Fax Queue button
      // only opens its drop-down, so it has no branch here.
      if (e.Button == this.tbbSvcControl)
      {
        ChangeSvcState();
      }
      else if (e.Button == this.tbbShowSvcInfo)
      {
        // The toggle button has already flipped Pushed when this runs; ToggleLogHistDisplay then
        // flips the panel and copies Pushed to the menu check.
        ToggleLogHistDisplay();
      }
      else if (e.Button == this.tbbRefreshView)
      {
        if (this.tbbShowSvcInfo.Pushed)
          this.UpdateLogDisplay();

        this.UpdateStatusDisplay();
      }
    }

    /// <summary>
    /// Order matters: Load reads ServerParams and WorkingFolders right after this, for the log file
    /// and the queue menu.
    /// </summary>
    public void InitializeFaxConfigValues()
    {
        OnProgressUpdate("Initializing Server parameters...");
        ServerParams.Initialize(false);
        OnProgressUpdate("Initializing Application parameters...");
        AppParams.Initialize();
        OnProgressUpdate("Initializing Working folders...");
        WorkingFolders.Initialize(false);
    }

    /// <summary>
    /// Rebuilds the queue entries of the fax-status drop-down from the configured queues, keeping
    /// the fixed first two items.
    /// </summary>
    private void LoadQueueMenu()
    {
      //Remove old queue menus
      var count = ctxMnuFaxStatus.MenuItems.Count - 2;
      // Removing at position 2 repeatedly drops every dynamic entry. For example, with 5 items the
      // count is 3 and three removals leave All Queues and the separator.
      for (var i = 0; i < count; i++)
        ctxMnuFaxStatus.MenuItems.RemoveAt(2);

      //To create queue menus
      foreach (FaxQueue faxQueue in WorkingFolders.FaxQueues)
      {
        // Each queue's DataSource is both the menu text and the value compared with a row's Queue
        // column in UpdateStatusDisplay.
        MenuItem autoCreatedMenu = new MenuItem(faxQueue.DataSource, ctxMenuItemQueues_Click);
        autoCreatedMenu.Name = faxQueue.DataSource;
        autoCreatedMenu.Select += new EventHandler(ShowUsrHelp);
        ctxMnuFaxStatus.MenuItems.Add(autoCreatedMenu);
      }
    }

    private void frmFaxSvcManager_Load(object sender, EventArgs e)
    {
      InitializeFaxConfigValues();

      // The log file needs the level, folder and size from the server and working-folder settings
      // initialized just above.
      LogFile.Instance().Initialize(ServerParams.LogLevel, WorkingFolders.FaxLogFolder, ServerParams.LogFileSize,
                                    "GalraNo.Faxing.FaxRouting", GalraNo.Faxing.FaxUtilities.AppParams.AppVer,
                                    GalraNo.Faxing.FaxUtilities.AppParams.AppDir);

      LoadQueueMenu();

      // Set up File System watchers
      OnProgressUpdate("Initializing Watchers...");

      // The same file path is rebuilt in UpdateStatusDisplay; both must name the file the service
      // writes.
      FaxStatusDB.Filename = WorkingFolders.FaxDbsFolder + "FaxStatusDB.xml";

      faxDBFileWatcher.Filter = Path.GetFileName(FaxStatusDB.Filename);
      faxDBFileWatcher.Path = Path.GetDirectoryName(FaxStatusDB.Filename);
      // Only last-write and size changes raise Changed, and only for the status file's name.
      faxDBFileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size;
      faxDBFileWatcher.Changed += new FileSystemEventHandler(faxDBFileWatcher_Changed);

      faxDBFileWatcher.EnableRaisingEvents = true;

      OnProgressUpdate("Loading GUI settings...");
      // Restores column, window and menu state before the first rebuild, so the saved filter
      // applies to it.
      LoadGUISettings();
      this.statusUserInfo.Text = "Welcome...";
      this.statusBarClock.Text = DateTime.Now.ToString("T");

      // Start server if needed
      if (FaxSvcControl.IsStartTypeAutomatic)
      {
        // The service is started here only when it is set to automatic start and is currently
        // stopped.
        FaxSvcControl faxSvcControl = new FaxSvcControl();
        if (faxSvcControl.IsStopped)
        {
          OnProgressUpdate("Starting faxing service...");
          faxSvcControl.StartSvc();
          OnProgressUpdate("Faxing service started");
        }
      }

      // The WinForms timer ticks through the message loop on this thread, so RefreshViews does not
      // run until Load returns or a dialog pumps messages.
      this.timer1.Start();

        _svrStatusProxy = new ServerStatusProxy(ServerParams.HttpPort);
      // The button's Tag is still unset here, so ChangeSvcState changes nothing and only syncs the
      // button and status panel with the service.
      ChangeSvcState();
      SetLogLevelOnMenu(ServerParams.LogLevel);
      // Fills the list and the log at once instead of waiting for the first throttled tick.
      UpdateStatusDisplay();
      UpdateLogDisplay();
    }

    private void frmFaxSvcManager_Closing(object sender, CancelEventArgs e)
    {
      // Closing always saves layout, even if closing is cancelled elsewhere.
      SaveGUISettings();
    }

    private void menuLogCode_Click(object sender, EventArgs e)
    {
      // Toggles the option and redraws the log with it; the choice is saved on close.
      this.menuLogCode.Checked = !menuLogCode.Checked;
      this.UpdateLogDisplay();
    }

    private void menuLogTimestamp_Click(object sender, EventArgs e)
    {
      this.menuLogTimestamp.Checked = !menuLogTimestamp.Checked;
      this.UpdateLogDisplay();
    }

    private void menuDisplayLogHist_Click(object sender, EventArgs e)
    {
      // The button's Pushed is set to match the new check first, because ToggleLogHistDisplay
      // copies Pushed back into the menu check.
      this.menuDisplayLogHist.Checked = !menuDisplayLogHist.Checked;
      this.tbbShowSvcInfo.Pushed = this.menuDisplayLogHist.Checked;
      ToggleLogHistDisplay();
    }

    /// <summary>
    /// Flips the log panel and then syncs the menu check to the toolbar button. The panel stays
    /// collapsed exactly when the button is not pushed, because the form starts expanded with the
    /// button pushed and every caller flips Pushed together with the panel.
    /// </summary>
    private void ToggleLogHistDisplay()
    {
      if (!this.spcMainForm.Panel2Collapsed)
        this.spcMainForm.Panel2Collapsed = true;
      else
        this.spcMainForm.Panel2Collapsed = false;

      this.menuDisplayLogHist.Checked = this.tbbShowSvcInfo.Pushed;
      this.UpdateLogDisplay();
    }

    private void ChangeSvcState()
    {
      FaxSvcControl faxSvcControl = new FaxSvcControl();
      // The Tag holds the state last shown by UpdateGUISvcControls. Running or StartPending means
      // the click stops the service, and Stopped or StopPending means it starts it.
      if (this.tbbSvcControl.Tag != null && this.tbbSvcControl.Tag is ServiceControllerStatus)
      {
        switch ((ServiceControllerStatus) this.tbbSvcControl.Tag)
        {
          case ServiceControllerStatus.StartPending:
          case ServiceControllerStatus.Running:
            // If the service is already not running, the short-circuit skips StopSvc and goes
            // straight to the tick.
            if (faxSvcControl.IsRunning && !faxSvcControl.StopSvc())
            {
              MessageBox.Show("Failed to stop GalraNo Fax Routing Service", AppName);
            }
            else
              timer1_Tick(null, null);
            // After a successful change, or none needed, timer1_Tick refreshes the clock and views
            // at once.
            break;
          case ServiceControllerStatus.StopPending:
          case ServiceControllerStatus.Stopped:
            if (faxSvcControl.IsStopped && !faxSvcControl.StartSvc())
            {
              MessageBox.Show("Failed to start GalraNo Fax Routing Service", AppName);
            }
            else
              timer1_Tick(null, null);
            break;
        }
      }

      // The same controller object is passed on, so the button and panel show whatever state it
      // reports after the stop or start.
      UpdateGUISvcControls(faxSvcControl);
    }

    /// <summary>
    /// Writes a one-line hint for the highlighted menu item into the first status panel.
    /// </summary>
    private void ShowUsrHelp(object sender, EventArgs e)
    {
      if (this.menuExit == sender)
      {
        this.statusUserInfo.Text = "Quit the application";
      }
      else if (this.menuViewAllItems == sender)
      {
        this.statusUserInfo.Text = "View all the fax items";
      }
      else if (this.ctxMenuItemAllQueues == sender)
      {
        this.statusUserInfo.Text = "View all fax items for all queues";
      }

      else if (this.menuViewRefresh == sender)
      {
        this.statusUserInfo.Text = "Refresh the fax items in the current view";
      }
      else if (this.menuAbout == sender)
      {
        this.statusUserInfo.Text = "Display the software information";
      }
      else if (this.menuCfgServerProps == sender)
      {
        this.statusUserInfo.Text = "Set up the fax server options ";
      }
      else if (this.menuCfgWorkingFolderProps == sender)
      {
        this.statusUserInfo.Text = "Set up the folder options ";
      }
      else if (this.menuDisplayStyle == sender)
      {
        this.statusUserInfo.Text = "Select display all or last 100 faxes";
      }
      else if (this.menuLast100 == sender)
      {
        this.statusUserInfo.Text = "Display last 100 faxes (Auto-refresh every 10 seconds)";
      }
      else if (this.menuViewAll == sender)
      {
        this.statusUserInfo.Text = "Display all faxes (No automatic refresh)";
      }
      else
      {
        // The fallback text is shown unless the sender turns out to be a dynamic queue entry of
        // the drop-down, found by reference.
        this.statusUserInfo.Text = "<NO Entry found for " + sender.ToString() + ">";
        foreach (MenuItem autoCreatedMenu in ctxMnuFaxStatus.MenuItems)
        {
          if (sender == autoCreatedMenu)
          {
            this.statusUserInfo.Text = "View all fax items for " + autoCreatedMenu.Text + " queue";
          }
        }
      }
    }

   
    private void LoadGUISettings()
    {
      // Set up default positions
      RegistryKey regKey = Registry.CurrentUser;

      // Saved widths and positions are keyed by each column's header text, so changing a header's
      // text makes that column fall back to these defaults.
      RegistryKey regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\ListView\\Columns");
      // The values are unboxed straight to int, so they must be stored as DWORDs, which
      // SaveGUISettings does by writing int values.
      colJobNo.Width = (int)regSubKey.GetValue(colJobNo.Text + "_Width", 75);
      colScheduledTime.Width = (int)regSubKey.GetValue(colScheduledTime.Text + "_Width", 75);
      colToName.Width = (int)regSubKey.GetValue(colToName.Text + "_Width", 75);
      colToCompany.Width = (int)regSubKey.GetValue(colToCompany.Text + "_Width", 75);
      colFaxNumber.Width = (int)regSubKey.GetValue(colFaxNumber.Text + "_Width", 75);
      colFromName.Width = (int)regSubKey.GetValue(colFromName.Text + "_Width", 75);
      colFromCompany.Width = (int)regSubKey.GetValue(colFromCompany.Text + "_Width", 75);
      colDocType.Width = (int)regSubKey.GetValue(colDocType.Text + "_Width", 75);
      colDestinationFolder.Width = (int)regSubKey.GetValue(colDestinationFolder.Text + "_Width", 75);
      colSourceFolder.Width = (int)regSubKey.GetValue(colSourceFolder.Text + "_Width", 75);
      colJobNo.DisplayIndex = (int)regSubKey.GetValue(colJobNo.Text + "_DisplayIndex", 0);
      colScheduledTime.DisplayIndex = (int)regSubKey.GetValue(colScheduledTime.Text + "_DisplayIndex", 1);
      colDestinationFolder.DisplayIndex = (int)regSubKey.GetValue(colDestinationFolder.Text + "_DisplayIndex", 2);
      colToName.DisplayIndex = (int)regSubKey.GetValue(colToName.Text + "_DisplayIndex", 3);
      colToCompany.DisplayIndex = (int)regSubKey.GetValue(colToCompany.Text + "_DisplayIndex", 4);
      colFaxNumber.DisplayIndex = (int)regSubKey.GetValue(colFaxNumber.Text + "_DisplayIndex", 5);
      colFromName.DisplayIndex = (int)regSubKey.GetValue(colFromName.Text + "_DisplayIndex", 6);
      colFromCompany.DisplayIndex = (int)regSubKey.GetValue(colFromCompany.Text + "_DisplayIndex", 7);
      colDocType.DisplayIndex = (int)regSubKey.GetValue(colDocType.Text + "_DisplayIndex", 8);
      colSourceFolder.DisplayIndex = (int)regSubKey.GetValue(colSourceFolder.Text + "_DisplayIndex", 9);

      regSubKey.Close();

      regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\MainForm");
      int nX = (int)regSubKey.GetValue("Location.X", 50);
      int nY = (int)regSubKey.GetValue("Location.Y", 50);
      // A saved position outside the primary working area, less a 10-pixel margin, is reset to 1.
      // For example, with a 1920-pixel-wide area an X of 1915 becomes 1, and so does any negative
      // X.
      if (nX < 0 || nX > Screen.PrimaryScreen.WorkingArea.Width - 10)
      { nX = 1; }
      if (nY < 0 || nY > Screen.PrimaryScreen.WorkingArea.Height - 10)
      { nY = 1; }

      // Mono centres a CenterScreen form after Load; Manual keeps the saved place (as on Windows).
      StartPosition = FormStartPosition.Manual;
      Location = new Point(nX, nY);

      int nWidth = (int)regSubKey.GetValue("Size.Width", 780);
      int nHeight = (int)regSubKey.GetValue("Size.Height", 500);
      Size = new Size(nWidth, nHeight);

      this.spcMainForm.SplitterDistance = (int) regSubKey.GetValue(
        "spcMainForm.SplitterDistance", 221);

      regSubKey.Close();

      regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\Menus");
      // Flags are stored as the text True or False, because bools are written with SetValue, so
      // they are parsed back with bool.Parse.
      this.tbbShowSvcInfo.Pushed = bool.Parse(regSubKey.GetValue(this.tbbShowSvcInfo.Text, "False").ToString());
      this.menuDisplayLogHist.Checked = this.tbbShowSvcInfo.Pushed;

      // The designer starts with the log panel expanded, so it is collapsed once here only when
      // the saved state is off.
      if (!this.tbbShowSvcInfo.Pushed)
        ToggleLogHistDisplay();

      this.menuLogCode.Checked = bool.Parse(regSubKey.GetValue(menuLogCode.Text, "False").ToString());
      this.menuLogTimestamp.Checked = bool.Parse(regSubKey.GetValue(menuLogTimestamp.Text, "False").ToString());
      // The parse is case-sensitive and throws on an unknown name, so the stored text must be one
      // of the enum names.
      this.m_enCurrentFilter = (FaxLVDisplayFilter) System.Enum.Parse(typeof(FaxLVDisplayFilter), regSubKey.GetValue("CurrentFilter", "All").ToString(), false);
      // The All Items and All Queues checks are set only for the All filter and cleared for the
      // others.
      switch (m_enCurrentFilter)
      {
        case FaxLVDisplayFilter.All:
          this.menuViewAllItems.Checked = this.ctxMenuItemAllQueues.Checked = true;
          break;
        case FaxLVDisplayFilter.Sent:
          this.menuViewAllItems.Checked = this.ctxMenuItemAllQueues.Checked = false;
          break;
        case FaxLVDisplayFilter.Pending:
          this.menuViewAllItems.Checked = this.ctxMenuItemAllQueues.Checked = false;
          break;
        case FaxLVDisplayFilter.Failed:
          this.menuViewAllItems.Checked = this.ctxMenuItemAllQueues.Checked = false;
          break;
      }

      regSubKey.Close();
      regKey.Close();
    }

    /// <summary>
    /// Writes back each key LoadGUISettings reads, under the same subkeys and names; both methods
    /// must be changed together.
    /// </summary>
    private void SaveGUISettings()
    {
      // Set up default positions
      RegistryKey regKey = Registry.CurrentUser;

      RegistryKey regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\ListView\\Columns");
      regSubKey.SetValue(colJobNo.Text + "_Width", colJobNo.Width);
      regSubKey.SetValue(colScheduledTime.Text + "_Width", colScheduledTime.Width);
      regSubKey.SetValue(colSourceFolder.Text + "_Width", colSourceFolder.Width);
      regSubKey.SetValue(colToName.Text + "_Width", colToName.Width);
      regSubKey.SetValue(colToCompany.Text + "_Width", colToCompany.Width);
      regSubKey.SetValue(colFaxNumber.Text + "_Width", colFaxNumber.Width);
      regSubKey.SetValue(colFromName.Text + "_Width", colFromName.Width);
      regSubKey.SetValue(colFromCompany.Text + "_Width", colFromCompany.Width);
      regSubKey.SetValue(colDocType.Text + "_Width", colDocType.Width);
      regSubKey.SetValue(colDestinationFolder.Text + "_Width", colDestinationFolder.Width);
      regSubKey.SetValue(colJobNo.Text + "_DisplayIndex", colJobNo.DisplayIndex);
      regSubKey.SetValue(colScheduledTime.Text + "_DisplayIndex", colScheduledTime.DisplayIndex);
      regSubKey.SetValue(colDestinationFolder.Text + "_DisplayIndex", colDestinationFolder.DisplayIndex);
      regSubKey.SetValue(colToName.Text + "_DisplayIndex", colToName.DisplayIndex);
      regSubKey.SetValue(colToCompany.Text + "_DisplayIndex", colToCompany.DisplayIndex);
      regSubKey.SetValue(colFaxNumber.Text + "_DisplayIndex", colFaxNumber.DisplayIndex);
      regSubKey.SetValue(colFromName.Text + "_DisplayIndex", colFromName.DisplayIndex);
      regSubKey.SetValue(colFromCompany.Text + "_DisplayIndex", colFromCompany.DisplayIndex);
      regSubKey.SetValue(colDocType.Text + "_DisplayIndex", colDocType.DisplayIndex);
      regSubKey.SetValue(colSourceFolder.Text + "_DisplayIndex", colSourceFolder.DisplayIndex);

      regSubKey.Close();

      regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\MainForm");
      regSubKey.SetValue("Location.X", Location.X);
      regSubKey.SetValue("Location.Y", Location.Y);
      regSubKey.SetValue("spcMainForm.SplitterDistance", this.spcMainForm.SplitterDistance);
      regSubKey.SetValue("Size.Width", Size.Width);
      regSubKey.SetValue("Size.Height", Size.Height);

      regSubKey.Close();

      regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\FaxRouting\\GUI\\Menus");
      // Bools are stored through ToString as the text True or False, which LoadGUISettings parses.
      regSubKey.SetValue(this.tbbShowSvcInfo.Text, this.tbbShowSvcInfo.Pushed);
      regSubKey.SetValue(this.menuLogCode.Text, this.menuLogCode.Checked);
      regSubKey.SetValue(this.menuLogTimestamp.Text, this.menuLogTimestamp.Checked);
      regSubKey.SetValue("CurrentFilter", this.m_enCurrentFilter.ToString());

      regSubKey.Close();
      regKey.Close();
    }

    /// <summary>
    /// Each step costs a one-second sleep when someone listens. Load reports five steps, or seven
    /// when it starts the service, so startup with a splash screen takes about five or seven
    /// seconds longer.
    /// </summary>
    private void OnProgressUpdate(string message)
    {
      if (this.ProgressUpdate != null)
      {
        // To let splashScreen catch up with events.  ProcessEvents not working
        System.Threading.Thread.Sleep(1000);
        this.ProgressUpdate(this, new ProgressEventArg(message));
      }
    }

    private void menuFaxDetails_Click(object sender, System.EventArgs e)
    {
      // A message box appears only when details were found, so nothing happens if no row is
      // selected or the fax's queue or database row is not found.
      StringBuilder strbFaxDetails = GetFaxDetails(CurrentViewSelection());

      if (strbFaxDetails.ToString().Length > 0)
        MessageBox.Show(GetFaxDetails(CurrentViewSelection()).ToString(), "Fax Details");
    }

    /// <summary>
    /// Looks for the fax's .FMI file first in the queue folder, then in its Sent and then its
    /// Failed subfolder, with the fax id put straight after the folder path.
    /// </summary>
    private bool LocateFMIFile( string sNgFaxId, string folderPath )
    {
      bool found = false;
      string dir = FaxUtils.MakeDirPath( folderPath );
      if( File.Exists( string.Format( "{0}{1}.FMI", dir, sNgFaxId ) ) )
        found = true;
      else if( File.Exists( string.Format( "{0}Sent\\{1}.FMI", dir, sNgFaxId ) ) )
        found = true;
      else if( File.Exists( string.Format( "{0}Failed\\{1}.FMI", dir, sNgFaxId ) ) )
        found = true;
      return found;
    }

    /// <summary>
    /// Uses the same search order as LocateFMIFile and returns the first found file's document
    /// type, or an empty string when none exists.
    /// </summary>
    private string GetDocumentTypeFromFMIFile( string sNgFaxId, string folderPath )
    {
      bool found = false;
      string dir = FaxUtils.MakeDirPath( folderPath );
      string filename = string.Empty;
      string documentType = string.Empty;
      if( File.Exists( string.Format( "{0}{1}.FMI", dir, sNgFaxId ) ) )
      {
        filename = string.Format( "{0}{1}.FMI", dir, sNgFaxId );
        found = true;
      }
      else if( File.Exists( string.Format( "{0}Sent\\{1}.FMI", dir, sNgFaxId ) ) )
      {
        filename = string.Format( "{0}Sent\\{1}.FMI", dir, sNgFaxId );
        found = true;
      }
      else if( File.Exists( string.Format( "{0}Failed\\{1}.FMI", dir, sNgFaxId ) ) )
      {
        filename = string.Format( "{0}Failed\\{1}.FMI", dir, sNgFaxId );
        found = true;
      }
      if( found )
      {
        FmiFile fmiFile = new FmiFile( filename, false );
        documentType = fmiFile.DocType;
      }
      return documentType;
    }

    /// <summary>
    /// Adds one list row for a status-database row; the sub-items must follow the designer's column
    /// order, Job#, Scheduled Time, Source, Destination, From, To, Fax Number, Doc Type.
    /// </summary>
    private void AddDataToView(DataRow row)
    {
      // Every row gets the default text color and the first status image.
      System.Drawing.Color itemColor = SystemColors.ControlText;
      int imageIndex = 0;

      string docType = String.Empty;
        try
        {
            if (row["DocumentType"] == null)
            {
                docType = String.Empty;
            }
            else
            {
                docType = row["DocumentType"].ToString();
            }

            ListViewItem listViewItem = new ListViewItem();
            // The fax id in Tag is what selection restore, the details box and the hover tooltip
            // use to find this fax.
            listViewItem.Tag = row["FaxID"];
            listViewItem.Text = row["JobID"].ToString();
            listViewItem.SubItems.Add(row["ModifiedTime"].ToString());
            listViewItem.SubItems.Add(row["QueueFolder"].ToString());
            listViewItem.SubItems.Add(row["RoutedFolder"].ToString());
            listViewItem.SubItems.Add(row["FromName"].ToString());
            listViewItem.SubItems.Add(row["FromCompany"].ToString());
            listViewItem.SubItems.Add(row["ToName"].ToString());
            listViewItem.SubItems.Add(row["ToCompany"].ToString());
            listViewItem.SubItems.Add(row["ToFaxNumber"].ToString());
            listViewItem.SubItems.Add(docType);
            listViewItem.ForeColor = itemColor;
            listViewItem.ImageIndex = imageIndex;
            lvwFaxStatus.Items.Add(listViewItem);
        }
        catch (Exception e)
        {
            // A row that fails, such as one missing a column, is logged and left out of the list.
            GalraNo.Faxing.FaxUtilities.Logger.Error(MethodBase.GetCurrentMethod(), e.Message);
        }
    }

    /// <summary>
    /// Returns the first configured queue whose folder, or its Sent or Failed subfolder, holds the
    /// fax's .FMI file, or null if none does.
    /// </summary>
    private FaxQueue GetFaxQueueFromFaxID(string sNgFaxId)
    {
      foreach (FaxQueue fq in WorkingFolders.FaxQueues)
      {
        if( LocateFMIFile( sNgFaxId, fq.FolderPath ) ) return fq;
      }
      return null;
    }

    /// <summary>
    /// CreateSubKey also creates the key when missing; a ShowProvider DWORD of 0, or no value at
    /// all, means off, and any other number means on.
    /// </summary>
    private bool IsShowProviderEnabled()
    {
      RegistryKey regKey = Registry.CurrentUser;
      RegistryKey regSubKey = regKey.CreateSubKey("Software\\GalraNo\\EMR\\Faxing\\");
      int showProvider = (int)regSubKey.GetValue("ShowProvider", 0);
      regSubKey.Close();
      regKey.Close();
      if (showProvider == 0)
      { return false; }
      return true;
    }

    /// <summary>
    /// Builds the details text for a fax id; an empty id or a fax in no known queue gives an empty
    /// builder.
    /// </summary>
    private StringBuilder GetFaxDetails(string curSel)
    {
      StringBuilder sb = new StringBuilder();

      if (curSel != string.Empty)
      {
        FaxQueue faxQueue = GetFaxQueueFromFaxID(curSel);

        if (faxQueue != null)
        {
          // Single quotes in the id are doubled so the id stays inside one SQL string literal.
          string sqlString = "Select * from fax_result WHERE fax_result_id='" + curSel.Replace("'", "''") + "'";

          using (SmartDataReader sdr = new SmartDataReader(sqlString, faxQueue.DBClient, new SmartParam[0]))
          {
            // Only the first matching result row is reported.
            if (sdr.Read())
            {
              sb.AppendFormat("Fax Result Id = {0}\n", sdr["fax_result_id"].Value);
              sb.AppendFormat("To Name = {0}\n", sdr["to_name"].Value);
              sb.AppendFormat("To Company = {0}\n", sdr["to_company"].Value);
              sb.AppendFormat("Fax# = {0}\n", sdr["to_fax"].Value);
              sb.AppendFormat("Doc Type = {0}\n", sdr["doc_type"].Value);
              sb.AppendFormat("Doc ID = {0}\n", sdr["doc_id"].Value);
              // Any failure reading person_id prints an empty Person ID instead of ending the
              // details.
              try
              {
                sb.AppendFormat("Person ID = {0}\n", sdr["person_id"].Value);
              }
              catch (Exception)
              {
                sb.AppendFormat("Person ID = \n");
              }
              sb.AppendFormat("Fax Status = {0}\n", sdr["fax_status"].Value);
              // Fields known only to the local status database are added when it has a row for the
              // same fax id.
              DataRow dr = FaxStatusDB.Instance.GetRow(curSel);
              if (dr != null)
              {
                sb.AppendFormat("From Name = {0}\n", dr["FromName"]);
                sb.AppendFormat("From Company = {0}\n", dr["FromCompany"]);
                sb.AppendFormat("Job ID = {0}\n", dr["JobID"]);
                sb.AppendFormat("SrvrRef ID = {0}\n", dr["SrvrRefID"]);
                sb.AppendFormat("Fax Service = {0}\n", dr["FaxService"]);
                sb.AppendFormat("Status Code = {0}\n", dr["StatusCode"]);
                sb.AppendFormat("Status Info = {0}\n", dr["StatusInfo"]);
                sb.AppendFormat("Queue Folder = {0}\n", dr["QueueFolder"]);
              }
            }
          }
        }
      }
      return sb;
    }

    /// <summary>
    /// The four log-level handlers keep the menu checks mutually exclusive, set the level in
    /// ServerParams, and redraw the log with the new level.
    /// </summary>
    private void menuLogLevelErrorsOnly_Click(object sender, System.EventArgs e)
    {
      this.menuLogLevelDebug.Checked = false;
      this.menuLogLevelEverything.Checked = false;
      this.menuLogLevelKeyEvents.Checked = false;
      this.menuLogLevelErrorsOnly.Checked = true;
      ServerParams.LogLevel = LogLevel.ERROR;
      UpdateLogDisplay();
    }

    private void menuLogLevelKeyEvents_Click(object sender, System.EventArgs e)
    {
      this.menuLogLevelDebug.Checked = false;
      this.menuLogLevelEverything.Checked = false;
      this.menuLogLevelKeyEvents.Checked = true;
      this.menuLogLevelErrorsOnly.Checked = false;
      ServerParams.LogLevel = LogLevel.MODINFO;
      UpdateLogDisplay();
    }

    private void menuLogLevelEverything_Click(object sender, System.EventArgs e)
    {
      this.menuLogLevelDebug.Checked = false;
      this.menuLogLevelEverything.Checked = true;
      this.menuLogLevelKeyEvents.Checked = false;
      this.menuLogLevelErrorsOnly.Checked = false;
      ServerParams.LogLevel = LogLevel.DETAILED;
      UpdateLogDisplay();
    }

    private void menuLogLevelDebug_Click(object sender, System.EventArgs e)
    {
      this.menuLogLevelDebug.Checked = true;
      this.menuLogLevelEverything.Checked = false;
      this.menuLogLevelKeyEvents.Checked = false;
      this.menuLogLevelErrorsOnly.Checked = false;
      ServerParams.LogLevel = LogLevel.DEBUG;
      UpdateLogDisplay();
    }

    /// <summary>
    /// Details are fetched on every hover, so each hover runs a database query; any failure is only
    /// written to debug output and the tooltip is left as it was.
    /// </summary>
    private void lvwFaxStatus_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
    {
      try
      {
        StringBuilder sb = GetFaxDetails(e.Item.Tag.ToString());
        e.Item.ToolTipText = sb.ToString();
      }
      catch (Exception ex)
      {
        NgDiags.Debug(MethodBase.GetCurrentMethod(), ex.Message);
      }
    }

    /// <summary>
    /// Switching back to Last 100 also re-enables the timer-driven rebuild in RefreshViews; the
    /// list is rebuilt now either way.
    /// </summary>
    private void menuDisplayStyle_Click(object sender, EventArgs e)
    {
      if (sender == this.menuLast100)
      {
        this.menuLast100.Checked = true;
        this.menuViewAll.Checked = false;
      }
      else if (sender == this.menuViewAll)
      {
        this.menuLast100.Checked = false;
        this.menuViewAll.Checked = true;
      }

      UpdateStatusDisplay();
    }

    /// <summary>
    /// Clicking the column already sorted flips its direction, and any other column sorts
    /// ascending; assigning a new comparer is what makes the ListView sort again.
    /// </summary>
    private void lvwFaxStatus_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Determine if clicked column is already the column that is being sorted.
      if (lvwFaxStatus.ListViewItemSorter != null && ((ListViewItemComparer)lvwFaxStatus.ListViewItemSorter).Col == e.Column)
      {
        // Reverse the current sort direction for this column.
        if (((ListViewItemComparer)lvwFaxStatus.ListViewItemSorter).AscendingOrder == true)
          lvwFaxStatus.ListViewItemSorter = new ListViewItemComparer(e.Column, false);
        else
          lvwFaxStatus.ListViewItemSorter = new ListViewItemComparer(e.Column, true);
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwFaxStatus.ListViewItemSorter = new ListViewItemComparer(e.Column, true);
      }
    }

    /// <summary>
    /// Acts like a radio group by menu text: every entry whose text differs from the clicked one is
    /// unchecked, the clicked one is checked, and the list is rebuilt for that queue.
    /// </summary>
    private void ctxMenuItemQueues_Click(object sender, EventArgs e)
    {
      foreach (MenuItem autoCreatedMenu in ctxMnuFaxStatus.MenuItems)
      {
        if (autoCreatedMenu.Text != ((MenuItem)sender).Text)
        {
          autoCreatedMenu.Checked = false;
        }
        else
          ((MenuItem)sender).Checked = true;
      }
      UpdateStatusDisplay();
    }

    private void mnuContents_Click(object sender, System.EventArgs e)
    {
      // Opens the compiled HTML help file by its bare file name.
      Help.ShowHelp( this, "GalraNo_FAX.chm" );
    }

    private void mnuCheckForUpdates_Click(object sender, System.EventArgs e)
    {
      frmCheckForUpdates frmCheckForUpdates = new frmCheckForUpdates ();
      frmCheckForUpdates.ShowDialog ();
    }

  }
}
