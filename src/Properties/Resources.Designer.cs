namespace GalraNo.Faxing.FaxRoutingSvcManager.Properties
{
    /// <summary>
    /// The program's resources (Resources.resx), read by name.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager m_resourceManager;

        /// <summary>
        /// The manager of GalraNo.Faxing.FaxRoutingSvcManager.Properties.Resources.
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (m_resourceManager == null)
                {
                    m_resourceManager = new System.Resources.ResourceManager("GalraNo.Faxing.FaxRoutingSvcManager.Properties.Resources", typeof(Resources).Assembly);
                }
                return m_resourceManager;
            }
        }

        /// <summary>
        /// The splash screen's background.
        /// </summary>
        internal static System.Drawing.Bitmap Splash
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Splash"); }
        }
    }
}
