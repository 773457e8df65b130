/*
 * Runs the import chain's steps one at a time on files and tables in the work folder. AjoutNumSeq
 * numbers lines, DecoupFic checks their length and date, CompParamFic keeps the period, and
 * XmlFormatter checks and reports field formats. CTrtBD.ImportFicBDD writes Schema.ini and loads,
 * and other CTrtBD methods fill null numbers, set the period, aggregate stays and group into the
 * type table. Ligne builds records and Sejours inserts rows straight into ds22338FICHSUP, so later
 * steps are tested without the earlier ones. The checking steps report read, valid and rejected
 * counts through out parameters.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using FICHSUP_PSY.BDD;
using FICHSUP_PSY.Format;
using FICHSUP_PSY.metier;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// The check and import of a PSY file, each step called as the Importer handler calls it, on
	/// the shipped format (Format/FichSup.xml, table ds22308: 115 characters with the sequence
	/// number that AjoutNumSeq adds).
	/// </summary>
	public class ImportTests
	{
		/// <summary>
		/// Name of the table inside the format file, passed to every step that reads the format.
		/// </summary>
		const string FORMAT = "ds22308";

		/// <summary>
		/// A 106-character record (what follows the sequence number), with the entry date and the
		/// stay's duration given.
		/// </summary>
		public static string Ligne(string sDate, string sDuree)
		{
			// Widths: 9 + 4 + 3 + 5 + 8 + 16 spaces, five one-digit fields, 8 + 8, a 3-character
			// duration, "0", 8 + 8, then 3 + 1 + 12 + 1 + 3, which totals 106. The 8-digit number
			// and a space bring it to 115.
			return "940123456" + "2024" + "C01" + "00001" + sDate + new string(' ', 16) + "1" + "6" + "7" + "1" + "1"
				+ "20240110" + "20240120" + sDuree + "0" + "20240101" + "20240101" + "607" + "1" + "607607607607" + "1" + "607";
		}

		static CMetier Metier()
		{
			return new CMetier(new AccesBD());
		}

		[Fact]
		public void LeFichierEstNumeroteDecoupePuisFiltreSurLaPeriode()
		{
			string t = Outils.Travail();
			Directory.CreateDirectory(t + "Import");
			// Five lines: a good one, a too-short one, an empty one, one dated in May, and one
			// with a non-digit in its date.
			File.WriteAllLines(t + "Import/choisi.txt", new[] { Ligne("15022024", "010"), "trop court", "", Ligne("15052024", "010"), Ligne("15x22024", "010") });
			CMetier metier = Metier();
			int iLu, iOK, iKO;
			metier.AjoutNumSeq(t + "Import/choisi.txt", t + "Import/numerote.txt");
			string[] tNumerote = File.ReadAllLines(t + "Import/numerote.txt");
			// Every line, even a short one, gets an 8-digit number and a space in front.
			Assert.Equal("00000002 trop court", tNumerote[1]);
			metier.DecoupFic(t, "P", t + "Import/numerote.txt", t + "Import/decoupe.txt", t + "rapport.txt", t + "Format/FichSup.xml", FORMAT, "ds21688", out iLu, out iOK, out iKO);
			Assert.Equal(new[] { 5, 3, 2 }, new[] { iLu, iOK, iKO });
			Assert.Contains("[ Erreur Ligne : 2 ] Taille incorrecte[00000002 trop court", File.ReadAllText(t + "rapport.txt"));
			Assert.Contains("*  FINESS Juri     : 940123456", File.ReadAllText(t + "rapport.txt"));
			metier.CompParamFic(t, t + "Import/decoupe.txt", t + "Import/param.txt", t + "rapport.txt", "P", t + "Format/FichSup.xml", FORMAT, "ds21704", "ds21722", "ds21688", out iLu, out iOK, out iKO, false);
			// Of the three full-length lines only the February one is kept. The May line is
			// rejected as "Date invalide" and the line with a malformed date for its format; line
			// numbers count within decoupe.txt.
			Assert.Equal(new[] { 3, 1, 2 }, new[] { iLu, iOK, iKO });
			Assert.Equal(new[] { "00000001 " + Ligne("15022024", "010") }, File.ReadAllLines(t + "Import/param.txt"));
			string sRapport = File.ReadAllText(t + "rapport.txt");
			Assert.Contains("[ Erreur Ligne : 2 ] Date invalide", sRapport);
			Assert.Contains("[ Erreur Ligne : 3 ] Taille correcte , format de la date non valide", sRapport);
		}

		[Fact]
		public void LeControleDuFormatRelevantLesChampsFautifs()
		{
			string t = Outils.Travail();
			// Three lines: valid, a duration "0x0", and a record with 31/02 cut to 40 characters.
			File.WriteAllLines(t + "param.txt", new[] { "00000001 " + Ligne("15022024", "010"), "00000002 " + Ligne("15022024", "0x0"), "00000003 " + Ligne("31022024", "010").Substring(0, 40) });
			XmlFormatter fmt = new XmlFormatter();
			int iLu, iOK, iKO;
			fmt.ControlValidFic(t + "Format/FichSup.xml", t + "param.txt", t + "valid.txt", t + "sortie.txt", t + "Ref", out iLu, out iOK, out iKO);
			Assert.Equal(new[] { 3, 1, 2 }, new[] { iLu, iOK, iKO });
			Assert.Equal(new[] { "00000001 " + Ligne("15022024", "010") }, File.ReadAllLines(t + "sortie.txt"));
			// Each valid.txt line is line|field|name|value. The cut line reports both its
			// impossible date and the missing period end.
			Assert.Equal(new[] { "2|16|Durées|0x0", "3|6|DATE_EXTRACT|31022024", "3|8|Périodfin|   " }, File.ReadAllLines(t + "valid.txt"));
			fmt.InterpretValidFic(t, "P", t + "valid.txt", t + "rapport.txt", '|', 2, 5, t + "Format/FichSup.xml", FORMAT, iLu, iOK, iKO, true);
			string sRapport = File.ReadAllText(t + "rapport.txt");
			Assert.Contains("Nb lignes en erreurs : \t\t:2", sRapport);
			Assert.Contains("Champs/Boucle : 2 / Type : Integer", sRapport);
			Assert.Contains("Champs/Boucle : 3 / Type : DateTime", sRapport);
			// A missing format file gives an Exception starting "Releve de non conformité :".
			Exception e = Assert.Throws<Exception>(() => fmt.ControlValidFic(t + "Format/absent.xml", t + "param.txt", t + "valid.txt", t + "sortie.txt", "", out iLu, out iOK, out iKO));
			Assert.StartsWith("Releve de non conformité :", e.Message);
		}

		[Fact]
		public void LImportEcritLeSchemaIniEtSArreteALaRequeteJetDImport()
		{
			string t = Outils.Travail();
			string sFichier = t + @"Import\a_importer.txt";
			Directory.CreateDirectory(t + "Import");
			File.WriteAllLines(sFichier, new[] { "00000001 " + Ligne("15022024", "010") });
			// A row already present, to show below that the failed import adds nothing.
			new AccesBD().doREQ_ACT("INSERT INTO ds22338FICHSUP (NUMSEQ) VALUES (9)");
			Exception e = Assert.Throws<Exception>(() => new CTrtBD(new AccesBD()).ImportFicBDD(t, new[] { "ds22338FICHSUP" }, new[] { sFichier }, new[] { t + @"Format\FichSup.xml" }, new[] { FORMAT }, null));
			Assert.Equal("Erreur lors de l'importation du fichier dans la base a cause du fichier " + sFichier, e.Message);
			string[] tSchema = File.ReadAllLines(t + "Import/Wks/Schema.ini");
			// The section is the file's name, followed by fixed ANSI settings and one line per
			// column.
			Assert.Equal(new[] { "[a_importer.txt]", "ColNameHeader = False ", "Format = fixed", "CharacterSet = ANSI", "Col1=Type Text", "Col1=NUMSEQ Integer Width 8" }, new ArraySegment<string>(tSchema, 0, 6));
			// Index 32 is column 28: four setting lines and the "Col1=Type Text" line come first,
			// so Col1 is at 5 and Col28 at 32.
			Assert.Equal("Col28=Adasuisisocalesn Integer Width 3", tSchema[32]);
			// The file is copied unchanged into Import/Wks next to Schema.ini.
			Assert.Equal(File.ReadAllText(sFichier), File.ReadAllText(t + "Import/Wks/a_importer.txt"));
			Assert.Equal("1", Outils.Valeur("SELECT count(*) FROM ds22338FICHSUP"));
			// A text format file: one "name;…;width;type" line per field.
			File.WriteAllLines(t + "Format/FichSup.txt", new[] { "NUMSEQ;x;8;Integer", "FILLER;x;1" });
			Assert.Throws<Exception>(() => new CTrtBD(new AccesBD()).ImportFicBDD(t, new[] { "ds22338FICHSUP" }, new[] { sFichier }, new[] { t + @"Format\FichSup.txt" }, new[] { FORMAT }, null));
			// A field without a type becomes Char, and its width comes from the third part.
			Assert.Equal(new[] { "Col1=NUMSEQ Integer Width 8", "Col2=FILLER Char Width 1" }, new ArraySegment<string>(File.ReadAllLines(t + "Import/Wks/Schema.ini"), 5, 2));
		}

		/// <summary>
		/// Inserts rows into the import table as the import would: one per stay, with the context,
		/// the entry and exit dates, the duration and the exit mode given; 607 in the checked fields.
		/// </summary>
		static void Sejours(params object[][] tSejours)
		{
			// i numbers the rows from 1 as NUMSEQ. Each array is context, entry date, exit date,
			// duration (null becomes SQL NULL) and exit mode, with both period columns left NULL.
			AccesBD bd = new AccesBD();
			int i = 0;
			foreach (object[] s in tSejours)
				bd.doREQ_ACT(string.Format("INSERT INTO ds22338FICHSUP VALUES ({0}, ' ', '940123456', 2024, 'C01', {1}, '15022024', NULL, NULL, '1', 6, {5}, 1, 1, {2}, {3}, {4}, 0, 20240101, 20240101, 607, 1, 607, 607, 607, 607, 1, 607)",
					++i, s[0], s[1], s[2], s[3] == null ? "NULL" : s[3], s[4]));
		}

		[Fact]
		public void LesChampsNumeriquesVidesPassentAZeroEtLaPeriodeEstPosee()
		{
			string t = Outils.Travail();
			Sejours(new object[] { 1, 20240110, 20240120, null, 7 });
			CTrtBD trt = new CTrtBD(new AccesBD());
			trt.MAJChampsNull(t, "ds22338FICHSUP", t + @"Format\FichSup.xml", FORMAT, 0, null);
			// The null duration becomes 0, while Périoddebut is still null until MAJPeriode runs.
			Assert.Equal("0|", Outils.Valeur("SELECT Durées || '|' || ifnull(Périoddebut, '') FROM ds22338FICHSUP"));
			trt.MAJPeriode(t, "ds22338FICHSUP", "2024", "2");
			// Year 2024, quarter "2" gives 01012024 to 30062024.
			Assert.Equal("01012024 30062024", Outils.Valeur("SELECT Périoddebut || ' ' || Périodfin FROM ds22338FICHSUP"));
			// A missing format file gives FileNotFoundException.
			Assert.Throws<System.IO.FileNotFoundException>(() => trt.MAJChampsNull(t, "ds22338FICHSUP", t + @"Format\absent.xml", FORMAT, 0, null));
		}

		[Fact]
		public void LesSejoursDUnContexteSontAgreges()
		{
			string t = Outils.Travail();
			// Context 1 gives 10 + 5 = 15 days from 20240110 to 20240215 with exit mode 8. Context
			// 2 gives 1 + 0 = 1 day from 20240301 to 20240302 with mode 7.
			Sejours(new object[] { 1, 20240110, 20240120, 10, 7 }, new object[] { 1, 20240201, 20240215, 5, 8 }, new object[] { 2, 20240301, 20240302, 1, 7 }, new object[] { 2, 20240302, 20240302, 0, 6 });
			// Same context 1 but another FINESS, so it forms its own aggregated row.
			new AccesBD().doREQ_ACT("INSERT INTO ds22338FICHSUP (NUMSEQ, Nrpfiness, Nrpannée, Constanteent, NUM_CONTEXTE, Mvtentréefictiveymd, Mvtsortiedateymd, Durées, Mvtsortemode) VALUES (9, '940654321', 2024, 'C01', 1, 20240105, 20240215, 3, 5)");
			new CTrtBD(new AccesBD()).AgregRPA(t, "ds22338FICHSUP");
			DataTable agrege = new AccesBD().doREQ_SEL_DT("SELECT NUM_CONTEXTE, DateEntree, DateSortie, DureeTotale, Mvtsortemode, Périoddebut, Périodfin FROM RPA_AGREGE ORDER BY NUM_CONTEXTE, Nrpfiness", "RPA_AGREGE");
			Assert.Equal(3, agrege.Rows.Count);
			Assert.Equal("1|20240110|20240215|15|8|01012024|31032024", string.Join("|", agrege.Rows[0].ItemArray));
			Assert.Equal("1|20240105|20240215|3|5|01012024|31032024", string.Join("|", agrege.Rows[1].ItemArray));
			Assert.Equal("2|20240301|20240302|1|7|01012024|31032024", string.Join("|", agrege.Rows[2].ItemArray));
			// The aggregated rows carry the first quarter of 2024 and TMP_SEJOURS no longer exists
			// afterwards.
			Assert.Equal("", Outils.Valeur("SELECT name FROM sqlite_master WHERE name = 'TMP_SEJOURS'"));
		}

		[Fact]
		public void LeRegroupementPlafonneEtVerseDansLaTableDuType()
		{
			string t = Outils.Travail();
			// Context 1 has durations 10 and 1200; grouped, the sum of 1210 is capped at 999,
			// giving "1|999|8".
			Sejours(new object[] { 1, 20240110, 20240120, 10, 7 }, new object[] { 1, 20240110, 20240120, 1200, 8 }, new object[] { 2, 20240301, 20240302, 1, 7 });
			Outils.Ecran(delegate
			{
				// Every box is answered Yes, including the question about existing records.
				using (Boites boites = new Boites(DialogResult.Yes))
				{
					CTrtBD trt = new CTrtBD(new AccesBD());
					// The first run reports 0 replaced and fills FICHSUP with one row per context.
					trt.GroupTable(t, "ds22338FICHSUP", "FICHSUP", FORMAT, t + @"Format\FichSup.xml", t + "rapport.txt", 6, 0);
					Assert.Equal("1|999|8,2|1|7", Outils.Valeur("SELECT group_concat(NUM_CONTEXTE || '|' || Durées || '|' || Mvtsortemode) FROM FICHSUP"));
					new AccesBD().doREQ_ACT("UPDATE ds22338FICHSUP SET Périoddebut = '01012024', Périodfin = '31032024'");
					new AccesBD().doREQ_ACT("UPDATE FICHSUP SET Périoddebut = '01012024', Périodfin = '31032024'");
					// With the period now set on both tables, the second run finds existing
					// records, is answered Yes, replaces 2, and FICHSUP still has 2 rows.
					trt.GroupTable(t, "ds22338FICHSUP", "FICHSUP", FORMAT, t + @"Format\FichSup.xml", t + "rapport.txt", 6, 0);
					Assert.Equal("2", Outils.Valeur("SELECT count(*) FROM FICHSUP"));
					Assert.Equal(3, boites.Textes.Count);
					Assert.StartsWith("0 eléments ont été remplacés", boites.Textes[0]);
					Assert.StartsWith("Des enregistrements de la période existent déjà", boites.Textes[1]);
					Assert.StartsWith("2 eléments ont été remplacés", boites.Textes[2]);
				}
			});
		}
	}
}
