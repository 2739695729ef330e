/*
 * Keeps a client, farm and field name tree in a JSON file and turns the user's choices into a
 * CLASSIFICATION_RET on SYNOREL before the dialog closes. On Load the tree is read into _LITEMS
 * and shown in three cascading combo boxes: the client box refills the farm box, and the farm box
 * refills the field box. Typing a new name and leaving the box, or pressing Enter, adds it, and
 * the "-" buttons remove the selected entry. The apply and save paths write the tree back. When
 * SYNOREL.AGE_CLA_FILENAME is missing, a red panel asks the user to move an existing file there or
 * create one before the other actions unlock. The thread culture is switched to invariant for the
 * dialog's lifetime.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using AGK_Translation_Loader;
using Newtonsoft.Json;
using Teltano.Utils;

namespace AGE
{
	/// <summary>
	/// Dialog that records the user's classification choice in SYNOREL._classificationRet and then
	/// closes. It also reads that same object on Load to restore earlier choices. RETURN tells the
	/// caller which action was chosen: -1 remove, 0 save or exit, 1 apply, 2 to 4 the thematic maps
	/// CFTS, TIPOS and GRUPOS.
	/// </summary>
	public class CFT_MANAGER : Form
	{
		#region ZERADOS
		/// <summary>
		/// All client, farm and field lists are read from and written to this one fixed path.
		/// </summary>
		private string _jsonFile = @"C:\Teltano\SYNOREL\CONFIG\CFT.json";
		#endregion

		/// <summary>
		/// The three boxes are editable drop-downs, so their Text can hold a name that is not in
		/// Items. Every lookup and every result reads Text, not SelectedItem.
		/// </summary>
		private ComboBox cbClient;
		private ComboBox cbFarm;
		private ComboBox cbField;
		private Button btnSalvarCFT;
		private GroupBox grpTipo;
		private GroupBox grpCFT;
		private Button btnSair;
		private ComboBox cbTipos;
		private GroupBox grpGrupo;
		private TextBox txtGroup;
		private GroupBox groupBox3;
		private CheckBox chkGrupo;
		private CheckBox chkTipo;
		private CheckBox chkCFT;
		private Button btnRemover;
		/// <summary>
		/// In-memory tree of clients, farms and fields that backs the three boxes. The Populate
		/// methods replace its lists with sorted copies, and Load swaps the whole object for the
		/// one read from _jsonFile.
		/// </summary>
		private CFT _LITEMS = new CFT();
		private Button btnRemoveClient;
		private Button btnRemoveField;
		private Button btnRemoveFarm;

		/// <summary>
		/// Used for every name lookup, so names differing only in case are treated as the same
		/// entry.
		/// </summary>
		private StringComparison ignoreCase = StringComparison.CurrentCultureIgnoreCase;

		/// <summary>
		/// Holds the three theme buttons. Load and the two recovery buttons enable or disable it as
		/// one unit, depending on whether the classification file exists.
		/// </summary>
		private GroupBox grpTheme;
		private Button btnTemaGrupo;
		private Button btnTemaTipo;
		private Button btnTemaCFT;

		/// <summary>
		/// Each apply button sets exactly one of b_CFT, b_Type and b_Group to true, returns 1 and
		/// saves the tree.
		/// </summary>
		private Button btnApplyTipo;
		private Button btnApplyCFT;
		private Button btnApplyGrupo;
		/// <summary>
		/// Set by the TextUpdate handlers when the typed name is not in the list. They are consumed
		/// by the Leave handlers.
		/// </summary>
		private bool addClient = false;
		private bool addFarm = false;
		private bool addField = false;
		private Button btnCriarArq;
		private Label lblNotFound;
		private Label label2;
		private Label lblFilename;
		private Label label3;
		private Label lblOqFazer;
		/// <summary>
		/// Red panel shown only while the classification file is missing. Its two buttons are the
		/// only way shown here to hide it again.
		/// </summary>
		private GroupBox grpParams;
		private Button btnIndicar;
		private Panel panel1;
        /// <summary>
        /// Punctuation passed to ValidateChar for the group box and the three name boxes.
        /// </summary>
        private System.Collections.Generic.List<string> allowedChars = new System.Collections.Generic.List<string> { ".", ",", "_", "-", "+", "(", ")" };
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Culture of the calling thread, captured in the constructor and put back in OnFormClosed.
		/// </summary>
		private System.Globalization.CultureInfo _previousCulture;

		/// <summary>
		/// Runs after every close path, including the buttons and Escape, so the invariant culture
		/// never leaks back to the caller's thread.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (_previousCulture != null)
				System.Threading.Thread.CurrentThread.CurrentCulture = _previousCulture;
			base.OnFormClosed(e);
		}

		public CFT_MANAGER()
		{
            // Set before any control or JSON work. OrderBy in the Populate methods compares names
            // with the current culture, so sort order is invariant. The previous culture of this
            // thread is restored when the dialog closes.
            _previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			InitializeComponent();
			// This runs on the empty CFT created with the field. Load then replaces _LITEMS from
			// the JSON file and populates again.
			PopulateClients();
            Text = I18n.TXT("@CFTMANAGER_CFTMANAGER");	//Classificação de Objetos para Exportação
            btnSalvarCFT.Text = I18n.TXT("@CFTMANAGER_btnSalvarCFT");
            grpTipo.Text = I18n.TXT("@CFTMANAGER_grpTipo");
            grpCFT.Text = I18n.TXT("@CFTMANAGER_grpCFT");
            btnSair.Text = I18n.TXT("@CFTMANAGER_btnSair");								//Sair
            grpGrupo.Text = I18n.TXT("@CFTMANAGER_grpGrupo");
            btnRemover.Text = I18n.TXT("@CFTMANAGER_btnRemover");					//Remover Classificação
            btnIndicar.Text = I18n.TXT("@CFTMANAGER_btnIndicar"); 										//INDICAR A LOCALIZAÇÃO CORRETA DO ARQUIVO
            btnCriarArq.Text = I18n.TXT("@CFTMANAGER_btnCriarArq");							//CRIAR UM NOVO ARQUIVO
            lblNotFound.Text = I18n.TXT("@CFTMANAGER_lblNotFound"); 				//O seguinte arquivo de classificação não foi encontrado na mesma pasta do projeto:
            grpParams.Text = I18n.TXT("@CFTMANAGER_grpParams");										//Parâmetros de Classificação
            lblOqFazer.Text = I18n.TXT("@CFTMANAGER_lblOqFazer");										//O que deseja fazer?
            grpTheme.Text = I18n.TXT("@CFTMANAGER_grpTheme");
            btnTemaGrupo.Text = I18n.TXT("@CFTMANAGER_btnTemaGrupo");									//PELO GRUPO/NOME
            btnTemaTipo.Text = I18n.TXT("@CFTMANAGER_btnTemaTipo");										//PELO TIPO DE OBJETO
            btnTemaCFT.Text = I18n.TXT("@CFTMANAGER_btnTemaCFT");										//POR CLIENTE, FAZENDA E TALHÃO
            btnApplyTipo.Text = I18n.TXT("@CFTMANAGER_btnApplyTipo");
            btnApplyCFT.Text = I18n.TXT("@CFTMANAGER_btnApplyCFT");
            btnApplyGrupo.Text = I18n.TXT("@CFTMANAGER_btnApplyGrupo");
        }

		/// <summary>
		/// Rebuilds the client box and then, through PopulateFarms, the lower boxes. With a CLIENT
		/// name, that entry is selected if it exists. Without one, the first client is selected.
		/// Example: clients "beta" and "Alpha" sort to "Alpha", "beta", and index 0 picks "Alpha".
		/// </summary>
		private void PopulateClients(string CLIENT = null)
		{
			cbClient.Items.Clear();
			// The sorted copy replaces the stored list, so combo indexes and list order stay
			// aligned. The sorted order is also what gets written back to the JSON file.
			_LITEMS.CLIENTS = _LITEMS.CLIENTS.OrderBy(x => x.Name).ToList();
			foreach (Client _cli in _LITEMS.CLIENTS)
			{
				cbClient.Items.Add(_cli.Name);
			}
			// A CLIENT name that is not found leaves no selection. The remove button is disabled,
			// and PopulateFarms receives that name, matches nothing and empties the farm box.
			if (!string.IsNullOrEmpty(CLIENT))
			{
				// FindStringExact ignores case, so "acme" selects an item stored as "Acme".
				int idx = cbClient.FindStringExact(CLIENT);
				if (idx >= 0) cbClient.SelectedIndex = idx;
			}
			else if (cbClient.Items.Count > 0)
			{
				cbClient.SelectedIndex = 0;
				CLIENT = cbClient.Text;
			}
			else cbClient.Text = "";
			// The remove button is enabled only when a real list item is selected, not when the
			// text is merely typed.
			if (cbClient.SelectedIndex == -1) btnRemoveClient.Enabled = false;
			else btnRemoveClient.Enabled = true;
			// Cascades into PopulateFarms and then PopulateFields. Setting SelectedIndex above
			// also raises SelectedIndexChanged, so the farm list may be rebuilt more than once per
			// call.
			PopulateFarms(CLIENT);
		}

		/// <summary>
		/// Same pattern one level down. The client is found by name ignoring case, its farms are
		/// sorted in place, and FARM or else the first farm is selected. A null or unknown CLIENT
		/// matches no client and clears the box.
		/// </summary>
		private void PopulateFarms(string CLIENT,string FARM = null)
		{
			cbFarm.Items.Clear();
			Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(CLIENT, ignoreCase));
			if (_cli != null)
			{
				_cli.Farms = _cli.Farms.OrderBy(x => x.Name).ToList();
				foreach (Farm _fla in _cli.Farms)
				{
					cbFarm.Items.Add(_fla.Name);
				}
				// An empty farm list blanks the text so no stale name from the previous client
				// remains.
				if (_cli.Farms.Count == 0) cbFarm.Text = "";
				else if (!string.IsNullOrEmpty(FARM)) {
					int idx = cbFarm.FindStringExact(FARM);
					if (idx >= 0) cbFarm.SelectedIndex = idx;
				}
				else cbFarm.SelectedIndex = 0;
			}
			else
				cbFarm.Text = "";
			if (cbFarm.SelectedIndex == -1) btnRemoveFarm.Enabled = false;
			else btnRemoveFarm.Enabled = true;
			// Passes the resolved box text, not FARM. If FARM was not found, the box has no
			// selection and the field list follows whatever text is left.
			PopulateFields(CLIENT, cbFarm.Text);
		}

		/// <summary>
		/// Lowest level; there is no further cascade. FIELD defaults to "", which IsNullOrEmpty
		/// treats like null, so the first field is selected unless a name is given. Example: fields
		/// "Talhão 10" and "Talhão 2" sort as text, with "Talhão 10" first, so index 0 is "Talhão
		/// 10".
		/// </summary>
		private void PopulateFields(string CLIENT, string FARM, string FIELD = "")
		{
			cbField.Items.Clear();
			Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(CLIENT, ignoreCase));
			if (_cli != null)
			{
				Farm _fla = _cli.Farms.Find(x => x.Name.Equals(FARM, ignoreCase));
				if (_fla != null)
				{
					_fla.Fields = _fla.Fields.OrderBy(x => x.Name).ToList();
					foreach (Field _fld in _fla.Fields)
					{
						cbField.Items.Add(_fld.Name);
					}
					if (_fla.Fields.Count == 0) cbField.Text = "";
					else if (!string.IsNullOrEmpty(FIELD))
					{
						int idx = cbField.FindStringExact(FIELD);
						if (idx >= 0) cbField.SelectedIndex = idx;
					}
					else cbField.SelectedIndex = 0;
				}
				else cbField.Text = "";
			}
			else cbField.Text = "";
			if (cbField.SelectedIndex == -1) btnRemoveField.Enabled = false;
			else btnRemoveField.Enabled = true;
		}

		/// <summary>
		/// Raised both by the user and by PopulateClients setting SelectedIndex, so the farm list
		/// follows every client change.
		/// </summary>
		private void cbClient_SelectedIndexChanged(object sender, EventArgs e)
		{
			PopulateFarms(cbClient.Text);
		}

		/// <summary>
		/// Refills fields from both boxes' text. cbField has no such handler, so field changes
		/// trigger nothing.
		/// </summary>
		private void cbFarm_SelectedIndexChanged(object sender, EventArgs e)
		{
			PopulateFields(cbClient.Text, cbFarm.Text);
		}

		/// <summary>
		/// TextUpdate fires only on user typing, not on programmatic changes. The add itself waits
		/// for Leave or Enter. FindStringExact ignores case, so typing an existing name in another
		/// case does not flag an add.
		/// </summary>
		private void cbClient_TextUpdate(object sender, EventArgs e)
		{
			// An exact match means the name already exists. Remove is enabled for it and no add is
			// pending.
			int idx = cbClient.FindStringExact(cbClient.Text);
			if (idx >= 0)
			{
				addClient = false;
				btnRemoveClient.Enabled = true;
			}
			else
			{
				// When the text has no match, the remove button keeps whatever state it had. An
				// emptied box clears the flag, so a blank name is never added.
				addClient = !string.IsNullOrEmpty(cbClient.Text);
			}
		}

		/// <summary>
		/// Same rule as the client box, for farm names.
		/// </summary>
		private void cbFarm_TextUpdate(object sender, EventArgs e)
		{
			int idx = cbFarm.FindStringExact(cbFarm.Text);
			if (idx >= 0)
			{
				addFarm = false;
				btnRemoveFarm.Enabled = true;
			}
			else
			{
				addFarm = !string.IsNullOrEmpty(cbFarm.Text);
			}
		}

		/// <summary>
		/// Same rule as the client box, for field names.
		/// </summary>
		private void cbField_TextUpdate(object sender, EventArgs e)
		{
			int idx = cbField.FindStringExact(cbField.Text);
			if (idx >= 0)
			{
				addField = false;
				btnRemoveField.Enabled = true;
			}
			else
			{
				addField = !string.IsNullOrEmpty(cbField.Text);
			}
		}
		/// <summary>
		/// Handler of btnSalvarCFT, which the designer creates hidden. The tree is written first.
		/// The result then has all three flags false, RETURN 0, and Type set to the cbTipos display
		/// text rather than a code.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			string json = JsonConvert.SerializeObject(_LITEMS);
			File.WriteAllText(_jsonFile, json, Encoding.Default);
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = false,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = false,
				Type = cbTipos.Text,
				b_Group = false,
				Group = txtGroup.Text,
				RETURN = 0
			};
			Close();
		}

		/// <summary>
		/// Discards any in-memory adds or removes and reloads the tree from _jsonFile, then
		/// repopulates from the first client.
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			_LITEMS = JsonConvert.DeserializeObject<CFT>(File.ReadAllText(_jsonFile, Encoding.Default));
			PopulateClients();
		}

		/// <summary>
		/// The tree is loaded before the classification-file check, so the boxes are filled even
		/// while grpParams covers them.
		/// </summary>
		private void CFT_MANAGER_Load(object sender, EventArgs e)
		{
			// ReadAllText throws if CFT.json is absent, so the form cannot load without it.
			_LITEMS = JsonConvert.DeserializeObject<CFT>(File.ReadAllText(_jsonFile, Encoding.Default));
			PopulateClients();

			// When the classification file is missing, grpParams sits at the same place as the
			// classification boxes and covers them. Remove, save and theme stay disabled until
			// btnIndicar or btnCriarArq succeeds.
			if (!File.Exists(SYNOREL.AGE_CLA_FILENAME))
			{
				grpParams.Visible = true;
				// Only the file name, upper-cased, is shown. Example: a path ending in "proj.agm"
				// shows "PROJ.AGM".
				lblFilename.Text = Path.GetFileName(SYNOREL.AGE_CLA_FILENAME).ToUpper();
				btnRemover.Enabled = false;
				grpTheme.Enabled = false;
				btnSalvarCFT.Enabled = false;
			}
			else
			{
				grpTheme.Enabled = true;
				grpParams.Visible = false;
				btnRemover.Enabled = true;
				btnSalvarCFT.Enabled = true;
			}
			// The index-to-code mapping depends on the item order in InitializeComponent. The same
			// mapping is repeated in every handler, so reordering the items silently changes the
			// stored codes.
			cbTipos.SelectedIndex = 1;
			if (SYNOREL._classificationRet != null)
			{
				// A null property leaves the box as PopulateClients set it, which is the first
				// entry or blank.
				if (SYNOREL._classificationRet.Client != null) cbClient.Text = SYNOREL._classificationRet.Client;
				if (SYNOREL._classificationRet.Farm != null) cbFarm.Text = SYNOREL._classificationRet.Farm;
				// The client, farm and field boxes are restored in that order because the farm and
				// field lists are rebuilt from the boxes above them. Only the three-letter codes
				// below match. A display name, as the save, exit and Escape paths store from
				// cbTipos.Text, matches no case and leaves index 1.
				if (SYNOREL._classificationRet.Field != null) cbField.Text = SYNOREL._classificationRet.Field;
				// Maps a stored code back to an index. Example: "LAB" selects index 2, "Linha AB".
				// Any other value keeps the earlier default of index 1.
				if (SYNOREL._classificationRet.Type != null)
				{
					switch (SYNOREL._classificationRet.Type)
					{
						case "BEX": cbTipos.SelectedIndex = 0; break;
						case "ADA": cbTipos.SelectedIndex = 1; break;
						case "LAB": cbTipos.SelectedIndex = 2; break;
						case "CAB": cbTipos.SelectedIndex = 3; break;
						case "BIP": cbTipos.SelectedIndex = 4; break;
						case "BIN": cbTipos.SelectedIndex = 5; break;
						case "HBE": cbTipos.SelectedIndex = 6; break;
						case "HBI": cbTipos.SelectedIndex = 7; break;
						case "FLG": cbTipos.SelectedIndex = 8; break;
						default:
							break;
					}
				}
			}
			else
			{
				// With no earlier result, the type box starts on index 1, the "ADA" entry.
				cbTipos.SelectedIndex = 1;
			}

		}

		private void groupBox1_Enter(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Exit button. It does not save the tree. Flags come from the hidden check boxes, and Type
		/// is the display text, the same as Escape stores.
		/// </summary>
		private void button2_Click_1(object sender, EventArgs e)
		{
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = cbTipos.Text,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				RETURN = 0
			};
			Close();
		}
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape with no modifiers stores the current choices, as Exit does, with RETURN 0,
			// and marks the dialog Cancel. Other keys go to the base handler.
			if (ModifierKeys == Keys.None && keyData == Keys.Escape)
			{
				SYNOREL._classificationRet =
				new CLASSIFICATION_RET()
				{
					b_CFT = chkCFT.Checked,
					Client = cbClient.Text,
					Farm = cbFarm.Text,
					Field = cbField.Text,
					b_Type = chkTipo.Checked,
					Type = cbTipos.Text,
					b_Group = chkGrupo.Checked,
					Group = txtGroup.Text,
					RETURN = 0
				};
				Close();

				// Cancel lets a ShowDialog caller tell Escape apart from the buttons, which leave
				// DialogResult at its default.
				DialogResult = DialogResult.Cancel;
				Close();
			}

			//  Call the base class
			
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Maps the type index to its three-letter code, then returns b_Type true with RETURN 2. It
		/// sets no Theme and does not save the tree.
		/// </summary>
		private void button1_Click_1(object sender, EventArgs e)
		{
			// Stays empty if no type is selected (index -1). cbTipos is a DropDownList and Load
			// selects an item, so normally one of the nine codes is used.
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = false,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = true,
				Type = typ,
				b_Group = false,
				Group = txtGroup.Text,
				RETURN = 2
			};
			Close();
		}

		/// <summary>
		/// CFT-only result with RETURN 1. Unlike the apply buttons, it does not write the tree.
		/// </summary>
		private void btnClassificarCFT_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = true,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = false,
				Type = typ,
				b_Group = false,
				Group = txtGroup.Text,
				RETURN = 1
			};
			Close();
		}

		/// <summary>
		/// Same mapping, but the flags come from the check boxes. The result is stored before the
		/// tree is written, so a failed write leaves the result set and the dialog open.
		/// </summary>
		private void button3_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = typ,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				RETURN = 1
			};
			string json = JsonConvert.SerializeObject(_LITEMS);
			File.WriteAllText(_jsonFile, json, Encoding.Default);
			Close();
		}

		private void chkCFT_CheckedChanged(object sender, EventArgs e)
		{
		}
		public void checagen_enabled()
		{
		}

		private void chkTipo_CheckedChanged(object sender, EventArgs e)
		{
			checagen_enabled();
		}

		private void chkGrupo_CheckedChanged(object sender, EventArgs e)
		{
			checagen_enabled();
		}

		private void cbTipos_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Each typed character is replaced by what ValidateChar returns for it given allowedChars.
		/// </summary>
		private void txtGroup_KeyPress(object sender, KeyPressEventArgs e)
		{
            e.KeyChar = e.KeyChar.ValidateChar(allowedChars);
        }

		private void cbClient_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter commits a new name without moving focus. AddClient clears the flag first, so
			// the later Leave does not add it a second time.
			if (e.KeyChar == '\r')
				cbClient_Leave(sender, e);
			else
                e.KeyChar = e.KeyChar.ValidateChar(allowedChars);
		}

		/// <summary>
		/// Enter commits a new farm name exactly as cbClient_KeyPress does for clients.
		/// </summary>
		private void cbFarm_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				cbFarm_Leave(sender, e);
			else
                e.KeyChar = e.KeyChar.ValidateChar(allowedChars);
        }

		/// <summary>
		/// Enter commits a new field name the same way.
		/// </summary>
		private void cbField_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				cbField_Leave(sender, e);
			else
                e.KeyChar = e.KeyChar.ValidateChar(allowedChars);
		}

		/// <summary>
		/// Remove-classification button. It has the same fields as the theme buttons but RETURN -1,
		/// no Theme and no save.
		/// </summary>
		private void button1_Click_2(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = typ,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				RETURN = -1
			};
			Close();
		}

		/// <summary>
		/// After removal, PopulateClients with no name selects the first client again, or clears
		/// the boxes when none remain.
		/// </summary>
		private void btnRemoveClient_Click(object sender, EventArgs e)
		{
			// Only OK proceeds. Cancel or closing the box leaves the tree untouched.
			var confirmResult = MessageBox.Show(I18n.TXT("@CFTMANAGER_string1"),
				"Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			if (confirmResult.Equals(DialogResult.OK))
			{
				// Removing a client also drops all its farms and fields, since they live inside
				// the Client object. The change stays in memory until an apply or save path writes
				// the file.
				Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(cbClient.Text, ignoreCase));
				_LITEMS.CLIENTS.Remove(_cli);
				PopulateClients();
			}
		}

		private void btnRemoveFarm_Click(object sender, EventArgs e)
		{
			var confirmResult = MessageBox.Show(I18n.TXT("@CFTMANAGER_string1"),
				"Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			if (confirmResult.Equals(DialogResult.OK))
			{
				Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(cbClient.Text, ignoreCase));
				if (_cli != null) {
					// Farm removal takes that farm's fields with it. Afterwards the farm box is
					// rebuilt and selects the first remaining farm.
					Farm _fla = _cli.Farms.Find(x => x.Name.Equals(cbFarm.Text, ignoreCase));
					_cli.Farms.Remove(_fla);
				}
				PopulateFarms(_cli.Name);
			}
		}

		/// <summary>
		/// Only the field is removed. The farm and client stay selected.
		/// </summary>
		private void btnRemoveField_Click(object sender, EventArgs e)
		{
			var confirmResult = MessageBox.Show(I18n.TXT("@CFTMANAGER_string1"),
				"Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			if (confirmResult.Equals(DialogResult.OK))
			{
				Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(cbClient.Text, ignoreCase));
				if (_cli != null) {
					Farm _fla = _cli.Farms.Find(x => x.Name.Equals(cbFarm.Text, ignoreCase));
					if (_fla != null) {
						Field _fld = _fla.Fields.Find(x => x.Name.Equals(cbField.Text, ignoreCase));
						_fla.Fields.Remove(_fld);
					}
				}
				// The field box is rebuilt from the current client and farm and selects the first
				// remaining field.
				PopulateFields(_cli.Name, cbFarm.Text);
			}
		}

		/// <summary>
		/// btnIndicar handler. It only acts when the user confirms a file. Cancelling leaves
		/// grpParams visible and the actions locked.
		/// </summary>
		private void button4_Click(object sender, EventArgs e)
		{
			using (var openFileDialog = new OpenFileDialog()) {
				openFileDialog.InitialDirectory = SYNOREL.AGE_CLA_FILENAME;
				openFileDialog.Filter = "Classification Files (*.AGM)|*.AGM";
				// The filter string defines a single "*.AGM" entry.
				openFileDialog.FilterIndex = 2;
				openFileDialog.RestoreDirectory = true;

				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					string sonde_xml = openFileDialog.FileName;
					// Moves the chosen file, not a copy, to AGE_CLA_FILENAME, so it disappears
					// from its old place. File.Move throws if the destination already exists.
					File.Move(sonde_xml, SYNOREL.AGE_CLA_FILENAME);
					grpParams.Visible = false;
					btnRemover.Enabled = true;
					grpTheme.Enabled = true;
					btnSalvarCFT.Enabled = true;
				}
			}
		}

		/// <summary>
		/// btnCriarArq handler. It calls SYNOREL.AGE_WRITE_CLASSIFICATION and unlocks the actions
		/// without checking whether the file now exists.
		/// </summary>
		private void button3_Click_2(object sender, EventArgs e)
		{
			// Unlocks the same controls as the branch in Load where the classification file
			// exists.
			SYNOREL.AGE_WRITE_CLASSIFICATION();
			grpParams.Visible = false;
			btnRemover.Enabled = true;
			grpTheme.Enabled = true;
			btnSalvarCFT.Enabled = true;
		}

		/// <summary>
		/// Focus leaving a box is the normal commit point for a typed name. Flags set by TextUpdate
		/// are acted on here.
		/// </summary>
		private void cbClient_Leave(object sender, EventArgs e)
		{
			if (addClient) AddClient();
		}
		private void cbFarm_Leave(object sender, EventArgs e)
		{
			if (addFarm) AddFarm();
		}
		private void cbField_Leave(object sender, EventArgs e)
		{
			if (addField) AddField();
		}
		/// <summary>
		/// Example: typing "Acme" when no client matches sets addClient. On Leave, "Acme" is added
		/// with no farms, the list is resorted, and "Acme" is selected again. The empty farm and
		/// field boxes follow.
		/// </summary>
		private void AddClient()
		{
			addClient = false;
			// The client starts with no farms. PopulateClients reselects it by name after sorting,
			// because its index may have moved.
			Client _cli = new Client(cbClient.Text);
			_LITEMS.CLIENTS.Add(_cli);
			PopulateClients(_cli.Name);
			// Highlights the committed name so the next keystrokes replace it.
			cbClient.SelectAll();
		}
		private void AddFarm()
		{
			addFarm = false;
			// The new farm starts with no fields.
			Farm _fla = new Farm(cbFarm.Text);
			// If no client matches the client box, the new farm is not stored anywhere. The
			// refreshed farm box then shows no farm.
			Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(cbClient.Text, ignoreCase));
			if (_cli != null)
				_cli.Farms.Add(_fla);
			// Passing the typed name as FARM selects the new farm after sorting, which then
			// cascades to an empty field box.
			PopulateFarms(_cli != null ? _cli.Name : cbClient.Text, cbFarm.Text);
			cbFarm.SelectAll();
		}
		/// <summary>
		/// A field is stored only when both the client and farm texts match existing entries.
		/// Otherwise it is dropped, and PopulateFields finds no farm and blanks the field box.
		/// </summary>
		private void AddField()
		{
			addField = false;
			Field _fld = new Field(cbField.Text);
			Client _cli = _LITEMS.CLIENTS.Find(x => x.Name.Equals(cbClient.Text, ignoreCase));
			if (_cli != null)
			{
				Farm _fla = _cli.Farms.Find(x => x.Name.Equals(cbFarm.Text, ignoreCase));
				if (_fla != null)
				{
					_fla.Fields.Add(_fld);
				}
			}
			// Passing the typed name reselects the new field after the list is sorted.
			PopulateFields(_cli != null ? _cli.Name : cbClient.Text, cbFarm.Text, cbField.Text);
			cbField.SelectAll();
		}

		/// <summary>
		/// btnTemaCFT handler: the thematic map by client, farm and field, with RETURN 2. None of
		/// the three theme buttons writes the tree.
		/// </summary>
		private void button1_Click_3(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			// The theme buttons pass the check boxes' state, which groupBox3 keeps hidden. Theme
			// selects the map.
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = typ,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				Theme = "CFTS",
				RETURN = 2
			};
			Close();
		}

		/// <summary>
		/// btnTemaTipo handler: the thematic map by object type, with Theme "TIPOS" and RETURN 3.
		/// </summary>
		private void button5_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = typ,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				Theme = "TIPOS",
				RETURN = 3
			};
			Close();
		}

		/// <summary>
		/// btnTemaGrupo handler: the thematic map by group or name, with Theme "GRUPOS" and RETURN
		/// 4.
		/// </summary>
		private void button6_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = chkCFT.Checked,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = chkTipo.Checked,
				Type = typ,
				b_Group = chkGrupo.Checked,
				Group = txtGroup.Text,
				Theme = "GRUPOS",
				RETURN = 4
			};
			Close();
		}

		/// <summary>
		/// btnApplyCFT handler. Only b_CFT is true, but the type code and group text are still
		/// filled in from the current boxes.
		/// </summary>
		private void button7_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = true,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = false,  
				Type = typ,
				b_Group = false,
				Group = txtGroup.Text,
				RETURN = 1
			};
			// Apply is the only group of paths that writes the client, farm and field lists back
			// to _jsonFile; save-and-exit does too. Exit, Escape, remove and the theme buttons
			// close without writing, so names added or removed here are lost.
			string json = JsonConvert.SerializeObject(_LITEMS);
			// On .NET Framework, Encoding.Default is the system ANSI code page.
			File.WriteAllText(_jsonFile, json, Encoding.Default);
			Close();
		}
		/// <summary>
		/// btnApplyTipo handler. Only b_Type is true. It uses the same code mapping and saves the
		/// tree before closing.
		/// </summary>
		private void button8_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = false,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = true,
				Type = typ,
				b_Group = false,
				Group = txtGroup.Text,
				RETURN = 1
			};
			string json = JsonConvert.SerializeObject(_LITEMS);
			File.WriteAllText(_jsonFile, json, Encoding.Default);
			Close();
		}
		/// <summary>
		/// btnApplyGrupo handler. Only b_Group is true, and the group text is sent as typed after
		/// KeyPress filtering.
		/// </summary>
		private void button9_Click(object sender, EventArgs e)
		{
			string typ = "";
			switch (cbTipos.SelectedIndex)
			{
				case 0: typ = "BEX"; break;
				case 1: typ = "ADA"; break;
				case 2: typ = "LAB"; break;
				case 3: typ = "CAB"; break;
				case 4: typ = "BIP"; break;
				case 5: typ = "BIN"; break;
				case 6: typ = "HBE"; break;
				case 7: typ = "HBI"; break;
				case 8: typ = "FLG"; break;
			}
			SYNOREL._classificationRet =
			new CLASSIFICATION_RET()
			{
				b_CFT = false,
				Client = cbClient.Text,
				Farm = cbFarm.Text,
				Field = cbField.Text,
				b_Type = false,
				Type = typ,
				b_Group = true,
				Group = txtGroup.Text,
				RETURN = 1
			};
			string json = JsonConvert.SerializeObject(_LITEMS);
			File.WriteAllText(_jsonFile, json, Encoding.Default);
			Close();
		}

		/// <summary>
		/// components is disposed only when it was assigned. The controls themselves are released
		/// by base.Dispose through the form's control tree.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The cbTipos item order fixes the index-to-code mapping used by Load and the handlers.
		/// grpParams is added to panel1 first, which puts it at the front of the z-order, so when
		/// visible it covers grpCFT and grpTipo. groupBox3 sits outside panel1, past the client
		/// width, and starts hidden. ControlBox false removes the title-bar buttons.
		/// </summary>
		private void InitializeComponent()
		{
			cbClient = new ComboBox();
			cbFarm = new ComboBox();
			cbField = new ComboBox();
			btnSalvarCFT = new Button();
			grpTipo = new GroupBox();
			btnApplyTipo = new Button();
			cbTipos = new ComboBox();
			grpCFT = new GroupBox();
			btnApplyCFT = new Button();
			btnRemoveField = new Button();
			btnRemoveFarm = new Button();
			btnRemoveClient = new Button();
			btnSair = new Button();
			grpGrupo = new GroupBox();
			btnApplyGrupo = new Button();
			txtGroup = new TextBox();
			groupBox3 = new GroupBox();
			chkGrupo = new CheckBox();
			chkTipo = new CheckBox();
			chkCFT = new CheckBox();
			btnRemover = new Button();
			grpTheme = new GroupBox();
			btnTemaGrupo = new Button();
			btnTemaTipo = new Button();
			btnTemaCFT = new Button();
			btnCriarArq = new Button();
			lblNotFound = new Label();
			label2 = new Label();
			lblFilename = new Label();
			label3 = new Label();
			lblOqFazer = new Label();
			grpParams = new GroupBox();
			btnIndicar = new Button();
			panel1 = new Panel();
			grpTipo.SuspendLayout();
			grpCFT.SuspendLayout();
			grpGrupo.SuspendLayout();
			groupBox3.SuspendLayout();
			grpTheme.SuspendLayout();
			grpParams.SuspendLayout();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// cbClient
			// 
			cbClient.FormattingEnabled = true;
			cbClient.Location = new Point(24, 43);
			cbClient.Margin = new Padding(4);
			cbClient.Name = "cbClient";
			cbClient.Size = new Size(326, 30);
			cbClient.TabIndex = 0;
			cbClient.SelectedIndexChanged += new EventHandler(cbClient_SelectedIndexChanged);
			cbClient.TextUpdate += new EventHandler(cbClient_TextUpdate);
			cbClient.KeyPress += new KeyPressEventHandler(cbClient_KeyPress);
			cbClient.Leave += new EventHandler(cbClient_Leave);
			// 
			// cbFarm
			// 
			cbFarm.FormattingEnabled = true;
			cbFarm.Location = new Point(24, 91);
			cbFarm.Margin = new Padding(4);
			cbFarm.Name = "cbFarm";
			cbFarm.Size = new Size(326, 30);
			cbFarm.TabIndex = 0;
			cbFarm.SelectedIndexChanged += new EventHandler(cbFarm_SelectedIndexChanged);
			cbFarm.TextUpdate += new EventHandler(cbFarm_TextUpdate);
			cbFarm.KeyPress += new KeyPressEventHandler(cbFarm_KeyPress);
			cbFarm.Leave += new EventHandler(cbFarm_Leave);
			// 
			// cbField
			// 
			cbField.FormattingEnabled = true;
			cbField.Location = new Point(24, 139);
			cbField.Margin = new Padding(4);
			cbField.Name = "cbField";
			cbField.Size = new Size(326, 30);
			cbField.TabIndex = 0;
			cbField.TextUpdate += new EventHandler(cbField_TextUpdate);
			cbField.KeyPress += new KeyPressEventHandler(cbField_KeyPress);
			cbField.Leave += new EventHandler(cbField_Leave);
			// 
			// btnSalvarCFT
			// 
			btnSalvarCFT.Location = new Point(37, 417);
			btnSalvarCFT.Margin = new Padding(4);
			btnSalvarCFT.Name = "btnSalvarCFT";
			btnSalvarCFT.Size = new Size(146, 44);
			btnSalvarCFT.TabIndex = 2;
			btnSalvarCFT.Text = "Salvar e Sair";
			btnSalvarCFT.UseVisualStyleBackColor = true;
			btnSalvarCFT.Visible = false;
			btnSalvarCFT.Click += new EventHandler(button1_Click);
			// 
			// grpTipo
			// 
			grpTipo.BackColor = Color.Khaki;
			grpTipo.Controls.Add(btnApplyTipo);
			grpTipo.Controls.Add(cbTipos);
			grpTipo.Location = new Point(438, 16);
			grpTipo.Name = "grpTipo";
			grpTipo.Size = new Size(320, 129);
			grpTipo.TabIndex = 12;
			grpTipo.TabStop = false;
			grpTipo.Text = "Tipo dos Objetos (Função)";
			// 
			// btnApplyTipo
			// 
			btnApplyTipo.Location = new Point(20, 71);
			btnApplyTipo.Name = "btnApplyTipo";
			btnApplyTipo.Size = new Size(283, 40);
			btnApplyTipo.TabIndex = 23;
			btnApplyTipo.Text = "Aplicar";
			btnApplyTipo.UseVisualStyleBackColor = true;
			btnApplyTipo.Click += new EventHandler(button8_Click);
			// 
			// cbTipos
			// 
			cbTipos.DropDownStyle = ComboBoxStyle.DropDownList;
			cbTipos.FormattingEnabled = true;
			cbTipos.Items.AddRange(new object[] {
				"Limite Externo",
				"Curva Adaptável",
				"Linha AB",
				"Curva AB",
				"Limite Interno Passável",
				"Limite Interno Não Passável",
				"Cabeceira Externa",
				"Cabeceira Interna",
				"Flag"});
			cbTipos.Location = new Point(20, 35);
			cbTipos.Name = "cbTipos";
			cbTipos.Size = new Size(283, 30);
			cbTipos.TabIndex = 16;
			cbTipos.SelectedIndexChanged += new EventHandler(cbTipos_SelectedIndexChanged);
			// 
			// grpCFT
			// 
			grpCFT.BackColor = Color.LightSkyBlue;
			grpCFT.Controls.Add(btnApplyCFT);
			grpCFT.Controls.Add(btnRemoveField);
			grpCFT.Controls.Add(btnRemoveFarm);
			grpCFT.Controls.Add(btnRemoveClient);
			grpCFT.Controls.Add(cbClient);
			grpCFT.Controls.Add(cbFarm);
			grpCFT.Controls.Add(cbField);
			grpCFT.Location = new Point(12, 16);
			grpCFT.Name = "grpCFT";
			grpCFT.Size = new Size(420, 261);
			grpCFT.TabIndex = 14;
			grpCFT.TabStop = false;
			grpCFT.Text = "Cliente, Fazenda e Talhão";
			grpCFT.Enter += new EventHandler(groupBox1_Enter);
			// 
			// btnApplyCFT
			// 
			btnApplyCFT.Location = new Point(24, 187);
			btnApplyCFT.Name = "btnApplyCFT";
			btnApplyCFT.Size = new Size(373, 40);
			btnApplyCFT.TabIndex = 22;
			btnApplyCFT.Text = "Aplicar";
			btnApplyCFT.UseVisualStyleBackColor = true;
			btnApplyCFT.Click += new EventHandler(button7_Click);
			// 
			// btnRemoveField
			// 
			btnRemoveField.Enabled = false;
			btnRemoveField.Location = new Point(358, 139);
			btnRemoveField.Margin = new Padding(4);
			btnRemoveField.Name = "btnRemoveField";
			btnRemoveField.Size = new Size(39, 32);
			btnRemoveField.TabIndex = 21;
			btnRemoveField.Text = "-";
			btnRemoveField.UseVisualStyleBackColor = true;
			btnRemoveField.Click += new EventHandler(btnRemoveField_Click);
			// 
			// btnRemoveFarm
			// 
			btnRemoveFarm.Enabled = false;
			btnRemoveFarm.Location = new Point(358, 89);
			btnRemoveFarm.Margin = new Padding(4);
			btnRemoveFarm.Name = "btnRemoveFarm";
			btnRemoveFarm.Size = new Size(39, 32);
			btnRemoveFarm.TabIndex = 20;
			btnRemoveFarm.Text = "-";
			btnRemoveFarm.UseVisualStyleBackColor = true;
			btnRemoveFarm.Click += new EventHandler(btnRemoveFarm_Click);
			// 
			// btnRemoveClient
			// 
			btnRemoveClient.Enabled = false;
			btnRemoveClient.Location = new Point(358, 41);
			btnRemoveClient.Margin = new Padding(4);
			btnRemoveClient.Name = "btnRemoveClient";
			btnRemoveClient.Size = new Size(39, 32);
			btnRemoveClient.TabIndex = 19;
			btnRemoveClient.Text = "-";
			btnRemoveClient.UseVisualStyleBackColor = true;
			btnRemoveClient.Click += new EventHandler(btnRemoveClient_Click);
			// 
			// btnSair
			// 
			btnSair.Location = new Point(660, 417);
			btnSair.Name = "btnSair";
			btnSair.Size = new Size(81, 44);
			btnSair.TabIndex = 15;
			btnSair.Text = "Sair";
			btnSair.UseVisualStyleBackColor = true;
			btnSair.Click += new EventHandler(button2_Click_1);
			// 
			// grpGrupo
			// 
			grpGrupo.BackColor = Color.Aquamarine;
			grpGrupo.Controls.Add(btnApplyGrupo);
			grpGrupo.Controls.Add(txtGroup);
			grpGrupo.Location = new Point(438, 151);
			grpGrupo.Name = "grpGrupo";
			grpGrupo.Size = new Size(320, 126);
			grpGrupo.TabIndex = 16;
			grpGrupo.TabStop = false;
			grpGrupo.Text = "Grupo/Nome dos Objetos";
			// 
			// btnApplyGrupo
			// 
			btnApplyGrupo.Location = new Point(20, 66);
			btnApplyGrupo.Name = "btnApplyGrupo";
			btnApplyGrupo.Size = new Size(283, 40);
			btnApplyGrupo.TabIndex = 24;
			btnApplyGrupo.Text = "Aplicar";
			btnApplyGrupo.UseVisualStyleBackColor = true;
			btnApplyGrupo.Click += new EventHandler(button9_Click);
			// 
			// txtGroup
			// 
			txtGroup.Location = new Point(20, 32);
			txtGroup.Name = "txtGroup";
			txtGroup.Size = new Size(283, 28);
			txtGroup.TabIndex = 0;
			txtGroup.KeyPress += new KeyPressEventHandler(txtGroup_KeyPress);
			// 
			// groupBox3
			// 
			groupBox3.Controls.Add(chkGrupo);
			groupBox3.Controls.Add(chkTipo);
			groupBox3.Controls.Add(chkCFT);
			groupBox3.Location = new Point(792, 143);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new Size(746, 100);
			groupBox3.TabIndex = 17;
			groupBox3.TabStop = false;
			groupBox3.Text = "Dados a serem Adicionados";
			groupBox3.Visible = false;
			// 
			// chkGrupo
			// 
			chkGrupo.AutoSize = true;
			chkGrupo.Location = new Point(577, 47);
			chkGrupo.Name = "chkGrupo";
			chkGrupo.Size = new Size(134, 26);
			chkGrupo.TabIndex = 2;
			chkGrupo.Text = "Grupo/Nome";
			chkGrupo.UseVisualStyleBackColor = true;
			chkGrupo.CheckedChanged += new EventHandler(chkGrupo_CheckedChanged);
			// 
			// chkTipo
			// 
			chkTipo.AutoSize = true;
			chkTipo.Location = new Point(303, 47);
			chkTipo.Name = "chkTipo";
			chkTipo.Size = new Size(228, 26);
			chkTipo.TabIndex = 1;
			chkTipo.Text = "Tipo de Objeto (Função)";
			chkTipo.UseVisualStyleBackColor = true;
			chkTipo.CheckedChanged += new EventHandler(chkTipo_CheckedChanged);
			// 
			// chkCFT
			// 
			chkCFT.AutoSize = true;
			chkCFT.Location = new Point(24, 47);
			chkCFT.Name = "chkCFT";
			chkCFT.Size = new Size(243, 26);
			chkCFT.TabIndex = 0;
			chkCFT.Text = "Cliente, Fazenda e Talhão";
			chkCFT.UseVisualStyleBackColor = true;
			chkCFT.CheckedChanged += new EventHandler(chkCFT_CheckedChanged);
			// 
			// btnRemover
			// 
			btnRemover.Location = new Point(428, 417);
			btnRemover.Name = "btnRemover";
			btnRemover.Size = new Size(227, 44);
			btnRemover.TabIndex = 18;
			btnRemover.Text = "Remover Classificação";
			btnRemover.UseVisualStyleBackColor = true;
			btnRemover.Click += new EventHandler(button1_Click_2);
			// 
			// grpTheme
			// 
			grpTheme.Controls.Add(btnTemaGrupo);
			grpTheme.Controls.Add(btnTemaTipo);
			grpTheme.Controls.Add(btnTemaCFT);
			grpTheme.Location = new Point(12, 297);
			grpTheme.Name = "grpTheme";
			grpTheme.Size = new Size(746, 100);
			grpTheme.TabIndex = 22;
			grpTheme.TabStop = false;
			grpTheme.Text = "Gerar Mapa Temático";
			// 
			// btnTemaGrupo
			// 
			btnTemaGrupo.Location = new Point(537, 38);
			btnTemaGrupo.Name = "btnTemaGrupo";
			btnTemaGrupo.Size = new Size(192, 44);
			btnTemaGrupo.TabIndex = 18;
			btnTemaGrupo.Text = "Pelo Grupo/Nome";
			btnTemaGrupo.UseVisualStyleBackColor = true;
			btnTemaGrupo.Click += new EventHandler(button6_Click);
			// 
			// btnTemaTipo
			// 
			btnTemaTipo.Location = new Point(314, 38);
			btnTemaTipo.Name = "btnTemaTipo";
			btnTemaTipo.Size = new Size(217, 44);
			btnTemaTipo.TabIndex = 17;
			btnTemaTipo.Text = "Pelo Tipo de Objeto";
			btnTemaTipo.UseVisualStyleBackColor = true;
			btnTemaTipo.Click += new EventHandler(button5_Click);
			// 
			// btnTemaCFT
			// 
			btnTemaCFT.Location = new Point(24, 38);
			btnTemaCFT.Name = "btnTemaCFT";
			btnTemaCFT.Size = new Size(284, 44);
			btnTemaCFT.TabIndex = 16;
			btnTemaCFT.Text = "Por Cliente, Fazenda e Talhão";
			btnTemaCFT.UseVisualStyleBackColor = true;
			btnTemaCFT.Click += new EventHandler(button1_Click_3);
			// 
			// btnCriarArq
			// 
			btnCriarArq.ForeColor = Color.Black;
			btnCriarArq.Location = new Point(400, 153);
			btnCriarArq.Name = "btnCriarArq";
			btnCriarArq.Size = new Size(307, 76);
			btnCriarArq.TabIndex = 19;
			btnCriarArq.Text = "CRIAR UM NOVO ARQUIVO";
			btnCriarArq.UseVisualStyleBackColor = true;
			btnCriarArq.Click += new EventHandler(button3_Click_2);
			// 
			// lblNotFound
			// 
			lblNotFound.AutoSize = true;
			lblNotFound.ForeColor = Color.Yellow;
			lblNotFound.Location = new Point(20, 40);
			lblNotFound.Name = "lblNotFound";
			lblNotFound.Size = new Size(678, 22);
			lblNotFound.TabIndex = 21;
			lblNotFound.Text = "O seguinte arquivo de classificação não foi encontrado na mesma pasta do projeto: ";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.ForeColor = Color.Yellow;
			label2.Location = new Point(20, 62);
			label2.Name = "label2";
			label2.Size = new Size(0, 22);
			label2.TabIndex = 22;
			// 
			// lblFilename
			// 
			lblFilename.AutoSize = true;
			lblFilename.Font = new Font("Microsoft Sans Serif", 13.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblFilename.ForeColor = Color.White;
			lblFilename.Location = new Point(20, 62);
			lblFilename.Name = "lblFilename";
			lblFilename.Size = new Size(175, 29);
			lblFilename.TabIndex = 23;
			lblFilename.Text = "XXXXXXXXX";
			lblFilename.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.ForeColor = Color.Yellow;
			label3.Location = new Point(27, 226);
			label3.Name = "label3";
			label3.Size = new Size(0, 22);
			label3.TabIndex = 24;
			// 
			// lblOqFazer
			// 
			lblOqFazer.AutoSize = true;
			lblOqFazer.Font = new Font("Microsoft Sans Serif", 13.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			lblOqFazer.ForeColor = Color.White;
			lblOqFazer.Location = new Point(256, 107);
			lblOqFazer.Name = "lblOqFazer";
			lblOqFazer.Size = new Size(247, 29);
			lblOqFazer.TabIndex = 26;
			lblOqFazer.Text = "O que deseja fazer?";
			lblOqFazer.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// grpParams
			// 
			grpParams.BackColor = Color.Red;
			grpParams.Controls.Add(lblOqFazer);
			grpParams.Controls.Add(label3);
			grpParams.Controls.Add(lblFilename);
			grpParams.Controls.Add(label2);
			grpParams.Controls.Add(lblNotFound);
			grpParams.Controls.Add(btnCriarArq);
			grpParams.Controls.Add(btnIndicar);
			grpParams.ForeColor = Color.White;
			grpParams.Location = new Point(10, 16);
			grpParams.Name = "grpParams";
			grpParams.Size = new Size(752, 256);
			grpParams.TabIndex = 21;
			grpParams.TabStop = false;
			grpParams.Text = "Parâmetros de Classificação";
			// 
			// btnIndicar
			// 
			btnIndicar.ForeColor = Color.Black;
			btnIndicar.Location = new Point(47, 150);
			btnIndicar.Name = "btnIndicar";
			btnIndicar.Size = new Size(306, 76);
			btnIndicar.TabIndex = 20;
			btnIndicar.Text = "INDICAR A LOCALIZAÇÃO CORRETA DO ARQUIVO";
			btnIndicar.UseVisualStyleBackColor = true;
			btnIndicar.Click += new EventHandler(button4_Click);
			// 
			// panel1
			// 
			panel1.Controls.Add(grpParams);
			panel1.Controls.Add(btnRemover);
			panel1.Controls.Add(btnSalvarCFT);
			panel1.Controls.Add(grpGrupo);
			panel1.Controls.Add(btnSair);
			panel1.Controls.Add(grpCFT);
			panel1.Controls.Add(grpTipo);
			panel1.Controls.Add(grpTheme);
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(773, 483);
			panel1.TabIndex = 23;
			// 
			// CFT_MANAGER
			// 
			AutoScaleDimensions = new SizeF(120F, 120F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ClientSize = new Size(774, 484);
			ControlBox = false;
			Controls.Add(groupBox3);
			Controls.Add(panel1);
			Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Margin = new Padding(4);
			Name = "CFT_MANAGER";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Classificação de Objetos para Exportação";
			Load += new EventHandler(CFT_MANAGER_Load);
			grpTipo.ResumeLayout(false);
			grpCFT.ResumeLayout(false);
			grpGrupo.ResumeLayout(false);
			grpGrupo.PerformLayout();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			grpTheme.ResumeLayout(false);
			grpParams.ResumeLayout(false);
			grpParams.PerformLayout();
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
