/*
 * Exercises the export side, partly through button clicks on a started Form1 and partly through
 * the library classes called directly. CFichierText.RemplirFichierFixe writes a fixed-width line
 * from a query, and XmlFormatter.ControlValidFic checks that line against the shipped format. An
 * ePOP archive is built, verified, reset, then verified again after its data entry is replaced.
 * Each test first calls Outils.Travail, whose returned path every file name here is appended to.
 * Window tests run inside Outils.Ecran, with a Boites instance whose Textes list holds the message
 * boxes shown.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using FICHSUP.Fichiers;
using FICHSUP_PSY.Format;
using FICHSUP_PSY.metier;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// Create (Créer) and Send (Envoyer): where their clicks stop, and what they call after, as they
	/// call it: the fixed-width export, its check, the archive and the transmission.
	/// </summary>
	public class ExportTests
	{
		[Fact]
		public void LesClicsImporterCreerEtEnvoyerSArretentAuxChainesCachees()
		{
			// Called even though its path is not needed here, so the work folder is prepared
			// before the window starts.
			Outils.Travail();
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(DialogResult.OK))
				{
					Form1 f = Outils.Demarre();
					Outils.Champ<Button>(f, "btImport").PerformClick();
					// The Import click shows exactly one box, whose text begins with the
					// exception's type name.
					Assert.Single(boites.Textes);
					Assert.StartsWith("System.ArgumentExceptionds23074", boites.Textes[0]);
					// Create and Send show no box; their exception comes out of PerformClick into
					// the test.
					Assert.Throws<ArgumentOutOfRangeException>(() => Outils.Champ<Button>(f, "btnCreate").PerformClick());
					Assert.Throws<ArgumentOutOfRangeException>(() => Outils.Champ<Button>(f, "btnEnvoi").PerformClick());
				}
			});
		}

		static int[] Tailles(string t)
		{
			// The widths come from table ds22308 of the shipped format file, turned by
			// RecupListTailleChamps into the per-field widths that RemplirFichierFixe pads each
			// column to.
			DataTable format = new XmlFormatter().ReadXmlToDatatable(t + @"Format\FichSup.xml", "ds22308");
			return new CMetier(new AccesBD()).RecupListTailleChamps(format, 0);
		}

		[Fact]
		public void LExportAFormatFixeSortDeLaBaseEtPasseLeControle()
		{
			string t = Outils.Travail();
			// One row giving all 28 columns, so the export has exactly one full line to write.
			new AccesBD().doREQ_ACT("INSERT INTO ds22338FICHSUP VALUES (1, ' ', '940123456', 2024, 'C01', 1, '15022024', '01012024', '31032024', '1', 6, 7, 1, 1, 20240110, 20240120, 10, 0, 20240101, 20240101, 607, 1, 607, 607, 607, 607, 1, 607)");
			CFichierText fichier = new CFichierText();
			StreamWriter ecrivain = new StreamWriter(t + "export.txt", false);
			fichier.RemplirFichierFixe(t, ecrivain, "FICHSUP", "SELECT 0, * FROM ds22338FICHSUP", Tailles(t), 1);
			ecrivain.Close();
			Assert.Equal(1, fichier.nblig);
			string sLigne = File.ReadAllLines(t + "export.txt")[0];
			Assert.Equal(115, sLigne.Length);
			// Numbers are right-aligned with spaces and text is written as given. NUMSEQ 1 in 8
			// characters gives "       1" and context 1 in 5 gives "    1", and the whole line
			// comes to 115 characters.
			Assert.StartsWith("       1 9401234562024C01    115022024", sLigne);
			int iLu, iOK, iKO;
			new XmlFormatter().ControlValidFic(t + @"Format\FichSup.xml", t + "export.txt", t + "valid.txt", t + "controle.txt", "", out iLu, out iOK, out iKO);
			// Read, valid and rejected counts: the single exported line is read and passes the
			// format check.
			Assert.Equal(new[] { 1, 1, 0 }, new[] { iLu, iOK, iKO });
		}

		[Fact]
		public void LExportRefuseUnNomVideUneRequeteSansLigneEtUnTypeNonGere()
		{
			string t = Outils.Travail();
			CFichierText fichier = new CFichierText();
			// Each refusal in turn: an empty name and a null query give ArgumentException, a
			// decimal column gives an Exception whose message is checked.
			Assert.Throws<ArgumentException>(() => fichier.RemplirFichierFixe(t, new StreamWriter(t + "a.txt"), "", "SELECT 1", new[] { 1 }, 0));
			Assert.Throws<ArgumentException>(() => fichier.RemplirFichierFixe(t, new StreamWriter(t + "b.txt"), "T", null, new[] { 1 }, 0));
			Assert.Throws<FileLoadException>(() => fichier.RemplirFichierFixe(t, new StreamWriter(t + "c.txt"), "T", "SELECT * FROM FICHSUP", Tailles(t), 0));
			Exception e = Assert.Throws<Exception>(() => fichier.RemplirFichierFixe(t, new StreamWriter(t + "d.txt"), "T", "SELECT 1.5 AS X", new[] { 3 }, 0));
			Assert.Equal("Type non reconnu", e.Message);
		}

		/// <summary>
		/// The archive as Form1.CreerArchive fills it.
		/// </summary>
		static GestionArchivePop.ePOPArchive Archive(string t, string sFichier)
		{
			GestionArchivePop.ePOPArchive archive = new GestionArchivePop.ePOPArchive();
			archive.ajoutFichier(sFichier);
			archive.Annee = "2024";
			archive.ApplicationGeneratrice = "FICHSUP-PSY 1.0";
			archive.Statut = "ds28818";
			archive.Finess = "940123456";
			archive.Periode = "3";
			// Both values come from UtilPOP.ControlIntegrite.CalculVersion over a list of files:
			// the signature over Ref/Types.xml, and the ID over the exported file with "PSY"
			// appended.
			archive.SignatureApplicationGeneratrice = UtilPOP.ControlIntegrite.CalculVersion(new[] { t + @"Ref\Types.xml" });
			archive.TypeArchive = "PSY";
			archive.ArchiveID = UtilPOP.ControlIntegrite.CalculVersion(new[] { sFichier }) + "PSY";
			archive.Commentaire = "Fichier supplémentaire PSY";
			archive.ArchiveFilePath = t + @"Export\940123456.2024.3.zip";
			Directory.CreateDirectory(t + @"Export\Temp");
			archive.RepertoireTemporaire = t + @"Export\Temp";
			return archive;
		}

		[Fact]
		public void LArchiveEstConstruiteVerifieeEtRefuseeUneFoisAlteree()
		{
			string t = Outils.Travail();
			Directory.CreateDirectory(t + "Export");
			File.WriteAllText(t + @"Export\940123456.2024.3", "ligne exportée\n");
			GestionArchivePop.ePOPArchive archive = Archive(t, t + @"Export\940123456.2024.3");
			// Building and then verifying an untouched archive throws nothing.
			archive.construitArchive();
			archive.verifieArchive(t + @"Export\940123456.2024.3.zip");
			using (ZipArchive zip = ZipFile.OpenRead(t + "Export/940123456.2024.3.zip"))
			{
				// Two entries: the data file under its own name, and description.xml carrying the
				// FINESS.
				Assert.Equal(2, zip.Entries.Count);
				Assert.Equal("ligne exportée\n", new StreamReader(zip.GetEntry("940123456.2024.3").Open()).ReadToEnd());
				Assert.Contains("<Finess>940123456</Finess>", new StreamReader(zip.GetEntry("description.xml").Open()).ReadToEnd());
			}
			// After the reset the archive path is null, so a new construitArchive throws
			// InvalidOperationException.
			archive.razArchive();
			Assert.Null(archive.ArchiveFilePath);
			Assert.Throws<InvalidOperationException>(() => archive.construitArchive());
			// Replaces only the data entry's content inside the zip, leaving description.xml as
			// built.
			using (ZipArchive zip = ZipFile.Open(t + "Export/940123456.2024.3.zip", ZipArchiveMode.Update))
			{
				zip.GetEntry("940123456.2024.3").Delete();
				using (StreamWriter w = new StreamWriter(zip.CreateEntry("940123456.2024.3").Open()))
					w.Write("ligne modifiée\n");
			}
			// Only the temporary folder is given back after the reset; verification then detects
			// the changed entry and throws an Exception whose message contains "altérée".
			archive.RepertoireTemporaire = t + @"Export\Temp";
			Exception e = Assert.Throws<Exception>(() => archive.verifieArchive(t + @"Export\940123456.2024.3.zip"));
			Assert.Contains("altérée", e.Message);
		}
	}
}
