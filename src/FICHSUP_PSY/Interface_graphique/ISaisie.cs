/*
 * Shows the records of one table for a period in a read-only grid and lets the user add,
 * view/modify or delete them. The constructor reads the file's attributes and its row index from
 * the reference XML, fills three header labels, calls AjoutTrimPrec and then does the first load
 * through RecupBase. Each button handler checks both FINESS numbers first. It then either opens an
 * entry form through OuvrirFenSaisie or deletes by ID, and finally reloads the grid with RecupBase
 * from the fields saved by the constructor. Handler errors are caught and shown in a warning box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using FICHSUP_PSY.metier;
using FICHSUP_PSY.BDD;
using QUATEVIA.API.PP.UTILS.BD;

namespace FICHSUP_PSY.Interface_graphique
{
	/// <summary>
	/// Description résumée de Saisie.
	/// </summary>
	public class ISaisie : System.Windows.Forms.Form
	{	
		private System.Windows.Forms.DataGrid dgrdResultat;
		private System.Windows.Forms.Button btnNouveau;
		private System.Windows.Forms.Button btnModifier;
		private System.Windows.Forms.Button btnSupprimer;
		private System.Windows.Forms.Button btnTerminer;
		private System.ComponentModel.Container components = null;

		// clés
		private FICHSUP_PSY.metier.CMetier _oMetier;
		/// <summary>
		/// Supplies the shared _oMetier and _oTrtBD instances used by every handler.
		/// </summary>
		private FICHSUP_PSY.Classe.Util _oUtil;
		private FICHSUP_PSY.BDD.CTrtBD _oTrtBD;
		private string _sFinessG;
		private string _sFinessJ;
		private string _sTrimestre;
		private string _sNomListe;
		/// <summary>
		/// Taken from column 1 of the attribute row. OuvrirFenSaisie switches on it to pick the
		/// entry form, and UBSuppr_Click passes it to DeleteEnrInBDD.
		/// </summary>
		private string _sCleFic;
		/// <summary>
		/// Column read from the selected row to get the record key. RecupBase also uses it as the
		/// ORDER BY column.
		/// </summary>
		private string _sColCle;
		private string _sNomTable;
		private string _sNomRef;
		private string _sNomTableRef;
		private string _sNomRefFic;
		private string _sNomTableRefFic;
		private string _sPathApp;
		private int _iPosTyp;
		/// <summary>
		/// Row index of this table inside the reference XML, found by RechIndexTable and passed on
		/// to the grid styling.
		/// </summary>
		private int _iIndexFic;
		private int[] _tColOblig;                       // numéro de colonne des champs obligatoire
		/// <summary>
		/// The table currently bound to the grid. Each reload replaces it, so any DataView must be
		/// built after the reload it relates to.
		/// </summary>
		private DataTable _dtbResultat;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private string _sAnnee;

		/// <summary>
		/// The constructor throws if the reference XML cannot be read, so the form is only created
		/// when its key data is available.
		/// </summary>
		public ISaisie(string sPathApp, string[] sListKeys, string sNomTable, string sTrimestre, string sAnnee, string sFinessG,
					string sFinessJ, string sNomRef, string sNomTableRef, string sNomRefFic, string sNomTableRefFic, int iPosTyp)
		{
			InitializeComponent();
			
			// These column numbers are handed to AjoutDataGridTableStyle on every load.
			_tColOblig = new int[]{1,2,3,4,5};
			
			_oUtil = new FICHSUP_PSY.Classe.Util();
			_oMetier = _oUtil._oMet;
			_oTrtBD = _oUtil._oTrtBD;

			FICHSUP_PSY.Format.XmlFormatter fmt = new FICHSUP_PSY.Format.XmlFormatter();
			_sFinessG = sFinessG;
			_sFinessJ = sFinessJ;
			_sTrimestre = sTrimestre;
			_sAnnee = sAnnee;
			_sNomTable = sNomTable;
			_sNomRefFic = sNomRefFic;
			_sNomTableRefFic = sNomTableRefFic;
			_sPathApp = sPathApp;
			_sNomRef = sNomRef;
			_sNomTableRef = sNomTableRef;
			_iPosTyp = iPosTyp;

			// Element 0 is the lower bound and element 1 the upper bound of DATE_EXTRACT in the
			// RecupBase query.
			string[] sDate = _oMetier.TrPeriodeToDate(sTrimestre, sAnnee);
			string[] TabTrimPrec = null;

			// In the attribute row, column 0 holds the list name and column 1 the file key.
			// iColCleFic is also the column searched in dtaFic.
			int iColNomListe = 0;
			int iColCleFic = 1;
			string sKeyTitle = "NOMLISTE";
			_sColCle = "NOMTYPFICHSUP";
			//recup attributs du fichier
			DataRow  dtrAttribut = _oMetier.RechAttributFic(sNomTable, sNomRefFic, sNomTableRefFic, sKeyTitle);
			_sNomListe  = dtrAttribut.ItemArray[iColNomListe].ToString();
			_sCleFic = dtrAttribut.ItemArray[iColCleFic].ToString();

			DataTable dtaFic = fmt.ReadXmlToDatatable(sNomRefFic, sNomTableRefFic);
			// A null table turns into an exception here, which aborts construction before any grid
			// load.
			if(dtaFic==null)
				throw new NullReferenceException("erreur de lecture du fichier : " + sNomRefFic);
			_iIndexFic = _oMetier.RechIndexTable(dtaFic, iColCleFic, sNomTable);

			string sLaAffich = _oMetier.AffParam(sFinessG, sFinessJ, sTrimestre, sAnnee);
			string[] sLaTab;
			// AffParam must return at least three ';'-separated parts; with fewer, the indexing
			// below throws IndexOutOfRangeException.
			sLaTab = sLaAffich.Split(';'); 
			label1.Text = sLaTab[0];
			label2.Text = sLaTab[1];
			label3.Text = sLaTab[2];

			// Runs before the first RecupBase, so the grid reflects whatever this call writes to
			// the table.
			_oTrtBD.AjoutTrimPrec(sPathApp, sNomTable, sListKeys, TabTrimPrec, sFinessG, sFinessJ, sTrimestre, sAnnee, sNomRef, sNomTableRef);
			_dtbResultat = RecupBase(sPathApp, sNomTable, sDate,sNomRefFic, sNomTableRefFic, sNomRef, sNomTableRef, _tColOblig, _iIndexFic, iPosTyp, _sColCle);
			// The query orders by the key column descending, but the grid displays the
			// DefaultView, so this ascending sort on column 0 is the order the user sees.
			_dtbResultat.DefaultView.Sort = _dtbResultat.Columns[0].ColumnName + " ASC";

			this.Text = "Fichier : " + _sNomListe;
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form

		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ISaisie));
			this.dgrdResultat = new System.Windows.Forms.DataGrid();
			this.btnNouveau = new System.Windows.Forms.Button();
			this.btnModifier = new System.Windows.Forms.Button();
			this.btnSupprimer = new System.Windows.Forms.Button();
			this.btnTerminer = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dgrdResultat)).BeginInit();
			this.SuspendLayout();
			// 
			// dgrdResultat
			// 
			this.dgrdResultat.CaptionBackColor = System.Drawing.Color.LemonChiffon;
			this.dgrdResultat.DataMember = "";
			this.dgrdResultat.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgrdResultat.Location = new System.Drawing.Point(24, 104);
			this.dgrdResultat.Name = "dgrdResultat";
			this.dgrdResultat.ReadOnly = true;
			this.dgrdResultat.Size = new System.Drawing.Size(736, 360);
			this.dgrdResultat.TabIndex = 0;
			// 
			// btnNouveau
			// 
			this.btnNouveau.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnNouveau.Location = new System.Drawing.Point(39, 488);
			this.btnNouveau.Name = "btnNouveau";
			this.btnNouveau.Size = new System.Drawing.Size(130, 23);
			this.btnNouveau.TabIndex = 1;
			this.btnNouveau.Text = "Nouvel enregistrement";
			this.btnNouveau.Click += new System.EventHandler(this.UBNext_Click);
			// 
			// btnModifier
			// 
			this.btnModifier.Location = new System.Drawing.Point(323, 488);
			this.btnModifier.Name = "btnModifier";
			this.btnModifier.Size = new System.Drawing.Size(126, 23);
			this.btnModifier.TabIndex = 2;
			this.btnModifier.Text = "Voir/Modifier l\'enregistrement";
			this.btnModifier.Click += new System.EventHandler(this.UBModif_Click);
			// 
			// btnSupprimer
			// 
			this.btnSupprimer.Location = new System.Drawing.Point(607, 488);
			this.btnSupprimer.Name = "btnSupprimer";
			this.btnSupprimer.Size = new System.Drawing.Size(130, 23);
			this.btnSupprimer.TabIndex = 3;
			this.btnSupprimer.Text = "Supprimer l\'enregistrement";
			this.btnSupprimer.Click += new System.EventHandler(this.UBSuppr_Click);
			// 
			// btnTerminer
			// 
			this.btnTerminer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnTerminer.Location = new System.Drawing.Point(607, 528);
			this.btnTerminer.Name = "btnTerminer";
			this.btnTerminer.Size = new System.Drawing.Size(130, 23);
			this.btnTerminer.TabIndex = 4;
			this.btnTerminer.Text = "Terminer";
			this.btnTerminer.Click += new System.EventHandler(this.btnTerminer_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(32, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 16);
			this.label1.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(32, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(0, 16);
			this.label2.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(32, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(0, 16);
			this.label3.TabIndex = 7;
			// 
			// ISaisie
			// 
			this.AcceptButton = this.btnNouveau;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(230)), ((System.Byte)(150)));
			this.CancelButton = this.btnTerminer;
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnTerminer);
			this.Controls.Add(this.btnSupprimer);
			this.Controls.Add(this.btnModifier);
			this.Controls.Add(this.btnNouveau);
			this.Controls.Add(this.dgrdResultat);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ISaisie";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Saisie des Attributs d\'un Fichier supplémentaire :";
			((System.ComponentModel.ISupportInitialize)(this.dgrdResultat)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// btnTerminer is also the CancelButton with DialogResult Cancel, so Escape closes the form
		/// the same way.
		/// </summary>
		private void btnTerminer_Click(object sender, System.EventArgs e) 
		{
			Close();
		}

		/// <summary>
		/// Bound to btnNouveau, which is also the AcceptButton, so Enter starts a new record.
		/// </summary>
		private void UBNext_Click(object sender, System.EventArgs e) 
		{
			// insertion et chargement du tableau
			FICHSUP_PSY.Format.XmlFormatter oFmt = new FICHSUP_PSY.Format.XmlFormatter();
			try
			{
				string[] sDate = _oMetier.TrPeriodeToDate(_sTrimestre, _sAnnee);

				ISaisie.eRetourTrt typTrt = eRetourTrt.Nouveau;

				// Only a FormatException is rewrapped with the name of the failing number. Other
				// exceptions reach the outer catch unchanged.
				try
				{
					//  verif fmt fin finessJ
					oFmt.VerifFmtFiness(_sFinessJ);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS du site :" + Environment.NewLine + exc.Message);
				}
				try
				{
					//  verif fmt fin finessG
					oFmt.VerifFmtFiness(_sFinessG);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS d'exploitation :" + Environment.NewLine + exc.Message);
				}
				// The return value is ignored, so the grid is reloaded even when the entry form is
				// cancelled.
				OuvrirFenSaisie(typTrt);
				// recharge dgrd
				_dtbResultat = RecupBase(_sPathApp, _sNomTable, sDate, _sNomRefFic, _sNomTableRefFic, _sNomRef, _sNomTableRef, _tColOblig, _iIndexFic, _iPosTyp, _sColCle);
				_dtbResultat.DefaultView.Sort = _dtbResultat.Columns[0].ColumnName + " ASC";
			}
			catch (Exception oExc)
			{
				// The wrapped FINESS exceptions have no inner exception, so GetBaseException
				// returns the wrapper itself, and the box shows "System.Exception :" followed by
				// its message.
				MessageBox.Show(oExc.GetBaseException().GetType() + " :" + Environment.NewLine + oExc.GetBaseException().Message, "Erreur",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		// Act sur Modif/Visu
		private void UBModif_Click(object sender, System.EventArgs e) 
		{
			// insertion et chargement du tableau
			FICHSUP_PSY.Format.XmlFormatter oFmt = new FICHSUP_PSY.Format.XmlFormatter();
			try
			{
				string[] sDate = _oMetier.TrPeriodeToDate(_sTrimestre, _sAnnee);

				ISaisie.eRetourTrt typTrt = eRetourTrt.MiseAJour;

				// CurrentRowIndex is -1 when no row is selected.
				if(dgrdResultat.CurrentRowIndex < 0) {
					MessageBox.Show("Aucun enregistrement sélectionné.", "Information",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				
				try
				{
					//  verif fmt fin finessJ
					oFmt.VerifFmtFiness(_sFinessJ);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS du site :" + Environment.NewLine + exc.Message);
				}
				try
				{
					//  verif fmt fin finessG
					oFmt.VerifFmtFiness(_sFinessG);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS d'exploitation :" + Environment.NewLine + exc.Message);
				}

				// Column 0 of the selected cell must hold an int. Any other type throws
				// InvalidCastException, which the outer catch reports.
				int iKeyCurRow = (int)dgrdResultat[dgrdResultat.CurrentRowIndex, 0];
				string stmp = _dtbResultat.Columns[0].ColumnName;
				OuvrirFenSaisie(typTrt);
				//cherche le CurrentRow dans le fils
				DataView dvuResultat = new DataView(_dtbResultat);
				dvuResultat.Sort=stmp;
				DataRowView[] drwPosCurRow = dvuResultat.FindRows(iKeyCurRow);
				dvuResultat = new DataView(_dtbResultat,"" , stmp, DataViewRowState.CurrentRows);
				dgrdResultat.CurrentRowIndex = dvuResultat.Find(iKeyCurRow);
				// recharge dgrd
				_dtbResultat = RecupBase(_sPathApp, _sNomTable, sDate, _sNomRefFic, _sNomTableRefFic, _sNomRef, _sNomTableRef, _tColOblig, _iIndexFic, _iPosTyp, _sColCle);
				// Reapplies the ascending column-0 sort that the rebuilt table would otherwise
				// lack.
				_dtbResultat.DefaultView.Sort = stmp + " ASC";
			}
			catch (Exception oExc)
			{
				MessageBox.Show(oExc.GetBaseException().GetType() + " :" + Environment.NewLine + oExc.GetBaseException().Message, "Erreur",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}

		}

		/// <summary>
		/// Deletes the selected record after confirmation. A malformed FINESS is reported like any
		/// other error of this handler.
		/// </summary>
		private void UBSuppr_Click(object sender, System.EventArgs e) 
		{
			// insertion et chargement du tableau
			FICHSUP_PSY.Format.XmlFormatter fmtFin = new FICHSUP_PSY.Format.XmlFormatter();
			// Database path is the application path plus the RepBase setting, prefixed with "Data
			// Source=" for DeleteEnrInBDD.
			string sChAx = _sPathApp + System.Configuration.ConfigurationSettings.AppSettings["RepBase"];
			string sLaBas = "Data Source="+sChAx;
			QUATEVIA.API.PP.UTILS.BD.AccesBD accBase = new QUATEVIA.API.PP.UTILS.BD.AccesBD();
			string[] sDate = _oMetier.TrPeriodeToDate(_sTrimestre, _sAnnee);

			// The selection is checked outside the try, so an empty grid is reported before the
			// FINESS checks run.
			if(dgrdResultat.CurrentRowIndex < 0) {
				MessageBox.Show("Aucun enregistrement sélectionné.", "Information",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			
			try
			{
				try
				{
					//  verif fmt fin finessJ
					fmtFin.VerifFmtFiness(_sFinessJ);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS du site :" + Environment.NewLine + exc.Message);
				}
				try
				{
					//  verif fmt fin finessG
					fmtFin.VerifFmtFiness(_sFinessG);
				}
				catch(FormatException exc)
				{
					throw new Exception("Erreur de format avec le n° FINESS d'exploitation :" + Environment.NewLine + exc.Message);
				}

				// demande confirmation

				string stmp = dgrdResultat[dgrdResultat.CurrentRowIndex, 0].ToString();
				if(stmp == null)
					throw new NullReferenceException("la cellule sélectionnée est vide");

				// Deletion happens only on Yes, but the grid is reloaded either way.
				if(MessageBox.Show( "Attention ! Cette opération est irréversible !" + System.Environment.NewLine + "Confirmez-vous la suppression ?"
					,"", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes) 
				{
					// Passes the file key, the column name "ID" and the text of the selected
					// column-0 cell.
					_oTrtBD.DeleteEnrInBDD(sLaBas, _sCleFic, "ID", stmp);
				}
				// recharge dgrd
				_dtbResultat = RecupBase(_sPathApp, _sNomTable, sDate, _sNomRefFic, _sNomTableRefFic, _sNomRef, _sNomTableRef, _tColOblig, _iIndexFic, _iPosTyp, _sColCle);
				_dtbResultat.DefaultView.Sort = _dtbResultat.Columns[0].ColumnName + " ASC";
			}
			catch (Exception oExc)
			{
				MessageBox.Show(oExc.GetBaseException().GetType() + " :" + Environment.NewLine + oExc.GetBaseException().Message, "Erreur",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// rempli et init le dataGrid des enregistrements
		/// </summary>  
		/// <param name="sPathApp"></param>
		/// <param name="sNomTable"></param>
		/// <param name="sNomRefFic"></param>
		/// <param name="sNomTableRefFic"></param>
		/// <param name="sNomRef"></param>
		/// <param name="sNomTableRef"></param>
		/// <returns>le datatable</returns>
		public DataTable RecupBase(string sPathApp, string sNomTable, string[] sDate, string sNomRefFic, string sNomTableRefFic, string sNomRef, string sNomTableRef
			, int[] numcol, int iIndexFic, int iPosTyp, string sNomKey)
		{
			FICHSUP_PSY.Format.XmlFormatter oFmt = new FICHSUP_PSY.Format.XmlFormatter();
			// Same database location rule as UBSuppr_Click.
			string sChAx = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["RepBase"];

            string sLaBas = "Data Source=" + sChAx;
			QUATEVIA.API.PP.UTILS.BD.AccesBD accBase = new QUATEVIA.API.PP.UTILS.BD.AccesBD();

			int colDominante = 5;

			//recup base
			string sReqBase = "SELECT TOUTENREG.* from " + sNomTable + " AS TOUTENREG WHERE TOUTENREG.DATE_EXTRACT >= '" + sDate[0]+ "' AND TOUTENREG.DATE_EXTRACT <= '" + sDate[1] + "' ORDER BY "+sNomKey+" DESC";
			// Selects every row whose DATE_EXTRACT lies between sDate[0] and sDate[1] inclusive,
			// as string comparisons. A null result throws instead of binding an empty grid.
			DataTable dtb = accBase.doREQ_SEL_DT(sReqBase, sNomTable);
			if(dtb == null)
				throw new NullReferenceException("La requête pour récupérer la base en entrée est vide");

			// The table is bound before styling because AjoutDataGridTableStyle receives both the
			// grid and the table. The returned grid then replaces the field.
			dgrdResultat.DataSource = dtb;
			dgrdResultat = _oMetier.AjoutDataGridTableStyle(sPathApp, dgrdResultat, sNomRefFic, sNomTableRefFic, sNomRef, sNomTableRef, dtb, numcol, iIndexFic, iPosTyp, colDominante, sNomKey);

			return dtb;
		}

		/// <summary>
		/// Passed to the entry form to tell it whether to create or update.
		/// </summary>
		public enum eRetourTrt{ Nouveau, MiseAJour, Suppression }
		/// <summary>
		/// Returns true only when the entry form closes with OK. No selection, no matching row or
		/// an unknown file key all return false.
		/// </summary>
		public bool OuvrirFenSaisie(eRetourTrt TypeTrt)
		{
			string sNomKey = null;
			int ligne;

			// The attribute row is read again here and handed to the entry form.
			DataRow dtrAttrib = _oMetier.RechAttributFic(_sNomTable, _sNomRefFic, _sNomTableRefFic, "NOMLISTE");

			if (TypeTrt == eRetourTrt.Nouveau)
			{
				// A new record has an empty key and row -1.
				sNomKey = "";
				ligne = -1;
			}
			else
			{
				ligne = dgrdResultat.CurrentRowIndex;
				if(ligne<0)
					return(false);
				string stmp = _dtbResultat.Columns[0].ColumnName;
				DataView dvuResultat = new DataView(_dtbResultat);
				dvuResultat.Sort=stmp;
				// Finds rows whose column 0 equals the selected cell. _sColCle is read from the
				// first match only; with no match sNomKey stays null and the method returns false.
				DataRowView[] drwPosCurRow = dvuResultat.FindRows(dgrdResultat[dgrdResultat.CurrentRowIndex, 0]);
				foreach( DataRowView rw in drwPosCurRow )
				{ 
					sNomKey =  rw[_sColCle].ToString();
					break;
				}
				if(sNomKey==null)
					return(false);
			}

			bool result = false;

			//fenetres de saisie
			switch(_sCleFic){
			// Only this key value has an entry form. It receives the path, the attribute row, the
			// key, the grid row and the mode.
			case "M7tT6aSzzX" :
				FICHSUP_PSY.ListeFichsup.FichsupEditForm fPsy = new FICHSUP_PSY.ListeFichsup.FichsupEditForm(_sPathApp, dtrAttrib, sNomKey, ligne, TypeTrt);
				if(fPsy.ShowDialog() == DialogResult.OK) {
					result = true;
				}
				break;

				//non reconnu
			default :            
				result = false;
				// Any other file key shows a message and counts as not saved.
				MessageBox.Show("Aucun affichage défini pour ce clé", "Erreur",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				break;
			}
			if (result == false)
				return false;
			return true;
		}
	}
}
