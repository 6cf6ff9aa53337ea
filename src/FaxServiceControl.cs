/*
 * Starts, stops, restarts and inspects the Windows service named in _SvcName for a management UI.
 * Each instance holds a ServiceController, and static members find the service's process by
 * executable name and read its start mode from the registry. IsRunning and IsStopped refresh the
 * controller before reading, so every check sees the live status. Start and stop wait a bounded
 * time for the target status and then report it. Exceptions are shown in a message box and
 * reported as false, except that a failed stop with no process running counts as stopped.
 */
using System.ServiceProcess;
using System.Windows.Forms;
using System;
using Microsoft.Win32;


namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    public class ProgressEventArg : EventArgs
    {
        public string Message = string.Empty;
        public ProgressEventArg(string message)
        {
            Message = message;
        }
    }

    public class FaxSvcControl
    {
        private ServiceController _svcCtrl;
        static private string _SvcName = "GalraNo Fax Routing";

        public FaxSvcControl()
        {
            _svcCtrl = new ServiceController(_SvcName);
        }

        public static bool DoesProcessExist()
        {
            return (FaxSvcControl.GetServiceProcess() != null);
        }
        public static System.Diagnostics.Process GetServiceProcess()
        {
            System.Diagnostics.Process p = null;
            // Matches by process name without extension; when several match, the first returned is
            // used.
            System.Diagnostics.Process[] psList = System.Diagnostics.Process.GetProcessesByName("GalraNo.Faxing.FaxRouting");
            if (psList != null && psList.Length > 0)
            {
                p = psList[0];
            }
            return p;
        }
        public static string ServiceName
        {
            get
            {
                return _SvcName;
            }
        }

        public bool StartSvc()
        {
            bool fRun = false;
            try
            {
                // Any state other than Stopped (a pending state, for example) is reported as
                // success without calling Start.
                if (IsStopped)
                {
                    _svcCtrl.Start();
                    // Waits at most 8 seconds; if Running is not reached, WaitForStatus throws,
                    // and the catch shows the error and returns false.
                    _svcCtrl.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, new System.TimeSpan(0, 0, 8));
                    fRun = IsRunning;
                }
                else
                {
                    fRun = true;
                }
            }
            catch (Exception eX)
            {
                MessageBox.Show(eX.ToString());
            }
            return (fRun);

        }

        /// <summary>
        /// Returns true for a service that is not running, without starting it; a running service
        /// must both stop and start again for true.
        /// </summary>
        public bool RestartSvc()
        {
            bool fRun = true;
            if (IsRunning)
            {
                fRun = false;
                if (StopSvc())
                {
                    if (StartSvc())
                    {
                        fRun = true;
                    }
                }
            }
            return(fRun);

        }

        public bool StopSvc()
        {
            bool fStop = false;
            try
            {
                // As in StartSvc, any state other than Running counts as already stopped.
                if (IsRunning)
                {
                    _svcCtrl.Stop();
                    // Waits at most 3 seconds for Stopped before the result is read back.
                    _svcCtrl.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 3));
                    fStop = IsStopped;
                }
                else
                {
                    fStop = true;
                }
            }
            catch (Exception eX)
            {

                // A stop that threw while no service process exists is treated as done and only
                // logged, not shown to the user.
                if(!DoesProcessExist())
                {
                    fStop = true;
                    FaxUtilities.Logger.Log(System.Reflection.MethodBase.GetCurrentMethod(),"Service is not found");
                }
                else
                {
                    MessageBox.Show(eX.ToString());

                }
            }

            return (fStop);

        }

        public bool IsRunning
        {
            get
            {
                _svcCtrl.Refresh();
                return (_svcCtrl.Status == ServiceControllerStatus.Running);
            }

        }

        public bool IsStopped
        {
            get
            {
                _svcCtrl.Refresh();
                return (_svcCtrl.Status == ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// Each of these three properties reads the registry afresh through GetSvcStartMode.
        /// </summary>
        public static bool IsStartTypeAutomatic
        {
            get
            {
                return (GetSvcStartMode() == System.ServiceProcess.ServiceStartMode.Automatic);
            }
        }
        public static bool IsStartTypeManual
        {
            get
            {
                return (GetSvcStartMode() == System.ServiceProcess.ServiceStartMode.Manual);
            }
        }
        public static bool IsStartTypeDisabled
        {
            get
            {
                return (GetSvcStartMode() == System.ServiceProcess.ServiceStartMode.Disabled);
            }
        }


        /// <summary>
        /// Parses the numeric Start value of the service's registry key as a ServiceStartMode (2
        /// Automatic, 3 Manual, 4 Disabled). A missing key or value makes the parse fail; the empty
        /// catch then leaves the result at Disabled.
        /// </summary>
        public static System.ServiceProcess.ServiceStartMode GetSvcStartMode()
        {
            System.ServiceProcess.ServiceStartMode ret = System.ServiceProcess.ServiceStartMode.Disabled;


            try
            {
                using (RegistryKey mykey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + _SvcName))
                {
                    ret = (System.ServiceProcess.ServiceStartMode)System.Enum.Parse(typeof(System.ServiceProcess.ServiceStartMode), mykey.GetValue("Start").ToString());
                }
            }
            catch
            {
            }
            return (ret);
        }
    }
}
