// ServiceStatusMon: the state of a Windows service and its start and stop, for the control window of a
// processing service (019 watches and controls the 018 service "Pdf2PrintSvc" with it).
// Under Mono there is no service control manager: the service runs in `mono-service`, which keeps its pid in a lock
// file. The service program is found beside this library (the calling program's folder): the exe there that
// defines a ServiceBase named SvcName. It is started with
//     mono-service -l:<temp folder>/<SvcName>.lock -n:<SvcName> -d:<its folder> <exe>
// stopped by sending SIGTERM to the pid in the lock file, as `kill $(cat lockfile)` does (mono-service then runs
// OnStop, and removes the lock file), and counts as started while the lock file names a live process.
// On Windows the service control manager is asked through ServiceController.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;

namespace ProcessingFramework.Services
{
    /// <summary>
    /// Watches and controls the service named SvcName.
    /// </summary>
    public static class ServiceStatusMon
    {
        private static readonly bool isMono = Type.GetType("Mono.Runtime") != null;
        private static string servicePath;

        public static string SvcName { get; set; }

        /// <summary>
        /// Finds the service program (under Mono) for SvcName.
        /// </summary>
        public static void Init()
        {
            if (!isMono)
                return;
            string folder = Path.GetDirectoryName(typeof(ServiceStatusMon).Assembly.Location);
            servicePath = null;
            foreach (string exe in Directory.GetFiles(folder, "*.exe"))
            {
                try
                {
                    Type[] types;
                    try
                    {
                        types = Assembly.LoadFrom(exe).GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        types = ex.Types;
                    }
                    foreach (Type type in types)
                    {
                        if (type == null || type.IsAbstract || !typeof(ServiceBase).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                            continue;
                        using (ServiceBase service = (ServiceBase)Activator.CreateInstance(type))
                        {
                            if (service.ServiceName == SvcName)
                            {
                                servicePath = exe;
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets if the service runs.
        /// </summary>
        public static bool IsStarted
        {
            get
            {
                if (!isMono)
                    return GetStatus() == ServiceControllerStatus.Running;
                return GetProcess() != null;
            }
        }

        /// <summary>
        /// Gets if the service does not run.
        /// </summary>
        public static bool IsStopped
        {
            get
            {
                if (!isMono)
                    return GetStatus() == ServiceControllerStatus.Stopped;
                return GetProcess() == null;
            }
        }

        /// <summary>
        /// Starts the service and waits until it runs; false if it could not be started.
        /// </summary>
        public static bool StartService()
        {
            try
            {
                if (!isMono)
                {
                    using (ServiceController ctl = new ServiceController(SvcName))
                    {
                        ctl.Start();
                        ctl.WaitForStatus(ServiceControllerStatus.Running, Timeout);
                    }
                    return true;
                }
                if (servicePath == null)
                    return false;
                // mono-service does not start while its lock file exists; one left by a service that ended
                // without its OnStop (killed or crashed) names no live process and goes.
                if (IsStopped)
                    File.Delete(LockFile);
                string args = string.Format("-l:\"{0}\" -n:\"{1}\" -d:\"{2}\" \"{3}\"", LockFile, SvcName, Path.GetDirectoryName(servicePath), servicePath);
                using (Process p = Process.Start(new ProcessStartInfo("mono-service", args) { UseShellExecute = false }))
                {
                    p.WaitForExit();
                }
                Stopwatch sw = Stopwatch.StartNew();
                while (!IsStarted && sw.Elapsed < Timeout)
                    System.Threading.Thread.Sleep(100);
                return IsStarted;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the service and waits until it ended; false if it could not be stopped.
        /// </summary>
        public static bool StopService()
        {
            try
            {
                if (!isMono)
                {
                    using (ServiceController ctl = new ServiceController(SvcName))
                    {
                        ctl.Stop();
                        ctl.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                    }
                    return true;
                }
                using (Process service = GetProcess())
                {
                    if (service == null)
                        return false;
                    using (Process kill = Process.Start(new ProcessStartInfo("kill", service.Id.ToString()) { UseShellExecute = false }))
                    {
                        kill.WaitForExit();
                    }
                }
                // Mono cannot wait for a process it did not start: the lock file's pid is asked again.
                Stopwatch sw = Stopwatch.StartNew();
                while (!IsStopped && sw.Elapsed < Timeout)
                    System.Threading.Thread.Sleep(100);
                return IsStopped;
            }
            catch
            {
                return false;
            }
        }

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private static string LockFile
        {
            get { return Path.Combine(Path.GetTempPath(), SvcName + ".lock"); }
        }

        /// <summary>
        /// The live process whose pid the lock file holds, or null.
        /// </summary>
        private static Process GetProcess()
        {
            try
            {
                Process p = Process.GetProcessById(int.Parse(File.ReadAllText(LockFile).Trim()));
                if (!p.HasExited)
                    return p;
                p.Dispose();
            }
            catch
            {
            }
            return null;
        }

        private static ServiceControllerStatus? GetStatus()
        {
            try
            {
                using (ServiceController ctl = new ServiceController(SvcName))
                {
                    return ctl.Status;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
