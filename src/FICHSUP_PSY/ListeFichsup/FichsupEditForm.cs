/*
 * A Windows Forms dialog that creates, updates or deletes one record in a table named by the
 * caller's DataRow. The constructor reads the label, table name and type from that row, loads an
 * XML description table and three reference lists, and in update or delete mode fills the controls
 * from the stored record through ChgtMAJ. The validate button builds two outputs from the same
 * controls: a field array (GetDonneesLigne) and a fixed-width text line (GetLigneFormatee). It
 * then queries the table for the current period and, depending on the mode, validates, checks
 * uniqueness and inserts, updates or deletes. Exceptions raised while validating or leaving the
 * code field are caught and shown in a message box.
 */
namespace FICHSUP_PSY.ListeFichsup {
   using System;
   using System.Drawing;
   using System.ComponentModel;
   using System.Windows.Forms;
   using System.Configuration;
   using System.Data;
   using System.Data.SqlClient;
   using System.Data.OleDb;
   using System.Text.RegularExpressions;
   using FICHSUP_PSY.Interface_graphique;
   using FICHSUP_PSY.Format;
   using FICHSUP_PSY.BDD;
   using FICHSUP_PSY.Classe;
   using FICHSUP_PSY.metier;
   using StringResources;

   public class FichsupEditForm : System.Windows.Forms.Form {
      private System.Windows.Forms.Label lblCode;
      private System.Windows.Forms.Label lblRef1;
      private System.Windows.Forms.Label lblRef2;
      private System.Windows.Forms.Label lblRef3;
      private System.Windows.Forms.Label lblNombre1;
      private System.Windows.Forms.Label lblNombre4;
      private System.Windows.Forms.Label lblNombre3;
      private System.Windows.Forms.Label lblNombre2;
      private System.Windows.Forms.ComboBox cboRef1;
      private System.Windows.Forms.ComboBox cboRef2;
      private System.Windows.Forms.ComboBox cboRef3;
      private System.Windows.Forms.Label lblLibRef1;
      private System.Windows.Forms.Label lblLibRef2;
      private System.Windows.Forms.Label lblLibRef3;
      private System.Windows.Forms.Button btnValider;
      private System.Windows.Forms.Button btnAnnuler;
      private System.Windows.Forms.TextBox txtNombre1;
      private System.Windows.Forms.TextBox txtNombre2;
      private System.Windows.Forms.TextBox txtNombre3;
      private System.Windows.Forms.TextBox txtNombre4;
      private System.Windows.Forms.TextBox txtCode;
      private string _sLibelle;
      private string _sTypeFichsup;
      private string _sNomTable;
      /// <summary>
      /// Mode chosen by the caller. btnValider_Click switches on it, and any value other than
      /// Nouveau, MiseAJour or Suppression is rejected there with an exception.
      /// </summary>
      private ISaisie.eRetourTrt _eTypeTrt;
      /// <summary>
      /// Identifier of the stored record. It is appended to the select query and passed as the key
      /// for update and delete. An empty string together with _iLigCur of -1 selects the query for
      /// a new entry.
      /// </summary>
      private string _sNumEnr;
      private int _iLigCur;
      private string _sPathApp;
      private XmlFormatter _oFmt;
      /// <summary>
      /// Description table read from the type's XML file. It supplies the field names used for
      /// insert and update, and the mask that txtCode_Leave checks the code against.
      /// </summary>
      private DataTable _dtDescription;

      /// <summary>Required designer variable.</summary>
      private System.ComponentModel.Container components;
      /// <summary>
      /// These three helpers come from the one Util instance created in the constructor, so they
      /// share whatever state Util gives them.
      /// </summary>
      private CMetier _oMet;
      private Util _oUtil;
      private CTrtBD _oTrtBD;

