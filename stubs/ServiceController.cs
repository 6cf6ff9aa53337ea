// Stand-in for the Windows Service Control Manager, compiled only when the program is not built
// on Windows (Mono's System.ServiceProcess.ServiceController throws NotImplementedException
// there). It keeps the service's state under its registry key
// HKLM\SYSTEM\CurrentControlSet\Services\<name>: Start (2 Automatic, 3 Manual, 4 Disabled), which
// FaxSvcControl.GetSvcStartMode reads, and Status (a ServiceControllerStatus number). No service
// process runs: Start and Stop only change Status. As the real controller does, Status is read once
// and kept until Refresh or WaitForStatus.
using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    /// <summary>
    /// Controls a service recorded in the registry, in place of System.ServiceProcess.ServiceController.
    /// </summary>
    public class ServiceController
    {
        private readonly string m_keyName;
        private ServiceControllerStatus? m_status;

        /// <summary>
        /// The controller of serviceName; its key is made at first use, Manual and stopped.
        /// </summary>
        public ServiceController(string serviceName)
        {
            m_keyName = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(m_keyName))
            {
                if (key.GetValue("Start") == null)
                {
                    key.SetValue("Start", (int)ServiceStartMode.Manual);
                }
                if (key.GetValue("Status") == null)
                {
                    key.SetValue("Status", (int)ServiceControllerStatus.Stopped);
                }
            }
        }

        /// <summary>
        /// The service's state as recorded when it was first read after the last Refresh.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (m_status == null)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(m_keyName))
                    {
                        m_status = (ServiceControllerStatus)Convert.ToInt32(key.GetValue("Status"));
                    }
                }
                return m_status.Value;
            }
        }

        /// <summary>
        /// Drops the kept state, so that Status reads it again.
        /// </summary>
        public void Refresh()
        {
            m_status = null;
        }

        /// <summary>
        /// Starts the service; a disabled service cannot start.
        /// </summary>
        public void Start()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(m_keyName, true))
            {
                if (Convert.ToInt32(key.GetValue("Start")) == (int)ServiceStartMode.Disabled)
                {
                    throw new InvalidOperationException("Cannot start the disabled service " + m_keyName);
                }
                key.SetValue("Status", (int)ServiceControllerStatus.Running);
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void Stop()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(m_keyName, true))
            {
                key.SetValue("Status", (int)ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// Waits until the service is in status; throws System.ServiceProcess.TimeoutException
        /// when it is not within timeout.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus status, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            Refresh();
            while (Status != status)
            {
                if (DateTime.Now >= end)
                {
                    throw new System.ServiceProcess.TimeoutException("The service did not reach " + status + " in " + timeout);
                }
                System.Threading.Thread.Sleep(100);
                Refresh();
            }
        }
    }
}
