/*
 * Packs the added files into a zip at ArchiveFilePath, together with a generated description.xml.
 * That description lists the public fields and each file's name, size and SHA-1 fingerprint from
 * ControlIntegrite.CalculVersion. Callers set the fields, including RepertoireTemporaire, then
 * call ajoutFichier for each file and then construitArchive. verifieArchive extracts an archive
 * under RepertoireTemporaire and checks it against its own description. razArchive clears
 * everything so the object can be reused.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace GestionArchivePop
{
	/// <summary>
	/// Archive d'envoi : un fichier zip qui contient les fichiers ajoutés et leur description
	/// (description.xml : les champs de l'archive, puis pour chaque fichier son nom, sa taille et
	/// son empreinte).
	/// </summary>
	public class ePOPArchive
	{
		private const string DESCRIPTION = "description.xml";
		private ArrayList m_lFichiers = new ArrayList();

		public string Annee;
		public string ApplicationCible;
		public string ApplicationGeneratrice;
		public string ChampPMSI;
		public string Statut;
		public string Finess;
		public string NbPartiesArchive;
		public string NumeroArchive;
		public string Periode;
		public string SignatureApplicationGeneratrice;
		public string TypeArchive;
		public string ArchiveID;
		public string DatafileName;
		public string Commentaire;
		public string ArchiveFilePath;
		public string RepertoireTemporaire;

		/// <summary>
		/// Le nom du fichier, que son chemin soit écrit avec des / ou des \.
		/// </summary>
		private static string NomFichier(string sChemin)
		{
			// With no separator, LastIndexOfAny gives -1 and the whole string is kept. For
			// example, "a/b\c.txt" gives "c.txt".
			return sChemin.Substring(sChemin.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
		}

		public void ajoutFichier(string sFichier)
		{
			if (!File.Exists(sFichier))
				throw new FileNotFoundException("Le fichier à archiver n'existe pas.", sFichier);
			// Only the path is stored. The file is read later, by construitArchive.
			m_lFichiers.Add(sFichier);
		}

		/// <summary>
		/// Ecrit la description dans le répertoire temporaire, puis l'archive à ArchiveFilePath.
		/// </summary>
		public void construitArchive()
		{
			if (m_lFichiers.Count == 0)
				throw new InvalidOperationException("Aucun fichier à archiver.");
			string sDescription = Path.Combine(RepertoireTemporaire, DESCRIPTION);
			// The description is written to disk first because the zip entry is later created from
			// that file.
			XmlTextWriter xw = new XmlTextWriter(sDescription, System.Text.Encoding.UTF8);
			try
			{
				xw.Formatting = Formatting.Indented;
				xw.WriteStartElement("Archive");
				string[,] tChamps = {
					{ "ArchiveID", ArchiveID }, { "TypeArchive", TypeArchive }, { "Finess", Finess },
					{ "Statut", Statut }, { "Annee", Annee }, { "Periode", Periode },
					{ "ChampPMSI", ChampPMSI }, { "ApplicationCible", ApplicationCible },
					{ "ApplicationGeneratrice", ApplicationGeneratrice },
					{ "SignatureApplicationGeneratrice", SignatureApplicationGeneratrice },
					{ "NbPartiesArchive", NbPartiesArchive }, { "NumeroArchive", NumeroArchive },
					{ "DatafileName", DatafileName }, { "Commentaire", Commentaire } };
				// GetLength(0) counts the name/value rows, which are 14 here, written in this
				// fixed order.
				for (int i = 0; i < tChamps.GetLength(0); i++)
					xw.WriteElementString(tChamps[i, 0], tChamps[i, 1]);
				foreach (string sFichier in m_lFichiers)
				{
					xw.WriteStartElement("Fichier");
					xw.WriteAttributeString("Nom", NomFichier(sFichier));
					xw.WriteAttributeString("Taille", new FileInfo(sFichier).Length.ToString());
					// For a single file, the fingerprint is the hexadecimal SHA-1 of its bytes,
					// the same value verifieArchive recomputes.
					xw.WriteAttributeString("Empreinte", UtilPOP.ControlIntegrite.CalculVersion(new string[] { sFichier }));
					xw.WriteEndElement();
				}
				xw.WriteEndElement();
			}
			finally
			{
				// Closing in finally flushes and releases description.xml before the zip reads it,
				// even if writing failed.
				xw.Close();
			}
			// ZipFile.Open in Create mode will not open an existing file, so an earlier archive is
			// removed first.
			if (File.Exists(ArchiveFilePath))
				File.Delete(ArchiveFilePath);
			using (ZipArchive zip = ZipFile.Open(ArchiveFilePath, ZipArchiveMode.Create))
			{
				zip.CreateEntryFromFile(sDescription, DESCRIPTION);
				// Entries are flat, named only by file name, which matches the Nom attribute the
				// check looks up.
				foreach (string sFichier in m_lFichiers)
					zip.CreateEntryFromFile(sFichier, NomFichier(sFichier));
			}
		}

		/// <summary>
		/// Rouvre l'archive et vérifie que chaque fichier décrit y est, avec sa taille et son
		/// empreinte ; lève une exception sinon.
		/// </summary>
		public void verifieArchive(string sArchive)
		{
			string sExtrait = Path.Combine(RepertoireTemporaire, "verification");
			// Leftovers from an earlier check are removed so they cannot collide with the
			// extracted entries.
			if (Directory.Exists(sExtrait))
				Directory.Delete(sExtrait, true);
			try
			{
				ZipFile.ExtractToDirectory(sArchive, sExtrait);
				XmlDocument oDescription = new XmlDocument();
				oDescription.Load(Path.Combine(sExtrait, DESCRIPTION));
				XmlNodeList lFichiers = oDescription.SelectNodes("/Archive/Fichier");
				if (lFichiers.Count == 0)
					throw new Exception("L'archive " + sArchive + " ne décrit aucun fichier.");
				foreach (XmlElement oFichier in lFichiers)
				{
					string sFichier = Path.Combine(sExtrait, oFichier.GetAttribute("Nom"));
					// Size is compared first as a decimal string, for example "1024". Because of
					// the short-circuit, the hash is computed only for a present file of matching
					// size.
					if (!File.Exists(sFichier) || new FileInfo(sFichier).Length.ToString() != oFichier.GetAttribute("Taille")
						|| UtilPOP.ControlIntegrite.CalculVersion(new string[] { sFichier }) != oFichier.GetAttribute("Empreinte"))
						throw new Exception("L'archive " + sArchive + " est altérée : " + oFichier.GetAttribute("Nom"));
				}
			}
			catch (InvalidDataException e)
			{
				// Only a corrupt zip is rewrapped. A missing description.xml or malformed XML
				// surfaces with its own exception.
				throw new Exception("L'archive " + sArchive + " est illisible : " + e.Message);
			}
			finally
			{
				// The extraction folder is removed whether the check passed or threw.
				if (Directory.Exists(sExtrait))
					Directory.Delete(sExtrait, true);
			}
		}

		/// <summary>
		/// Remet l'archive à vide : champs, liste des fichiers et description de travail.
		/// </summary>
		public void razArchive()
		{
			// The null test covers a second reset, since Path.Combine rejects null. The built zip
			// itself is kept.
			if (RepertoireTemporaire != null && File.Exists(Path.Combine(RepertoireTemporaire, DESCRIPTION)))
				File.Delete(Path.Combine(RepertoireTemporaire, DESCRIPTION));
			m_lFichiers.Clear();
			Annee = ApplicationCible = ApplicationGeneratrice = ChampPMSI = Statut = Finess = null;
			NbPartiesArchive = NumeroArchive = Periode = SignatureApplicationGeneratrice = null;
			// RepertoireTemporaire and ArchiveFilePath must be set again before the next
			// construitArchive.
			TypeArchive = ArchiveID = DatafileName = Commentaire = ArchiveFilePath = RepertoireTemporaire = null;
		}
	}
}
