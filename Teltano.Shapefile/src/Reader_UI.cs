using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Teltano.GeoAPI;

using DotSpatial.Data;

using ProjNet;
using ProjNet.CoordinateSystems;


namespace Teltano.Shapefile
{
    /// <summary>
    /// RETURN is 1 after Import and 0 after Cancel. LFiles holds full paths even when only names
    /// are displayed.
    /// </summary>
    public class SHPREADER_RET
    {
        public int RETURN = 0;

        public List<string> LFiles = new List<string>();
        public string CS = string.Empty;
    }

    public partial class Reader_UI : Form
    {
        /// <summary>
        /// Static, so the caller reads the choice after the dialog closes. Each close replaces it.
        /// </summary>
        public static SHPREADER_RET _shpReaderRet;

        public Reader_UI()
        {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog folderBrowserDialog1 = new OpenFileDialog();
            // Set validate names and check file exists to false otherwise windows will
            // not let you select "Folder Selection."
            folderBrowserDialog1.ValidateNames = false;
            folderBrowserDialog1.CheckFileExists = false;
            folderBrowserDialog1.CheckPathExists = true;
            // Always default to Folder Selection.
            folderBrowserDialog1.FileName = "Folder Selection.";
            if (folderBrowserDialog1.ShowDialog() == DialogResult.Cancel)
                return;

            // The dummy "Folder Selection." name is stripped, leaving the chosen folder.
            _selectedFolder = lbFolder.Text = Path.GetDirectoryName(folderBrowserDialog1.FileName);

            PopulateListView();
        }

        private string _selectedFolder = "";
        private List<string> _shpList = new List<string>();
        private void PopulateListView()
        {
            if (string.IsNullOrEmpty(_selectedFolder))
                return;
            

            lstFiles.Items.Clear();
            string[] fileArray = new string[0];
            // The subfolder option is read only when the list is rebuilt.
            if (!ckbSubfolders.Checked)
            {
                fileArray = Directory.GetFiles(_selectedFolder, "*.shp", SearchOption.TopDirectoryOnly);
            }
            else
            {
                fileArray = Directory.GetFiles(_selectedFolder, "*.shp", SearchOption.AllDirectories);
            }
            
            // _shpList keeps files found in earlier folders as well, skipping duplicates. The view
            // shows everything found since the form was created.
            foreach (var file in fileArray)
            {
                if (!_shpList.Contains(file))
                {
                    _shpList.Add(file);
                }
            }

            // Items are added in _shpList order, so a ListView index is also an index into
            // _shpList. btnImport_Click depends on this.
            foreach (var file in _shpList)
            {
                string fileNames = string.Empty;
                if (ckbNamesOnly.Checked == false)
                    fileNames = file;
                else
                    fileNames = Path.GetFileNameWithoutExtension(file);

                lstFiles.Items.Add(fileNames);
            }
        }

        private void ckbNamesOnly_CheckedChanged(object sender, EventArgs e)
        {
            PopulateListView();
        }

        /// <summary>
        /// Import is enabled only while at least one file is selected.
        /// </summary>
        private void lstFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (lstFiles.SelectedItems.Count > 0)
            {
                btnImport.Enabled = true;
            }
            else
            {
                btnImport.Enabled = false;
            }
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _shpReaderRet = new SHPREADER_RET()
            {
                RETURN = 0
            };
            DialogResult = DialogResult.Cancel;
            Close();
        }
        
        private void btnImport_Click(object sender, EventArgs e)
        {
            List<String> feats = new List<string>();
            // SelectedIndices are mapped back through _shpList, so the full path is returned even
            // when only names are shown.
            foreach (object indice in lstFiles.SelectedIndices)
            {
                feats.Add(_shpList[Convert.ToInt32(indice)]);
            }

            _shpReaderRet = new SHPREADER_RET()
            {
                LFiles = feats,
                RETURN = 1
            };

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Reader_UI_Shown(object sender, EventArgs e)
        {
            lstFiles.Items.Clear();
        }


    }
}
