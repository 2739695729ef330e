/*
 * Lists each class of the shared thematic data in a table, one row per class showing its label,
 * item count and vertex count, tinted with the class colour. The rows are filled once in the
 * constructor from SYNOREL.FAIXAS_TEMATICAS.THEMEDATA, so that data must be ready before the form
 * is created. All three buttons and Escape go through Fecha, which replaces SYNOREL._legendaRet
 * with the chosen code and closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AGK_Translation_Loader;

namespace AGE
{
    /// <summary>
    /// Shows the classes of the thematic map (SYNOREL.FAIXAS_TEMATICAS) with their colours. The
    /// choice goes back through SYNOREL._legendaRet: RETURN 1 inserts the legend table, -1 goes back
    /// to the classification and 0 (Cancel, Escape or closing) keeps the colours without a legend.
    /// </summary>
    public class LEGENDA : Form
    {
        private ListView lvLegenda;
        private ColumnHeader colClasse;
        private ColumnHeader colItens;
        private ColumnHeader colVertices;
        private Button btnInserir;
        private Button btnVoltar;
        private Button btnCancelar;

        public LEGENDA()
        {
            InitializeComponent();
            // A dialog closed any other way reports 0.
            SYNOREL._legendaRet = new LEGENDA_RET() { RETURN = 0 };
            Text = I18n.TXT("@LEGENDA_LEGENDA");
            colClasse.Text = I18n.TXT("@LEGENDA_colClasse");
            colItens.Text = I18n.TXT("@LEGENDA_colItens");
            colVertices.Text = I18n.TXT("@LEGENDA_colVertices");
            btnInserir.Text = I18n.TXT("@LEGENDA_btnInserir");
            btnVoltar.Text = I18n.TXT("@LEGENDA_btnVoltar");
            btnCancelar.Text = I18n.TXT("@LEGENDA_btnCancelar");

            foreach (ThematicItem ti in SYNOREL.FAIXAS_TEMATICAS.THEMEDATA)
            {
                ListViewItem item = new ListViewItem(ti.Label);
                // With the shared style off, each sub-item keeps its own look, so the back colour
                // set below tints only the label cell and not the counts.
                item.UseItemStyleForSubItems = false;
                item.SubItems.Add(ti.Items.ToString());
                item.SubItems.Add(ti.Vertices.ToString());
                // The class colour is shown behind its label.
                item.BackColor = ti.COR;
                lvLegenda.Items.Add(item);
            }
        }

        private void Fecha(int RET)
        {
            SYNOREL._legendaRet = new LEGENDA_RET() { RETURN = RET };
            // Going back (-1) also gives DialogResult.OK, so callers must tell it apart from
            // inserting (1) by RETURN rather than by DialogResult.
            DialogResult = RET == 0 ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void btnInserir_Click(object sender, EventArgs e) { Fecha(1); }

        private void btnVoltar_Click(object sender, EventArgs e) { Fecha(-1); }

        private void btnCancelar_Click(object sender, EventArgs e) { Fecha(0); }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                Fecha(0);
                // Returning true marks Escape as handled, so it is not passed on to the base
                // handler.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            this.lvLegenda = new ListView();
            this.colClasse = new ColumnHeader();
            this.colItens = new ColumnHeader();
            this.colVertices = new ColumnHeader();
            this.btnInserir = new Button();
            this.btnVoltar = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            // 
            // lvLegenda
            // 
            this.lvLegenda.Columns.AddRange(new ColumnHeader[] { this.colClasse, this.colItens, this.colVertices });
            this.lvLegenda.FullRowSelect = true;
            this.lvLegenda.Location = new Point(10, 10);
            this.lvLegenda.Name = "lvLegenda";
            this.lvLegenda.Size = new Size(420, 260);
            this.lvLegenda.View = View.Details;
            this.colClasse.Width = 250;
            this.colItens.Width = 70;
            this.colVertices.Width = 80;
            // 
            // btnInserir
            // 
            this.btnInserir.Location = new Point(10, 280);
            this.btnInserir.Name = "btnInserir";
            this.btnInserir.Size = new Size(136, 30);
            this.btnInserir.Click += new EventHandler(this.btnInserir_Click);
            // 
            // btnVoltar
            // 
            this.btnVoltar.Location = new Point(152, 280);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.Size = new Size(136, 30);
            this.btnVoltar.Click += new EventHandler(this.btnVoltar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new Point(294, 280);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(136, 30);
            this.btnCancelar.Click += new EventHandler(this.btnCancelar_Click);
            // 
            // LEGENDA
            // 
            this.ClientSize = new Size(440, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lvLegenda);
            this.Controls.Add(this.btnInserir);
            this.Controls.Add(this.btnVoltar);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "LEGENDA";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
