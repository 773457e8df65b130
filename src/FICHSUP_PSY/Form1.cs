/*
 * Main window that stores the user's two nine-character codes, year, quarter and source choice,
 * imports and checks data files into database tables, opens a data-entry form, and produces a
 * fixed-width export that is validated and packed into an archive. Form1_Load must run first: it
 * builds the Util object whose _oMet, _oTrtBD and paths every handler relies on, and it checks the
 * configuration files and their computed version, exiting the application if either check fails.
 * The Leave and CheckedChanged handlers write each choice to the parameter store through _oTrtBD
 * and rebuild the window title. btnEnvoi_Click and btnCreate_Click follow the same path: query,
 * fixed-width file, validation, report and prompt, then CreerArchive. The first sends the archive
 * through the ePOP3 client and keeps a timestamped copy; the second exports it to a folder the
 * user picks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using System.Diagnostics ;
using FICHSUP.Fichiers;
using System.Data;

namespace FICHSUP_PSY
{
	/// <summary>
	/// Description résumée de Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		#region Variables
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ComboBox cbAnnee;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Button btQuitter;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbTrimestre;
		private System.Windows.Forms.TextBox tbFINESS1;
		private System.Windows.Forms.TextBox tbFINESS2;
		private System.Windows.Forms.Button btnEnvoi;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btImport;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label labelImportFiness;
		private System.Windows.Forms.ComboBox cbTypeEnvoi;
		private System.Windows.Forms.Button btnSaisie;
		private System.Windows.Forms.Button btInterface;
		private System.Windows.Forms.RadioButton rbFrmVerif;
		private System.Windows.Forms.RadioButton rbFrmSaisie;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbPersoSIH;
		private System.Windows.Forms.RadioButton rbFiness;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Label lblStatut;
		private System.Windows.Forms.MenuItem mnuManuel;
		private System.Windows.Forms.MenuItem mnuApropos;
		// Chemin de l Application et de ses fichiers a appeler
		private string _PathApplication;
		/// <summary>
		/// Work-directory prefix; every AppSettings path used by the handlers is appended to it, so
		/// it must be set in Form1_Load before any button is used.
		/// </summary>
		private string _PathWorkApp;
		/// <summary>
		/// Folder that receives a timestamped copy of each sent archive; read once at load from the
		/// shared directory settings.
		/// </summary>
		private string _RepertoireFinalArchive;
		/// <summary>
		/// Filled as an out value by InfoCfgAppliDB at load and passed to EcritTitre as its last
		/// argument; CreerArchive fills it again on each archive build.
		/// </summary>
		private	string _Finess;
		#endregion
		private System.Windows.Forms.MenuItem mnuParam;
		private System.ComponentModel.IContainer components;
		#region Variable tierce
		/// <summary>
		/// Not created by the form: Form1_Load copies this and _oTrtBD from the Util instance, so
		/// both stay null until that point.
		/// </summary>
		private FICHSUP_PSY.metier.CMetier _oMet;
		private FICHSUP_PSY.Classe.Util _oUtil;
		private FICHSUP_PSY.BDD.CTrtBD _oTrtBD;
		/// <summary>
		/// Built on the first send and then reused, so its file settings are loaded once per run.
		/// </summary>
		private Quatevia.ePOP3.EPOPClientConfiguration epopClientConfiguration;
		#endregion
		/// <summary>
		/// Only builds the controls; services and paths stay unset until Form1_Load runs.
		/// </summary>
		public Form1()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
		} 

		/// <summary>
		/// Releases the designer container, which owns mainMenu1, before the base form disposes its
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuManuel = new System.Windows.Forms.MenuItem();
			this.mnuApropos = new System.Windows.Forms.MenuItem();
			this.btnEnvoi = new System.Windows.Forms.Button();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.rbFrmSaisie = new System.Windows.Forms.RadioButton();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnSaisie = new System.Windows.Forms.Button();
			this.rbFrmVerif = new System.Windows.Forms.RadioButton();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.btInterface = new System.Windows.Forms.Button();
			this.label17 = new System.Windows.Forms.Label();
			this.cbTypeEnvoi = new System.Windows.Forms.ComboBox();
			this.btImport = new System.Windows.Forms.Button();
			this.labelImportFiness = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btQuitter = new System.Windows.Forms.Button();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbFiness = new System.Windows.Forms.RadioButton();
			this.rbPersoSIH = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cbAnnee = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbTrimestre = new System.Windows.Forms.ComboBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label12 = new System.Windows.Forms.Label();
			this.tbFINESS1 = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.tbFINESS2 = new System.Windows.Forms.TextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.lblStatut = new System.Windows.Forms.Label();
			this.mnuParam = new System.Windows.Forms.MenuItem();
			this.groupBox9.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuMenu,
																					  this.menuItem1});
			// 
			// mnuMenu
			// 
			this.mnuMenu.Index = 0;
			this.mnuMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuParam,
																					this.menuItem2});
			this.mnuMenu.Text = StringResources.StringTable.ds(18056);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = StringResources.StringTable.ds(18074);
			this.menuItem2.Click += new System.EventHandler(this.QuitterClick);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuManuel,
																					  this.mnuApropos});
			this.menuItem1.Text = StringResources.StringTable.ds(18092);
			// 
			// mnuManuel
			// 
			this.mnuManuel.Index = 0;
			this.mnuManuel.Text = StringResources.StringTable.ds(18104);
			this.mnuManuel.Click += new System.EventHandler(this.mnuManuel_Click);
			// 
			// mnuApropos
			// 
			this.mnuApropos.Index = 1;
			this.mnuApropos.Text = StringResources.StringTable.ds(18148);
			this.mnuApropos.Click += new System.EventHandler(this.mnuApropos_Click);
			// 
			// btnEnvoi
			// 
			this.btnEnvoi.Location = new System.Drawing.Point(160, 24);
			this.btnEnvoi.Name = StringResources.StringTable.ds(18168);
			this.btnEnvoi.Size = new System.Drawing.Size(149, 23);
			this.btnEnvoi.TabIndex = 0;
			this.btnEnvoi.Text = StringResources.StringTable.ds(18186);
			this.btnEnvoi.Click += new System.EventHandler(this.btnEnvoi_Click);
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this.rbFrmSaisie);
			this.groupBox9.Controls.Add(this.groupBox8);
			this.groupBox9.Controls.Add(this.rbFrmVerif);
			this.groupBox9.Controls.Add(this.groupBox10);
			this.groupBox9.Controls.Add(this.labelImportFiness);
			this.groupBox9.Font = new System.Drawing.Font(StringResources.StringTable.ds(18214), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox9.Location = new System.Drawing.Point(0, 136);
			this.groupBox9.Name = StringResources.StringTable.ds(18228);
			this.groupBox9.Size = new System.Drawing.Size(792, 305);
			this.groupBox9.TabIndex = 1;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = StringResources.StringTable.ds(18244);
			// 
			// rbFrmSaisie
			// 
			this.rbFrmSaisie.Location = new System.Drawing.Point(32, 184);
			this.rbFrmSaisie.Name = StringResources.StringTable.ds(18450);
			this.rbFrmSaisie.Size = new System.Drawing.Size(56, 24);
			this.rbFrmSaisie.TabIndex = 3;
			this.rbFrmSaisie.Text = StringResources.StringTable.ds(18472);
			this.rbFrmSaisie.CheckedChanged += new System.EventHandler(this.rbFrmSaisie_CheckedChanged);
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.groupBox1);
			this.groupBox8.Location = new System.Drawing.Point(24, 192);
			this.groupBox8.Name = StringResources.StringTable.ds(18488);
			this.groupBox8.Size = new System.Drawing.Size(728, 88);
			this.groupBox8.TabIndex = 1;
			this.groupBox8.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnSaisie);
			this.groupBox1.Location = new System.Drawing.Point(16, 24);
			this.groupBox1.Name = StringResources.StringTable.ds(18510);
			this.groupBox1.Size = new System.Drawing.Size(696, 56);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = StringResources.StringTable.ds(18532);
			// 
			// btnSaisie
			// 
			this.btnSaisie.Location = new System.Drawing.Point(286, 24);
			this.btnSaisie.Name = StringResources.StringTable.ds(18692);
			this.btnSaisie.Size = new System.Drawing.Size(149, 23);
			this.btnSaisie.TabIndex = 0;
			this.btnSaisie.Text = StringResources.StringTable.ds(18714);
			this.btnSaisie.Click += new System.EventHandler(this.btInterface_Click);
			// 
			// rbFrmVerif
			// 
			this.rbFrmVerif.Checked = true;
			this.rbFrmVerif.Location = new System.Drawing.Point(32, 24);
			this.rbFrmVerif.Name = StringResources.StringTable.ds(18730);
			this.rbFrmVerif.Size = new System.Drawing.Size(88, 24);
			this.rbFrmVerif.TabIndex = 2;
			this.rbFrmVerif.TabStop = true;
			this.rbFrmVerif.Text = StringResources.StringTable.ds(18752);
			this.rbFrmVerif.CheckedChanged += new System.EventHandler(this.rbFrmVerif_CheckedChanged);
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this.groupBox6);
			this.groupBox10.Location = new System.Drawing.Point(24, 32);
			this.groupBox10.Name = StringResources.StringTable.ds(18778);
			this.groupBox10.Size = new System.Drawing.Size(728, 128);
			this.groupBox10.TabIndex = 0;
			this.groupBox10.TabStop = false;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.btInterface);
			this.groupBox6.Controls.Add(this.label17);
			this.groupBox6.Controls.Add(this.cbTypeEnvoi);
			this.groupBox6.Controls.Add(this.btImport);
			this.groupBox6.Location = new System.Drawing.Point(16, 24);
			this.groupBox6.Name = StringResources.StringTable.ds(18800);
			this.groupBox6.Size = new System.Drawing.Size(696, 96);
			this.groupBox6.TabIndex = 0;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = StringResources.StringTable.ds(18822);
			// 
			// btInterface
			// 
			this.btInterface.Location = new System.Drawing.Point(512, 64);
			this.btInterface.Name = StringResources.StringTable.ds(19070);
			this.btInterface.Size = new System.Drawing.Size(149, 23);
			this.btInterface.TabIndex = 2;
			this.btInterface.Text = StringResources.StringTable.ds(19088);
			this.btInterface.Click += new System.EventHandler(this.btInterface_Click);
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(8, 25);
			this.label17.Name = StringResources.StringTable.ds(19104);
			this.label17.Size = new System.Drawing.Size(128, 23);
			this.label17.TabIndex = 3;
			this.label17.Text = StringResources.StringTable.ds(19120);
			// 
			// cbTypeEnvoi
			// 
			this.cbTypeEnvoi.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTypeEnvoi.Location = new System.Drawing.Point(136, 25);
			this.cbTypeEnvoi.Name = StringResources.StringTable.ds(19164);
			this.cbTypeEnvoi.Size = new System.Drawing.Size(528, 22);
			this.cbTypeEnvoi.TabIndex = 0;
			// 
			// btImport
			// 
			this.btImport.Location = new System.Drawing.Point(136, 64);
			this.btImport.Name = StringResources.StringTable.ds(19188);
			this.btImport.Size = new System.Drawing.Size(149, 23);
			this.btImport.TabIndex = 1;
			this.btImport.Text = StringResources.StringTable.ds(19210);
			this.btImport.Click += new System.EventHandler(this.btImport_Click);
			// 
			// labelImportFiness
			// 
			this.labelImportFiness.Font = new System.Drawing.Font(StringResources.StringTable.ds(19230), 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelImportFiness.Location = new System.Drawing.Point(368, 168);
			this.labelImportFiness.Name = StringResources.StringTable.ds(19244);
			this.labelImportFiness.Size = new System.Drawing.Size(40, 23);
			this.labelImportFiness.TabIndex = 4;
			this.labelImportFiness.Text = StringResources.StringTable.ds(19260);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.btnCreate);
			this.groupBox4.Controls.Add(this.btnEnvoi);
			this.groupBox4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox4.Font = new System.Drawing.Font(StringResources.StringTable.ds(19268), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox4.Location = new System.Drawing.Point(0, 438);
			this.groupBox4.Name = StringResources.StringTable.ds(19282);
			this.groupBox4.Size = new System.Drawing.Size(792, 107);
			this.groupBox4.TabIndex = 2;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = StringResources.StringTable.ds(19304);
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(536, 24);
			this.btnCreate.Name = StringResources.StringTable.ds(19514);
			this.btnCreate.Size = new System.Drawing.Size(149, 23);
			this.btnCreate.TabIndex = 1;
			this.btnCreate.Text = StringResources.StringTable.ds(19542);
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btQuitter
			// 
			this.btQuitter.Font = new System.Drawing.Font(StringResources.StringTable.ds(19594), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btQuitter.Location = new System.Drawing.Point(624, 512);
			this.btQuitter.Name = StringResources.StringTable.ds(19608);
			this.btQuitter.Size = new System.Drawing.Size(120, 23);
			this.btQuitter.TabIndex = 3;
			this.btQuitter.Text = StringResources.StringTable.ds(19632);
			this.btQuitter.Click += new System.EventHandler(this.QuitterClick);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.groupBox2);
			this.groupBox7.Controls.Add(this.groupBox3);
			this.groupBox7.Controls.Add(this.groupBox5);
			this.groupBox7.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox7.Font = new System.Drawing.Font(StringResources.StringTable.ds(19650), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox7.Location = new System.Drawing.Point(0, 0);
			this.groupBox7.Name = StringResources.StringTable.ds(19664);
			this.groupBox7.Size = new System.Drawing.Size(792, 138);
			this.groupBox7.TabIndex = 0;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = StringResources.StringTable.ds(19684);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbFiness);
			this.groupBox2.Controls.Add(this.rbPersoSIH);
			this.groupBox2.Location = new System.Drawing.Point(16, 16);
			this.groupBox2.Name = StringResources.StringTable.ds(19842);
			this.groupBox2.Size = new System.Drawing.Size(176, 96);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = StringResources.StringTable.ds(19864);
			// 
			// rbFiness
			// 
			this.rbFiness.Location = new System.Drawing.Point(16, 56);
			this.rbFiness.Name = StringResources.StringTable.ds(19918);
			this.rbFiness.Size = new System.Drawing.Size(104, 24);
			this.rbFiness.TabIndex = 1;
			this.rbFiness.Text = StringResources.StringTable.ds(19934);
			this.rbFiness.CheckedChanged += new System.EventHandler(this.rbFiness_CheckedChanged);
			// 
			// rbPersoSIH
			// 
			this.rbPersoSIH.Checked = true;
			this.rbPersoSIH.Location = new System.Drawing.Point(16, 24);
			this.rbPersoSIH.Name = StringResources.StringTable.ds(19950);
			this.rbPersoSIH.Size = new System.Drawing.Size(104, 24);
			this.rbPersoSIH.TabIndex = 0;
			this.rbPersoSIH.TabStop = true;
			this.rbPersoSIH.Text = StringResources.StringTable.ds(19966);
			this.rbPersoSIH.CheckedChanged += new System.EventHandler(this.rbPersoSIH_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.cbAnnee);
			this.groupBox3.Controls.Add(this.label5);
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Controls.Add(this.cbTrimestre);
			this.groupBox3.Location = new System.Drawing.Point(504, 16);
			this.groupBox3.Name = StringResources.StringTable.ds(19982);
			this.groupBox3.Size = new System.Drawing.Size(264, 96);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = StringResources.StringTable.ds(20006);
			// 
			// cbAnnee
			// 
			this.cbAnnee.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAnnee.Location = new System.Drawing.Point(80, 20);
			this.cbAnnee.Name = StringResources.StringTable.ds(20052);
			this.cbAnnee.Size = new System.Drawing.Size(176, 22);
			this.cbAnnee.TabIndex = 0;
			this.cbAnnee.Leave += new System.EventHandler(this.cbAnnee_Leave);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 12);
			this.label5.Name = StringResources.StringTable.ds(20076);
			this.label5.Size = new System.Drawing.Size(72, 32);
			this.label5.TabIndex = 2;
			this.label5.Text = StringResources.StringTable.ds(20092);
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 48);
			this.label6.Name = StringResources.StringTable.ds(20110);
			this.label6.Size = new System.Drawing.Size(72, 32);
			this.label6.TabIndex = 3;
			this.label6.Text = StringResources.StringTable.ds(20126);
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbTrimestre
			// 
			this.cbTrimestre.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTrimestre.Location = new System.Drawing.Point(80, 56);
			this.cbTrimestre.Name = StringResources.StringTable.ds(20140);
			this.cbTrimestre.Size = new System.Drawing.Size(176, 22);
			this.cbTrimestre.TabIndex = 1;
			this.cbTrimestre.Leave += new System.EventHandler(this.cbTrimestre_Leave);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label12);
			this.groupBox5.Controls.Add(this.tbFINESS1);
			this.groupBox5.Controls.Add(this.label13);
			this.groupBox5.Controls.Add(this.tbFINESS2);
			this.groupBox5.Location = new System.Drawing.Point(200, 16);
			this.groupBox5.Name = StringResources.StringTable.ds(20160);
			this.groupBox5.Size = new System.Drawing.Size(296, 96);
			this.groupBox5.TabIndex = 1;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = StringResources.StringTable.ds(20182);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(16, 16);
			this.label12.Name = StringResources.StringTable.ds(20204);
			this.label12.Size = new System.Drawing.Size(120, 32);
			this.label12.TabIndex = 2;
			this.label12.Text = StringResources.StringTable.ds(20220);
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbFINESS1
			// 
			this.tbFINESS1.Location = new System.Drawing.Point(144, 24);
			this.tbFINESS1.MaxLength = 9;
			this.tbFINESS1.Name = StringResources.StringTable.ds(20256);
			this.tbFINESS1.Size = new System.Drawing.Size(144, 20);
			this.tbFINESS1.TabIndex = 0;
			this.tbFINESS1.Leave += new System.EventHandler(this.tbFINESS1_Leave);
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(16, 48);
			this.label13.Name = StringResources.StringTable.ds(20280);
			this.label13.Size = new System.Drawing.Size(120, 32);
			this.label13.TabIndex = 3;
			this.label13.Text = StringResources.StringTable.ds(20296);
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbFINESS2
			// 
			this.tbFINESS2.Location = new System.Drawing.Point(144, 56);
			this.tbFINESS2.MaxLength = 9;
			this.tbFINESS2.Name = StringResources.StringTable.ds(20338);
			this.tbFINESS2.Size = new System.Drawing.Size(144, 20);
			this.tbFINESS2.TabIndex = 1;
			this.tbFINESS2.Leave += new System.EventHandler(this.tbFINESS2_Leave);
			// 
			// lblStatut
			// 
			this.lblStatut.Font = new System.Drawing.Font(StringResources.StringTable.ds(20362), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblStatut.ForeColor = System.Drawing.Color.Red;
			this.lblStatut.Location = new System.Drawing.Point(16, 520);
			this.lblStatut.Name = StringResources.StringTable.ds(20376);
			this.lblStatut.Size = new System.Drawing.Size(496, 23);
			this.lblStatut.TabIndex = 4;
			this.lblStatut.Text = StringResources.StringTable.ds(20392);
			// 
			// mnuParam
			// 
			this.mnuParam.Index = 0;
			this.mnuParam.Text = StringResources.StringTable.ds(20570);
			this.mnuParam.Click += new System.EventHandler(this.ParametreClick);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(230)), ((System.Byte)(150)));
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.lblStatut);
			this.Controls.Add(this.groupBox7);
			this.Controls.Add(this.btQuitter);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox9);
			this.Font = new System.Drawing.Font(StringResources.StringTable.ds(20628), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResources.StringTable.ds(20642))));
			this.IsMdiContainer = true;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = StringResources.StringTable.ds(20666);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = StringResources.StringTable.ds(20680);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox9.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The STAThread attribute on Main gives the message loop the single-threaded apartment
			// that the file and folder dialogs need.
			Application.Run(new Form1());
		}

		#region Evenements Formulaire Psy
		/// <summary>
		/// Sets up services and paths, verifies the configuration files, then fills the controls
		/// from reference files and stored parameters; a failed check ends the application.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Opens the parameter window when the work-directory setting is empty, when the
			// AfficheParam flag is set, or when that directory or any of five subfolders under it
			// is missing. ParametreClick shows the window without waiting, so loading continues at
			// once.
			if ((Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail== string.Empty) || (FICHSUP_PSY.Properties.Settings.Default.AfficheParam ) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail)) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail+StringResources.StringTable.ds(20706))) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail+StringResources.StringTable.ds(20718))) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail+StringResources.StringTable.ds(20738))) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail+StringResources.StringTable.ds(20756))) || (! Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail+StringResources.StringTable.ds(20776))))
				ParametreClick(this, null);
			// Util resolves the paths and creates the metier and database objects; the fields
			// below copy its references so the handlers do not go through _oUtil.
			_oUtil = new FICHSUP_PSY.Classe.Util();
			_oMet = _oUtil._oMet;
			_oTrtBD = _oUtil._oTrtBD;
			_PathWorkApp = _oUtil._PathWorkApp;
			_PathApplication = _oUtil._PathApplication;
			_RepertoireFinalArchive = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireSauvegarde;
			// When the stored version differs from Util's version, the new version is saved and
			// the reference files are copied from the application folder to the work folder, so
			// the copy runs once per version change. The copy uses the paths Util resolved above.
			if (FICHSUP_PSY.Properties.Settings.Default.Version != _oUtil._Version)
			{
				FICHSUP_PSY.Properties.Settings.Default.Version = _oUtil._Version;
				FICHSUP_PSY.Properties.Settings.Default.Save();
				// A work-directory setting that points to a missing folder is replaced by a folder
				// under the user's ApplicationData.
				if (!Directory.Exists (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail))
					Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail = 
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringResources.StringTable.ds(20796);
				_oUtil.CopierRefVersNouveauRepertoire(_oUtil._PathApplication, _oUtil._PathWorkApp);
			}

			try
			{
				string Version;
				// Returns the list of configuration files and outputs the code and the expected
				// version; null means a message has already been shown.
				String[] ArrayPath = InfoCfgAppliDB(out _Finess, out Version);
				if (ArrayPath == null)
				{
					Application.Exit();
					return;
				}
				// The version computed from the listed files must match the expected one before
				// any control is filled.
				if (!VerifIntegriteVersion(ArrayPath, Version))
				{
					Application.Exit();
					return;
				}
				// Import mode is the starting state: the import group is enabled and the entry
				// group disabled, matching rbFrmVerif, which is checked by default.
				groupBox6.Enabled = true;
				groupBox1.Enabled = false;
				// Order matters: the combos are filled from reference files first so that
				// LoadParamAnnee and LoadParamTrimestre can select the stored values, and the
				// title is written last from the stored parameters.
				cbAnneeLoad();
				cbTrimestreLoad();
				LoadParamFinessJ();
				LoadParamFinessG();
				LoadParamAnnee();
				LoadParamTrimestre();
				LoadParamSourceFichiers();
				cbTypeEnvoiLoad();
				Ecrit_Titre(_Finess);
			}
			catch (System.Configuration.ConfigurationException oex)
			{
				// A configuration error ends the application; any other exception only shows a
				// warning and leaves the form open.
				MessageBox.Show(oex.GetBaseException().GetType() + StringResources.StringTable.ds(20834) +
					oex.GetBaseException().Message, StringResources.StringTable.ds(20844), MessageBoxButtons.OK,MessageBoxIcon.Warning);
				Application.Exit();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(20860) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(20870),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Shared by the menu item and the quit button.
		/// </summary>
		private void QuitterClick(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Titre takes whichever code matches the checked source radio. A first code that passes
		/// VerifFmtFiness is stored and the title rebuilt; a FormatException clears the box and
		/// stores an empty value.
		/// </summary>
		private void tbFINESS1_Leave(object sender, System.EventArgs e)
		{
			FICHSUP_PSY.Format.XmlFormatter ConfTB = new FICHSUP_PSY.Format.XmlFormatter();
			string Titre = StringResources.StringTable.ds(20886);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				// VerifFmtFiness returns a boolean and can also throw FormatException; when it
				// returns false without throwing, nothing is stored and the title is left
				// unchanged.
				if (ConfTB.VerifFmtFiness(tbFINESS1.Text))
				{
					_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(20908), tbFINESS1.Text);
					Text = _oMet.EcritTitre(Application.ProductName,Titre, 
						cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(),_Finess);
				}
			}
			catch (System.FormatException fex)
			{
				// The box and the stored value are both cleared so that the rejected code is not
				// reloaded at the next start.
				tbFINESS1.Text = "";
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(20926),"");
				MessageBox.Show(fex.GetBaseException().GetType() + StringResources.StringTable.ds(20944) +
					fex.GetBaseException().Message + StringResources.StringTable.ds(20954), StringResources.StringTable.ds(21060),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21076) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(21086),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}	
		}

		/// <summary>
		/// Same steps as tbFINESS1_Leave for the second code, under its own parameter name.
		/// </summary>
		private void tbFINESS2_Leave(object sender, System.EventArgs e)
		{
			FICHSUP_PSY.Format.XmlFormatter ConfTB = new FICHSUP_PSY.Format.XmlFormatter();
			string Titre = StringResources.StringTable.ds(21102);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				if (ConfTB.VerifFmtFiness(tbFINESS2.Text))
				{
					_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21124), tbFINESS2.Text);
					Text = _oMet.EcritTitre(Application.ProductName,Titre, 
						cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(),_Finess);
				}
			}
			catch (System.FormatException fex)
			{
				tbFINESS2.Text = "";
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21142), "");
				MessageBox.Show(fex.GetBaseException().GetType() + StringResources.StringTable.ds(21160) +
					fex.GetBaseException().Message + StringResources.StringTable.ds(21170), StringResources.StringTable.ds(21282),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21298) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(21308),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}	
		}

		/// <summary>
		/// Stores the selected index rather than the value; LoadParamAnnee reads it back as an
		/// index. If the third entry is selected, "2" is stored and the next load sets
		/// SelectedIndex to 2.
		/// </summary>
		private void cbAnnee_Leave(object sender, System.EventArgs e)
		{
			string Titre = StringResources.StringTable.ds(21324);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				// The year is stored by position, so changing the order of the reference list
				// changes which year a stored value restores.
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21346),cbAnnee.SelectedIndex.ToString());
				Text = _oMet.EcritTitre(Application.ProductName,Titre, 
					cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(),_Finess);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21364) +
					ex.GetBaseException().Message,StringResources.StringTable.ds(21374),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Stores the displayed text; LoadParamTrimestre assigns that text back to the combo, so it
		/// only restores a selection when the text matches an item.
		/// </summary>
		private void cbTrimestre_Leave(object sender, System.EventArgs e)
		{
			string Titre = StringResources.StringTable.ds(21390);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21412), cbTrimestre.Text);
				Text = _oMet.EcritTitre(Application.ProductName, Titre, 
					cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(), _Finess);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21426) +
					ex.GetBaseException().Message,StringResources.StringTable.ds(21436),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Stores a fixed marker value for this source, which LoadParamSourceFichiers compares at
		/// the next load, then rebuilds the title from the code of the radio that is now checked.
		/// </summary>
		private void rbPersoSIH_CheckedChanged(object sender, System.EventArgs e)
		{
			string Titre = StringResources.StringTable.ds(21452);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21474), StringResources.StringTable.ds(21490));
				Text = _oMet.EcritTitre(Application.ProductName, Titre, 
					cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(), _Finess);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21500) +
					ex.GetBaseException().Message,StringResources.StringTable.ds(21510),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Counterpart of rbPersoSIH_CheckedChanged with the other marker value.
		/// </summary>
		private void rbFiness_CheckedChanged(object sender, System.EventArgs e)
		{
			string Titre = StringResources.StringTable.ds(21526);
			if (rbPersoSIH.Checked)
				Titre = tbFINESS1.Text;
			else if (rbFiness.Checked)
				Titre = tbFINESS2.Text;
			try
			{
				_oTrtBD.CopieDataToBDD(StringResources.StringTable.ds(21548), StringResources.StringTable.ds(21564));
				Text = _oMet.EcritTitre(Application.ProductName, Titre, 
					cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString(), _Finess);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(21574) +
					ex.GetBaseException().Message,StringResources.StringTable.ds(21584),MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Import mode: the type, import and entry-form buttons in groupBox6 are usable and
		/// btnSaisie is not.
		/// </summary>
		private void rbFrmVerif_CheckedChanged(object sender, System.EventArgs e)
		{
			groupBox6.Enabled = true;
			groupBox1.Enabled = false;
		}

		/// <summary>
		/// Imports a user-chosen file for the selected type. Both codes are checked, the file is
		/// numbered, optionally split and compared, validated and reported, then loaded into a
		/// table named from the type, given the combo period and grouped. The user can stop after
		/// any error report.
		/// </summary>
		private void btImport_Click(object sender, System.EventArgs e)
		{
			FICHSUP_PSY.Format.XmlFormatter ValFormat = new FICHSUP_PSY.Format.XmlFormatter();
			// These four paths, and the others built from AppSettings below, are the work folder
			// followed by the configured relative value.
			string cheminTypes = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(21600)];
			string cheminImport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(21622)];
			string cheminParam = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(21638)];
			string cheminRapport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(21656)];
			string nomTableTypes = StringResources.StringTable.ds(21670);
			string paramDecoupe = StringResources.StringTable.ds(21688);
			string paramComp1 = StringResources.StringTable.ds(21704);
			string paramComp2 = StringResources.StringTable.ds(21722);
			string colonneCle = StringResources.StringTable.ds(21754);
			// Column positions in a type row: 0 holds the label shown in titles and messages, and
			// 3 holds the AppSettings key of the type's format file, which is also used in
			// work-file names.
			int indexLibelle = 0;
			int indexConfig = 3;
			// Only types in this one-entry list take the split-and-compare path at 850.
			string[] typesDecoupes = new string[] { StringResources.StringTable.ds(21776) };
			string MaVersionProduit = Application.ProductName + StringResources.StringTable.ds(21786) + Application.ProductVersion;
			int nbLignes, nbAvert, nbErreurs;
			try
			{
				try
				{
					// Only the exception matters here; the boolean result is ignored, and a
					// FormatException is rethrown with a message naming the first code.
					ValFormat.VerifFmtFiness(tbFINESS1.Text);
				}
				catch (System.FormatException fex)
				{
					throw new System.Exception(StringResources.StringTable.ds(21792) + Environment.NewLine + fex.Message);
				}
				try
				{
					ValFormat.VerifFmtFiness(tbFINESS2.Text);
				}
				catch (System.FormatException fex)
				{
					throw new System.Exception(StringResources.StringTable.ds(21874) + Environment.NewLine + fex.Message);
				}
				DataTable tableTypes = ValFormat.ReadXmlToDatatable(cheminTypes, nomTableTypes);
				// Rows.Find needs a primary key; without one it throws MissingPrimaryKeyException.
				tableTypes.PrimaryKey = new DataColumn[] { tableTypes.Columns[colonneCle] };
				string typeChoisi = cbTypeEnvoi.SelectedValue.ToString();
				// An empty type value stops the import before any file is touched.
				if (typeChoisi == "" || typeChoisi == null)
					throw new System.Exception(StringResources.StringTable.ds(21962));
				// Find returns null when no row has this key, which is turned into an error naming
				// the type.
				DataRow ligneType = tableTypes.Rows.Find(typeChoisi);
				if (ligneType == null)
					throw new NullReferenceException(StringResources.StringTable.ds(22052) + typeChoisi + StringResources.StringTable.ds(22078));
				this.openFileDialog1.InitialDirectory = StringResources.StringTable.ds(22110);
				this.openFileDialog1.Filter = StringResources.StringTable.ds(22116);
				this.openFileDialog1.AddExtension = true;
				this.openFileDialog1.CheckPathExists = true;
				this.openFileDialog1.Title = StringResources.StringTable.ds(22174) + ligneType.ItemArray[indexLibelle];
				string cleConfig = ligneType.ItemArray[indexConfig].ToString();
				string cheminFormat = _PathWorkApp + ConfigurationSettings.AppSettings[cleConfig];
				string repTravail = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(22232)];
				string fichierValid = repTravail + StringResources.StringTable.ds(22242) + cleConfig + StringResources.StringTable.ds(22248);
				string fichierSortie = repTravail + StringResources.StringTable.ds(22282) + cleConfig + StringResources.StringTable.ds(22288);
				string nomTableFormat = StringResources.StringTable.ds(22308);
				// Field positions used by the interpreter (type 2, code 5) and by GroupTable
				// (group 6); posDebut 0 is passed to the null-field updates and to grouping.
				int posType = 2;
				int posCode = 5;
				int posGroupe = 6;
				int posDebut = 0;
				// Starts true and becomes false only on the split path at 853; the value reaches
				// CompParamFic and InterpretValidFic.
				bool bEntete = true;
				string cheminControle = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(22322)];
				char Delim = '|';
				// The raw import table is a string-table prefix followed by the type key.
				string nomTable = StringResources.StringTable.ds(22338) + typeChoisi;
				string[] tablesImport = new string[] { nomTable };
				// The four arrays are parallel: the table at index i is loaded from file i using
				// format file i and format table i.
				string[] fichiersImport = new string[] { repTravail + StringResources.StringTable.ds(22348) + cleConfig + StringResources.StringTable.ds(22354) };
				string[] formatsImport = new string[] { cheminFormat };
				string[] tablesFormat = new string[] { nomTableFormat };
				// Cancelling the dialog changes nothing on disk and only shows a message.
				if (DialogResult.OK == openFileDialog1.ShowDialog())
				{
					// The work folder and the report's folder are reinitialised before new files
					// are written. The report path must contain the string-table separator,
					// otherwise Substring receives -1 and throws.
					_oMet.ReinitDir(repTravail);
					_oMet.ReinitDir(cheminRapport.Substring(0, cheminRapport.LastIndexOf(StringResources.StringTable.ds(22374))));
					string fichierNumerote = cheminImport + StringResources.StringTable.ds(22380);
					// The chosen file is rewritten with sequence numbers to fichierNumerote, and
					// the later steps read that copy.
					_oMet.AjoutNumSeq(openFileDialog1.FileName, fichierNumerote);
					if (_oMet.bCompListe(typeChoisi, typesDecoupes))
					{
						// The counts from DecoupFic are overwritten by CompParamFic; only the
						// compare step's error count is tested.
						_oMet.DecoupFic(_PathWorkApp, MaVersionProduit, fichierNumerote, cheminImport, cheminRapport, cheminFormat, nomTableFormat, paramDecoupe, out nbLignes, out nbAvert, out nbErreurs);
						bEntete = false;
						_oMet.CompParamFic(_PathWorkApp, cheminImport, cheminParam, cheminRapport, MaVersionProduit, cheminFormat, nomTableFormat, paramComp1, paramComp2, paramDecoupe, out nbLignes, out nbAvert, out nbErreurs, bEntete);
						if (nbErreurs > 0)
						{
							// Process.Start opens the report with its associated program and
							// blocks until that program exits, then the user chooses whether to
							// continue.
							Process.Start(cheminRapport).WaitForExit();
							if (MessageBox.Show(StringResources.StringTable.ds(22420), StringResources.StringTable.ds(22556) + ligneType.ItemArray[indexLibelle], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
							{
								// Answering No stops before the database is touched; the work
								// files already written stay on disk.
								MessageBox.Show(StringResources.StringTable.ds(22606) + ligneType.ItemArray[indexLibelle] + StringResources.StringTable.ds(22658));
								return;
							}
						}
					}
					else
					{
						// For types that are not split, the numbered file itself becomes the input
						// to validation in place of the parameter file.
						cheminParam = fichierNumerote;
					}
					// ControlValidFic produces the validation file and the counts;
					// InterpretValidFic turns them into the report at cheminRapport.
					ValFormat.ControlValidFic(cheminFormat, cheminParam, fichierValid, fichierSortie, cheminControle, out nbLignes, out nbAvert, out nbErreurs);
					ValFormat.InterpretValidFic(_PathWorkApp, MaVersionProduit, fichierValid, cheminRapport, Delim, posType, posCode, cheminFormat, nomTableFormat, nbLignes, nbAvert, nbErreurs, bEntete);
					if (nbErreurs > 0)
					{
						Process.Start(cheminRapport).WaitForExit();
						if (MessageBox.Show(StringResources.StringTable.ds(22680), StringResources.StringTable.ds(22810) + ligneType.ItemArray[indexLibelle], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							MessageBox.Show(StringResources.StringTable.ds(22860) + ligneType.ItemArray[indexLibelle] + StringResources.StringTable.ds(22912));
							return;
						}
					}
					// Loads the raw table, then fills empty fields according to the format file.
					_oTrtBD.ImportFicBDD(_PathWorkApp, tablesImport, fichiersImport, formatsImport, tablesFormat, null);
					_oTrtBD.MAJChampsNull(_PathWorkApp, nomTable, cheminFormat, nomTableFormat, posDebut, null);
					// For one specific type the raw table is aggregated by AgregRPA, and the
					// remaining steps switch to another table, type key and format file.
					if (typeChoisi == StringResources.StringTable.ds(22934))
					{
						_oTrtBD.AgregRPA(_PathWorkApp, nomTable);
						nomTable = StringResources.StringTable.ds(22944);
						typeChoisi = StringResources.StringTable.ds(22956);
						cheminFormat = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(22966)];
					}
					// The period comes from the current combo values, not from the stored
					// parameters.
					_oTrtBD.MAJPeriode(_PathWorkApp, nomTable, cbAnnee.SelectedValue.ToString(), cbTrimestre.SelectedValue.ToString());
					// GroupTable writes into the table named by typeChoisi, and the second
					// null-field pass at 891 runs on that grouped table with an extra argument.
					_oTrtBD.GroupTable(_PathWorkApp, nomTable, typeChoisi, nomTableFormat, cheminFormat, cheminRapport, posGroupe, posDebut);
					_oTrtBD.MAJChampsNull(_PathWorkApp, typeChoisi, cheminFormat, nomTableFormat, posDebut, StringResources.StringTable.ds(22976));
					MessageBox.Show(StringResources.StringTable.ds(22988));
				}
				else
				{
					MessageBox.Show(StringResources.StringTable.ds(23032));
				}
			}
			catch(System.Exception ex)
			{
				// Every failure, including the wrapped code errors and a missing type row, ends in
				// this one message; steps already done are not undone here.
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(23074) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(23084));
			}
		}

		/// <summary>
		/// Entry mode: the inverse of rbFrmVerif_CheckedChanged.
		/// </summary>
		private void rbFrmSaisie_CheckedChanged(object sender, System.EventArgs e)
		{
			groupBox6.Enabled = false;
			groupBox1.Enabled = true;
		}

		/// <summary>
		/// Handles both btInterface and btnSaisie. It opens the entry form modally with the work
		/// folder, four combo names, three file names, the configured paths and four stored
		/// parameters.
		/// </summary>
		private void btInterface_Click(object sender, System.EventArgs e)
		{
			string Fichparam = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23126)];
			string cheminXmlSaisie = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23136)];
			string fichierLargeurs = StringResources.StringTable.ds(23158);
			string fichierDefine = StringResources.StringTable.ds(23172);
			string fichierSaisie = StringResources.StringTable.ds(23190);
			string[] MyArrayCombo = new string[4] ;
					MyArrayCombo[0]=StringResources.StringTable.ds(23200);
					MyArrayCombo[1]=StringResources.StringTable.ds(23222);
					MyArrayCombo[2]=StringResources.StringTable.ds(23240);
					MyArrayCombo[3]=StringResources.StringTable.ds(23260);
			int nbCombo = 3;
			// These parameter reads come before the try, so their exceptions are not caught by
			// this handler.
			string param1 = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(23284));
			string param2 = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(23302));
			string param3 = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(23320));
			string param4 = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(23338));
			try 
			{
				// The stored values are passed in the order param3, param4, param1, param2.
				FICHSUP_PSY.Interface_graphique.ISaisie frmSaisie = new FICHSUP_PSY.Interface_graphique.ISaisie(
					_PathWorkApp, MyArrayCombo, fichierSaisie,
					param3, param4, param1, param2,
					Fichparam, fichierLargeurs, cheminXmlSaisie, fichierDefine, nbCombo);
				frmSaisie.ShowDialog();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show (ex.GetBaseException().GetType() + StringResources.StringTable.ds(23352) +
					ex.GetBaseException().Message);  
			}
		}

		/// <summary>
		/// Builds a fixed-width file for one fixed type from a database query, validates it, packs
		/// it with CreerArchive, sends it through the ePOP3 client after a login prompt, and keeps
		/// a timestamped copy of the archive.
		/// </summary>
		private void btnEnvoi_Click(object sender, System.EventArgs e)
		{
			FICHSUP_PSY.Format.XmlFormatter ValFormat = new FICHSUP_PSY.Format.XmlFormatter();
			FICHSUP.Fichiers.CFichierText FichierText = new FICHSUP.Fichiers.CFichierText();
			string fichierTemp = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23414)];
			// Makes sure a subfolder of the work folder exists before any file is written.
			if (!Directory.Exists(_PathWorkApp + StringResources.StringTable.ds(23430)))
				Directory.CreateDirectory(_PathWorkApp + StringResources.StringTable.ds(23450));
			string cheminRapport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23470)];
			string cheminFormat = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23486)];
			string cheminTypes = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23504)];
			string MaVersionProduit = Application.ProductName + StringResources.StringTable.ds(23526) + Application.ProductVersion;
			string repControle = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23532)];
			string repExport = "";
			// Folder part of the report path; this Substring also needs the separator to be
			// present.
			string repRapport = cheminRapport.Substring(0, cheminRapport.LastIndexOf(StringResources.StringTable.ds(23542)));
			string cheminControle = "";
			int nbLignes = 0, nbAvert = 0, nbErreurs = 0;
			string nomTableFormat = StringResources.StringTable.ds(23646);
			string nomTableTypes = StringResources.StringTable.ds(23660);
			int posCode = 5;
			// The field widths are read from column 0 of the format table, and column 2 of the
			// type row supplies the export file's suffix.
			int indexTaille = 0;
			int posType = 2;
			int indexLibelle = 0;
			int indexConfig = 3;
			int indexType = 2;
			string typeFichier = StringResources.StringTable.ds(23678);
			int nbLignesFichier;
			bool bEntete = false;
			char Delim = '|';
			try
			{
				// A null table is turned into an error that names the file that could not be read.
				DataTable tableTypes = ValFormat.ReadXmlToDatatable(cheminTypes, nomTableTypes);
				if (tableTypes == null)
					throw new NullReferenceException(StringResources.StringTable.ds(23688) + cheminTypes);
				DataTable tableFormat = ValFormat.ReadXmlToDatatable(cheminFormat, nomTableFormat);
				if (tableFormat == null)
					throw new NullReferenceException(StringResources.StringTable.ds(23764) + cheminFormat);
				string colonneCle = StringResources.StringTable.ds(23840);
				tableTypes.PrimaryKey = new DataColumn[] { tableTypes.Columns[colonneCle] };
				DataRow ligneType = tableTypes.Rows.Find(typeFichier);
				string cleConfig = ligneType.ItemArray[indexConfig].ToString();
				string fichierValid = repControle + StringResources.StringTable.ds(23862) + cleConfig + StringResources.StringTable.ds(23868);
				// One width per row of the format table, in row order; RemplirFichierFixe uses
				// them to lay out each fixed-width line.
				int[] taillesChamps = _oMet.RecupListTailleChamps(tableFormat, indexTaille);
				// The report folder is created, and the export folder is deleted and then created
				// again so it starts empty. Each helper returns false on failure, which becomes an
				// exception here.
				if (!_oMet.CreateFolder(repRapport))
					throw new System.Exception(StringResources.StringTable.ds(23904));
				repExport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(23970)];
				if (!_oMet.DeleteFolder(repExport))
					throw new System.Exception(StringResources.StringTable.ds(23982));
				if (!_oMet.CreateFolder(repExport))
					throw new System.Exception(StringResources.StringTable.ds(24056));
				// The code, year and quarter come from the stored parameters rather than the
				// controls, so the export uses what the Leave handlers last saved.
				string finessGeo = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(24122));
				string finessJur = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(24140));
				string trimestre = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(24158));
				string annee = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(24176));
				// The first two strings returned are the period bounds placed in the query
				// conditions.
				string[] periode = _oMet.TrPeriodeToDate(trimestre, annee, null);
				// The query text is assembled from string-table fragments, the type key repeated
				// several times, and the two period bounds.
				string conditions = string.Concat(new string[] {
					StringResources.StringTable.ds(24210), typeFichier,
					StringResources.StringTable.ds(24228), typeFichier,
					StringResources.StringTable.ds(24296), typeFichier,
					StringResources.StringTable.ds(24364), periode[0],
					StringResources.StringTable.ds(24396), typeFichier,
					StringResources.StringTable.ds(24412), periode[1],
					StringResources.StringTable.ds(24440) });
				string requete = string.Concat(StringResources.StringTable.ds(24446), typeFichier,
					StringResources.StringTable.ds(24464), typeFichier,
					StringResources.StringTable.ds(24484), conditions);
				// The code comes from the checked source radio; if neither radio is checked, a
				// string-table default is used.
				string finess = StringResources.StringTable.ds(24506);
				if (rbPersoSIH.Checked)
					finess = finessJur;
				else if (rbFiness.Checked)
					finess = finessGeo;
				// The month is the quarter multiplied by 3: a stored quarter "2" gives "6", and
				// "4" gives "12". A non-numeric quarter makes Convert.ToInt32 throw
				// FormatException.
				string nomBase = string.Concat(finess, StringResources.StringTable.ds(24644), annee,
					StringResources.StringTable.ds(24650), Convert.ToString(Convert.ToInt32(trimestre) * 3));
				string fichierExport = string.Concat(repExport, StringResources.StringTable.ds(24656), nomBase,
					StringResources.StringTable.ds(24662), ligneType.ItemArray[indexType]);
				string fichierArchive = fichierExport + StringResources.StringTable.ds(24668);
				// append is false, so a leftover temp file is overwritten. The finally block
				// closes the writer even when filling throws, and that exception then reaches the
				// outer catch.
				StreamWriter ecrivain = new StreamWriter(fichierTemp, false);
				nbLignesFichier = -1;
				try
				{
					FichierText.RemplirFichierFixe(_PathWorkApp, ecrivain, typeFichier, requete, taillesChamps, 1);
				}
				finally
				{
					ecrivain.Close();
				}
				// The line count comes from the filler object, so the checks at 1043 and 1045 test
				// the value it reports.
				nbLignesFichier = FichierText.nblig;
				// The validator writes its output to fichierExport, which is the file later
				// archived; the control path is empty for exports.
				ValFormat.ControlValidFic(cheminFormat, fichierTemp, fichierValid, fichierExport, cheminControle, out nbLignes, out nbAvert, out nbErreurs);
				ValFormat.InterpretValidFic(_PathWorkApp, MaVersionProduit, fichierValid, cheminRapport, Delim, posType, posCode, cheminFormat, nomTableFormat, nbLignes, nbAvert, nbErreurs, bEntete);
				// The temp and validation files are removed before the error prompt, while the
				// report stays for the user to read.
				File.Delete(fichierTemp);
				File.Delete(fichierValid);
				if (nbErreurs > 0)
				{
					Process.Start(cheminRapport).WaitForExit();
					if (MessageBox.Show(StringResources.StringTable.ds(24680), StringResources.StringTable.ds(24810) + ligneType.ItemArray[indexLibelle], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						MessageBox.Show(StringResources.StringTable.ds(24860) + ligneType.ItemArray[indexLibelle] + StringResources.StringTable.ds(24912));
						return;
					}
				}
				if (nbLignesFichier == -1)
					throw new System.Exception(StringResources.StringTable.ds(24934));
				// An empty result deletes the export and stops before any archive is built or
				// sent.
				if (nbLignesFichier == 0)
				{
					File.Delete(fichierExport);
					throw new System.Exception(StringResources.StringTable.ds(25126));
				}
				// Packs the export into the archive, then deletes the plain export so that only
				// the archive remains.
				CreerArchive(ligneType.ItemArray[indexType].ToString(), fichierExport, fichierArchive, ligneType.ItemArray[indexLibelle].ToString());
				File.Delete(fichierExport);
				if (epopClientConfiguration == null)
				{
					epopClientConfiguration = new Quatevia.ePOP3.EPOPClientConfiguration();
					epopClientConfiguration.LoadFromFile();
				}
				if (fichierArchive != "")
				{
					// Builds an unnamed basket holding only the archive, computes the signing,
					// asks for credentials through the login form, and transmits with the shared
					// client configuration.
					Quatevia.ePOP3.Basket presentBasket = new Quatevia.ePOP3.Basket("");
					presentBasket.AddFile(fichierArchive);
					Quatevia.ePOP3.Basket.CalculateEpopSigning();
					string utilisateur = string.Empty;
					string motDePasse = string.Empty;
					Quatevia.ePOP3.Interface.Client.EPMSILoginForm.Identify(ref utilisateur, ref motDePasse);
					epopClientConfiguration.EpmsiUser = utilisateur;
					epopClientConfiguration.EpmsiPassword = motDePasse;
					Quatevia.ePOP3.Interface.Client.ClientTransmitter.TransmitBasket(presentBasket, epopClientConfiguration);
					// The first time the final archive folder is created, files from an older
					// archive folder under the application path are copied into it, skipping names
					// that already exist there.
					if (!Directory.Exists(_RepertoireFinalArchive))
					{
						Directory.CreateDirectory(_RepertoireFinalArchive);
						if (Directory.Exists(_PathApplication + StringResources.StringTable.ds(25154)))
						{
							string[] anciennesArchives = Directory.GetFiles(_PathApplication + StringResources.StringTable.ds(25188));
							foreach (string ancienneArchive in anciennesArchives)
							{
								if (!File.Exists(Path.Combine(_RepertoireFinalArchive, Path.GetFileName(ancienneArchive))))
									File.Copy(ancienneArchive, Path.Combine(_RepertoireFinalArchive, Path.GetFileName(ancienneArchive)));
							}
						}
					}
					// overwrite is true. The name combines the base name and Horodatage, so two
					// sends in the same second replace one another.
					File.Copy(fichierArchive, string.Concat(new string[] {
						_RepertoireFinalArchive, StringResources.StringTable.ds(25222), nomBase,
						StringResources.StringTable.ds(25228), Horodatage(), StringResources.StringTable.ds(25244) }), true);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(25256) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(25266), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Builds a digit-only stamp: the date is formatted with a string-table pattern, split on
		/// '/' and ':', and its first three parts are padded to 2, 2 and 4 digits. Hour, minute and
		/// second follow, two digits each, so 9:04:07 ends in "090407".
		/// </summary>
		private string Horodatage()
		{
			char[] Sep = new char[]{'/',':'};
			DateTime maintenant = DateTime.Now;
			// The format is applied to the date part only; the time digits come from maintenant
			// itself. The split must yield at least three parts, otherwise T[2] throws.
			string[] T = maintenant.Date.ToString(StringResources.StringTable.ds(25308)).Split(Sep);
			return string.Concat(new string[] {
				T[0].PadLeft(2, '0'),
				T[1].PadLeft(2, '0'),
				T[2].PadLeft(4, '0'),
				maintenant.Hour.ToString().PadLeft(2, '0'),
				maintenant.Minute.ToString().PadLeft(2, '0'),
				maintenant.Second.ToString().PadLeft(2, '0') });
		}

		/// <summary>
		/// Same query, validation and archive steps as btnEnvoi_Click, but the user picks the
		/// destination with a save dialog. The archive goes into a basket exported to that folder,
		/// and the archive file is then deleted.
		/// </summary>
		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			FICHSUP_PSY.Format.XmlFormatter ValFormat = new FICHSUP_PSY.Format.XmlFormatter();
			FICHSUP.Fichiers.CFichierText FichierText = new FICHSUP.Fichiers.CFichierText();
			string fichierTemp = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25322)];
			if (!Directory.Exists(_PathWorkApp + StringResources.StringTable.ds(25338)))
				Directory.CreateDirectory(_PathWorkApp + StringResources.StringTable.ds(25358));
			string cheminRapport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25378)];
			string repExport = "";
			string repRapport = cheminRapport.Substring(0, cheminRapport.LastIndexOf(StringResources.StringTable.ds(25394)));
			string cheminFormat = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25400)];
			string MaVersionProduit = Application.ProductName + StringResources.StringTable.ds(25418) + Application.ProductVersion;
			string repControle = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25424)];
			string cheminTypes = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25434)];
			string cheminControle = "";
			int nbLignes = 0, nbAvert = 0, nbErreurs = 0;
			string nomTableTypes = StringResources.StringTable.ds(25554);
			string nomTableFormat = StringResources.StringTable.ds(25572);
			int posCode = 5;
			int indexTaille = 0;
			int posType = 2;
			int indexLibelle = 0;
			int indexConfig = 3;
			int indexType = 2;
			string typeFichier = StringResources.StringTable.ds(25586);
			int nbLignesFichier;
			bool bEntete = false;
			char Delim = '|';
			try
			{
				DataTable tableTypes = ValFormat.ReadXmlToDatatable(cheminTypes, nomTableTypes);
				if (tableTypes == null)
					throw new NullReferenceException(StringResources.StringTable.ds(25596) + cheminTypes);
				DataTable tableFormat = ValFormat.ReadXmlToDatatable(cheminFormat, nomTableFormat);
				if (tableFormat == null)
					throw new NullReferenceException(StringResources.StringTable.ds(25672) + cheminFormat);
				string colonneCle = StringResources.StringTable.ds(25748);
				tableTypes.PrimaryKey = new DataColumn[] { tableTypes.Columns[colonneCle] };
				DataRow ligneType = tableTypes.Rows.Find(typeFichier);
				string cleConfig = ligneType.ItemArray[indexConfig].ToString();
				string fichierValid = repControle + StringResources.StringTable.ds(25770) + cleConfig + StringResources.StringTable.ds(25776);
				int[] taillesChamps = _oMet.RecupListTailleChamps(tableFormat, indexTaille);
				if (!_oMet.CreateFolder(repRapport))
					throw new System.Exception(StringResources.StringTable.ds(25812));
				repExport = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(25878)];
				// The configured export folder is emptied here even though the destination is
				// later replaced by the folder chosen in the dialog.
				if (!_oMet.DeleteFolder(repExport))
					throw new System.Exception(StringResources.StringTable.ds(25890));
				if (!_oMet.CreateFolder(repExport))
					throw new System.Exception(StringResources.StringTable.ds(25964));
				string finessGeo = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(26030));
				string finessJur = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(26048));
				string trimestre = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(26066));
				string annee = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(26084));
				string[] periode = _oMet.TrPeriodeToDate(trimestre, annee, null);
				string conditions = string.Concat(new string[] {
					StringResources.StringTable.ds(26098), typeFichier,
					StringResources.StringTable.ds(26116), typeFichier,
					StringResources.StringTable.ds(26184), typeFichier,
					StringResources.StringTable.ds(26252), periode[0],
					StringResources.StringTable.ds(26284), typeFichier,
					StringResources.StringTable.ds(26300), periode[1],
					StringResources.StringTable.ds(26328) });
				string requete = string.Concat(StringResources.StringTable.ds(26334), typeFichier,
					StringResources.StringTable.ds(26352), typeFichier,
					StringResources.StringTable.ds(26372), conditions);
				string finess = StringResources.StringTable.ds(26394);
				if (rbPersoSIH.Checked)
					finess = finessJur;
				else if (rbFiness.Checked)
					finess = finessGeo;
				saveFileDialog1.InitialDirectory = StringResources.StringTable.ds(26416);
				saveFileDialog1.Filter = StringResources.StringTable.ds(26422);
				saveFileDialog1.AddExtension = true;
				saveFileDialog1.CheckPathExists = true;
				// The suggested name is the code, year and month number, using the same
				// quarter-times-3 rule as nomBase.
				saveFileDialog1.FileName = string.Concat(new string[] {
					finess, StringResources.StringTable.ds(26480), annee,
					StringResources.StringTable.ds(26496), Convert.ToString(Convert.ToInt32(trimestre) * 3),
					StringResources.StringTable.ds(26502) });
				saveFileDialog1.Title = StringResources.StringTable.ds(26522) + ligneType.ItemArray[indexLibelle];
				if (DialogResult.OK == saveFileDialog1.ShowDialog())
				{
					string nomBase = string.Concat(finess, StringResources.StringTable.ds(26582), annee,
						StringResources.StringTable.ds(26588), Convert.ToString(Convert.ToInt32(trimestre) * 3));
					// Keeps only the folder of the chosen path, which becomes the export target.
					repExport = saveFileDialog1.FileName;
					repExport = repExport.Substring(0, repExport.LastIndexOf(StringResources.StringTable.ds(26606)));
					string fichierArchive = repExport + StringResources.StringTable.ds(26612) + nomBase + StringResources.StringTable.ds(26618);
					// Here the validated export goes into the control folder, and the archive into
					// the chosen folder.
					string fichierExport = repControle + StringResources.StringTable.ds(26640) + nomBase + StringResources.StringTable.ds(26646);
					// A destination rejected by isThePathCorrect against the work folder stops the
					// export before any file is written.
					if (!_oMet.isThePathCorrect(repExport, _PathWorkApp))
						throw new System.Exception(StringResources.StringTable.ds(26660));
					StreamWriter ecrivain = new StreamWriter(fichierTemp, false);
					nbLignesFichier = -1;
					try
					{
						FichierText.RemplirFichierFixe(_PathWorkApp, ecrivain, typeFichier, requete, taillesChamps, 1);
					}
					finally
					{
						ecrivain.Close();
					}
					nbLignesFichier = FichierText.nblig;
					ValFormat.ControlValidFic(cheminFormat, fichierTemp, fichierValid, fichierExport, cheminControle, out nbLignes, out nbAvert, out nbErreurs);
					ValFormat.InterpretValidFic(_PathWorkApp, MaVersionProduit, fichierValid, cheminRapport, Delim, posType, posCode, cheminFormat, nomTableFormat, nbLignes, nbAvert, nbErreurs, bEntete);
					File.Delete(fichierTemp);
					File.Delete(fichierValid);
					if (nbErreurs > 0)
					{
						Process.Start(cheminRapport).WaitForExit();
						if (MessageBox.Show(StringResources.StringTable.ds(26832), StringResources.StringTable.ds(26962) + ligneType.ItemArray[indexLibelle], MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							MessageBox.Show(StringResources.StringTable.ds(27012) + ligneType.ItemArray[indexLibelle] + StringResources.StringTable.ds(27064));
							return;
						}
					}
					if (nbLignesFichier == -1)
						throw new System.Exception(StringResources.StringTable.ds(27086));
					if (nbLignesFichier == 0)
					{
						File.Delete(fichierExport);
						throw new System.Exception(StringResources.StringTable.ds(27278));
					}
					CreerArchive(ligneType.ItemArray[indexType].ToString(), fichierExport, fichierArchive, ligneType.ItemArray[indexLibelle].ToString());
					File.Delete(fichierExport);
					Quatevia.ePOP3.Basket presentBasket = new Quatevia.ePOP3.Basket("");
					presentBasket.AddFile(fichierArchive);
					// The basket is written to the chosen folder, and the intermediate archive is
					// deleted once it has been exported.
					presentBasket.Export(repExport);
					File.Delete(fichierArchive);
					lblStatut.Text = StringResources.StringTable.ds(27306);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + StringResources.StringTable.ds(27350) +
					ex.GetBaseException().Message, StringResources.StringTable.ds(27360), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Opens the configured manual and blocks the form until the opened program exits; any
		/// failure is shown as a warning.
		/// </summary>
		private void mnuManuel_Click(object sender, System.EventArgs e)
		{
			string cheminManuel = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(27402)];
			try
			{
				Process.Start(cheminManuel).WaitForExit();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, StringResources.StringTable.ds(27412), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Shown modally with this form as owner, and given the application path.
		/// </summary>
		private void mnuApropos_Click(object sender, System.EventArgs e)
		{
			nsApropos.Apropos frmApropos = new nsApropos.Apropos(_PathApplication);
			frmApropos.ShowDialog(this);
		}
		#endregion

		/// <summary>
		/// Fills the year combo, unsorted, from a reference table. Index 1 is selected by default,
		/// so the list needs at least two rows or the assignment throws; LoadParamAnnee may replace
		/// this selection.
		/// </summary>
		private void cbAnneeLoad()
		{
			string cheminRef = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(27428)];
			string nomTable = StringResources.StringTable.ds(27452);
			bool bTri = false;
			// LoadRef returns the combo, which is reassigned; a null result is turned into an
			// error.
			cbAnnee = (ComboBox)_oMet.LoadRef(cbAnnee, cheminRef, nomTable, bTri);
			if (cbAnnee == null)
				throw new NullReferenceException(StringResources.StringTable.ds(27470));
			cbAnnee.SelectedIndex = 1;
		}

		/// <summary>
		/// Same as cbAnneeLoad for quarters, with the first entry selected by default.
		/// </summary>
		private void cbTrimestreLoad()
		{
			string cheminRef = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(27576)];
			string nomTable = StringResources.StringTable.ds(27596);
			bool bTri = false;
			cbTrimestre = (ComboBox)_oMet.LoadRef(cbTrimestre, cheminRef, nomTable, bTri);
			if (cbTrimestre == null)
				throw new NullReferenceException(StringResources.StringTable.ds(27610));
			cbTrimestre.SelectedIndex = 0;
		}

		/// <summary>
		/// Binds a value column and a display column; btImport_Click uses SelectedValue as the key
		/// into the type table.
		/// </summary>
		private void cbTypeEnvoiLoad()
		{
			string cheminRef = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(27716)];
			string nomTable = StringResources.StringTable.ds(27738);
			string colonneValeur = StringResources.StringTable.ds(27756);
			string colonneAffichage = StringResources.StringTable.ds(27778);
			cbTypeEnvoi = (ComboBox)_oMet.LoadRef(cbTypeEnvoi, cheminRef, nomTable, colonneValeur, colonneAffichage, null);
			if (cbTypeEnvoi == null)
				throw new NullReferenceException(StringResources.StringTable.ds(27796));
		}

		/// <summary>
		/// InfoCfg reads the configuration named by AppSettings under the application path and
		/// returns file paths. At the first missing file the form is hidden, a message shows the
		/// path, and null is returned. CreerArchive also calls this, so an archive build stops if a
		/// file is missing.
		/// </summary>
		private string[] InfoCfgAppliDB(out string Finess,out string Version)
		{
			string[] chemParam = _oMet.InfoCfg(_PathWorkApp, out Finess, out Version, _PathApplication + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(27888)]);
			//////// contrôle des fichiers lancés
			if (chemParam == null)
			{
				MessageBox.Show(StringResources.StringTable.ds(27898));
				return null;
			}
			for (int i=0;i < chemParam.Length;i++)
			{
				if (! File.Exists(chemParam[i]) )
				{
					Visible =false;
					MessageBox.Show (StringResources.StringTable.ds(28030) + chemParam[i] + StringResources.StringTable.ds(28102), StringResources.StringTable.ds(28120));
					return null;
				}
			}
			return chemParam;	
		}
		/// <summary>
		/// Both arguments must be non-null. CalculVersion is computed over the files and compared
		/// as a string with the expected version; on a mismatch the form is hidden, a message is
		/// shown and false is returned.
		/// </summary>
		private bool VerifIntegriteVersion(String [] Fichier,String vFichier)
		{
			if (Fichier==null)
			{
				throw new NullReferenceException(StringResources.StringTable.ds(28138));
			}
			if (vFichier==null)
			{
				throw new NullReferenceException(StringResources.StringTable.ds(28208));
			}
			string monABt = UtilPOP.ControlIntegrite.CalculVersion(Fichier);
			
			if (monABt != vFichier)
			{
				this.Visible=false;
				MessageBox.Show(StringResources.StringTable.ds(28248),
					StringResources.StringTable.ds(28378));
				return  false;
			}
			else
				return  true;
		}
		/// <summary>
		/// The title uses the stored year, quarter and code chosen by the source radio, not the
		/// current control values; CodeFiness is passed as the last argument.
		/// </summary>
		private void Ecrit_Titre(string CodeFiness)
		{
			string finessGeo = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28396));
			string finessJur = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28414));
			string annee = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28432));
			string trimestre = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28450));
			string Titre = StringResources.StringTable.ds(28464);
			if (rbPersoSIH.Checked)
				Titre = finessJur;
			else if (rbFiness.Checked)
				Titre = finessGeo;
			this.Text = _oMet.EcritTitre(Application.ProductName, 
				Titre, 
				annee, 
				trimestre, 
				CodeFiness);
		}

		/// <summary>
		/// Setting Text in code does not raise Leave, so this does not write back to the store.
		/// </summary>
		private void LoadParamFinessJ()
		{
			tbFINESS1.Text = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28486));
		}

		private void LoadParamFinessG()
		{
			tbFINESS2.Text = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28504));
		}

		/// <summary>
		/// The stored value is a combo index (see cbAnnee_Leave) and is applied only when IsInteger
		/// accepts it; an index outside the list throws, and the Form1_Load catch reports it.
		/// </summary>
		private void LoadParamAnnee()
		{
			string sAnneeBase = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28522));
			if (sAnneeBase == "" || sAnneeBase == null)
				return;
			if (_oMet.IsInteger(sAnneeBase))
				cbAnnee.SelectedIndex = System.Convert.ToInt32(sAnneeBase);
		}

		/// <summary>
		/// The stored text is assigned back to the combo's Text (see cbTrimestre_Leave).
		/// </summary>
		private void LoadParamTrimestre()
		{
			string sTrimestreBase = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28540));
			if (sTrimestreBase == "" || sTrimestreBase == null)
				return;
			cbTrimestre.Text = sTrimestreBase;
		}

		/// <summary>
		/// Compares the stored value with the two marker values; checking a radio here raises its
		/// CheckedChanged, which stores the value again and rebuilds the title.
		/// </summary>
		private void LoadParamSourceFichiers()
		{
			string sSource = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28554));
			if (sSource == "" || sSource == null)
				return;
			if (sSource == StringResources.StringTable.ds(28570))
				rbPersoSIH.Checked = true;
			if (sSource == StringResources.StringTable.ds(28580))
				rbFiness.Checked = true;
		}

		/// <summary>
		/// Packs one data file into an ePOP archive. The signature covers the configuration files
		/// and ten application files, the identifier is derived from the data file's version plus
		/// the type, the period is quarter times 3, and the status and code follow the source
		/// radio.
		/// </summary>
		private void CreerArchive(string typeArchive, string fichier, string cheminArchive, string commentaire)
		{
			string[] fichiers = new string[] { fichier };
			// The version text is cut at its last string-table separator before being appended to
			// the product name; the version must contain that separator, otherwise Substring
			// throws.
			string applicationGeneratrice = Application.ProductName + StringResources.StringTable.ds(28590) +
				Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf(StringResources.StringTable.ds(28596)));
			string Version;
			string[] cheminsApplicatifs = InfoCfgAppliDB(out _Finess, out Version);
			if (cheminsApplicatifs == null)
				throw new NullReferenceException(StringResources.StringTable.ds(28602));
			string[] dllEtExe = RecupListDllEtExe(_PathApplication);
			// Configuration paths first, then the application files: with 3 configuration files
			// the array has 13 entries, indexes 0 to 2 and then 3 to 12.
			string[] tousFichiers = new string[cheminsApplicatifs.Length + dllEtExe.Length];
			for (int i = 0; i < cheminsApplicatifs.Length; i++)
				tousFichiers[i] = cheminsApplicatifs[i];
			for (int j = cheminsApplicatifs.Length; j < cheminsApplicatifs.Length + dllEtExe.Length; j++)
				tousFichiers[j] = dllEtExe[j - cheminsApplicatifs.Length];
			string signature = UtilPOP.ControlIntegrite.CalculVersion(tousFichiers);
			string finessGeo = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28698));
			string finessJur = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28716));
			string trimestre = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28734));
			string annee = _oTrtBD.RechBDDParamByNom(StringResources.StringTable.ds(28752));
			string finess = StringResources.StringTable.ds(28786);
			string statut = StringResources.StringTable.ds(28808);
			if (rbPersoSIH.Checked)
			{
				statut = StringResources.StringTable.ds(28818);
				finess = finessJur;
			}
			else if (rbFiness.Checked)
			{
				statut = StringResources.StringTable.ds(28828);
				finess = finessGeo;
			}
			GestionArchivePop.ePOPArchive archive = new GestionArchivePop.ePOPArchive();
			archive.ajoutFichier(fichier);
			archive.Annee = annee;
			archive.ApplicationCible = StringResources.StringTable.ds(28838);
			archive.ApplicationGeneratrice = applicationGeneratrice;
			archive.ChampPMSI = StringResources.StringTable.ds(28852);
			archive.Statut = statut;
			archive.Finess = finess;
			archive.NbPartiesArchive = StringResources.StringTable.ds(28862);
			archive.NumeroArchive = StringResources.StringTable.ds(28868);
			archive.Periode = Convert.ToString(Convert.ToInt32(trimestre) * 3);
			archive.SignatureApplicationGeneratrice = signature;
			archive.TypeArchive = typeArchive;
			archive.ArchiveID = UtilPOP.ControlIntegrite.CalculVersion(fichiers) + typeArchive;
			archive.DatafileName = StringResources.StringTable.ds(28874);
			archive.Commentaire = commentaire;
			archive.ArchiveFilePath = cheminArchive;
			// A temporary folder under a configured path is created when missing and handed to the
			// archive before it is built.
			string repTemporaire = _PathWorkApp + ConfigurationSettings.AppSettings[StringResources.StringTable.ds(28894)] + StringResources.StringTable.ds(28906);
			if (!Directory.Exists(repTemporaire))
				Directory.CreateDirectory(repTemporaire);
			archive.RepertoireTemporaire = repTemporaire;
			// Builds the archive, checks it at its target path, then resets the archive object.
			archive.construitArchive();
			archive.verifieArchive(cheminArchive);
			archive.razArchive();
		}

		/// <summary>
		/// Returns exactly ten paths made by appending string-table entries to the folder. Only the
		/// folder's existence is checked, not the files; a missing folder throws with the path in
		/// the message.
		/// </summary>
		public string[] RecupListDllEtExe(string sPathApp)
		{
			if (Directory.Exists(sPathApp))
			{
				string[] liste = new string[10];
				int i = 0;
				liste[i++] = sPathApp + StringResources.StringTable.ds(28922);
				liste[i++] = sPathApp + StringResources.StringTable.ds(28954);
				liste[i++] = sPathApp + StringResources.StringTable.ds(28992);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29038);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29080);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29108);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29144);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29194);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29242);
				liste[i++] = sPathApp + StringResources.StringTable.ds(29278);
				return liste;
			}
			throw new System.Exception(StringResources.StringTable.ds(29308) + sPathApp + StringResources.StringTable.ds(29328));
		}

		/// <summary>
		/// Writes sNomTt into an INI file under sPathEpop, then starts a program from that folder.
		/// The INI write sits outside the try, so only a failed start becomes the warning and
		/// false.
		/// </summary>
		public bool ExpEnvoiEpop(string sNomTt, string sPathEpop)
		{
			ePOP.IniFile ini = new ePOP.IniFile(sPathEpop + StringResources.StringTable.ds(29366));
			ini.IniWriteValue(StringResources.StringTable.ds(29388), StringResources.StringTable.ds(29404), sNomTt);
			try
			{
				Process.Start(sPathEpop + StringResources.StringTable.ds(29420));
				return true;
			}
			catch
			{
				MessageBox.Show(StringResources.StringTable.ds(29444), StringResources.StringTable.ds(29526), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		/// <summary>
		/// The wait cursor covers only the creation of the parameter window. Show does not wait, so
		/// the finally block restores the cursor at once, and the caller carries on while the
		/// window is open.
		/// </summary>
		private void ParametreClick(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				FICHSUP_PSY.Interface_graphique.FrmParam frmParam = new FICHSUP_PSY.Interface_graphique.FrmParam();
				frmParam.Show();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
	}
}
