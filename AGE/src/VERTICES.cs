/*
 * A settings dialog for a vertex table. It collects a text height, two checkboxes and a
 * segment-label choice, saves each change through SYNOREL.AGE_SETKEY, and hands the chosen values
 * to the caller in SYNOREL._verticesRet. On Load, the saved values are read back with AGE_GETKEY
 * into the controls. Doing so fires the change handlers, which write the same values again. Each
 * closing path first replaces _verticesRet with a new VERTICES_RET, so the caller only ever sees
 * fields from the button that closed this run.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Results go back through SYNOREL._verticesRet: RETURN is 0 for cancel, 1 for the table and 2
    /// for the Word description. Every control change is saved at once under a VTX_ key, so the
    /// settings are kept even when the dialog is cancelled.
    /// </summary>
    public class VERTICES : Form
    {
        private PictureBox pctVertices;
        private CheckBox chkAntihorario;
        private NumericUpDown nrHTexto;
        private Label lblHTexto;
        private Button btnCriar;
        private Button btnCancel;
        private Button btnMemo;
        private CheckBox chkNumerar;
        private GroupBox grpVertices;
        private GroupBox grpSegmentos;
        private ComboBox cbSegmentos;
        private Panel panel1;
        private IContainer components = null;

        /// <summary>
        /// The height is formatted and parsed with this one culture, so the stored "VTX_02" string
        /// keeps a "." decimal separator whatever the user's regional settings are.
        /// </summary>
        public static CultureInfo INVARIANT = CultureInfo.InvariantCulture;

        public VERTICES()
        {
            // This sets the culture for the whole UI thread, not just this form. Decimal points
            // then stay "." in every later conversion on that thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            InitializeComponent();
            // These translated strings overwrite the designer defaults set in InitializeComponent,
            // so they must come after that call.
            Text = I18n.TXT("@VERTICES_VERTICES");
            lblHTexto.Text = I18n.TXT("@VERTICES_lblHTexto");
            chkAntihorario.Text = I18n.TXT("@VERTICES_chkAntihorario");
            btnCriar.Text = I18n.TXT("@VERTICES_btnCriar");
            btnMemo.Text = I18n.TXT("@VERTICES_btnMemo");
            btnCancel.Text = I18n.TXT("@VERTICES_btnCancel");
            grpVertices.Text = I18n.TXT("@VERTICES_grpVertices");
            grpSegmentos.Text = I18n.TXT("@VERTICES_grpSegmentos");
        }

        private void btnCriar_Click(object sender, EventArgs e)
        {
            // A fresh VERTICES_RET replaces any result left over from an earlier run of the
            // dialog.
            SYNOREL._verticesRet = new VERTICES_RET();
            // The decimal from the NumericUpDown becomes a double, so 2.50m is handed on as 2.5.
            SYNOREL._verticesRet.HText = Convert.ToDouble(nrHTexto.Value);
            SYNOREL._verticesRet.AntiH = chkAntihorario.Checked;
            SYNOREL._verticesRet.NumerarV = chkNumerar.Checked;
            // This is the position in the four-item list filled by Load, so 0 means the first
            // translated entry.
            SYNOREL._verticesRet.LabelSegs = cbSegmentos.SelectedIndex;
            // Both 1 and 2 close with DialogResult.OK, so the caller must read RETURN to tell the
            // table from the description.
            SYNOREL._verticesRet.RETURN = 1;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Escape with no modifier key acts like Cancel. Escape with Shift or another modifier
        /// falls through to the default handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Control.ModifierKeys reads the live keyboard state, not keyData, so holding Shift
            // while pressing Escape skips this branch.
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                SYNOREL._verticesRet = new VERTICES_RET();
                SYNOREL._verticesRet.RETURN = 0;
                DialogResult = DialogResult.Cancel;
                this.Close();
            }

            // Even after the Escape branch has closed the form, the key still goes on to the base
            // handler, and its result is returned.
            return base.ProcessDialogKey(keyData);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel stores a fresh VERTICES_RET with default fields and only sets RETURN, so no
            // height or option from this run reaches the caller.
            SYNOREL._verticesRet = new VERTICES_RET();
            SYNOREL._verticesRet.RETURN = 0;
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void nrHTexto_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The height is stored with two decimals in invariant form, so 2.5 becomes "2.50",
                // which is how the Load handler parses it.
                SYNOREL.AGE_SETKEY("VTX_02", nrHTexto.Value.ToString("0.00", INVARIANT));
            }
            catch
            {
                // Setting Value here raises ValueChanged again, which retries the save with 2. If
                // the value is already 2, no event fires.
                nrHTexto.Value = Convert.ToDecimal(2);
            }
        }

        /// <summary>
        /// This is true when Word has an App Paths entry under HKLM. It checks for Word only, not
        /// for other Office programs.
        /// </summary>
        private static bool IsOfficeInstalled()
        {
            bool isInstalled = false;
            const string keyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Winword.exe";
            // OpenSubKey returns null when the key is absent, and only its existence is tested. No
            // value under it is read.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyPath);
            if (registryKey != null)
            {
                // The handle is closed right away because nothing more is read from the key.
                registryKey.Close();
                isInstalled = true;
            }

            return isInstalled;
        }

        private void VERTICES_Load(object sender, EventArgs e)
        {
            // Clearing first keeps exactly four entries, so indexes 0 to 3 match the values saved
            // under VTX_04.
            cbSegmentos.Items.Clear();
            cbSegmentos.Items.Add(I18n.TXT("@VERTICES_string17"));
            cbSegmentos.Items.Add(I18n.TXT("@VERTICES_string18"));
            cbSegmentos.Items.Add(I18n.TXT("@VERTICES_string19"));
            cbSegmentos.Items.Add(I18n.TXT("@VERTICES_string20"));
            // Setting the controls here also fires the change handlers below, which write each
            // setting straight back. A stored height outside the NumericUpDown range (0 to 100 by
            // default) throws.
            nrHTexto.Value = Convert.ToDecimal(SYNOREL.AGE_GETKEY("VTX_02", "2.0"), INVARIANT);
            // Only the exact string "1" checks the box. Any other stored text, such as "true",
            // leaves it unchecked.
            var rg = SYNOREL.AGE_GETKEY("VTX_01", "0");
            if (rg == "1")
                chkAntihorario.Checked = true;
            else
                chkAntihorario.Checked = false;
            // VTX_03 follows the same rule: "1" checks the numbering box and anything else
            // unchecks it.
            rg = SYNOREL.AGE_GETKEY("VTX_03", "0");
            if (rg == "1")
                chkNumerar.Checked = true;
            else
                chkNumerar.Checked = false;
            rg = SYNOREL.AGE_GETKEY("VTX_04", "0");
            // The four items must be added before this line. A stored value that is not a number,
            // or an index outside 0..3, throws.
            cbSegmentos.SelectedIndex = Convert.ToInt32(rg);

            // Without Word the description button stays disabled, so RETURN 2 cannot be chosen.
            if (!IsOfficeInstalled())
                btnMemo.Enabled = false;
        }

        private void chkAntihorario_CheckedChanged(object sender, EventArgs e)
        {
            // The written strings "1" and "0" are the ones Load compares against, so the state
            // survives a round trip.
            if (chkAntihorario.Checked)
                SYNOREL.AGE_SETKEY("VTX_01", "1");
            else
                SYNOREL.AGE_SETKEY("VTX_01", "0");
        }

        /// <summary>
        /// This handler is wired to btnMemo.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The fields filled here are the same as in btnCriar_Click. Only RETURN differs, so a
            // new option must be copied in both handlers.
            SYNOREL._verticesRet = new VERTICES_RET();
            SYNOREL._verticesRet.HText = Convert.ToDouble(nrHTexto.Value);
            SYNOREL._verticesRet.AntiH = chkAntihorario.Checked;
            SYNOREL._verticesRet.NumerarV = chkNumerar.Checked;
            SYNOREL._verticesRet.LabelSegs = cbSegmentos.SelectedIndex;
            SYNOREL._verticesRet.RETURN = 2;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void chkNumerar_CheckedChanged(object sender, EventArgs e)
        {
            if (chkNumerar.Checked)
                SYNOREL.AGE_SETKEY("VTX_03", "1");
            else
                SYNOREL.AGE_SETKEY("VTX_03", "0");
        }

        private void chkRumoDist_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbSegmentos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The "0" format writes the index as a plain integer, so the third item is saved as
            // "2", which Convert.ToInt32 in Load reads back.
            SYNOREL.AGE_SETKEY("VTX_04", cbSegmentos.SelectedIndex.ToString("0"));
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 is added last, so it sits at the back of the z-order behind every other control.
        /// The title bar has no close box.
        /// </summary>
        private void InitializeComponent()
        {
            this.pctVertices = new PictureBox();
            this.chkAntihorario = new CheckBox();
            this.nrHTexto = new NumericUpDown();
            this.lblHTexto = new Label();
            this.btnCriar = new Button();
            this.btnCancel = new Button();
            this.btnMemo = new Button();
            this.chkNumerar = new CheckBox();
            this.grpVertices = new GroupBox();
            this.grpSegmentos = new GroupBox();
            this.cbSegmentos = new ComboBox();
            this.panel1 = new Panel();
            ((ISupportInitialize)this.pctVertices).BeginInit();
            ((ISupportInitialize)this.nrHTexto).BeginInit();
            this.grpVertices.SuspendLayout();
            this.grpSegmentos.SuspendLayout();
            this.SuspendLayout();
            // 
            // pctVertices
            // 
            this.pctVertices.Image = global::SYNOREL.Properties.Resources.VERTICES;
            this.pctVertices.Location = new Point(10, 10);
            this.pctVertices.Margin = new Padding(2, 2, 2, 2);
            this.pctVertices.Name = "pctVertices";
            this.pctVertices.Size = new Size(420, 239);
            this.pctVertices.SizeMode = PictureBoxSizeMode.Zoom;
            this.pctVertices.TabIndex = 0;
            this.pctVertices.TabStop = false;
            // 
            // chkAntihorario
            // 
            this.chkAntihorario.AutoSize = true;
            this.chkAntihorario.Location = new Point(10, 266);
            this.chkAntihorario.Margin = new Padding(2, 2, 2, 2);
            this.chkAntihorario.Name = "chkAntihorario";
            this.chkAntihorario.Size = new Size(157, 22);
            this.chkAntihorario.TabIndex = 1;
            this.chkAntihorario.Text = "Sentido Anti-horário";
            this.chkAntihorario.UseVisualStyleBackColor = true;
            this.chkAntihorario.CheckedChanged += new EventHandler(this.chkAntihorario_CheckedChanged);
            // 
            // nrHTexto
            // 
            this.nrHTexto.AutoSize = true;
            this.nrHTexto.DecimalPlaces = 2;
            this.nrHTexto.Location = new Point(346, 265);
            this.nrHTexto.Margin = new Padding(2, 2, 2, 2);
            this.nrHTexto.Name = "nrHTexto";
            this.nrHTexto.Size = new Size(83, 24);
            this.nrHTexto.TabIndex = 2;
            this.nrHTexto.TextAlign = HorizontalAlignment.Center;
            this.nrHTexto.ValueChanged += new EventHandler(this.nrHTexto_ValueChanged);
            // 
            // lblHTexto
            // 
            this.lblHTexto.AutoSize = true;
            this.lblHTexto.Location = new Point(202, 266);
            this.lblHTexto.Margin = new Padding(2, 0, 2, 0);
            this.lblHTexto.Name = "lblHTexto";
            this.lblHTexto.Size = new Size(134, 18);
            this.lblHTexto.TabIndex = 3;
            this.lblHTexto.Text = "Altura do Texto (m)";
            // 
            // btnCriar
            // 
            this.btnCriar.AutoSize = true;
            this.btnCriar.Location = new Point(160, 377);
            this.btnCriar.Margin = new Padding(2, 2, 2, 2);
            this.btnCriar.Name = "btnCriar";
            this.btnCriar.Size = new Size(146, 31);
            this.btnCriar.TabIndex = 4;
            this.btnCriar.Text = "Criar Tabela";
            this.btnCriar.UseVisualStyleBackColor = true;
            this.btnCriar.Click += new EventHandler(this.btnCriar_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.Location = new Point(310, 377);
            this.btnCancel.Margin = new Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(119, 31);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnMemo
            // 
            this.btnMemo.AutoSize = true;
            this.btnMemo.Location = new Point(10, 377);
            this.btnMemo.Margin = new Padding(2, 2, 2, 2);
            this.btnMemo.Name = "btnMemo";
            this.btnMemo.Size = new Size(146, 31);
            this.btnMemo.TabIndex = 6;
            this.btnMemo.Text = "Criar Memorial";
            this.btnMemo.UseVisualStyleBackColor = true;
            this.btnMemo.Click += new EventHandler(this.button1_Click);
            // 
            // chkNumerar
            // 
            this.chkNumerar.Location = new Point(13, 26);
            this.chkNumerar.Margin = new Padding(2, 2, 2, 2);
            this.chkNumerar.Name = "chkNumerar";
            this.chkNumerar.Size = new Size(122, 29);
            this.chkNumerar.TabIndex = 7;
            this.chkNumerar.Text = "Numerar";
            this.chkNumerar.UseVisualStyleBackColor = true;
            this.chkNumerar.CheckedChanged += new EventHandler(this.chkNumerar_CheckedChanged);
            // 
            // grpVertices
            // 
            this.grpVertices.AutoSize = true;
            this.grpVertices.Controls.Add(this.chkNumerar);
            this.grpVertices.Location = new Point(10, 295);
            this.grpVertices.Margin = new Padding(2, 2, 2, 2);
            this.grpVertices.Name = "grpVertices";
            this.grpVertices.Padding = new Padding(2, 2, 2, 2);
            this.grpVertices.Size = new Size(146, 76);
            this.grpVertices.TabIndex = 9;
            this.grpVertices.TabStop = false;
            this.grpVertices.Text = "Vértices";
            // 
            // grpSegmentos
            // 
            this.grpSegmentos.AutoSize = true;
            this.grpSegmentos.Controls.Add(this.cbSegmentos);
            this.grpSegmentos.Location = new Point(160, 295);
            this.grpSegmentos.Margin = new Padding(2, 2, 2, 2);
            this.grpSegmentos.Name = "grpSegmentos";
            this.grpSegmentos.Padding = new Padding(2, 2, 2, 2);
            this.grpSegmentos.Size = new Size(270, 76);
            this.grpSegmentos.TabIndex = 10;
            this.grpSegmentos.TabStop = false;
            this.grpSegmentos.Text = "Segmentos";
            // 
            // cbSegmentos
            // 
            this.cbSegmentos.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSegmentos.FormattingEnabled = true;
            this.cbSegmentos.Location = new Point(18, 30);
            this.cbSegmentos.Margin = new Padding(2, 2, 2, 2);
            this.cbSegmentos.Name = "cbSegmentos";
            this.cbSegmentos.Size = new Size(237, 25);
            this.cbSegmentos.TabIndex = 0;
            this.cbSegmentos.SelectedIndexChanged += new EventHandler(this.cbSegmentos_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Location = new Point(2, 2);
            this.panel1.Margin = new Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(438, 414);
            this.panel1.TabIndex = 11;
            // 
            // VERTICES
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(442, 418);
            this.ControlBox = false;
            this.Controls.Add(this.grpSegmentos);
            this.Controls.Add(this.grpVertices);
            this.Controls.Add(this.btnMemo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCriar);
            this.Controls.Add(this.lblHTexto);
            this.Controls.Add(this.nrHTexto);
            this.Controls.Add(this.chkAntihorario);
            this.Controls.Add(this.pctVertices);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "VERTICES";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Tabela de Vértices";
            this.Load += new EventHandler(this.VERTICES_Load);
            ((ISupportInitialize)this.pctVertices).EndInit();
            ((ISupportInitialize)this.nrHTexto).EndInit();
            this.grpVertices.ResumeLayout(false);
            this.grpSegmentos.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
