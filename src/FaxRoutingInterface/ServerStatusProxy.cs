using System;

namespace GalraNo.Faxing.FaxRoutingInterface
{
    /// <summary>
    /// The address of the fax routing service's HTTP status port on this machine.
    /// </summary>
    public class ServerStatusProxy
    {
        private readonly Uri m_address;

        /// <summary>
        /// The status server on this machine at port.
        /// </summary>
        public ServerStatusProxy(int port)
        {
            m_address = new Uri("http://localhost:" + port + "/");
        }
    }
}
