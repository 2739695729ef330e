/*
 * Lets the user set implement width, coverage area, travel distance, a crossing preference and a
 * percentage, then returns them through the shared _refuelRet. At Load the dialog restores values
 * through AGE_GETKEY. While it is open, the three ValueChanged handlers recompute one another
 * through Clamp. On Create, Exit or Escape it writes the values back through AGE_SETKEY before
 * closing. Presets hold the same five values on one ';'-separated line, written by btnSalvar_Click
 * and btnTornar_Click and read back by btnCarregar_Click.
 */
using System;
using System.Windows.Forms;
using static AGE.SYNOREL;

namespace AGE
{
    /// <summary>
    /// Settings dialog for refuelling stops. Width (m), area (ha) and distance (m) stay linked as
    /// distance = area × 10000 / width. Every way out stores the current values under REF_01 to
    /// REF_05 first. The outcome goes into _refuelRet: RETURN 1 to create, 0 to cancel.
    /// </summary>
    public class REFUEL : Form
    {
        /// <summary>
        /// Stored values and preset files use invariant culture, so the decimal separator is always
        /// '.' whatever the user's locale. Loading parses with the same culture.
        /// </summary>
        public static System.Globalization.CultureInfo INVARIANT = System.Globalization.CultureInfo.InvariantCulture;
        /// <summary>
        /// InitializeComponent has to run first because it creates every control the caption lines
        /// below touch. Each designer caption is then replaced by the I18n lookup for its key.
        /// </summary>
        public REFUEL()
        {
            // InitializeComponent assigns each Value before it attaches the ValueChanged handler,
            // so the designer values start unlinked: 1 m and 100000 m imply 10 ha, but nrArea
            // shows 30.
            InitializeComponent();

            this.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_REFUEL");
            btnSalvar.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_btnSalvar");
            btnCarregar.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_btnCarregar");
            btnTornar.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_btnTornar");
            grpParametros.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_grpParametros");
            lblLargura.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_lblLargura");
            lblAreaCobertura.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_lblAreaCobertura");
            lblDistancia.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_lblDistancia");
            chkCruzamentos.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_chkCruzamentos");
            btnCriar.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_btnCriar");
            btnSair.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_btnSair");
            lblAntecipa.Text = AGK_Translation_Loader.I18n.TXT("@REFUEL_lblAntecipa");
        }

        #region Windows Form Designer generated code
        private Label lblDistancia;
        /// <summary>
        /// Designer ranges: nrDistancia 100 to 9999999 and nrLargura 1 to 50, both with two
        /// decimals. nrArea runs from 0.01 to 5000 in steps of 5. nrAntecipa has one decimal, steps
        /// of 0.5 and a starting value of 82.5.
        /// </summary>
        private NumericUpDown nrDistancia;
        private NumericUpDown nrLargura;
        private Label lblLargura;
        private NumericUpDown nrArea;
        private Label lblAreaCobertura;
        private GroupBox grpParametros;
        private CheckBox chkCruzamentos;
        private Button btnCriar;
        private Button btnSair;
        private PictureBox pictureBox1;
        private Button btnTornar;
        private Button btnSalvar;
        private Button btnCarregar;
        private Label lblAntecipa;
        private NumericUpDown nrAntecipa;
        private Panel panel1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        private void lblDistancia_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ControlBox is off, so Escape with no modifier keys is handled here as a cancel. It
        /// stores the settings just as btnSair_Click does.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape reaches ProcessDialogKey before the focused control handles it. The stored
            // strings use "0.00", so 82.5 is kept as "82.50".
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                // A failure while storing the keys is ignored, so the dialog still closes.
                try
                {
                    AGE_SETKEY("REF_01", nrLargura.Value.ToString("0.00", INVARIANT));
                    AGE_SETKEY("REF_02", nrArea.Value.ToString("0.00", INVARIANT));
                    AGE_SETKEY("REF_03", nrDistancia.Value.ToString("0.00", INVARIANT));
                    if (chkCruzamentos.Checked) AGE_SETKEY("REF_04", "1");
                    else AGE_SETKEY("REF_04", "0");
                    AGE_SETKEY("REF_05", nrAntecipa.Value.ToString("0.00", INVARIANT));


                }
                catch
                {

                }

