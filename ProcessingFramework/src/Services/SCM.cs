using System;
using System.Diagnostics;

namespace ProcessingFramework.Services
{
    /// <summary>
    /// The service control manager's settings of a service.
    /// </summary>
    public static class SCM
    {
        /// <summary>
        /// Lets the user set the account the service runs under. On Windows this is done in the Services console;
        /// under Mono the service runs under the account that starts mono-service, so there is nothing to set.
        /// </summary>
        public static void ConfigureServiceAccount(string serviceName)
        {
            if (Type.GetType("Mono.Runtime") != null)
                return;
            try
            {
                Process.Start("services.msc");
            }
            catch
            {
            }
        }
    }
}
