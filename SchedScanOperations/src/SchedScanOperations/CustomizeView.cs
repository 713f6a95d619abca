/*
 * Dialog for choosing how many old scheduled scans to load, stored as the signed integer property
 * "NumberOfOldScansToLoad": 0 selects rbAll, a positive count selects rbOnlyLastX, and a negative
 * value selects rbEarlier with its absolute value. The constructor reads the setting into the
 * controls, OK writes them back, and CheckedChanged keeps each number box enabled only while its
 * radio button is checked.
 */
using System;
using System.Windows.Forms;
using CRMIMODULELib;
using NorveRio;

namespace SchedScanOperations {
    public partial class CustomizeView : Form {
        public CustomizeView ()
        {
            this.InitializeComponent ();
            this.LoadSettings ();
            // Called by hand to sync the number boxes with whichever radio button LoadSettings
            // checked.
            this.CheckedChanged (null, new EventArgs ());
        }

        private void LoadSettings () {
            try {
                IScheduleScanConfig scheduleScanConfig = 
                    new ScheduleScanConfigClass ();

                string value = scheduleScanConfig.GetProperty (
                    "NumberOfOldScansToLoad");

                // If the value is not numeric, the exception is logged and the designer defaults
                // stay: rbOnlyLastX with 100.
                int nValue = Convert.ToInt32 (value);
                if (nValue == 0) {
                    this.rbAll.Checked = true;
                }
                else if (nValue > 0) {
                    // A count above 500 throws and is caught below, leaving the defaults.
                    this.numericLast.Value = nValue;
                    this.rbOnlyLastX.Checked = true;
                }
                else {
                    // For example, a stored -45 loads 45 into numericEarlier, whose range is 1 to
                    // 999.
                    this.numericEarlier.Value = Math.Abs (nValue);
                    this.rbEarlier.Checked = true;
                }
            } catch (Exception exc) {
                LANDETROLog.LogError ("Exception caught: {0}", exc.Message);
            }
        }

        private void SaveSettings () {
            try {
                int value;
                if (this.rbAll.Checked) {
                    value = 0;
                }
                else if (this.rbOnlyLastX.Checked) {
                    value = (int) this.numericLast.Value;
                }
                else {
                    // Negating the count marks the rbEarlier choice, so 30 is saved as "-30".
                    value = (int) this.numericEarlier.Value * -1;
                }
                IScheduleScanConfig scheduleScanConfig = 
                    new ScheduleScanConfigClass ();

                scheduleScanConfig.SetProperty (
                    "NumberOfOldScansToLoad", 
                    value.ToString ());
                scheduleScanConfig.SaveUpdates ();
            } catch (Exception exc) {
                // Failures are only logged, and the dialog still closes with DialogResult.OK.
                LANDETROLog.LogError ("Exception caught: {0}", exc.Message);
            }
        } 
        
        private void CheckedChanged (object sender, EventArgs e) {
            this.numericEarlier.Enabled = this.rbEarlier.Checked;
            this.numericLast.Enabled = this.rbOnlyLastX.Checked;
        }

        private void btnOk_Click (object sender, EventArgs e) {
            this.SaveSettings ();
        }

        /// <summary>
        /// Each number box is placed just after its radio button's runtime width, and its label 2
        /// pixels further right.
        /// </summary>
        private void CustomizeView_Load (object sender, EventArgs e) {
            this.numericLast.Left = this.rbOnlyLastX.Left + 
                this.rbOnlyLastX.Width;
            this.lblScans.Left = this.numericLast.Left + 
                this.numericLast.Width + 2;

            this.numericEarlier.Left = this.rbEarlier.Left + 
                this.rbEarlier.Width;
            this.lblDays.Left = this.numericEarlier.Left + 
                this.numericEarlier.Width + 2;
        }
    }
}
