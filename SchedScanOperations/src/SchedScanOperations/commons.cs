/*
 * Holds shared string keys and a module message template for the scans module, plus helpers that
 * split an int into high and low 16-bit parts by arithmetic.
 */
using System.Windows.Forms;

namespace SchedScanOperations
{
    public class Commons {

        /// <summary>
        /// Being static readonly rather than const, other assemblies read these values at run time
        /// instead of copying them in at compile time.
        /// </summary>
        public static readonly string IDS_CodeAllScans     = "codeAllScans";
        public static readonly string IDS_CodeCCScans      = "codeCCScans";
        public static readonly string IDS_CodeVulnScans    = "codeVulnScans";
        public static readonly string IDS_CodePatchScans   = "codePatchScans";
        public static readonly string IDS_CodeAuditScans   = "codeAuditScans";

        // actions XMLs
        public static readonly string MOD_COMM_XML         = "<module name=\"{0}\" ID=\"1\"><call caller=\"{0}\" module=\"{1}\" run_in_background=\"0\" method=\"{3}\" broadcast=\"0\"></call><action id=\"{2}\"></action></module>";
        public static readonly string MODULE_NAME          = "OperationsScans";

        // common formats
        public static readonly string MODULE_ID            = "idOperationsScans";
        public static readonly string IDS_OperationsID     = "idOperations";
        public static readonly string IDS_DeploymentsID    = "idOperationsDeploys";

        public static readonly string IDS_REQM_RequestLinks         = "ReqLinks";
        public static readonly string IDS_REQM_WakeUp               = "WAKEUP";
        public static readonly string IDS_REQM_RemediationLink      = "remediationlink";
        public static readonly string IDS_REQM_SelectScan           = "selectscan";
        public static readonly string IDS_REQM_SelectRemediation    = "selectremediation";

        /// <summary>
        /// Integer division by 65536 gives the upper part; for 196613 (0x00030005) it returns 3,
        /// while for -1 C# truncation toward zero returns 0.
        /// </summary>
        public static int HiWord(int Number) {
            return (Number / 65536);
        }
        /// <summary>
        /// Remainder by 65536 gives the lower part; for 196613 it returns 5, but the remainder
        /// keeps the dividend's sign, so -1 returns -1.
        /// </summary>
        public static int LoWord(int Number) {
            return (Number % 65536);
        }

    } // of Commons
} // of SchedScanOperations
