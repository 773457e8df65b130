/*
 * Calls the shared libraries directly on the work folder and its database. CFichierText writes
 * delimited files, reads files and replaces months, and CFichierXml reads and recognizes XML. The
 * decoders of CFichierXml and ePOP.DecryptXml are compared on the same inputs, then come ePOP's
 * file-type table and INI file and AccesBD's query methods on ds23190. Decrit flattens one decoded
 * element into "name/depth/attributes/type/container" so both decoders' results compare as
 * strings.
 */
using System;
using System.Data;
using System.IO;
using FICHSUP.Fichiers;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// The libraries, each called as a caller would: FICHSUP.Fichiers, ePOP and AccesBD.
	/// </summary>
	public class LibrairiesTests
	{
		/// <summary>
		/// One nested path, with two attributes on the middle element.
		/// </summary>
		const string IMBRIQUE = "<racine><groupe id=\"1\" code=\"a\"><valeur>x</valeur></groupe></racine>";
		// A repeated sibling (skipped) and an empty element, then an element whose container is the root.
		const string REPETE = "<racine><liste><item>1</item><item>2</item></liste><vide/><suite>x</suite></racine>";

		[Fact]
		public void LeFichierDelimiteSortDUneRequeteEtRefuseCeQueLeCodeRefuse()
		{
			string t = Outils.Travail();
			CFichierText fichier = new CFichierText();
			StreamWriter w = new StreamWriter(t + "liste.txt");
			fichier.RemplirFichierSep(t, w, "ds23190", "SELECT ID, CODE, REF1 FROM ds23190 ORDER BY ID", ";");
			w.Close();
			// Each row's columns are joined with ";" in the query's order.
			Assert.Equal(new[] { "1;A0001;A01", "2;B0002;H01", "3;C0003;P01" }, File.ReadAllLines(t + "liste.txt"));
			// An empty separator gives ArgumentException; a query with no rows gives "Aucune
			// donnee a constituer".
			Assert.Throws<ArgumentException>(() => fichier.RemplirFichierSep(t, new StreamWriter(t + "a.txt"), "ds23190", "SELECT 1", ""));
			Exception e = Assert.Throws<Exception>(() => fichier.RemplirFichierSep(t, new StreamWriter(t + "b.txt"), "ds23190", "SELECT ID FROM ds23190 WHERE ID = 0", ";"));
			Assert.Equal("Aucune donnee a constituer", e.Message);
		}

		[Fact]
		public void UnFichierTexteSOuvreSeLitEtSeFermeEtSesMoisSontRemplaces()
		{
			string t = Outils.Travail();
			File.WriteAllLines(t + "nda.txt", new[] { "0123456789ABCDEF01rest" });
			CFichierText fichier = new CFichierText("nda.txt", t);
			fichier.Open();
			Assert.Equal("0123456789ABCDEF01rest", ((TextReader)fichier.Lire()).ReadLine());
			fichier.Fermer();
			fichier.RemplaceMoisFichier(t + "nda.txt", t + "nda2.txt");
			// The two characters after the first 16, "01", become "200510"; the rest of the line
			// is kept.
			Assert.Equal(new[] { "0123456789ABCDEF200510rest" }, File.ReadAllLines(t + "nda2.txt"));
			// Opening a missing file gives a plain Exception.
			Assert.Throws<Exception>(() => new CFichierText("absent.txt", t).Open());
		}

		[Fact]
		public void UnFichierXmlSeLitEnDataSetEtSeReconnait()
		{
			string t = Outils.Travail();
			DataSet ds = (DataSet)new CFichierXml("Periodes.xml", t + "Ref").Lire();
			Assert.Equal(4, ds.Tables["ds27596"].Rows.Count);
			File.WriteAllText(t + "texte.txt", "ceci n'est pas du XML");
			CFichierXml xml = new CFichierXml();
			Assert.True(xml.PathFicIsXml(t + @"Ref\Periodes.xml"));
			Assert.False(xml.PathFicIsXml(t + "texte.txt"));
			Assert.True(new CFichierXml("Periodes.xml", t + "Ref").Reader.Read());
			// A bare name splits into itself and an empty second part.
			Assert.Equal(new[] { "texte.txt", "" }, xml.SplitPath("texte.txt"));
		}

		[Fact]
		public void LesDecrypteursListentLesElementsAvecProfondeurAttributsTypeEtConteneur()
		{
			string t = Outils.Travail();
			File.WriteAllText(t + "imbrique.xml", IMBRIQUE);
			// The array has the size asked for; slots past the elements stay null, and a size too
			// small for the three elements gives null instead.
			CFichierXml[] tFichier = new CFichierXml().DecrypteurXml(t + "imbrique.xml", 4);
			Assert.Equal("racine/0//Racine0/", Decrit(tFichier[0].NomElem, tFichier[0].Index, tFichier[0].Attributs, tFichier[0].Type, tFichier[0].Conteneur));
			Assert.Equal("groupe/1/id;code/Container1/racine", Decrit(tFichier[1].NomElem, tFichier[1].Index, tFichier[1].Attributs, tFichier[1].Type, tFichier[1].Conteneur));
			Assert.Equal("valeur/2//Element2/groupe", Decrit(tFichier[2].NomElem, tFichier[2].Index, tFichier[2].Attributs, tFichier[2].Type, tFichier[2].Conteneur));
			Assert.Null(tFichier[3]);
			Assert.Null(new CFichierXml().DecrypteurXml(t + "imbrique.xml", 2));
			// ePOP writes types as element/text and joins attributes with ", ", where CFichierXml
			// uses Racine/Container/Element and ";".
			ePOP.DecryptXml[] tEpop = new ePOP.DecryptXml().DecrypteurXml(t + "imbrique.xml", 3);
			Assert.Equal("racine/0//element0/", Decrit(tEpop[0].Nom, tEpop[0].Index, tEpop[0].Attributs, tEpop[0].Type, tEpop[0].Conteneur));
			Assert.Equal("groupe/1/id, code/element1/racine", Decrit(tEpop[1].Nom, tEpop[1].Index, tEpop[1].Attributs, tEpop[1].Type, tEpop[1].Conteneur));
			Assert.Equal("valeur/2//text2/groupe", Decrit(tEpop[2].Nom, tEpop[2].Index, tEpop[2].Attributs, tEpop[2].Type, tEpop[2].Conteneur));
			File.WriteAllText(t + "repete.xml", REPETE);
			tFichier = new CFichierXml().DecrypteurXml(t + "repete.xml", 5);
			// The repeated item is skipped; "vide" has no type and no container, and "suite" is at
			// depth 1 under racine.
			Assert.Equal(new[] { "racine/0//Racine0/", "liste/1//Container1/racine", "item/2//Element2/liste", "vide/1///", "suite/1//Element1/racine" },
				Array.ConvertAll(tFichier, x => Decrit(x.NomElem, x.Index, x.Attributs, x.Type, x.Conteneur)));
			tEpop = new ePOP.DecryptXml().DecrypteurXml(t + "repete.xml", 5);
			Assert.Equal(new[] { "racine/0//element0/", "liste/1//element1/racine", "item/2//text2/liste", "vide/1///", "suite/1//text1/racine" },
				Array.ConvertAll(tEpop, x => Decrit(x.Nom, x.Index, x.Attributs, x.Type, x.Conteneur)));
			File.WriteAllText(t + "texte.xml", "<racine>texte</racine>");
			// An element holding only text is Element0 for one decoder and text0 for the other.
			Assert.Equal("Element0", new CFichierXml().DecrypteurXml(t + "texte.xml", 1)[0].Type);
			Assert.Equal("text0", new ePOP.DecryptXml().DecrypteurXml(t + "texte.xml", 1)[0].Type);
		}

		static string Decrit(string sNom, int iIndex, string sAttributs, string sType, string sConteneur)
		{
			return string.Join("/", sNom, iIndex, sAttributs, sType, sConteneur);
		}

		[Fact]
		public void LaListeDesTypesDeFichierRepondParLibelleEtParExtension()
		{
			ePOP.Fichier f = new ePOP.Fichier();
			Assert.Equal(new[] { "FICHSUP", "RPSA" }, f.sGetListeLibelles());
			Assert.Equal("PSY", f.sGetLibExtension("FICHSUP"));
			// Unknown names fall back to XMN, ROT and RPT_ROT.XML.
			Assert.Equal("XMN", f.sGetLibExtension("INCONNU"));
			Assert.Equal("RPSPMSI", f.sGetLibExtePMSI("RPSA"));
			Assert.Equal("RPSA", f.sGetExtLibelle("RPS"));
			// Extension lookup is case-sensitive: "RPS" gives RPSA, "rps" gives EXOMED.
			Assert.Equal("EXOMED", f.sGetExtLibelle("rps"));
			Assert.Equal("RPS", f.sGetExtType("RPS"));
			Assert.Equal("ROT", f.sGetLibType("INCONNU"));
			Assert.Equal(@"Format\FichSup.xml", f.sGetLibFichierDescription("FICHSUP"));
			Assert.Equal("RPT_ROT.XML", f.sGetLibFichierDescription("INCONNU"));
			Assert.Equal("RPS", new ePOP.Traitement().RechAttributs("RPSA").Extension);
			Assert.Null(new ePOP.Traitement().RechAttributs("INCONNU"));
		}

		[Fact]
		public void UnFichierIniSEcritEtSeRelit()
		{
			string t = Outils.Travail();
			ePOP.IniFile ini = new ePOP.IniFile(t + "envoi.ini");
			ini.IniWriteValue("Envoi", "Traitement", "FICHSUP");
			ini.IniWriteValue("Autre", "Cle", "1");
			// Writing an existing key replaces its value in place.
			ini.IniWriteValue("Envoi", "Traitement", "RPSA");
			Assert.Equal("RPSA", ini.IniReadValue("Envoi", "Traitement"));
			// Section and key are found whatever their case.
			Assert.Equal("1", ini.IniReadValue("autre", "cle"));
			Assert.Equal("", ini.IniReadValue("Envoi", "Absente"));
			// A missing key or a missing file both read as "".
			Assert.Equal("", new ePOP.IniFile(t + "absent.ini").IniReadValue("Envoi", "Traitement"));
			Assert.Equal(new[] { "[Envoi]", "Traitement=RPSA", "[Autre]", "Cle=1" }, File.ReadAllLines(t + "envoi.ini"));
		}

		[Fact]
		public void LaBaseRepondAuxSelectionsActionsEtScalaires()
		{
			Outils.Travail();
			AccesBD bd = new AccesBD();
			Assert.Equal(3, bd.doREQ_SEL_DS("SELECT * FROM ds23190", "Liste").Tables["Liste"].Rows.Count);
			Assert.True(bd.doREQ_ACT("UPDATE ds23190 SET CODE = 'Z9' WHERE ID = 2"));
			Assert.Equal("Z9", bd.doREQ_SEL_DT("SELECT CODE FROM ds23190 WHERE ID = 2", "T").Rows[0][0]);
			// count(*) comes back as a long.
			Assert.Equal(3L, bd.doREQ_SEL("SELECT count(*) FROM ds23190"));
			// On a failing query doREQ_ACT returns false and doREQ_SEL null, while doREQ_SEL_DT
			// throws SqliteException.
			Assert.False(bd.doREQ_ACT("UPDATE absente SET x = 1"));
			Assert.Null(bd.doREQ_SEL("SELECT x FROM absente"));
			Assert.Throws<Mono.Data.Sqlite.SqliteException>(() => bd.doREQ_SEL_DT("SELECT x FROM absente", "T"));
		}
	}
}
