namespace ExcelDBTools.SeltevanRegistration
{
    using System;
    using System.ServiceModel;
    using System.Windows.Forms;
    using RalroRo;

    /// <summary>
    /// Keeps one client of the licence server, built from the endpoint in ExcelDBTools.exe.config,
    /// and makes a new one when the last has faulted or closed.
    /// </summary>
    static class SeltevanWCFclass
    {
        public static SeltevanRegistrationClient proxy;

        public static void test_and_reset_proxy()
        {
            if (proxy == null || proxy.State == CommunicationState.Faulted || proxy.State == CommunicationState.Closed)
            {
                proxy = new SeltevanRegistrationClient("BasicHttpBinding_ISeltevanRegistration");
            }
        }

        public static void test_and_reset_background(ref ToolStripProgressBar tspb)
        {
            tspb.Value = 0;
            test_and_reset_proxy();
        }

        /// <summary>
        /// Reports this machine's use of the product and gets the latest version; null when the
        /// licence server cannot be reached.
        /// </summary>
        public static MachineProductUsage test_and_reset_proxy_and_get_latest_version_with_machine(string machineId, string product, string key, string version)
        {
            try
            {
                test_and_reset_proxy();
                return proxy.SeltevanWS_placeholderForMachine(registry.serialize_encrypt_class<string>(string.Join("|", machineId, product, version), key));
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message);
                return null;
            }
        }
    }
}
