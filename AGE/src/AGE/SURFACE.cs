/*
 * A modal form that takes a contour interval and a maximum triangle side and records which contour
 * source the user chose in SYNOREL._surfaceRet. Both source buttons store the same two values and
 * differ only in RETURN. Cancel, Escape and any other close leave a record with RETURN 0.
 */
using System;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Contour settings for GOCRV: DV is the contour interval and MAXSZ the longest triangle side
    /// used. The outcome goes into SYNOREL._surfaceRet: RETURN 1 for contours from the selected points,
    /// 2 for contours from the web elevation of a picked box, 0 to cancel.
    /// </summary>
    public class SURFACE : Form
    {
        private Label lblDV;
        private NumericUpDown nrDV;
        private Label lblMaxSz;
        private NumericUpDown nrMaxSz;
        private Button btnPontos;
        private Button btnWeb;
        private Button btnCancel;

        public SURFACE()
        {
            // A window closed without a button leaves RETURN 0.
            SYNOREL._surfaceRet = new SURFACE_RET();
            InitializeComponent();
            Text = I18n.TXT("@SURFACE_SURFACE");
            lblDV.Text = I18n.TXT("@SURFACE_lblDV");
            lblMaxSz.Text = I18n.TXT("@SURFACE_lblMaxSz");
            btnPontos.Text = I18n.TXT("@SURFACE_btnPontos");
            btnWeb.Text = I18n.TXT("@SURFACE_btnWeb");
            btnCancel.Text = I18n.TXT("@SURFACE_btnCancel");
        }

        private void btnPontos_Click(object sender, EventArgs e)
        {
            // A new record on each press means no value from an earlier opening carries over.
            SYNOREL._surfaceRet = new SURFACE_RET();
            SYNOREL._surfaceRet.DV = Convert.ToDouble(nrDV.Value);
            SYNOREL._surfaceRet.MAXSZ = Convert.ToDouble(nrMaxSz.Value);
            SYNOREL._surfaceRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnWeb_Click(object sender, EventArgs e)
        {
            SYNOREL._surfaceRet = new SURFACE_RET();
            SYNOREL._surfaceRet.DV = Convert.ToDouble(nrDV.Value);
            SYNOREL._surfaceRet.MAXSZ = Convert.ToDouble(nrMaxSz.Value);
            SYNOREL._surfaceRet.RETURN = 2;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            SYNOREL._surfaceRet = new SURFACE_RET();
            SYNOREL._surfaceRet.RETURN = 0;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Escape with no modifier key acts like Cancel.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                btnCancel_Click(this, EventArgs.Empty);
                // Returning true marks Escape as handled, so the base dialog key processing never
                // sees it.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Both fields have a minimum of 0.01, so the stored values are positive: DV runs from 0.01
        /// to 10000 starting at 1, and MAXSZ from 0.01 to 1000000 starting at 1000. BeginInit and
        /// EndInit let Minimum, Maximum and Value be set in any order, with the range check waiting
        /// until EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            lblDV = new Label();
            nrDV = new NumericUpDown();
            lblMaxSz = new Label();
            nrMaxSz = new NumericUpDown();
            btnPontos = new Button();
            btnWeb = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)nrDV).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nrMaxSz).BeginInit();
            SuspendLayout();
            lblDV.Location = new System.Drawing.Point(12, 15);
            lblDV.Name = "lblDV";
            lblDV.Size = new System.Drawing.Size(180, 20);
            nrDV.Location = new System.Drawing.Point(200, 12);
            nrDV.Name = "nrDV";
            nrDV.Size = new System.Drawing.Size(100, 20);
            nrDV.DecimalPlaces = 2;
            nrDV.Minimum = 0.01M;
            nrDV.Maximum = 10000M;
            nrDV.Value = 1M;
            lblMaxSz.Location = new System.Drawing.Point(12, 45);
            lblMaxSz.Name = "lblMaxSz";
            lblMaxSz.Size = new System.Drawing.Size(180, 20);
            nrMaxSz.Location = new System.Drawing.Point(200, 42);
            nrMaxSz.Name = "nrMaxSz";
            nrMaxSz.Size = new System.Drawing.Size(100, 20);
            nrMaxSz.DecimalPlaces = 2;
            nrMaxSz.Minimum = 0.01M;
            nrMaxSz.Maximum = 1000000M;
            nrMaxSz.Value = 1000M;
            btnPontos.Location = new System.Drawing.Point(25, 80);
            btnPontos.Name = "btnPontos";
            btnPontos.Size = new System.Drawing.Size(85, 28);
            btnPontos.Click += btnPontos_Click;
            btnWeb.Location = new System.Drawing.Point(120, 80);
            btnWeb.Name = "btnWeb";
            btnWeb.Size = new System.Drawing.Size(85, 28);
            btnWeb.Click += btnWeb_Click;
            btnCancel.Location = new System.Drawing.Point(215, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 28);
            btnCancel.Click += btnCancel_Click;
            ClientSize = new System.Drawing.Size(312, 120);
            Controls.Add(lblDV);
            Controls.Add(nrDV);
            Controls.Add(lblMaxSz);
            Controls.Add(nrMaxSz);
            Controls.Add(btnPontos);
            Controls.Add(btnWeb);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SURFACE";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)nrDV).EndInit();
            ((System.ComponentModel.ISupportInitialize)nrMaxSz).EndInit();
            ResumeLayout(false);
        }
    }
}
