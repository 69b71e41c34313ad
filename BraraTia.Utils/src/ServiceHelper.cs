/*
 * Wraps Windows service management so callers can install, remove, restart and query services by
 * name. Registration and removal call the native service control manager through the Api wrapper,
 * closing each handle after use. Dependencies are set by running an sc command line. Restart and
 * status checks go through ServiceController. Every public method returns false or does nothing on
 * failure instead of throwing to the caller.
 */
using System;

using System.ServiceProcess;
using System.Security.Principal;

namespace BraraTia.Utils
{
    public class ServiceHelper
    {
        
        #region 注册卸载服务
        /// <summary>
        /// Creates an auto-start, own-process service and then sets its description. The result is
        /// true only if the description is also set, so a service that was created but whose
        /// description failed still exists while the method returns false.
        /// </summary>
        public static bool RegistService( string ServiceName,string ServiceDescription, string ServicePath)
        {
            bool bResult = false;

            IntPtr ptrSCManagerHandle = IntPtr.Zero;
            IntPtr ptrCreateServiceHandle = IntPtr.Zero;

            String strServiceExePath = ServicePath;
            String serviceDescription = null;

            // A zero handle means the manager could not be opened with full access, typically
            // without administrator rights, and the method falls through to return false.
            ptrSCManagerHandle = Api.OpenSCManager(Environment.MachineName, null, (int)Api.ServiceControlManagerType.SC_MANAGER_ALL_ACCESS);
            if (ptrSCManagerHandle != IntPtr.Zero)
            {
                //创建您的服务
                ptrCreateServiceHandle = Api.CreateService(ptrSCManagerHandle, ServiceName, ServiceDescription,
                    (int)Api.ServiceAccessRights.SERVICE_ALL_ACCESS,
                   (int)Api.ServiceTypes.SERVICE_WIN32_OWN_PROCESS | (int)Api.ServiceTypes.SERVICE_INTERACTIVE_PROCESS,
                   (int)Api.ServiceStartTypes.SERVICE_AUTO_START,
                    (int)Api.ServiceErrorControlType.SERVICE_ERROR_NORMAL,
                    strServiceExePath, null, IntPtr.Zero, null, null, null);
                if (ptrCreateServiceHandle != IntPtr.Zero)
                {
                    // ChangeServiceConfig2 takes the description by ref, so a local copy is passed
                    // rather than the parameter.
                    serviceDescription = ServiceDescription;
                    //设置服务描述
                    bResult = Api.ChangeServiceConfig2(ptrCreateServiceHandle, (uint)
                                Api.ServiceConfigLevelType.SERVICE_CONFIG_DESCRIPTION,
                                ref serviceDescription);

                    Api.CloseServiceHandle(ptrCreateServiceHandle);
                    ptrCreateServiceHandle = IntPtr.Zero;
                }
                Api.CloseServiceHandle(ptrSCManagerHandle);
                ptrSCManagerHandle = IntPtr.Zero;
            }

            return bResult;
        }

        /// <summary>
        /// Marks the named service for deletion. False covers three cases: the manager could not be
        /// opened, the service could not be opened, or the delete call failed.
        /// </summary>
        public static bool UnRegistService(string ServiceName)
        {
            bool bResult=false;
            IntPtr ptrSCManagerHandle = IntPtr.Zero;
            IntPtr ptrOpenServiceHandle = IntPtr.Zero;
            ptrSCManagerHandle = Api.OpenSCManager(Environment.MachineName, null, (int)Api.ServiceControlManagerType.SC_MANAGER_ALL_ACCESS);
           
            if (ptrSCManagerHandle != IntPtr.Zero)
            {
                //卸载您的服务
                ptrOpenServiceHandle = Api.OpenService(ptrSCManagerHandle, ServiceName, (int)Api.ServiceAccessRights.SERVICE_ALL_ACCESS);

                if (ptrOpenServiceHandle != IntPtr.Zero)
                {
                    bResult = Api.DeleteService(ptrOpenServiceHandle);

                    Api.CloseServiceHandle(ptrOpenServiceHandle);
                    ptrOpenServiceHandle = IntPtr.Zero;
                }
                Api.CloseServiceHandle(ptrSCManagerHandle);
                ptrSCManagerHandle = IntPtr.Zero;
            }
            return bResult;
        }
        #endregion

        /// <summary>
        /// set service depend
        /// </summary>
        public static void SetServiceDepend(string serviceName,string depend)
        {
            // A value containing a command-shell metacharacter makes the method return without
            // doing anything or reporting it, because both values are pasted into a command line.
            if (ContainsShellChars(serviceName) || ContainsShellChars(depend))
            {
                return;
            }

            // The sc syntax needs the space after "depend=". For example, "Svc" with "Tcpip"
            // becomes "sc config Svc depend= Tcpip".
            string sExecute = "sc config {0} depend= {1}";
            sExecute = string.Format(sExecute, serviceName, depend);
            DosHelper.ExecuteCommand(sExecute);
           

        }

        private static bool ContainsShellChars(string value)
        {
            // A null value counts as having no such characters, so it still reaches the format
            // step.
            return value != null && value.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' }) >= 0;
        }

        /// <summary>
        ///  restart service
        /// </summary>
        public static void RestartService(string serviceName, int timeout)
        {
            // A service that is stopped or paused is left alone. Any failure is swallowed,
            // including a wait that runs out of time.
            try
            {
                ServiceController objSc = new ServiceController(serviceName);
                objSc.Refresh();

                if (objSc.Status == ServiceControllerStatus.Running)
                {
                    objSc.Stop();
                    // The timeout is in seconds; for example, 30 gives TimeSpan(0,0,30) for each
                    // of the two waits.
                    objSc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, timeout));

                    objSc.Start();
                    objSc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, timeout));

                    objSc.Dispose();
                    objSc = null;
                }
            }
            catch

            {
            }

          

        }

        #region is service exists

        public static bool ServiceExists(string ServiceName)
        {
            ServiceController sc = null;

            try
            {
                sc = new ServiceController(ServiceName);
                // Both branches return true, so the answer depends only on whether reading
                // ServiceName throws, which happens when no such service is installed.
                if (sc.ServiceName == ServiceName)
                {
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                if (sc != null)
                {
                    sc.Dispose();
                }
                sc = null;
                return false;
            }

        }

        #endregion

        #region is service state

        public static bool ServiceIsRunning(string ServiceName)
        {
            ServiceController sc = null;

            try
            {
                sc = new ServiceController(ServiceName);
                sc.Refresh();
                // Refresh first so the status is current rather than cached. A missing service
                // throws and yields false in the catch.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                if (sc != null)
                {
                    sc.Dispose();
                }
                sc = null;
                return false;
            }

        }

        
        #endregion

    }
}
