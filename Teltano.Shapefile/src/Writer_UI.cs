using System;
using System.Windows.Forms;
using System.IO;

namespace Teltano.Shapefile
{
    public partial class Writer_UI : Form
    {
        /// <summary>
        /// Static, so the last chosen folder carries over to later dialog instances and is shown on
        /// open.
        /// </summary>
        internal static string _selectedFolder;
        internal SHPWRITER_RET.Separate _separate;
        public static SHPWRITER_RET _shpWriterRet;

        public Writer_UI()
        {
            InitializeComponent();

            this.Text = "Exportação de shapefile genérico";
            gb1.Text = "Local de gravação";
            btnFolder.Text = "Escolher...";
            gb2.Text = "Separar por";
            rbCFT.Text = "Cliente, Fazenda e Talhão";
            rbTipo.Text = "Tipo de Objeto";
            rbLayer.Text = "Layer";
            ckbDividir.Text = "Dividir em pastas";
            ckbFolderName.Text = "Incluir nome da pasta no SHP";
            btnExport.Text = "Exportar";
            btnCancel.Text = "Cancelar";

            // Must follow InitializeComponent. LiberaControles then reads the designer's default
            // choice, which is rbTipo.
            lbFolder.Text = _selectedFolder;

            LiberaControles();
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            browse();
            LiberaControles();
        }

        private void browse()
        {
            // A file dialog stands in as a folder picker. With ValidateNames and CheckFileExists
            // off, the placeholder name is accepted and only its directory is kept.
            OpenFileDialog open = new OpenFileDialog();
            open.ValidateNames = false;
            open.CheckFileExists = false;
            open.CheckPathExists = true;
            open.FileName = "Indique a pasta";
            open.Title = "Selecione a pasta de destino";

            if (open.ShowDialog() == DialogResult.Cancel)
                return;

            _selectedFolder = lbFolder.Text = Path.GetDirectoryName(open.FileName);
        }

        private void LiberaControles(object sender, EventArgs e)
        {
            LiberaControles();
        }

        private void LiberaControles()
        {
            if (rbCFT.Checked)
            {
                ckbDividir.Enabled = true;
                ckbFolderName.Enabled = false;
                _separate = SHPWRITER_RET.Separate.CFT;
            }
            else if (rbTipo.Checked)
            {
                ckbDividir.Enabled = false;
                ckbFolderName.Enabled = true;
                _separate = SHPWRITER_RET.Separate.TYPE;
            }
            else if (rbLayer.Checked)
            {
                ckbDividir.Enabled = false;
                ckbFolderName.Enabled = false;
                _separate = SHPWRITER_RET.Separate.LAYER;
            }

            // Export stays disabled until a folder has been chosen.
            if (string.IsNullOrEmpty(_selectedFolder))
            {
                btnExport.Enabled = false;
            }
            else
            {
                btnExport.Enabled = true;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // RETURN 1 marks an export request and 0 a cancel. The result is held in a static
            // field for reading after the dialog closes.
            _shpWriterRet = new SHPWRITER_RET()
            {
                FolderDestination = _selectedFolder,
                SeparateObjects = _separate,
                SplitFolders = ckbDividir.Checked,
                FolderNameInSHPName = ckbFolderName.Checked,
                RETURN = 1
            };

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _shpWriterRet = new SHPWRITER_RET() { RETURN = 0 };
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
