using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using QUATEVIA.API.PP.UTILS;

namespace QUATEVIA.API.PP.PSY.PIVOINE
{
	/// <summary>
	/// Contrôle d'un fichier à longueur fixe, ligne par ligne, contre sa description de format
	/// (voir CCtrlFmtFic). Les lignes conformes vont dans ResultFile ; chaque champ en erreur donne
	/// une ligne de ErrorFile : numéro de ligne|index du champ dans la table de format|nom|valeur.
	/// </summary>
	public class CCtrlFmtFicSep
	{
		private DataTable m_dtFormat;
		private string m_sFileToProcess;
		private string m_sErrorFile;
		private string m_sResultFile;
		private string m_sReferenceDir;
		private int m_iNbLu;
		private int m_iNbOK;
		private int m_iNbKO;

		public CCtrlFmtFicSep(string sFicFormat)
		{
			m_dtFormat = CCtrlFmtFic.LireFormat(sFicFormat);
		}

		public string FileToProcess
		{
			get { return m_sFileToProcess; }
			set { m_sFileToProcess = value; }
		}

		public string ErrorFile
		{
			get { return m_sErrorFile; }
			set { m_sErrorFile = value; }
		}

		public string ResultFile
		{
			get { return m_sResultFile; }
			set { m_sResultFile = value; }
		}

		/// <summary>
		/// Répertoire des référentiels du contrôle.
		/// </summary>
		public string ReferenceDir
		{
			get { return m_sReferenceDir; }
			set { m_sReferenceDir = value; }
		}

		public int NbLu
		{
			get { return m_iNbLu; }
		}

		public int NbOK
		{
			get { return m_iNbOK; }
		}

		public int NbKO
		{
			get { return m_iNbKO; }
		}

		public void ValidFic()
		{
			m_iNbLu = 0;
			m_iNbOK = 0;
			m_iNbKO = 0;
			using (StreamReader sr = new StreamReader(m_sFileToProcess, Encoding.Default))
			using (StreamWriter swErr = new StreamWriter(m_sErrorFile, false, Encoding.Default))
			using (StreamWriter swRes = new StreamWriter(m_sResultFile, false, Encoding.Default))
			{
				string sLigne;
				while ((sLigne = sr.ReadLine()) != null)
				{
					m_iNbLu++;
					List<int> lErreurs = CCtrlFmtFic.ChampsEnErreur(sLigne, m_dtFormat);
					if (lErreurs.Count == 0)
					{
						m_iNbOK++;
						swRes.WriteLine(sLigne);
						continue;
					}
					m_iNbKO++;
					foreach (int i in lErreurs)
						swErr.WriteLine(m_iNbLu + "|" + i + "|" + m_dtFormat.Rows[i]["Nom"] + "|" + CCtrlFmtFic.ValeurChamp(sLigne, m_dtFormat, i));
				}
			}
		}

		/// <summary>
		/// Libère la description de format chargée.
		/// </summary>
		public void FreeRes()
		{
			if (m_dtFormat != null)
				m_dtFormat.Dispose();
			m_dtFormat = null;
		}
	}
}
