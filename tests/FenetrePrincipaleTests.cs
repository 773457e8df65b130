/*
 * Drives the main window Form1 as a user would, on the test work folder. It covers start-up and
 * its title, leaving the identifier and period fields, the source radio buttons, the menu items
 * and the quit button. Each change is checked both on screen and in the Temp table through
 * Outils.Valeur. Form tests run inside Outils.Ecran with Boites collecting message boxes,
 * Outils.Declenche calling a handler such as OnLeave on a control, and Outils.Attend called after
 * actions whose effect follows later. The parameters test instead starts FICHSUP-PSY.exe twice in
 * new application domains sharing one name. In each, Pilote, installed before the program runs,
 * reads the window state on Application.Idle and hands results back through the domain's data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// What the main window does, run as the user runs it: start, identifiers, period and source,
	/// parameters, manual, about, quit.
	/// </summary>
	public class FenetrePrincipaleTests
	{
		[Fact]
		public void LaFenetreSOuvreEtSeCharge()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					Assert.Empty(boites.Textes);
					Assert.True(f.Visible);
					// Title pattern: name, version, the FINESS of the selected source, then the
					// start and end of the period from the start of the year; the default first
					// quarter of 2024 gives 01/01/2024 31/03/2024.
					Assert.Equal("FICHSUP-PSY - Vers 1.0 - 940123456 - 01/01/2024 31/03/2024", f.Text);
					ComboBox annee = Outils.Champ<ComboBox>(f, "cbAnnee");
					// Four years are offered, and the trimester box also holds four entries.
					Assert.Equal(4, annee.Items.Count);
					Assert.Equal("2024", annee.SelectedValue);
					Assert.Equal(4, Outils.Champ<ComboBox>(f, "cbTrimestre").Items.Count);
					Assert.Equal("FICHSUP", Outils.Champ<ComboBox>(f, "cbTypeEnvoi").SelectedValue);
					Assert.Equal("940123456", Outils.Champ<TextBox>(f, "tbFINESS1").Text);
					Assert.Equal("940654321", Outils.Champ<TextBox>(f, "tbFINESS2").Text);
					// The default source is rbPersoSIH, which is why the title shows tbFINESS1's
					// value; the period test switches to rbFiness and the title takes tbFINESS2's
					// 940654321.
					Assert.True(Outils.Champ<RadioButton>(f, "rbPersoSIH").Checked);
				}
			});
		}

		[Fact]
		public void UnFichierDeConfigurationAltereArreteLeDemarrage()
		{
			string sTravail = Outils.Travail();
			// One appended space alters Ref/Types.xml; start-up then shows a single box and leaves
			// the window disposed.
			File.AppendAllText(sTravail + "Ref/Types.xml", " ");
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					// Built directly rather than through Outils.Demarre, since showing it is
					// expected to throw.
					Form1 f = new Form1();
					// Mono then fails on the window's menu, disposed by Application.Exit during Load.
					Assert.Throws<NullReferenceException>(() => f.Show());
					Assert.Equal(new[] { "ds28248" }, boites.Textes);
					Assert.True(f.IsDisposed);
				}
			});
		}

		[Fact]
		public void UnIdentifiantBienFormeEstEnregistreEtLeTitreRefait()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					TextBox finess = Outils.Champ<TextBox>(f, "tbFINESS1");
					// A nine-digit value is saved only once the field is left: Temp's column then
					// holds it and the title is rebuilt with it.
					finess.Text = "940111222";
					Outils.Declenche(finess, "OnLeave");
					Assert.Empty(boites.Textes);
					Assert.Equal("940111222", Outils.Valeur("SELECT DISTINCT ds20908 FROM Temp"));
					Assert.Equal("FICHSUP-PSY - Vers 1.0 - 940111222 - 01/01/2024 31/03/2024", f.Text);
				}
			});
		}

		[Theory]
		[InlineData("tbFINESS1", "ds20926", "12")]
		[InlineData("tbFINESS2", "ds21142", "")]
		public void UnIdentifiantMalFormeOuVideEstRefuseEtEfface(string sChamp, string sColonne, string sSaisie)
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					string sTitre = f.Text;
					TextBox finess = Outils.Champ<TextBox>(f, sChamp);
					finess.Text = sSaisie;
					Outils.Declenche(finess, "OnLeave");
					Assert.Single(boites.Textes);
					Assert.Contains("FINESS incorrect", boites.Textes[0]);
					Assert.Equal("", finess.Text);
					Assert.Equal("", Outils.Valeur("SELECT DISTINCT " + sColonne + " FROM Temp"));
					Assert.Equal(sTitre, f.Text);
				}
			});
		}

		[Fact]
		public void LaPeriodeEtLaSourceSontEnregistreesEtLeTitreRefait()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					ComboBox annee = Outils.Champ<ComboBox>(f, "cbAnnee");
					// Year index 2 is saved as "2" and moves the dates to 2025; quarter index 2 is
					// then saved as "3", and the end date becomes 30/09/2025 while the start stays
					// 01/01.
					annee.SelectedIndex = 2;
					Outils.Declenche(annee, "OnLeave");
					Assert.Equal("2", Outils.Valeur("SELECT DISTINCT ds21346 FROM Temp"));
					Assert.EndsWith(" - 01/01/2025 31/03/2025", f.Text);
					ComboBox trimestre = Outils.Champ<ComboBox>(f, "cbTrimestre");
					trimestre.SelectedIndex = 2;
					Outils.Declenche(trimestre, "OnLeave");
					Assert.Equal("3", Outils.Valeur("SELECT DISTINCT ds21412 FROM Temp"));
					Assert.EndsWith(" - 01/01/2025 30/09/2025", f.Text);
					// Choosing rbFiness saves the value "ds21564" in column ds21548 and switches
					// the title to tbFINESS2's identifier.
					Outils.Champ<RadioButton>(f, "rbFiness").Checked = true;
					Outils.Attend();
					Assert.Equal("ds21564", Outils.Valeur("SELECT DISTINCT ds21548 FROM Temp"));
					Assert.Equal("FICHSUP-PSY - Vers 1.0 - 940654321 - 01/01/2025 30/09/2025", f.Text);
					Assert.Empty(boites.Textes);
				}
			});
		}

		[Fact]
		public void LesParametresSontMontresPuisEnregistres()
		{
			// Two starts of a new install, the second reading what the first saved.
			string sInstallation = "FICHSUP-PSY-" + Guid.NewGuid().ToString("N");
			// Ends with "/" so that file and folder names are appended directly, as in the
			// assertions below.
			string sNouveau = Path.Combine(Path.GetTempPath(), "fichsup-" + Guid.NewGuid().ToString("N")) + "/";
			// The first run is given the new folder. At start it shows Parameters with the test
			// configuration's RepertoireTravail and the show-at-start box checked, and after
			// validation the new folder holds Ref/Types.xml.
			AppDomain premier = Lance(sInstallation, sNouveau);
			Assert.Null(premier.GetData("erreur"));
			Assert.Equal(true, premier.GetData("param"));
			Assert.Equal(System.Configuration.ConfigurationManager.AppSettings["RepertoireTravail"], premier.GetData("tbTravail"));
			Assert.Equal(true, premier.GetData("chkAfficheParam"));
			Assert.Equal("", premier.GetData("boites"));
			Assert.True(File.Exists(sNouveau + "Ref/Types.xml"));
			// The same domain name and no new folder: Parameters no longer opens at start, as the
			// first run unchecked it, and Form1 has loaded both folders the first run saved.
			AppDomain second = Lance(sInstallation, null);
			Assert.Null(second.GetData("erreur"));
			Assert.Equal(false, second.GetData("param"));
			Assert.Equal(sNouveau, second.GetData("_PathWorkApp"));
			Assert.Equal(sNouveau + "Sauvegarde/", second.GetData("_RepertoireFinalArchive"));
			Assert.Equal("", second.GetData("boites"));
		}

		/// <summary>
		/// Starts the program as a new process does: in an application domain of its own whose entry
		/// is FICHSUP-PSY.exe, so that its settings are read from its configuration and from the
		/// user's file of that entry and domain name, and saved there. Pilote answers it.
		/// </summary>
		static AppDomain Lance(string sInstallation, string sNouveau)
		{
			AppDomainSetup installation = new AppDomainSetup();
			installation.ApplicationBase = Outils.Bin;
			// Points the domain at the built program and its own configuration file.
			installation.ConfigurationFile = Outils.Bin + "FICHSUP-PSY.exe.config";
			AppDomain domaine = AppDomain.CreateDomain(sInstallation, null, installation);
			// Passed through domain data because DoCallBack takes a delegate without arguments.
			domaine.SetData("nouveau", sNouveau);
			Outils.Ecran(delegate
			{
				// Pilote runs first so its Idle handler is in place before ExecuteAssembly starts
				// the program. ExecuteAssembly returns once the program ends after Pilote's
				// Application.Exit.
				domaine.DoCallBack(Pilote);
				domaine.ExecuteAssembly(Outils.Bin + "FICHSUP-PSY.exe");
			});
			return domaine;
		}

		/// <summary>
		/// Once the started program has loaded, keeps in its domain's data whether the Parameters
		/// window opened, the folders it loaded from and the message boxes; given a new folder
		/// ("nouveau"), opens the Parameters window from the menu, keeps what it shows, and validates
		/// the new work and backup folders without the window at start. Then quits the program.
		/// </summary>
		static void Pilote()
		{
			AppDomain domaine = AppDomain.CurrentDomain;
			// Created before the program starts, so boxes shown during its start-up are collected
			// too.
			Boites boites = new Boites(DialogResult.OK);
			// Makes the handler act on the first Idle only; later Idle events return at once.
			bool bFait = false;
			Application.Idle += delegate
			{
				if (bFait)
					return;
				bFait = true;
				try
				{
					Form1 f = (Form1)Outils.Ouvertes().Find(x => x is Form1);
					// Null when the Parameters window did not open at start.
					Form param = Outils.Ouvertes().Find(x => x is Interface_graphique.FrmParam);
					domaine.SetData("param", param != null);
					domaine.SetData("_PathWorkApp", Outils.Champ<string>(f, "_PathWorkApp"));
					domaine.SetData("_RepertoireFinalArchive", Outils.Champ<string>(f, "_RepertoireFinalArchive"));
					string sNouveau = (string)domaine.GetData("nouveau");
					if (sNouveau != null)
					{
						// Closes the window shown at start and reopens it from the menu, so the
						// values read are those the menu path shows. Any exception on the way is
						// kept as "erreur".
						param.Close();
						Outils.Champ<MenuItem>(f, "mnuParam").PerformClick();
						Outils.Attend();
						param = Outils.Ouvertes().Find(x => x is Interface_graphique.FrmParam);
						TextBox travail = Outils.Champ<TextBox>(param, "tbTravail");
						domaine.SetData("tbTravail", travail.Text);
						domaine.SetData("chkAfficheParam", Outils.Champ<CheckBox>(param, "chkAfficheParam").Checked);
						travail.Text = sNouveau;
						Outils.Champ<TextBox>(param, "tbSauvegarde").Text = sNouveau + "Sauvegarde/";
						Outils.Champ<CheckBox>(param, "chkAfficheParam").Checked = false;
						Outils.Champ<Button>(param, "btnValider").PerformClick();
						Outils.Attend();
					}
				}
				catch (Exception e)
				{
					domaine.SetData("erreur", e.ToString());
				}
				// Boxes are joined with "|", so an empty string means none was shown.
				domaine.SetData("boites", string.Join("|", boites.Textes));
				Application.Exit();
			};
		}

		[Fact]
		public void LeManuelQueMonoNePeutOuvrirDonneLAvertissementDuProgramme()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					Outils.Champ<MenuItem>(f, "mnuManuel").PerformClick();
					Outils.Attend();
					// Only the title of the warning box is compared.
					Assert.Equal(new[] { "ds27412" }, boites.Titres);
				}
			});
		}

		[Fact]
		public void AProposMontreLeNomEtLaVersion()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				Form1 f = Outils.Demarre();
				Form apropos = null;
				// PerformClick returns only once the About window is closed, so the check and the
				// Close run from this timer's Tick on the same thread in the meantime.
				System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
				t.Interval = 50;
				t.Tick += delegate
				{
					apropos = Outils.Ouvertes().Find(x => x is nsApropos.Apropos);
					if (apropos != null)
					{
						Assert.Equal("FICHSUP-PSY", Outils.Champ<Label>(apropos, "lblProduit").Text);
						Assert.Equal("Version 1.0.0.0", Outils.Champ<Label>(apropos, "lblVersion").Text);
						apropos.Close();
					}
				};
				t.Start();
				Outils.Champ<MenuItem>(f, "mnuApropos").PerformClick();
				t.Dispose();
				// Set only if a Tick found the About window open.
				Assert.NotNull(apropos);
			});
		}

		[Fact]
		public void QuitterFermeLaFenetre()
		{
			Outils.Travail();
			Outils.Ecran(delegate
			{
				Form1 f = Outils.Demarre();
				Outils.Champ<Button>(f, "btQuitter").PerformClick();
				Outils.Attend();
				// The window is disposed once pending events have run after the click.
				Assert.True(f.IsDisposed);
			});
		}
	}
}
