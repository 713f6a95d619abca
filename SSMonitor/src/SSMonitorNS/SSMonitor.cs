using NativeInterop;

namespace SSMonitorNS
{
    public class SSMonitor
    {
        public static CallbackUIData ssMonitorCallback;

        public static void CallCallback(TSSMonUIData ssMonData)
        {
            ssMonitorCallback(ssMonData);
        }

        public void StartSSMonitor()
        {
            TSSMonUIData ssMonData = new TSSMonUIData();
            // ssMonitorCallback must be assigned before this call or it throws. The UI receives
            // one all-default report before the engine starts.
            ssMonitorCallback(ssMonData);

            Module1.ProcessInit();
            Module1.RegisterMonitor(1);
        }

        public void StopScan(int scanSession)
        {
            Module1.SendStopScan(scanSession);
        }

        public void StopSSMonitor()
        {
            Module1.ProcessUnInit();
        }
    }
}