      /// <summary>
      /// Throws NullReferenceException when the description table cannot be read, so callers must
      /// handle a failed construction. dr must have at least four items; column 2 is not read.
      /// </summary>
      public FichsupEditForm(string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt) {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
         _oUtil = new Util(); _oMet = _oUtil._oMet; _oTrtBD = _oUtil._oTrtBD;
         _oFmt=new XmlFormatter();
      
         // Column 0 gives the label shown in the title, column 1 the table name, and column 3 the
         // type key. The type key is also used as an appSettings key for the XML file path.
         const int iColLibelle = 0, iColTable = 1, iColType = 3;
         _sLibelle = dr.ItemArray[iColLibelle].ToString();
         _sNomTable = dr.ItemArray[iColTable].ToString();
         _sTypeFichsup = dr.ItemArray[iColType].ToString();

         _eTypeTrt = eTypeTrt;
         _sNumEnr = sNumEnr;
         _iLigCur = iLigCur;
         _sPathApp = sPathApp;

         this.Text = StringTable.ds(13504) + _sLibelle;

         string sPathBase = sPathApp + ConfigurationSettings.AppSettings[StringTable.ds(13526)];
         string sConnexion = StringTable.ds(13534) + sPathBase;
         string sPathRef1 = sPathApp + ConfigurationSettings.AppSettings[StringTable.ds(13632)];
         string sPathRef2 = sPathApp + ConfigurationSettings.AppSettings[StringTable.ds(13658)];
         string sPathRef3 = sPathApp + ConfigurationSettings.AppSettings[StringTable.ds(13682)];
         string sNomRef = StringTable.ds(13712);
         bool bParamRef = true;
         string sPathFichSup = _sPathApp + ConfigurationSettings.AppSettings[_sTypeFichsup];
         string sNomTableDesc = StringTable.ds(13722);
         // A null result means the description could not be read. The form cannot validate codes
         // or name fields without it, so construction stops here.
         _dtDescription = _oFmt.ReadXmlToDatatable(sPathFichSup, sNomTableDesc);
         if (_dtDescription == null)
            throw new System.NullReferenceException(StringTable.ds(13736) + sNomTableDesc);

         // LoadRef returns the control that replaces the field. Each description label copies the
         // list's text once after loading; later changes reach it through the SelectedValueChanged
         // handlers.
         cboRef1 = ((System.Windows.Forms.ComboBox)(_oMet.LoadRef(cboRef1, sPathRef1, sNomRef, bParamRef)));
         lblLibRef1.Text = cboRef1.Text;
         cboRef2 = ((System.Windows.Forms.ComboBox)(_oMet.LoadRef(cboRef2, sPathRef2, sNomRef, bParamRef)));
         lblLibRef2.Text = cboRef2.Text;
         cboRef3 = ((System.Windows.Forms.ComboBox)(_oMet.LoadRef(cboRef3, sPathRef3, sNomRef, bParamRef)));
         lblLibRef3.Text = cboRef3.Text;

         // Update and delete both load the stored record into the controls, so the user sees the
         // values that will be changed or removed. A new entry starts with empty boxes.
         if (eTypeTrt == ISaisie.eRetourTrt.Suppression) {
            btnValider.Text = StringTable.ds(13830);
            // ChgtMAJ may return null. RemplirTextBoxes then shows a warning and leaves the
            // controls unchanged.
            RemplirTextBoxes(_oTrtBD.ChgtMAJ(sConnexion, _sNomTable, _sNumEnr));
         } else {
            btnValider.Text = StringTable.ds(13852);
            if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour) {
               RemplirTextBoxes(_oTrtBD.ChgtMAJ(sConnexion, _sNomTable, _sNumEnr));
               lblLibRef1.Text = cboRef1.Text;
               lblLibRef2.Text = cboRef2.Text;
               lblLibRef3.Text = cboRef3.Text;
            }
         }
      }


      /// <summary>Clean up any resources being used.</summary>
      protected override void Dispose(bool disposing) {
         if (disposing && components!=null) components.Dispose();
         base.Dispose(disposing);
      }

