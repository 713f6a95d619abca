/*
 * Drives the native monitor's lifecycle. Starting first sends an empty status object through the
 * static callback, then initializes native processing and registers the monitor. Stopping a scan
 * session and stopping the monitor each forward to NativeMonitor.
 */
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
            // The static delegate must be assigned before this call; if it is null, this line
            // throws and native initialization never runs.
            ssMonitorCallback(ssMonData);

            NativeMonitor.ProcessInit();
            NativeMonitor.RegisterMonitor(1);
        }

        public void StopScan(int scanSession)
        {
            NativeMonitor.SendStopScan(scanSession);
        }

        public void StopSSMonitor()
        {
            NativeMonitor.ProcessUnInit();
        }
    }
}
