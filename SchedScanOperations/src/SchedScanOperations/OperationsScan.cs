/*
 * Declares plain data: icon positions for scan status and value structs carrying scan session,
 * remediation, pipe notification and progress fields, with no behavior of their own.
 */
using System;
using System.Data.SqlClient;
using LandetroAppFramework;
using LandetroAppFramework.UI;
using gfiappframeworkex;
using NorveRio;
using SSMonitorNS;

namespace SchedScanOperations {
    /// <summary>
    /// Keys definition for the resources file
    /// </summary>
    public enum IconIndices
    {
        /// <summary>
        /// Later members take 1 and 2 in order, so inserting one shifts every value after it.
        /// </summary>
        ScansStatus_InPorgess = 0,
        ScansStatus_Completed,
        ScansStatus_Failed
    }

    /// <summary>
    /// As a struct, assignment copies it, so setting stopping on a copy leaves the original
    /// unchanged.
    /// </summary>
    public struct TScanObject {
        public int scanSession;
        public int associatedRemediationID;
        public bool stopping;
    }

    public struct TScanPipeBuffer {
        public int nScanPendingNotification;
    }


    public struct TScanMsg {
        public int	infoID;
        public int progress;
        public int count;
        public TimeSpan remainingTime;
        public int scanSession;
        public string wstrIP;
        public bool waiting;
        public int index;
    }	// TScanMsg
}  // of SchedScanOperations 