      /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
      private void InitializeComponent() {
         System.Resources.ResourceManager resources= new System.Resources.ResourceManager(typeof(FichsupEditForm));
         this.lblCode = new System.Windows.Forms.Label();
         this.lblRef1 = new System.Windows.Forms.Label();
         this.lblRef2 = new System.Windows.Forms.Label();
         this.lblRef3 = new System.Windows.Forms.Label();
         this.lblNombre1 = new System.Windows.Forms.Label();
         this.lblNombre4 = new System.Windows.Forms.Label();
         this.lblNombre3 = new System.Windows.Forms.Label();
         this.lblNombre2 = new System.Windows.Forms.Label();
         this.cboRef1 = new System.Windows.Forms.ComboBox();
         this.cboRef2 = new System.Windows.Forms.ComboBox();
         this.cboRef3 = new System.Windows.Forms.ComboBox();
         this.txtNombre1 = new System.Windows.Forms.TextBox();
         this.txtNombre2 = new System.Windows.Forms.TextBox();
         this.txtNombre3 = new System.Windows.Forms.TextBox();
         this.txtNombre4 = new System.Windows.Forms.TextBox();
         this.txtCode = new System.Windows.Forms.TextBox();
         this.btnValider = new System.Windows.Forms.Button();
         this.btnAnnuler = new System.Windows.Forms.Button();
         this.lblLibRef1 = new System.Windows.Forms.Label();
         this.lblLibRef2 = new System.Windows.Forms.Label();
         this.lblLibRef3 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // lblCode
         this.lblCode.Location = new System.Drawing.Point(16, 32);
         this.lblCode.Name = StringTable.ds(13878);
         this.lblCode.Size = new System.Drawing.Size(232, 23);
         this.lblCode.TabIndex = 0;
         this.lblCode.Text = StringTable.ds(13894);
         // lblRef1
         this.lblRef1.Location = new System.Drawing.Point(16, 80);
         this.lblRef1.Name = StringTable.ds(13988);
         this.lblRef1.TabIndex = 1;
         this.lblRef1.Text = StringTable.ds(14004);
         // lblRef2
         this.lblRef2.Location = new System.Drawing.Point(296, 80);
         this.lblRef2.Name = StringTable.ds(14036);
         this.lblRef2.TabIndex = 2;
         this.lblRef2.Text = StringTable.ds(14052);
         // lblRef3
         this.lblRef3.Location = new System.Drawing.Point(16, 152);
         this.lblRef3.Name = StringTable.ds(14088);
         this.lblRef3.Size = new System.Drawing.Size(224, 24);
         this.lblRef3.TabIndex = 3;
         this.lblRef3.Text = StringTable.ds(14104);
         // lblNombre1
         this.lblNombre1.Location = new System.Drawing.Point(16, 232);
         this.lblNombre1.Name = StringTable.ds(14192);
         this.lblNombre1.Size = new System.Drawing.Size(320, 23);
         this.lblNombre1.TabIndex = 4;
         this.lblNombre1.Text = StringTable.ds(14208);
         // lblNombre4
         this.lblNombre4.Location = new System.Drawing.Point(16, 328);
         this.lblNombre4.Name = StringTable.ds(14324);
         this.lblNombre4.Size = new System.Drawing.Size(320, 23);
         this.lblNombre4.TabIndex = 5;
         this.lblNombre4.Text = StringTable.ds(14340);
         // lblNombre3
         this.lblNombre3.Location = new System.Drawing.Point(16, 296);
         this.lblNombre3.Name = StringTable.ds(14472);
         this.lblNombre3.Size = new System.Drawing.Size(320, 23);
         this.lblNombre3.TabIndex = 6;
         this.lblNombre3.Text = StringTable.ds(14488);
         // lblNombre2
         this.lblNombre2.Location = new System.Drawing.Point(16, 264);
         this.lblNombre2.Name = StringTable.ds(14612);
         this.lblNombre2.Size = new System.Drawing.Size(320, 23);
         this.lblNombre2.TabIndex = 7;
         this.lblNombre2.Text = StringTable.ds(14628);
         // cboRef1
         this.cboRef1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboRef1.Location = new System.Drawing.Point(88, 80);
         this.cboRef1.Name = StringTable.ds(14752);
         this.cboRef1.Size = new System.Drawing.Size(192, 21);
         this.cboRef1.TabIndex = 9;
         this.cboRef1.SelectedValueChanged += new EventHandler(cboRef1_SelectedValueChanged);
         // cboRef2
         this.cboRef2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboRef2.Location = new System.Drawing.Point(376, 80);
         this.cboRef2.Name = StringTable.ds(14778);
         this.cboRef2.Size = new System.Drawing.Size(184, 21);
         this.cboRef2.TabIndex = 10;
         this.cboRef2.SelectedValueChanged += new EventHandler(cboRef2_SelectedValueChanged);
         // cboRef3
         this.cboRef3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboRef3.Location = new System.Drawing.Point(224, 152);
         this.cboRef3.Name = StringTable.ds(14808);
         this.cboRef3.Size = new System.Drawing.Size(336, 21);
         this.cboRef3.TabIndex = 11;
         this.cboRef3.SelectedValueChanged += new EventHandler(cboRef3_SelectedValueChanged);
         // txtNombre1
         this.txtNombre1.Location = new System.Drawing.Point(336, 232);
         this.txtNombre1.MaxLength = 5;
         this.txtNombre1.Name = StringTable.ds(14838);
         this.txtNombre1.Size = new System.Drawing.Size(88, 20);
         this.txtNombre1.TabIndex = 12;
         this.txtNombre1.Text = "";
         // txtNombre2
         this.txtNombre2.Location = new System.Drawing.Point(336, 264);
         this.txtNombre2.MaxLength = 5;
         this.txtNombre2.Name = StringTable.ds(14866);
         this.txtNombre2.Size = new System.Drawing.Size(88, 20);
         this.txtNombre2.TabIndex = 13;
         this.txtNombre2.Text = "";
         // txtNombre3
         this.txtNombre3.Location = new System.Drawing.Point(336, 296);
         this.txtNombre3.MaxLength = 4;
         this.txtNombre3.Name = StringTable.ds(14890);
         this.txtNombre3.Size = new System.Drawing.Size(88, 20);
         this.txtNombre3.TabIndex = 14;
         this.txtNombre3.Text = "";
         // txtNombre4
         this.txtNombre4.Location = new System.Drawing.Point(336, 328);
         this.txtNombre4.MaxLength = 4;
         this.txtNombre4.Name = StringTable.ds(14916);
         this.txtNombre4.Size = new System.Drawing.Size(88, 20);
         this.txtNombre4.TabIndex = 15;
         this.txtNombre4.Text = "";
         // txtCode
         this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
         this.txtCode.Location = new System.Drawing.Point(232, 32);
         this.txtCode.MaxLength = 5;
         this.txtCode.Name = StringTable.ds(14938);
         this.txtCode.Size = new System.Drawing.Size(121, 20);
         this.txtCode.TabIndex = 16;
         this.txtCode.Text = "";
         this.txtCode.Leave += new System.EventHandler(txtCode_Leave);
         // btnValider
         this.btnValider.Location = new System.Drawing.Point(96, 368);
         this.btnValider.Name = StringTable.ds(14968);
         this.btnValider.TabIndex = 17;
         this.btnValider.Text = StringTable.ds(14982);
         this.btnValider.Click += new System.EventHandler(btnValider_Click);
         // btnAnnuler
         this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnAnnuler.Location = new System.Drawing.Point(352, 368);
         this.btnAnnuler.Name = StringTable.ds(14990);
         this.btnAnnuler.TabIndex = 0;
         this.btnAnnuler.Text = StringTable.ds(15014);
         // lblLibRef1
         this.lblLibRef1.Location = new System.Drawing.Point(16, 104);
         this.lblLibRef1.Name = StringTable.ds(15032);
         this.lblLibRef1.Size = new System.Drawing.Size(264, 40);
         this.lblLibRef1.TabIndex = 18;
         // lblLibRef2
         this.lblLibRef2.Location = new System.Drawing.Point(296, 104);
         this.lblLibRef2.Name = StringTable.ds(15058);
         this.lblLibRef2.Size = new System.Drawing.Size(264, 40);
         this.lblLibRef2.TabIndex = 19;
         // lblLibRef3
         this.lblLibRef3.Location = new System.Drawing.Point(16, 176);
         this.lblLibRef3.Name = StringTable.ds(15082);
         this.lblLibRef3.Size = new System.Drawing.Size(408, 40);
         this.lblLibRef3.TabIndex = 20;
         // FichsupEditForm
         this.AcceptButton = this.btnValider;
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(230)), ((System.Byte)(150)));
         this.CancelButton = this.btnAnnuler;
         this.ClientSize = new System.Drawing.Size(568, 406);
         this.Controls.Add(this.lblLibRef3);
         this.Controls.Add(this.lblLibRef2);
         this.Controls.Add(this.lblLibRef1);
         this.Controls.Add(this.btnAnnuler);
         this.Controls.Add(this.btnValider);
         this.Controls.Add(this.txtCode);
         this.Controls.Add(this.txtNombre4);
         this.Controls.Add(this.txtNombre3);
         this.Controls.Add(this.txtNombre2);
         this.Controls.Add(this.txtNombre1);
         this.Controls.Add(this.cboRef3);
         this.Controls.Add(this.cboRef2);
         this.Controls.Add(this.cboRef1);
         this.Controls.Add(this.lblNombre2);
         this.Controls.Add(this.lblNombre3);
         this.Controls.Add(this.lblNombre4);
         this.Controls.Add(this.lblNombre1);
         this.Controls.Add(this.lblRef3);
         this.Controls.Add(this.lblRef2);
         this.Controls.Add(this.lblRef1);
         this.Controls.Add(this.lblCode);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ds(15112))));
         this.Name = StringTable.ds(15136);
         this.Text = StringTable.ds(15146);
         this.ResumeLayout(false);
      }

      /// <summary>
      /// Row columns 6 to 13 map one to one to the code, the three list values and the four
      /// numbers. These are the same positions GetDonneesLigne writes, so a row read back lines up
      /// with the array used for insert and update.
      /// </summary>
      public void RemplirTextBoxes(DataRow r) {
         if (r==null) {
            MessageBox.Show(StringTable.ds(15156), StringTable.ds(15206), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
         }

         txtCode.Text = r[6].ToString();
         cboRef1.SelectedValue = r[7].ToString();
         cboRef2.SelectedValue = r[8].ToString();
         cboRef3.SelectedValue = r[9].ToString();
         txtNombre1.Text = r[10].ToString();
         txtNombre2.Text = r[11].ToString();
         txtNombre3.Text = r[12].ToString();
         txtNombre4.Text = r[13].ToString();

      }
      /// <summary>
      /// Builds the 14 values in stored column order. Entry 0 is left empty, 1 and 2 come from
      /// named parameters, 3 is the type, 4 and 5 are the period bounds, and 6 to 13 are the
      /// trimmed control values.
      /// </summary>
      private string[] GetDonneesLigne() {
         const int nLen = 14;
         String[] aDataLigne = new string[nLen];
         string sCodeParDpt = StringTable.ds(15236),
          sCodeHabilitation = StringTable.ds(15254),
                sMoisDebDomPSY = StringTable.ds(15272),
                sMoisFinDomPSY = StringTable.ds(15290);
         // Each call looks the four parameters up by name in the database. GetLigneFormatee and
         // btnValider_Click repeat the same lookups.
         string sNumFinesseGrp = _oTrtBD.RechBDDParamByNom(sCodeParDpt);
         string sNumFinessePrinc = _oTrtBD.RechBDDParamByNom(sCodeHabilitation);
         string sMoisDebut = _oTrtBD.RechBDDParamByNom(sMoisDebDomPSY);
         string sMoisFin = _oTrtBD.RechBDDParamByNom(sMoisFinDomPSY);
         string[] param = _oMet.TrPeriodeToDate(sMoisDebut, sMoisFin, null);

         aDataLigne[0] = "";
         aDataLigne[1] = sNumFinessePrinc;
         aDataLigne[2] = sNumFinesseGrp;
         aDataLigne[3] = _sTypeFichsup;

         aDataLigne[4] = param[0];
         aDataLigne[5] = param[1];
         aDataLigne[6] = this.txtCode.Text.Trim();
         // SelectedValue is read without a null check, so each reference list must have a selected
         // item; btnValider reports one that has none.
         aDataLigne[7] = cboRef1.SelectedValue.ToString();
         aDataLigne[8] = cboRef2.SelectedValue.ToString();
         aDataLigne[9] = cboRef3.SelectedValue.ToString();
         aDataLigne[10] = txtNombre1.Text.Trim();
         aDataLigne[11] = txtNombre2.Text.Trim();
         aDataLigne[12] = txtNombre3.Text.Trim();
         aDataLigne[13] = txtNombre4.Text.Trim();
         return aDataLigne;
      }

      /// <summary>
      /// Builds a fixed-width line: a prefix padded to 8, then fields of 9, 9, 3, 8 and 8, the code
      /// in 5, the lists in 3, 1 and 1, and the numbers zero-filled to 5, 5, 4 and 4. That gives 73
      /// characters when no value is longer. Padding never truncates, so a longer value shifts
      /// every field after it.
      /// </summary>
      private string GetLigneFormatee() {
         string sLigne = "",
                sCodeParDpt = StringTable.ds(15304),
                sCodeHabilitation = StringTable.ds(15322),
        sMoisDebDomPSY = StringTable.ds(15340),
        sMoisFinDomPSY = StringTable.ds(15358);
         string sNumFinesseGrp = _oTrtBD.RechBDDParamByNom(sCodeParDpt);
         string sNumFinessePrinc = _oTrtBD.RechBDDParamByNom(sCodeHabilitation);
         string sMoisDebut = _oTrtBD.RechBDDParamByNom(sMoisDebDomPSY);
         string sMoisFin = _oTrtBD.RechBDDParamByNom(sMoisFinDomPSY);
         string[] param = _oMet.TrPeriodeToDate(sMoisDebut, sMoisFin, null);

         sLigne += StringTable.ds(15372).PadLeft(8);
         sLigne += sNumFinessePrinc.PadRight(9) + sNumFinesseGrp.PadRight(9) + _sTypeFichsup.PadRight(3) + param[0].PadRight(8) + param[1].PadRight(8);

         sLigne += this.txtCode.Text.PadRight(5);
         sLigne += cboRef1.SelectedValue.ToString().PadRight(3);
         sLigne += cboRef2.SelectedValue.ToString().PadRight(1);
         sLigne += cboRef3.SelectedValue.ToString().PadRight(1);
         // Zero-filled on the left, so "42" becomes "00042". The MaxLength values set on these
         // boxes (5, 5, 4, 4) match these widths.
         sLigne += txtNombre1.Text.PadLeft(5, '0');
         sLigne += txtNombre2.Text.PadLeft(5, '0');
         sLigne += txtNombre3.Text.PadLeft(4, '0');
         sLigne += txtNombre4.Text.PadLeft(4, '0');

         return sLigne;
      }

      private void btnValider_Click(object sender, System.EventArgs e) {
         string sCodeDomPSY = StringTable.ds(15392),
                sPathREF = _sPathApp + ConfigurationSettings.AppSettings[StringTable.ds(15408)],
                sPathFICHREF = StringTable.ds(15416) + sPathREF;

         QUATEVIA.API.PP.UTILS.BD.AccesBD oAccBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD();

         try {
            // A reference list with no selected item fails here, and is reported below.
            string sPathFichSup = _sPathApp + ConfigurationSettings.AppSettings[_sTypeFichsup];
            string[] aDataLigne = GetDonneesLigne();
            string[] aValeurs = { txtCode.Text, cboRef1.SelectedValue.ToString(), cboRef2.SelectedValue.ToString(), cboRef3.SelectedValue.ToString() };
            string[] aNomsChamps = { StringTable.ds(15514), StringTable.ds(15536), StringTable.ds(15554), StringTable.ds(15574) };
            string sParamMoisDeb = StringTable.ds(15598), sParamMoisFin = StringTable.ds(15616), sMoisDebut = _oTrtBD.RechBDDParamByNom(sParamMoisDeb), sMoisFin = _oTrtBD.RechBDDParamByNom(sParamMoisFin);
            string[] param = _oMet.TrPeriodeToDate(sMoisDebut, sMoisFin, null);
            // Period condition built from the table name and the two bounds from TrPeriodeToDate.
            // It is used in the select query and passed to TestUnicite.
            string sCondPeriode = StringTable.ds(15630) + _sNomTable + StringTable.ds(15648) + _sNomTable + StringTable.ds(15716) + _sNomTable + StringTable.ds(15784) + param[0] + StringTable.ds(15816) + _sNomTable + StringTable.ds(15832) + param[1] + StringTable.ds(15860);
            string sCmd;
            // An empty record id together with row -1 marks a new entry, which uses the query
            // without a record filter. Otherwise the record id is appended at the end.
            if (_sNumEnr == "" && _iLigCur == -1)
               sCmd = StringTable.ds(15866) + _sNomTable + StringTable.ds(15884) + _sNomTable + StringTable.ds(15904) + sCondPeriode;
            else
               sCmd = StringTable.ds(15926) + _sNomTable + StringTable.ds(15944) + _sNomTable + StringTable.ds(15964) + sCondPeriode + StringTable.ds(15986) + _sNumEnr;
            // A null table aborts with an exception, which the catch below reports.
            DataTable dbrFichref = oAccBD.doREQ_SEL_DT(sCmd, _sNomTable);
            if (dbrFichref == null)
               throw new System.NullReferenceException(StringTable.ds(16014) + _sNomTable);

            string[] sChampsFichRef = _oMet.RecupListNomChamps(_dtDescription, 6);
            switch (_eTypeTrt) {
               case ISaisie.eRetourTrt.Nouveau:
                  // Validation of the formatted line runs first, then the uniqueness test, then
                  // the write. An exception from either stops before anything is written, and the
                  // dialog stays open.
                  _oFmt.SaisieValide(_sPathApp, sPathFichSup, GetLigneFormatee());
                  _oMet.TestUnicite(sPathFICHREF, aNomsChamps, aValeurs, _sNomTable, sCodeDomPSY, sCondPeriode, _sNumEnr, param);
                  _oTrtBD.InsertEnrInBDD(sPathFICHREF, _sNomTable, sChampsFichRef, aDataLigne);
                  break;
               case ISaisie.eRetourTrt.MiseAJour:
                  _oFmt.SaisieValide(_sPathApp, sPathFichSup, GetLigneFormatee());
                  _oMet.TestUnicite(sPathFICHREF, aNomsChamps, aValeurs, _sNomTable, sCodeDomPSY, sCondPeriode, _sNumEnr, param);
                  // Update needs a record id. The check comes after validation, so validation
                  // errors are reported first.
                  if (_sNumEnr == "")
                     throw new InvalidCastException(StringTable.ds(16080));
                  _oTrtBD.UpdateEnrInBDD(sPathFICHREF, _sNomTable, sChampsFichRef, aDataLigne, StringTable.ds(16140), _sNumEnr);
                  break;
               case ISaisie.eRetourTrt.Suppression:
                  // Answering No returns without setting DialogResult, so the dialog stays open
                  // and nothing is deleted.
                  if (MessageBox.Show(StringTable.ds(16152), "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                     _oTrtBD.DeleteEnrInBDD(sPathFICHREF, _sNomTable, StringTable.ds(16264), _sNumEnr);
                  else
                     return;
                  break;
               default:
                  throw new System.Exception(StringTable.ds(16276));
            }
            // Reached only after the chosen operation completes. Setting OK closes the dialog when
            // it is shown modally.
            DialogResult = DialogResult.OK;
         } catch (Exception e2) {
            // Shows the base exception's type and message. DialogResult is not set, so the user
            // can correct the input and retry.
            MessageBox.Show(e2.GetBaseException().GetType() + StringTable.ds(16352) + System.Environment.NewLine + e2.GetBaseException().Message, StringTable.ds(16410), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
         }
      }

      /// <summary>
      /// Checks the code against a mask read from the description table. An invalid pattern or a
      /// mismatch raises an exception that is caught and shown; the entered text is left in place.
      /// </summary>
      private void txtCode_Leave(object sender, System.EventArgs e) {
         try {
            string sMasque = _oMet.RecupValTexteChamp(_dtDescription, StringTable.ds(16440), StringTable.ds(16454), StringTable.ds(16476));
            Regex oRegex = new Regex(sMasque);
            string sMessage = StringTable.ds(16492) + System.Environment.NewLine + System.Environment.NewLine;
            sMessage += StringTable.ds(16674) + System.Environment.NewLine;
            sMessage += StringTable.ds(16770) + System.Environment.NewLine;
            sMessage += StringTable.ds(16978) + System.Environment.NewLine;
            sMessage += StringTable.ds(17062) + System.Environment.NewLine;
            sMessage += StringTable.ds(17162) + System.Environment.NewLine;
            sMessage += StringTable.ds(17274) + System.Environment.NewLine;
            sMessage += StringTable.ds(17362) + System.Environment.NewLine + System.Environment.NewLine;
            sMessage += StringTable.ds(17570) + System.Environment.NewLine;
            sMessage += StringTable.ds(17732) + System.Environment.NewLine;
            sMessage += StringTable.ds(17776) + System.Environment.NewLine;
            sMessage += StringTable.ds(17818) + System.Environment.NewLine;
            sMessage += StringTable.ds(17858) + System.Environment.NewLine;
            sMessage += StringTable.ds(17898) + System.Environment.NewLine;
            sMessage += StringTable.ds(17930);

            // A blank code is replaced by a fixed default before matching, so it is tested like
            // any typed value.
            if (txtCode.Text.Trim() == "")
               txtCode.Text = StringTable.ds(17964);

            // The exception message carries the multi-line help text built above, so the user sees
            // the expected format.
            if (!oRegex.IsMatch(txtCode.Text))
               throw new System.Exception(System.Environment.NewLine + sMessage);
         } catch (System.Exception e2) {
            MessageBox.Show(e2.GetBaseException().GetType() + StringTable.ds(17978) + System.Environment.NewLine + e2.GetBaseException().Message, StringTable.ds(18026), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
         }
      }

      /// <summary>
      /// Keeps the description label showing the list's display text whenever the selection
      /// changes, including changes made in code by RemplirTextBoxes.
      /// </summary>
      private void cboRef1_SelectedValueChanged(object sender, System.EventArgs e) {
         this.lblLibRef1.Text = this.cboRef1.Text;
      }

      private void cboRef2_SelectedValueChanged(object sender, System.EventArgs e) {
         this.lblLibRef2.Text = this.cboRef2.Text;
      }

      private void cboRef3_SelectedValueChanged(object sender, System.EventArgs e) {
         this.lblLibRef3.Text = this.cboRef3.Text;
      }

   }
}
