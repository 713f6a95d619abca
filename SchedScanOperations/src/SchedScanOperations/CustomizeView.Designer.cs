using System.ComponentModel;
using System.Windows.Forms;

namespace SchedScanOperations {
    public partial class CustomizeView : Form {
        private Button btnCancel;
        private Button btnOk;
        private RadioButton rbEarlier;
        private RadioButton rbOnlyLastX;
        private RadioButton rbAll;
        private PictureBox pictureBoxCheck;
        private Label labelCustomizeView;
        private NumericUpDown numericEarlier;
        private NumericUpDown numericLast;
        private Label lblScans;
        private Label lblDays;
        protected override void Dispose (bool disposing) {
            if (disposing && components != null) {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (CustomizeView));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.rbEarlier = new System.Windows.Forms.RadioButton();
            this.rbOnlyLastX = new System.Windows.Forms.RadioButton();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.pictureBoxCheck = new System.Windows.Forms.PictureBox();
            this.labelCustomizeView = new System.Windows.Forms.Label();
            this.numericEarlier = new System.Windows.Forms.NumericUpDown();
            this.numericLast = new System.Windows.Forms.NumericUpDown();
            this.lblScans = new System.Windows.Forms.Label();
            this.lblDays = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.numericEarlier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.numericLast)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources (this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources (this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler (this.btnOk_Click);
            // 
            // rbEarlier
            // 
            resources.ApplyResources (this.rbEarlier, "rbEarlier");
            this.rbEarlier.Name = "rbEarlier";
            this.rbEarlier.UseVisualStyleBackColor = true;
            this.rbEarlier.CheckedChanged += new System.EventHandler (this.CheckedChanged);
            // 
            // rbOnlyLastX
            // 
            resources.ApplyResources (this.rbOnlyLastX, "rbOnlyLastX");
            this.rbOnlyLastX.Checked = true;
            this.rbOnlyLastX.Name = "rbOnlyLastX";
            this.rbOnlyLastX.TabStop = true;
            this.rbOnlyLastX.UseVisualStyleBackColor = true;
            this.rbOnlyLastX.CheckedChanged += new System.EventHandler (this.CheckedChanged);
            // 
            // rbAll
            // 
            resources.ApplyResources (this.rbAll, "rbAll");
            this.rbAll.Name = "rbAll";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new System.EventHandler (this.CheckedChanged);
            // 
            // pictureBoxCheck
            // 
            resources.ApplyResources (this.pictureBoxCheck, "pictureBoxCheck");
            this.pictureBoxCheck.Name = "pictureBoxCheck";
            this.pictureBoxCheck.TabStop = false;
            // 
            // labelCustomizeView
            // 
            resources.ApplyResources (this.labelCustomizeView, "labelCustomizeView");
            this.labelCustomizeView.Name = "labelCustomizeView";
            // 
            // numericEarlier
            // 
            resources.ApplyResources (this.numericEarlier, "numericEarlier");
            this.numericEarlier.Maximum = new decimal (new int[] {
            999,
            0,
            0,
            0});
            this.numericEarlier.Minimum = new decimal (new int[] {
            1,
            0,
            0,
            0});
            this.numericEarlier.Name = "numericEarlier";
            this.numericEarlier.Value = new decimal (new int[] {
            30,
            0,
            0,
            0});
            // 
            // numericLast
            // 
            resources.ApplyResources (this.numericLast, "numericLast");
            this.numericLast.Maximum = new decimal (new int[] {
            500,
            0,
            0,
            0});
            this.numericLast.Minimum = new decimal (new int[] {
            1,
            0,
            0,
            0});
            this.numericLast.Name = "numericLast";
            this.numericLast.Value = new decimal (new int[] {
            100,
            0,
            0,
            0});
            // 
            // lblScans
            // 
            resources.ApplyResources (this.lblScans, "lblScans");
            this.lblScans.Name = "lblScans";
            // 
            // lblDays
            // 
            resources.ApplyResources (this.lblDays, "lblDays");
            this.lblDays.Name = "lblDays";
            // 
            // CustomizeView
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources (this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add (this.lblDays);
            this.Controls.Add (this.lblScans);
            this.Controls.Add (this.numericLast);
            this.Controls.Add (this.numericEarlier);
            this.Controls.Add (this.btnCancel);
            this.Controls.Add (this.btnOk);
            this.Controls.Add (this.rbEarlier);
            this.Controls.Add (this.rbOnlyLastX);
            this.Controls.Add (this.rbAll);
            this.Controls.Add (this.pictureBoxCheck);
            this.Controls.Add (this.labelCustomizeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomizeView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler (this.CustomizeView_Load);
            ((System.ComponentModel.ISupportInitialize) (this.pictureBoxCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.numericEarlier)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.numericLast)).EndInit();
            this.ResumeLayout (false);
            this.PerformLayout();

        }
        private IContainer components = null;
    }
}
