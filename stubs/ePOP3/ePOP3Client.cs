// Stand-in for the client of the national transmission platform (Quatevia.ePOP3) and its sign-in.
// No platform is reached: a basket of files is packed into one zip (the files and a manifest
// panier.xml), exported into a folder, or "transmitted" by delivering that package into the local
// folder named by ePOP3Client.xml beside the executable. The sign-in is a plain two-field dialog.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;

namespace Quatevia.ePOP3
{
	public class EPOPClientConfiguration
	{
		public string EpmsiUser;
		public string EpmsiPassword;
		public string RepertoireDepot;

		/// <summary>
		/// Reads ePOP3Client.xml beside the executable: &lt;EPOPClientConfiguration&gt; with a
		/// &lt;RepertoireDepot&gt; element, relative to the executable's folder or absolute.
		/// </summary>
		public void LoadFromFile()
		{
			string sDossierExe = Path.GetDirectoryName(Application.ExecutablePath);
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(Path.Combine(sDossierExe, "ePOP3Client.xml"));
			XmlNode oDepot = oDoc.SelectSingleNode("/EPOPClientConfiguration/RepertoireDepot");
			if (oDepot == null || oDepot.InnerText.Trim() == "")
				throw new Exception("ePOP3Client.xml ne nomme aucun RepertoireDepot.");
			RepertoireDepot = Path.Combine(sDossierExe, oDepot.InnerText.Trim());
		}
	}

	public class Basket
	{
		private static string epopSigning;
		private readonly string nom;
		private readonly ArrayList fichiers = new ArrayList();

		public Basket(string sNom)
		{
			nom = sNom;
		}

		// The file's name, whether its path is written with / or with \.
		private static string NomFichier(string sChemin)
		{
			return sChemin.Substring(sChemin.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
		}

		public void AddFile(string sFichier)
		{
			if (!File.Exists(sFichier))
				throw new FileNotFoundException("Fichier absent du panier.", sFichier);
			fichiers.Add(sFichier);
		}

		/// <summary>
		/// Computes the client's signature (SHA-1 of its own code), written into each manifest.
		/// </summary>
		public static void CalculateEpopSigning()
		{
			using (SHA1 sha = SHA1.Create())
				epopSigning = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(Assembly.GetExecutingAssembly().Location))).Replace("-", "");
		}

		/// <summary>
		/// Writes the basket's package into the folder and returns its path.
		/// </summary>
		public string Export(string sDossier)
		{
			return Emballe(sDossier, "");
		}

		internal string Emballe(string sDossier, string sUtilisateur)
		{
			if (fichiers.Count == 0)
				throw new InvalidOperationException("Le panier est vide.");
			Directory.CreateDirectory(sDossier);
			string sBase = nom != "" ? nom : Path.GetFileNameWithoutExtension(NomFichier((string)fichiers[0]));
			string sPaquet = Path.Combine(sDossier, sBase + ".epop");
			if (File.Exists(sPaquet))
				File.Delete(sPaquet);
			using (ZipArchive zip = ZipFile.Open(sPaquet, ZipArchiveMode.Create))
			{
				using (XmlTextWriter xw = new XmlTextWriter(zip.CreateEntry("panier.xml").Open(), System.Text.Encoding.UTF8))
				{
					xw.WriteStartElement("Panier");
					xw.WriteAttributeString("Signature", epopSigning ?? "");
					xw.WriteAttributeString("Utilisateur", sUtilisateur);
					foreach (string sFichier in fichiers)
						xw.WriteElementString("Fichier", NomFichier(sFichier));
					xw.WriteEndElement();
				}
				foreach (string sFichier in fichiers)
					zip.CreateEntryFromFile(sFichier, NomFichier(sFichier));
			}
			return sPaquet;
		}
	}
}

namespace Quatevia.ePOP3.Interface.Client
{
	public class EPMSILoginForm : Form
	{
		private readonly TextBox tbUtilisateur = new TextBox();
		private readonly TextBox tbMotDePasse = new TextBox();

		private EPMSILoginForm()
		{
			Text = "Identification e-PMSI";
			ClientSize = new System.Drawing.Size(320, 112);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			Label lblUtilisateur = new Label();
			lblUtilisateur.Text = "Identifiant :";
			lblUtilisateur.SetBounds(12, 14, 100, 20);
			Label lblMotDePasse = new Label();
			lblMotDePasse.Text = "Mot de passe :";
			lblMotDePasse.SetBounds(12, 44, 100, 20);
			tbUtilisateur.SetBounds(116, 12, 190, 20);
			tbMotDePasse.SetBounds(116, 42, 190, 20);
			tbMotDePasse.UseSystemPasswordChar = true;
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(150, 76, 75, 23);
			Button btnAnnuler = new Button();
			btnAnnuler.Text = "Annuler";
			btnAnnuler.DialogResult = DialogResult.Cancel;
			btnAnnuler.SetBounds(231, 76, 75, 23);
			AcceptButton = btnOK;
			CancelButton = btnAnnuler;
			Controls.AddRange(new Control[] { lblUtilisateur, tbUtilisateur, lblMotDePasse, tbMotDePasse, btnOK, btnAnnuler });
		}

		/// <summary>
		/// Asks for the user name and password; a cancelled dialog leaves both unchanged.
		/// </summary>
		public static void Identify(ref string sUtilisateur, ref string sMotDePasse)
		{
			using (EPMSILoginForm f = new EPMSILoginForm())
			{
				f.tbUtilisateur.Text = sUtilisateur;
				if (f.ShowDialog() != DialogResult.OK)
					return;
				sUtilisateur = f.tbUtilisateur.Text;
				sMotDePasse = f.tbMotDePasse.Text;
			}
		}
	}

	public class ClientTransmitter
	{
		/// <summary>
		/// Delivers the basket's package, marked with the user, into the configured folder.
		/// </summary>
		public static void TransmitBasket(Basket oPanier, EPOPClientConfiguration oConfiguration)
		{
			if (oConfiguration.RepertoireDepot == null)
				throw new InvalidOperationException("La configuration du client n'est pas chargée.");
			oPanier.Emballe(oConfiguration.RepertoireDepot, oConfiguration.EpmsiUser);
		}
	}
}
