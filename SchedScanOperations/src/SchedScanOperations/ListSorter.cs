using System.Collections;
using System.Windows.Forms;
using System;
using NorveRio;

namespace SchedScanOperations {
    /// <summary>
    /// Implements the manual sorting of items by columns.
    /// </summary>
    public class ListSorter:IComparer {
        /// <summary>
        /// Index of the sub-item whose text is parsed as a date; it must exist on every row or
        /// Compare logs an error and returns 0.
        /// </summary>
        private int col=0;
        public ListSorter(int sortColumn) {
            col = sortColumn;
        }
        public int Compare(object x, object y) {
            int returnVal= 0;

            try {
                // Parse the two objects passed as a parameter as a DateTime.
                System.Windows.Forms.ListViewItem ls1 = (System.Windows.Forms.ListViewItem)x;
                System.Windows.Forms.ListViewItem ls2 = (System.Windows.Forms.ListViewItem)y;
                DateTime d1 = System.Convert.ToDateTime(ls1.SubItems[col].Text);
                DateTime d2 = System.Convert.ToDateTime(ls2.SubItems[col].Text);
                // Arguments are swapped so later dates sort first; any cast or parse failure falls
                // through to 0, treating the rows as equal.
                returnVal= DateTime.Compare(d2, d1);
            }catch( Exception e ) {
                LANDETROLog.LogError( "Exception caught: {0}", e.Message );
            }
            return returnVal;
        }
    }
} // of  SchedScanOperations 
