/*
 * Tests the rules behind the main window and the record list by calling the formatter, CMetier and
 * CTrtBD directly, without opening any window. Tests that read or write the base first call
 * Outils.Travail, which gives them a fresh copy of the work folder, so one test's inserts or
 * deletes are not seen by the next. Only the carry-over test opens a message box, so only it runs
 * on Outils.Ecran's thread, with a Boites to answer that box.
 */
using System;
using FICHSUP_PSY.BDD;
using FICHSUP_PSY.Format;
using FICHSUP_PSY.metier;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// The rules that the main window and the record list rest on.
	/// </summary>
	public class ReglesTests
	{
		/// <summary>
		/// Letters before 940 are accepted, but any other leading character is not: "1940123456" is
		/// refused further down.
		/// </summary>
		[Theory]
		[InlineData("940123456")]
		[InlineData("abc940123456")]
		public void UnFinessEst940SuiviDeSixChiffresApresDesLettres(string sFiness)
		{
			Assert.True(new XmlFormatter().VerifFmtFiness(sFiness));
		}

		/// <summary>
		/// A FINESS with a wrong prefix, with only five digits after 940, or with a leading digit
		/// ends in FormatException rather than false.
		/// </summary>
		[Theory]
		[InlineData("941123456")]
		[InlineData("94012345")]
		[InlineData("1940123456")]
		public void UnAutreFinessEstRefuse(string sFiness)
		{
			Assert.Throws<FormatException>(() => new XmlFormatter().VerifFmtFiness(sFiness));
		}

		/// <summary>
		/// Every period starts on 1 January of the year, and "ET" ends on 31 December just as the
		/// fourth quarter does.
		/// </summary>
		[Theory]
		[InlineData("1", "31/03/2024")]
		[InlineData("2", "30/06/2024")]
		[InlineData("3", "30/09/2024")]
		[InlineData("4", "31/12/2024")]
		[InlineData("ET", "31/12/2024")]
		public void LaPeriodeVaDuPremierJanvierALaFinDuTrimestre(string sTrimestre, string sFin)
		{
			Assert.Equal(new[] { "01/01/2024", sFin }, new CMetier(new AccesBD()).TrPeriodeToDate(sTrimestre, "2024", "/"));
		}

		[Fact]
		public void UnePeriodeInconnueEstRefuseeEtSansSeparateurLesDatesSontCollees()
		{
			CMetier metier = new CMetier(new AccesBD());
			Assert.Throws<Exception>(() => metier.TrPeriodeToDate("5", "2024"));
			// Without a separator, each date's parts are joined: quarter 2 of 2024 gives 01012024
			// and 30062024.
			Assert.Equal(new[] { "01012024", "30062024" }, metier.TrPeriodeToDate("2", "2024"));
		}

		[Fact]
		public void LeTitreDonneProduitVersionIdentifiantEtPeriode()
		{
			CMetier metier = new CMetier(new AccesBD());
			// The output order is not the argument order: the version "2.1" comes before the
			// FINESS, and the quarter and year become the two period dates.
			Assert.Equal("P - Vers 2.1 - 940123456 - 01/01/2023 30/06/2023", metier.EcritTitre("P", "940123456", "2023", "2", "2.1"));
			Assert.EndsWith("31/12/2023 (   termin )", metier.EcritTitre("P", "940123456", "2023", "ET", "2.1"));
			Assert.Throws<NullReferenceException>(() => metier.EcritTitre("P", "", "2023", "2", "2.1"));
			Assert.Throws<NullReferenceException>(() => metier.EcritTitre("P", "940123456", "", "2", "2.1"));
		}

		[Fact]
		public void LesParametresDeLaListeSontEnTroisParties()
		{
			// The juridical FINESS is the second argument, 940123456, and it fills the first part;
			// the third part holds the period text.
			string[] t = new CMetier(new AccesBD()).AffParam("940654321", "940123456", "3", "2024").Split(';');
			Assert.Equal("FINESS Juridique : 940123456", t[0]);
			Assert.StartsWith("Du 3me trimestre de l'anne 2024 ( du : 01/01/2024 au : 30/09/2024 )", t[2]);
		}

		[Fact]
		public void LeTrimestrePrecedentEstCalculeEtLePremierNeReprendRien()
		{
			string sTravail = Outils.Travail();
			CMetier metier = new CMetier(new AccesBD());
			// The quarter before the first, and before "ET", is the fourth quarter of the previous
			// year: 1/2024 and ET/2024 both give 4/2023.
			Assert.Equal("1/2024", metier.CalculTrimPrec("2", "2024"));
			Assert.Equal("4/2023", metier.CalculTrimPrec("1", "2024"));
			Assert.Equal("4/2023", metier.CalculTrimPrec("ET", "2024"));
			// Quarter 1 has no earlier quarter in the same year, so nothing is carried over. This
			// call runs without Ecran or Boites.
			new CTrtBD(new AccesBD()).AjoutTrimPrec(sTravail, "ds23190", new[] { "ds23200" }, null, "940654321", "940123456", "1", "2024", null, null);
			Assert.Equal("0", Outils.Valeur("SELECT count(*) FROM importtmp_monsrpa"));
			// Declined, the carry-over is not copied into importtmp_monsrpa.
			Outils.Ecran(delegate
			{
				using (Boites boites = new Boites(System.Windows.Forms.DialogResult.No))
				{
					new CTrtBD(new AccesBD()).AjoutTrimPrec(sTravail, "ds23190", new[] { "ds23200" }, null, "940654321", "940123456", "2", "2024", null, null);
					Assert.Single(boites.Textes);
				}
			});
			Assert.Equal("0", Outils.Valeur("SELECT count(*) FROM importtmp_monsrpa"));
		}

		[Fact]
		public void LesTaillesNonNumeriquesSontSauteesEtLesDatesASixChiffresSontDuSiecle()
		{
			CMetier metier = new CMetier(new AccesBD());
			System.Data.DataTable format = new System.Data.DataTable();
			format.Columns.Add("Taille");
			format.Rows.Add("8");
			format.Rows.Add("x");
			format.Rows.Add("2");
			// The sizes are "8", "x" and "2"; "x" is skipped, so the total is 8 + 2 = 10.
			Assert.Equal(10, metier.RecupTailleTotale(format, "Taille"));
			// With six digits, "150224" is taken as 15/02/2024, which falls inside the first
			// quarter.
			Assert.True(metier.ValidDate("01012024", "31032024", "150224"));
		}

		[Fact]
		public void LeControleDUniciteCompareLesValeursSaisies()
		{
			Outils.Travail();
			AccesBD bd = new AccesBD();
			// Adds a TIC_NO column to ds23190, filled from ID, before the uniqueness check runs on
			// that table.
			bd.doREQ_ACT("ALTER TABLE ds23190 ADD TIC_NO INT");
			bd.doREQ_ACT("UPDATE ds23190 SET TIC_NO = ID");
			CMetier metier = new CMetier(bd);
			// B0002/H01 is record 2's own pair. Passed with record number 2, the check succeeds;
			// passed with 1, record 2 clashes and the check throws.
			metier.TestUnicite(null, new[] { "CODE", "REF1" }, new[] { "B0002", "H01" }, "ds23190", null, " WHERE 1 = 1", "2", null);
			Exception e = Assert.Throws<Exception>(() => metier.TestUnicite(null, new[] { "CODE", "REF1" }, new[] { "B0002", "H01" }, "ds23190", null, " WHERE 1 = 1", "1", null));
			Assert.StartsWith("Le contrle d'unicit de", e.Message);
		}

		[Fact]
		public void LaCleDUnEnregistrementEstUnEntierNonSigne()
		{
			Outils.Travail();
			CTrtBD trt = new CTrtBD(new AccesBD());
			Assert.Equal("A0001", trt.ChgtMAJ(null, "ds23190", "1")["CODE"]);
			// The key must parse as an unsigned integer: "1 OR 1=1" and, in the delete below, "-1"
			// are both refused with FormatException. A key that parses but has no row, such as 99,
			// throws a plain Exception.
			Assert.Throws<FormatException>(() => trt.ChgtMAJ(null, "ds23190", "1 OR 1=1"));
			Assert.Throws<NullReferenceException>(() => trt.ChgtMAJ(null, "ds23190", ""));
			Assert.Throws<Exception>(() => trt.ChgtMAJ(null, "ds23190", "99"));
			Assert.Throws<FormatException>(() => trt.DeleteEnrInBDD(null, "ds23190", "ID", "-1"));
			trt.DeleteEnrInBDD(null, "ds23190", "ID", "2");
			Assert.Equal("1,3", Outils.Valeur("SELECT group_concat(ID) FROM ds23190"));
		}
	}
}
