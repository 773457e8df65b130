/*
 * Drives the period's records through the real windows. Each test copies a fresh work folder and
 * runs on the STA thread that Outils.Ecran gives it. A Boites answers every message box and keeps
 * its text. The list window (ISaisie) is reached from a started Form1, and Outils.Modale's timer
 * hands it to the test inside its modal loop before closing it. The record form and the
 * Classe.Util helpers are built directly, and the tests read their private controls through
 * Outils.Champ.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FICHSUP_PSY.Interface_graphique;
using FICHSUP_PSY.ListeFichsup;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// The records of the period: the list (ISaisie) opened from the main window, its delete, its
	/// new and modify buttons, and the record form.
	/// </summary>
	public class SaisieTests
	{
		/// <summary>
		/// Checks rbFrmSaisie before clicking btnSaisie, which opens the list window, and runs
		/// pendant while the list is shown. The Boites lives for the whole run, so every box opened
		/// by the main window or the list is answered Yes.
		/// </summary>
		static void OuvreLaListe(Action<ISaisie> pendant)
		{
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.Yes))
				{
					Form1 f = Outils.Demarre();
					Outils.Champ<RadioButton>(f, "rbFrmSaisie").Checked = true;
					Outils.Modale<ISaisie>(() => Outils.Champ<Button>(f, "btnSaisie").PerformClick(), pendant);
				}
			});
		}

		[Fact]
		public void LaListeMontreLesEnregistrementsDeLaPeriode()
		{
			Outils.Travail();
			OuvreLaListe(delegate (ISaisie s)
			{
				Assert.Equal("Fichier : Fichier supplémentaire PSY", s.Text);
				Assert.Equal("FINESS Juridique : 940123456", Outils.Champ<Label>(s, "label1").Text);
				Assert.StartsWith("Du 1er trimestre", Outils.Champ<Label>(s, "label3").Text);
				// The grid is bound to a DataTable, so its row count is the number of records of
				// the period shown. The header at column style 1 is the first visible title
				// checked.
				DataGrid grille = Outils.Champ<DataGrid>(s, "dgrdResultat");
				DataTable t = (DataTable)grille.DataSource;
				Assert.Equal(3, t.Rows.Count);
				Assert.Equal("Code", grille.TableStyles[0].GridColumnStyles[1].HeaderText);
			});
		}

		[Fact]
		public void SupprimerEffaceLEnregistrementChoisiApresConfirmation()
		{
			Outils.Travail();
			OuvreLaListe(delegate (ISaisie s)
			{
				DataGrid grille = Outils.Champ<DataGrid>(s, "dgrdResultat");
				// Selects the second row, ID 2. The confirmation box is answered Yes, so the row
				// leaves both the grid's table and ds23190, leaving IDs 1 and 3.
				grille.CurrentRowIndex = 1;
				Outils.Champ<Button>(s, "btnSupprimer").PerformClick();
				Assert.Equal(2, ((DataTable)grille.DataSource).Rows.Count);
				Assert.Equal("1,3", Outils.Valeur("SELECT group_concat(ID) FROM ds23190"));
			});
		}

		[Fact]
		public void NouveauEtModifierNOuvrentPasDeFormulairePourUneCleCachee()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.Yes))
				{
					Form1 f = Outils.Demarre();
					// Opens the list through btInterface instead of the radio button and
					// btnSaisie. Both buttons open no form; each shows the same message once, so
					// two identical texts are kept, one per click.
					Outils.Modale<ISaisie>(() => Outils.Champ<Button>(f, "btInterface").PerformClick(), delegate (ISaisie s)
					{
						Outils.Champ<Button>(s, "btnNouveau").PerformClick();
						Outils.Champ<Button>(s, "btnModifier").PerformClick();
					});
					Assert.Equal(new[] { "Aucun affichage défini pour ce clé", "Aucun affichage défini pour ce clé" }, boites.Textes);
				}
			});
		}

		[Fact]
		public void AuDeuxiemeTrimestreLaListeReprendLesEnregistrementsDuTrimestrePrecedent()
		{
			Outils.Travail();
			// Moves the stored quarter to 2, so the list covers the second quarter and offers the
			// first quarter's carry-over. Boites answers Yes this time, unlike the No in
			// ReglesTests.
			new QUATEVIA.API.PP.UTILS.BD.AccesBD().doREQ_ACT("UPDATE Temp SET Val = '2' WHERE SRC = 'ds23320'");
			OuvreLaListe(delegate (ISaisie s)
			{
				Assert.StartsWith("Du 2", Outils.Champ<Label>(s, "label3").Text);
				Assert.Equal(4, ((DataTable)Outils.Champ<DataGrid>(s, "dgrdResultat").DataSource).Rows.Count);
			});
			// After the carry-over is accepted, importtmp_monsrpa holds record 3 of quarter 1
			// (FINESS 940777777), and ds23190 has rows with ID 3 for both quarters 1 and 2. That
			// is why the list shows 4 rows instead of 3.
			Assert.Equal("3|940777777|1", Outils.Valeur("SELECT ID || '|' || Nrpfiness || '|' || Trimestre FROM importtmp_monsrpa"));
			Assert.Equal("1,2", Outils.Valeur("SELECT group_concat(Trimestre) FROM ds23190 WHERE ID = 3"));
		}

		/// <summary>
		/// Reads the work folder from the settings that Outils.Travail set, so Travail must run
		/// first. The form's attribute row for list ds23190 comes from that folder's
		/// Saisie/Attributs.xml.
		/// </summary>
		static FichsupEditForm Formulaire(ISaisie.eRetourTrt eTraitement, string sNumEnr)
		{
			string sTravail = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail;
			DataRow attributs = new Classe.Util()._oMet.RechAttributFic("ds23190", sTravail + "Saisie/Attributs.xml", "ds23172", "NOMLISTE");
			return new FichsupEditForm(sTravail, attributs, sNumEnr, 0, eTraitement);
		}

		[Fact]
		public void LeFormulaireSOuvreAvecSesListesEtLEnregistrementEnModification()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					// Opens record 2 in update mode. Its lists are filled from the reference
					// files, and its fields are filled from the stored record.
					FichsupEditForm fiche = Formulaire(ISaisie.eRetourTrt.MiseAJour, "2");
					fiche.Show();
					Outils.Attend();
					Assert.Equal("ds13504Fichier supplémentaire PSY", fiche.Text);
					Assert.Equal(3, Outils.Champ<ComboBox>(fiche, "cboRef1").Items.Count);
					Assert.Equal(2, Outils.Champ<ComboBox>(fiche, "cboRef2").Items.Count);
					Assert.Equal(2, Outils.Champ<ComboBox>(fiche, "cboRef3").Items.Count);
					Assert.Equal("B0002", Outils.Champ<TextBox>(fiche, "txtCode").Text);
					Assert.Equal("H01", Outils.Champ<ComboBox>(fiche, "cboRef1").SelectedValue);
					Assert.Equal("H01 - Hospitalisation à temps plein", Outils.Champ<Label>(fiche, "lblLibRef1").Text);
					Assert.Equal("1 - Oui", Outils.Champ<Label>(fiche, "lblLibRef3").Text);
					Assert.Equal("10", Outils.Champ<TextBox>(fiche, "txtNombre3").Text);
					// Validating the unchanged record shows one box and leaves DialogResult at
					// None, so the form stays open. The stored code is still B0002.
					Outils.Champ<Button>(fiche, "btnValider").PerformClick();
					Assert.Single(boites.Textes);
					Assert.Equal(DialogResult.None, fiche.DialogResult);
					Assert.Equal("B0002", Outils.Valeur("SELECT CODE FROM ds23190 WHERE NumEnregistrement = 2"));
					// A record whose reference is not in the list: Valider reports it.
					new QUATEVIA.API.PP.UTILS.BD.AccesBD().doREQ_ACT("UPDATE ds23190 SET REF1 = 'Z99' WHERE ID = 1");
					FichsupEditForm autre = Formulaire(ISaisie.eRetourTrt.MiseAJour, "1");
					autre.Show();
					Outils.Attend();
					Outils.Champ<Button>(autre, "btnValider").PerformClick();
					// The box for record 1's unknown reference Z99 is the second text kept.
					Assert.Equal(2, boites.Textes.Count);
				}
			});
		}

		[Fact]
		public void LesListesSeRemplissentEtLesColonnesDeLaGrilleSeDimensionnent()
		{
			string t = Outils.Travail();
			Outils.Ecran(delegate
			{
				Classe.Util util = new Classe.Util();
				// Ref1.xml yields the same three entries as the record form's cboRef1.
				Assert.Equal(3, ((CheckedListBox)util.LoadRefNewVersionFichSup(new CheckedListBox(), t + @"Ref\Ref1.xml", "ds13712", "Code", "Libell", null, false)).Items.Count);
				Assert.NotNull(util.LoadRefNewVersionFichSup(new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox(), t + @"Ref\Ref1.xml", "ds13712", "Code", "Libell", null, true));
				// The ValueMember is the value field passed in, here CODE.
				Assert.Equal("CODE", ((ComboBox)util.LoadRefBDFichSup(new ComboBox(), "SELECT CODE, REF1 FROM ds23190", "CODE", "REF1")).ValueMember);
				Assert.Equal(3, ((CheckedListBox)util.LoadRefBDFichSup(new CheckedListBox(), "SELECT CODE, REF1 FROM ds23190", "CODE", "REF1")).Items.Count);
				Form f = new Form();
				QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox code = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox(), libelle = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
				QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIADataGrid grille = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIADataGrid();
				f.Controls.AddRange(new Control[] { code, libelle, grille });
				f.Show();
				// The two combo boxes are filled from one query; code and label must come from the
				// same record, so A0001 is shown with A01.
				util.Load2ComboBox(ref code, ref libelle, "SELECT CODE, REF1 FROM ds23190 ORDER BY CODE DESC", "CODE", "REF1");
				Outils.Attend();
				Assert.Equal("A0001|A01", code.Text + "|" + libelle.Text);
				// A hidden key column, a long code and a short label.
				DataTable table = new DataTable("T");
				table.Columns.Add("ID");
				table.Columns.Add("CODE");
				table.Columns.Add("LIB");
				table.Rows.Add("1", new string('W', 40), "a");
				grille.DataSource = table;
				DataGridTableStyle style = new DataGridTableStyle();
				style.MappingName = "T";
				foreach (string sColonne in new[] { "ID", "CODE", "LIB" })
					style.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = sColonne, HeaderText = sColonne, Width = sColonne == "ID" ? 0 : 50 });
				grille.TableStyles.Add(style);
				// The hidden ID column (width 0) stays hidden. CODE, at 40 W's, grows to more than
				// four times the width of LIB, which holds only "a".
				util.DataGridColumnAutoResize(ref grille, 0);
				Assert.Equal(0, style.GridColumnStyles[0].Width);
				Assert.True(style.GridColumnStyles[1].Width > 4 * style.GridColumnStyles[2].Width);
				style.GridColumnStyles[1].Width = style.GridColumnStyles[2].Width = 50;
				// The widths are reset to 50 and the resize is run again through a DataGrid-typed
				// reference. Because a ref argument must match the parameter type exactly, this
				// call uses the DataGrid overload, and it must give the same result.
				DataGrid grilleSimple = grille;
				util.DataGridColumnAutoResize(ref grilleSimple, 0);
				Assert.Equal(0, style.GridColumnStyles[0].Width);
				Assert.True(style.GridColumnStyles[1].Width > 4 * style.GridColumnStyles[2].Width);
				// The point is dropped and only two decimals are kept, without rounding: 5.256
				// gives 525, not 526.
				Assert.Equal("525", util.Montant("5.256"));
			});
		}
	}
}
