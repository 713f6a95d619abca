// The native half of the scan monitor: the connection to the scan engine's monitor channel.
//
// Wire format. The channel is the named pipe <branding 6>_<branding 8>.<branding 9>_ssmonitor,
// which the engine serves. All integers are 32-bit little-endian; strings are written as by
// BinaryWriter.Write(string): a 7-bit-encoded byte length, then UTF-8 (null is sent as "").
//   Monitor to engine, 8 bytes each: command, value.
//     command 1: register monitor; value: the monitor type (1 for scheduled scans).
//     command 2: stop scan; value: the scan session.
//   Engine to monitor, one report after another, in TSSMonUIData's order:
//     nScanSession, nIDInfo, nInfoCount, nProgress, nProgressOverall, nProgressIndex,
//     nEstimatedTime, nIdentation, nStyle (integers), nColor, nLevel (one byte each),
//     wstrIP, wstrText, wstrThreadID (strings).
using System.IO;
using System.IO.Pipes;
using System.Threading;
using LsapiDotnet;

namespace NativeInterop
{
    internal static class NativeMonitor
    {
        private const int CMD_REGISTER_MONITOR = 1;
        private const int CMD_STOP_SCAN = 2;

        private static NamedPipeClientStream channel;
        private static BinaryWriter writer;

        unsafe internal static void AssignNativeHandle(NativeHandle* s, NativeHandle* t)
        {
            *(int*)s = *(int*)t;
        }

        unsafe internal static void ReleaseNativeHandle(NativeHandle* s)
        {
            *(int*)s = 0;
        }

        private static string ChannelName()
        {
            return BrandingLsapi.LoadBrandingString(6) + "_" + BrandingLsapi.LoadBrandingString(8) + "." +
                   BrandingLsapi.LoadBrandingString(9) + "_ssmonitor";
        }

        /// <summary>
        /// Connects to the engine, and starts the reader that hands its reports to the monitor.
        /// Throws when no engine is running.
        /// </summary>
        internal static void ProcessInit()
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", ChannelName(), PipeDirection.InOut);
            pipe.Connect(2000);
            channel = pipe;
            writer = new BinaryWriter(pipe);
            Thread reader = new Thread(ReadReports);
            reader.IsBackground = true;
            reader.Start(pipe);
        }

        internal static void RegisterMonitor(int monitorType)
        {
            Send(CMD_REGISTER_MONITOR, monitorType);
        }

        internal static void SendStopScan(int scanSession)
        {
            Send(CMD_STOP_SCAN, scanSession);
        }

        /// <summary>
        /// Closes the channel without waiting for the reader, which ends on its own.
        /// </summary>
        internal static void ProcessUnInit()
        {
            if (channel != null)
            {
                channel.Dispose();
                channel = null;
            }
        }

        private static void Send(int command, int value)
        {
            lock (writer)
            {
                writer.Write(command);
                writer.Write(value);
                writer.Flush();
            }
        }

        private static void ReadReports(object pipe)
        {
            try
            {
                BinaryReader reader = new BinaryReader((Stream)pipe);
                while (true)
                {
                    TSSMonUIData data = new TSSMonUIData();
                    data.nScanSession = reader.ReadInt32();
                    data.nIDInfo = reader.ReadInt32();
                    data.nInfoCount = reader.ReadInt32();
                    data.nProgress = reader.ReadInt32();
                    data.nProgressOverall = reader.ReadInt32();
                    data.nProgressIndex = reader.ReadInt32();
                    data.nEstimatedTime = reader.ReadInt32();
                    data.nIdentation = reader.ReadInt32();
                    data.nStyle = reader.ReadInt32();
                    data.nColor = reader.ReadByte();
                    data.nLevel = reader.ReadByte();
                    data.wstrIP = reader.ReadString();
                    data.wstrText = reader.ReadString();
                    data.wstrThreadID = reader.ReadString();
                    SSMonitorNS.SSMonitor.CallCallback(data);
                }
            }
            catch (IOException)
            {
                // The engine or ProcessUnInit closed the channel.
            }
            catch (System.ObjectDisposedException)
            {
            }
        }
    }
}
