/*
 * Entry point that runs a single WaproService under the Windows service host.
 */
using System.ServiceProcess;

namespace WaproUpdateService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new WaproService() });
        }
    }
}
