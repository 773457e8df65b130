using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FICHSUP_PSY.Tests
{
	public class DemarrageTests
	{
		[Fact]
		public void LaFenetreSOuvreEtSeCharge()
		{
			Outils.Travail();
			using (Boites boites = new Boites(DialogResult.OK))
			{
				Form1 f = new Form1();
				f.Show();
				Outils.Attend();
				Assert.Empty(boites.Textes);
				Assert.Equal("FICHSUP-PSY - Vers 1.0 - 940123456 - 01/01/2024 31/03/2024", f.Text);
				ComboBox annee = Outils.Champ<ComboBox>(f, "cbAnnee");
				Assert.Equal(4, annee.Items.Count);
				Assert.Equal("2024", annee.SelectedValue);
				Assert.Equal(4, Outils.Champ<ComboBox>(f, "cbTrimestre").Items.Count);
				Assert.Equal("FICHSUP", Outils.Champ<ComboBox>(f, "cbTypeEnvoi").SelectedValue);
				Assert.Equal("940123456", Outils.Champ<TextBox>(f, "tbFINESS1").Text);
				Assert.Equal("940654321", Outils.Champ<TextBox>(f, "tbFINESS2").Text);
			}
		}
	}
}