                // A fresh REFUEL_RET replaces any earlier result, so CMP, LRG, ARE and PCTMIN read
                // 0 and CRU reads false after a cancel.
                _refuelRet = new REFUEL_RET();
                _refuelRet.RETURN = 0;
                DialogResult = DialogResult.Cancel; Close();
            }

            // The base call runs for every key, including Escape after Close.
            return base.ProcessDialogKey(keyData);
        }

        private void btnCriar_Click(object sender, EventArgs e)
        {
            // A failure while storing the keys is ignored, so the result is still built and the
            // dialog closes.
            try
            {
                AGE_SETKEY("REF_01", nrLargura.Value.ToString("0.00", INVARIANT));
                AGE_SETKEY("REF_02", nrArea.Value.ToString("0.00", INVARIANT));
                AGE_SETKEY("REF_03", nrDistancia.Value.ToString("0.00", INVARIANT));
                if (chkCruzamentos.Checked) AGE_SETKEY("REF_04", "1");
                else AGE_SETKEY("REF_04", "0");
                AGE_SETKEY("REF_05", nrAntecipa.Value.ToString("0.00", INVARIANT));
            }
            catch
            {

            }

            // The key strings are rounded by "0.00", but these fields take Value unrounded. For
            // example, 30 ha at 7 m gives a distance of 300000 / 7 ≈ 42857.142857 here, while
            // REF_03 holds "42857.14".
            _refuelRet = new REFUEL_RET();
            _refuelRet.ARE = Convert.ToDouble(nrArea.Value);
            _refuelRet.CMP = Convert.ToDouble(nrDistancia.Value);
            _refuelRet.LRG = Convert.ToDouble(nrLargura.Value);
            _refuelRet.CRU = chkCruzamentos.Checked;
            _refuelRet.PCTMIN = Convert.ToDouble(nrAntecipa.Value);
            _refuelRet.RETURN = 1;
            // DialogResult.OK, together with RETURN = 1, is what separates creation from the two
            // cancel paths, which set DialogResult.Cancel.
            DialogResult = DialogResult.OK; Close();
        }

        /// <summary>
        /// Performs the same storing and cancel result as the Escape branch in ProcessDialogKey.
        /// </summary>
        private void btnSair_Click(object sender, EventArgs e)
        {
            try
            {
                AGE_SETKEY("REF_01", nrLargura.Value.ToString("0.00", INVARIANT));
                AGE_SETKEY("REF_02", nrArea.Value.ToString("0.00", INVARIANT));
                AGE_SETKEY("REF_03", nrDistancia.Value.ToString("0.00", INVARIANT));
                if (chkCruzamentos.Checked) AGE_SETKEY("REF_04", "1");
                else AGE_SETKEY("REF_04", "0");
                AGE_SETKEY("REF_05", nrAntecipa.Value.ToString("0.00", INVARIANT));
            }
            catch
            {

            }

            _refuelRet = new REFUEL_RET();
            _refuelRet.RETURN = 0;
            DialogResult = DialogResult.Cancel; Close();
        }

        private void REFUEL_Load(object sender, EventArgs e)
        {

            // Order matters. Setting width first recomputes distance from the designer area.
            // Setting distance then recomputes area, so area always ends up derived and REF_02 is
            // never read. The defaults 1 m and 100000 m give 10 ha.
            nrLargura.Value = Convert.ToDecimal(AGE_GETKEY("REF_01", "1"), INVARIANT);
            // REF_01 and REF_03 go to Value without Clamp, so they must parse under invariant
            // culture and lie within the designer ranges, or the setter throws.
            nrDistancia.Value = Convert.ToDecimal(AGE_GETKEY("REF_03", "100000.00"), INVARIANT);
            // The explicit call is needed when the stored distance equals the current one, because
            // no ValueChanged fires then. With both defaults, width stays 1 and distance stays
            // 100000, so nothing changes. This call turns the designer's 30 ha into 1 × 100000 /
            // 10000 = 10 ha.
            nrDistancia_ValueChanged(nrDistancia, EventArgs.Empty);
            // Only "1" checks the box; any other value leaves it unchecked. Checking it raises
            // chkCruzamentos_CheckedChanged, which writes REF_04 back.
            if (AGE_GETKEY("REF_04", "1") == "1") chkCruzamentos.Checked = true;

            // The value must lie in nrAntecipa's range of 0 to 100, the NumericUpDown defaults,
            // because the designer sets no bounds.
            nrAntecipa.Value = Convert.ToDecimal(AGE_GETKEY("REF_05", "82.5"), INVARIANT);

        }

        /// <summary>
        /// A width change keeps area fixed and recomputes distance. Setting nrDistancia raises
        /// nrDistancia_ValueChanged, which recomputes area. The chain ends once a recomputed value
        /// equals the stored one, since NumericUpDown raises ValueChanged only on an actual change.
        /// </summary>
        private void nrLargura_ValueChanged(object sender, EventArgs e)
        {
            double largura = Convert.ToDouble(nrLargura.Value);
            double treatedArea = Convert.ToDouble(nrArea.Value) * 10000.0;
            // Width is at least 1 (nrLargura.Minimum), so there is no division by zero. For
            // example, 30 ha at 5 m gives 300000 / 5 = 60000 m. The quotient is held within
            // nrDistancia's 100 to 9999999, the range the Value setter accepts.
            double distance = treatedArea / largura;
            nrDistancia.Value = Clamp(nrDistancia, distance);
        }

        /// <summary>
        /// Bounds the value to the control's Minimum and Maximum in double arithmetic before
        /// converting back to decimal. For example, width 1 m and area 5000 ha give 50000000 m,
        /// which is cut to 9999999. The distance handler then derives 1 × 9999999 / 10000 =
        /// 999.9999 ha, so the area the user typed is not kept.
        /// </summary>
        private static decimal Clamp(NumericUpDown nr, double value)
        {
            double limited = Math.Max((double)nr.Minimum, Math.Min((double)nr.Maximum, value));
            return Convert.ToDecimal(limited);
        }

        /// <summary>
        /// An area change keeps width fixed. For example, 0.5 ha at 2 m gives 5000 / 2 = 2500 m.
        /// </summary>
        private void nrArea_ValueChanged(object sender, EventArgs e)
        {
            // Width is never below 1, so the divisor is safe. Clamping can move area too: 0.01 ha
            // at 50 m gives 100 / 50 = 2 m, which is raised to 100 m, and the distance handler
            // then sets area to 50 × 100 / 10000 = 0.5 ha.
            double treatedArea = Convert.ToDouble(nrArea.Value) * 10000.0;
            double distance = treatedArea / Convert.ToDouble(nrLargura.Value);
            nrDistancia.Value = Clamp(nrDistancia, distance);
        }

        /// <summary>
        /// A distance change keeps width fixed and recomputes area. For example, 60000 m at 5 m
        /// gives 5 × 60000 / 10000 = 30 ha, which is held within nrArea's 0.01 to 5000.
        /// </summary>
        private void nrDistancia_ValueChanged(object sender, EventArgs e)
        {

            double distance = Convert.ToDouble(nrDistancia.Value);
            double treatedArea = Convert.ToDouble(nrLargura.Value) * distance / 10000.0;

            // When the derived area equals the current one, nrArea raises no ValueChanged and the
            // chain stops. Otherwise nrArea_ValueChanged recomputes distance from the same width,
            // which normally gives back the same value.
            nrArea.Value = Clamp(nrArea, treatedArea);
        }

        /// <summary>
        /// Preset format is one line: width;area;distance;crossings;percent. Numbers have two
        /// decimals and a '.' separator, and crossings is 1 or 0. btnCarregar_Click reads the
        /// fields by position.
        /// </summary>
        private void btnSalvar_Click(object sender, EventArgs e)
        {
            String strCruzamento = "0";
            if (chkCruzamentos.Checked) strCruzamento = "1";

            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "REF Files (*.REF)|*.REF";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so picking a folder here does not change the base of relative paths.
            saveFileDialog.InitialDirectory = @"c:\teltano\synorel\config\REF\";

            // Cancelling the dialog writes nothing.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string strInfo = "";
                strInfo = strInfo + nrLargura.Value.ToString("0.00", INVARIANT) + ";";
                strInfo = strInfo + nrArea.Value.ToString("0.00", INVARIANT) + ";";
                strInfo = strInfo + nrDistancia.Value.ToString("0.00", INVARIANT) + ";";
                strInfo = strInfo + strCruzamento + ";";
                strInfo = strInfo + nrAntecipa.Value.ToString("0.00", INVARIANT);

                // This StreamWriter constructor replaces the file's contents if the file already
                // exists.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(saveFileDialog.FileName))
                {
                    file.WriteLine(strInfo);
                    file.Close();

                }
            }
        }

        private void btnCarregar_Click(object sender, EventArgs e)
        {


            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = @"c:\teltano\synorel\config\REF\";
                openFileDialog.Filter = "REF Files (*.REF)|*.REF";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only the first line is read. Fields beyond the fifth are ignored.
                    using (var sr = new System.IO.StreamReader(openFileDialog.FileName))
                    {

                        // The first line must hold at least five ';'-separated fields in the order
                        // btnSalvar_Click writes them; otherwise nothing is loaded.
                        String valores = sr.ReadLine();
                        if (valores == null) return;
                        String[] paramaux = valores.Split(';');
                        if (paramaux.Length < 5) return;
                        // Fields are applied as width, then area, then distance, and each set
                        // recomputes its linked control. The file's distance therefore wins, and
                        // area is rederived from width and distance.
                        nrLargura.Value = Clamp(nrLargura, Convert.ToDouble(paramaux[0], INVARIANT));
                        nrArea.Value = Clamp(nrArea, Convert.ToDouble(paramaux[1], INVARIANT));
                        nrDistancia.Value = Clamp(nrDistancia, Convert.ToDouble(paramaux[2], INVARIANT));
                        String valorAux = paramaux[3];
                        // Anything other than "1" unchecks the box.
                        if (valorAux == "1") chkCruzamentos.Checked = true;
                        else chkCruzamentos.Checked = false;

                        // Clamp limits the percentage to nrAntecipa's default range of 0 to 100.
                        nrAntecipa.Value = Clamp(nrAntecipa, Convert.ToDouble(paramaux[4], INVARIANT));
                        sr.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Writes the same five-field line as btnSalvar_Click, but to the fixed file DEFAULT.REF
        /// without asking, replacing its contents. The designer creates this button hidden (Visible
        /// = false).
        /// </summary>
        private void btnTornar_Click(object sender, EventArgs e)
        {

            String strCruzamento = "0";
            if (chkCruzamentos.Checked) strCruzamento = "1";

            string strInfo = "";
            strInfo = strInfo + nrLargura.Value.ToString("0.00", INVARIANT) + ";";
            strInfo = strInfo + nrArea.Value.ToString("0.00", INVARIANT) + ";";
            strInfo = strInfo + nrDistancia.Value.ToString("0.00", INVARIANT) + ";";
            strInfo = strInfo + strCruzamento + ";";
            strInfo = strInfo + nrAntecipa.Value.ToString("0.00", INVARIANT);

            using (System.IO.StreamWriter file = new System.IO.StreamWriter(@"c:\teltano\synorel\config\ref\DEFAULT.REF"))
            {
                file.WriteLine(strInfo);
                file.Close();
                // The confirmation shows only after WriteLine returns, so a failed write shows no
                // message.
                MessageBox.Show(AGK_Translation_Loader.I18n.TXT("@SYNOREL_008"));
            }
        }

        /// <summary>
        /// The crossing preference is stored as soon as it changes, not only on close.
        /// </summary>
        private void chkCruzamentos_CheckedChanged(object sender, EventArgs e)
        {
            // This handler also runs when REFUEL_Load or btnCarregar_Click sets Checked, not only
            // on a user click. A failure while storing is ignored, so the checkbox change always
            // stands.
            try
            {
                if (chkCruzamentos.Checked) AGE_SETKEY("REF_04", "1");
                else AGE_SETKEY("REF_04", "0");
            }
            catch
            {

            }
        }

        private void nrAntecipa_ValueChanged(object sender, EventArgs e)
        {

        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer adds container-owned components, and none are
            // added in InitializeComponent, so usually only base.Dispose does work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblDistancia = new Label();
            nrDistancia = new NumericUpDown();
            nrLargura = new NumericUpDown();
            lblLargura = new Label();
            nrArea = new NumericUpDown();
            lblAreaCobertura = new Label();
            grpParametros = new GroupBox();
            lblAntecipa = new Label();
            nrAntecipa = new NumericUpDown();
            btnSalvar = new Button();
            chkCruzamentos = new CheckBox();
            btnCarregar = new Button();
            btnCriar = new Button();
            btnSair = new Button();
            pictureBox1 = new PictureBox();
            btnTornar = new Button();
            panel1 = new Panel();
            ((System.ComponentModel.ISupportInitialize)nrDistancia).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nrLargura).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nrArea).BeginInit();
            grpParametros.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nrAntecipa).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // lblDistancia
            // 
            lblDistancia.AutoSize = true;
            lblDistancia.Location = new System.Drawing.Point(18, 103);
            lblDistancia.Name = "lblDistancia";
            lblDistancia.Size = new System.Drawing.Size(269, 22);
            lblDistancia.TabIndex = 0;
            lblDistancia.Text = "Distância Percorrida Máxima (m)";
            lblDistancia.Click += lblDistancia_Click;
            // 
            // nrDistancia
            // 
            nrDistancia.DecimalPlaces = 2;
            nrDistancia.Location = new System.Drawing.Point(312, 101);
            nrDistancia.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
            nrDistancia.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            nrDistancia.Name = "nrDistancia";
            nrDistancia.Size = new System.Drawing.Size(158, 28);
            nrDistancia.TabIndex = 1;
            nrDistancia.TextAlign = HorizontalAlignment.Center;
            nrDistancia.Value = new decimal(new int[] { 100000, 0, 0, 0 });
            nrDistancia.ValueChanged += nrDistancia_ValueChanged;
            // 
            // nrLargura
            // 
            nrLargura.DecimalPlaces = 2;
            nrLargura.Location = new System.Drawing.Point(312, 33);
            nrLargura.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            nrLargura.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nrLargura.Name = "nrLargura";
            nrLargura.Size = new System.Drawing.Size(158, 28);
            nrLargura.TabIndex = 3;
            nrLargura.TextAlign = HorizontalAlignment.Center;
            nrLargura.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nrLargura.ValueChanged += nrLargura_ValueChanged;
            // 
            // lblLargura
            // 
            lblLargura.AutoSize = true;
            lblLargura.Location = new System.Drawing.Point(17, 35);
            lblLargura.Name = "lblLargura";
            lblLargura.Size = new System.Drawing.Size(224, 22);
            lblLargura.TabIndex = 2;
            lblLargura.Text = "Largura do Implemento (m)";
            // 
            // nrArea
            // 
            nrArea.DecimalPlaces = 2;
            nrArea.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            nrArea.Location = new System.Drawing.Point(312, 67);
            nrArea.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            nrArea.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            nrArea.Name = "nrArea";
            nrArea.Size = new System.Drawing.Size(158, 28);
            nrArea.TabIndex = 5;
            nrArea.TextAlign = HorizontalAlignment.Center;
            nrArea.Value = new decimal(new int[] { 30, 0, 0, 0 });
            nrArea.ValueChanged += nrArea_ValueChanged;
            // 
            // lblAreaCobertura
            // 
            lblAreaCobertura.AutoSize = true;
            lblAreaCobertura.Location = new System.Drawing.Point(18, 69);
            lblAreaCobertura.Name = "lblAreaCobertura";
            lblAreaCobertura.Size = new System.Drawing.Size(261, 22);
            lblAreaCobertura.TabIndex = 4;
            lblAreaCobertura.Text = "Área de Cobertura Máxima (ha)";
            // 
            // grpParametros
            // 
            grpParametros.Controls.Add(lblAntecipa);
            grpParametros.Controls.Add(nrAntecipa);
            grpParametros.Controls.Add(lblLargura);
            grpParametros.Controls.Add(nrArea);
            grpParametros.Controls.Add(btnSalvar);
            grpParametros.Controls.Add(lblDistancia);
            grpParametros.Controls.Add(chkCruzamentos);
            grpParametros.Controls.Add(lblAreaCobertura);
            grpParametros.Controls.Add(btnCarregar);
            grpParametros.Controls.Add(nrDistancia);
            grpParametros.Controls.Add(nrLargura);
            grpParametros.Location = new System.Drawing.Point(12, 352);
            grpParametros.Name = "grpParametros";
            grpParametros.Size = new System.Drawing.Size(489, 290);
            grpParametros.TabIndex = 6;
            grpParametros.TabStop = false;
            grpParametros.Text = "Informe os Parâmetros Básicos";
            // 
            // lblAntecipa
            // 
            lblAntecipa.AutoSize = true;
            lblAntecipa.Location = new System.Drawing.Point(18, 181);
            lblAntecipa.Name = "lblAntecipa";
            lblAntecipa.Size = new System.Drawing.Size(316, 22);
            lblAntecipa.TabIndex = 37;
            lblAntecipa.Text = "Mínimo a Percorrer para Antecipar (%)";
            // 
            // nrAntecipa
            // 
            nrAntecipa.DecimalPlaces = 1;
            nrAntecipa.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            nrAntecipa.Location = new System.Drawing.Point(386, 179);
            nrAntecipa.Name = "nrAntecipa";
            nrAntecipa.Size = new System.Drawing.Size(84, 28);
            nrAntecipa.TabIndex = 38;
            nrAntecipa.TextAlign = HorizontalAlignment.Center;
            nrAntecipa.Value = new decimal(new int[] { 825, 0, 0, 65536 });
            nrAntecipa.ValueChanged += nrAntecipa_ValueChanged;
            // 
            // btnSalvar
            // 
            btnSalvar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnSalvar.Location = new System.Drawing.Point(22, 231);
            btnSalvar.Name = "btnSalvar";
            btnSalvar.Size = new System.Drawing.Size(127, 41);
            btnSalvar.TabIndex = 35;
            btnSalvar.Text = "Salvar...";
            btnSalvar.UseVisualStyleBackColor = true;
            btnSalvar.Click += btnSalvar_Click;
            // 
            // chkCruzamentos
            // 
            chkCruzamentos.AutoSize = true;
            chkCruzamentos.Location = new System.Drawing.Point(21, 142);
            chkCruzamentos.Name = "chkCruzamentos";
            chkCruzamentos.Size = new System.Drawing.Size(426, 26);
            chkCruzamentos.TabIndex = 7;
            chkCruzamentos.Text = "Criar Pontos Preferencialmente nos Cruzamentos";
            chkCruzamentos.UseVisualStyleBackColor = true;
            chkCruzamentos.CheckedChanged += chkCruzamentos_CheckedChanged;
            // 
            // btnCarregar
            // 
            btnCarregar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnCarregar.Location = new System.Drawing.Point(155, 231);
            btnCarregar.Name = "btnCarregar";
            btnCarregar.Size = new System.Drawing.Size(127, 41);
            btnCarregar.TabIndex = 36;
            btnCarregar.Text = "Carregar...";
            btnCarregar.UseVisualStyleBackColor = true;
            btnCarregar.Click += btnCarregar_Click;
            // 
            // btnCriar
            // 
            btnCriar.Location = new System.Drawing.Point(162, 648);
            btnCriar.Name = "btnCriar";
            btnCriar.Size = new System.Drawing.Size(209, 41);
            btnCriar.TabIndex = 8;
            btnCriar.Text = "Criar Pontos";
            btnCriar.UseVisualStyleBackColor = true;
            btnCriar.Click += btnCriar_Click;
            // 
            // btnSair
            // 
            btnSair.Location = new System.Drawing.Point(377, 648);
            btnSair.Name = "btnSair";
            btnSair.Size = new System.Drawing.Size(124, 41);
            btnSair.TabIndex = 9;
            btnSair.Text = "Sair";
            btnSair.UseVisualStyleBackColor = true;
            btnSair.Click += btnSair_Click;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = global::SYNOREL.Properties.Resources.GOREF;
            pictureBox1.Location = new System.Drawing.Point(12, 11);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(493, 329);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 10;
            pictureBox1.TabStop = false;
            // 
            // btnTornar
            // 
            btnTornar.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnTornar.Location = new System.Drawing.Point(265, 285);
            btnTornar.Name = "btnTornar";
            btnTornar.Size = new System.Drawing.Size(227, 41);
            btnTornar.TabIndex = 37;
            btnTornar.Text = "Tornar Padrão";
            btnTornar.UseVisualStyleBackColor = true;
            btnTornar.Visible = false;
            btnTornar.Click += btnTornar_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnTornar);
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(btnSair);
            panel1.Controls.Add(btnCriar);
            panel1.Controls.Add(grpParametros);
            panel1.Location = new System.Drawing.Point(0, 1);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(521, 703);
            panel1.TabIndex = 38;
            // 
            // REFUEL
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(518, 702);
            ControlBox = false;
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "REFUEL";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Previsão de Pontos de Reabastecimento";
            Load += REFUEL_Load;
            ((System.ComponentModel.ISupportInitialize)nrDistancia).EndInit();
            ((System.ComponentModel.ISupportInitialize)nrLargura).EndInit();
            ((System.ComponentModel.ISupportInitialize)nrArea).EndInit();
            grpParametros.ResumeLayout(false);
            grpParametros.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nrAntecipa).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
