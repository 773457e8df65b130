using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace QUATEVIA.API.PP.UTILS
{
	/// <summary>
	/// Contrôle d'un enregistrement à longueur fixe contre une description de format XML : une
	/// ligne par champ, dans l'ordre de l'enregistrement, avec sa largeur (Width), son nom (Nom)
	/// et son type (Type : Integer, Long, Short, DateTime au format jjmmaaaa, sinon texte).
	/// </summary>
	public class CCtrlFmtFic
	{
		private string m_sCodeFic;
		private string m_sMsgErr;

		public CCtrlFmtFic(string sCodeFic)
		{
			m_sCodeFic = sCodeFic;
			m_sMsgErr = "";
		}

		/// <summary>
		/// Message de la dernière erreur trouvée par ValidFmtEnr.
		/// </summary>
		public string MsgErr
		{
			get { return m_sMsgErr; }
		}

		/// <summary>
		/// Vrai si l'enregistrement est conforme au fichier de format ; sinon MsgErr décrit le
		/// premier champ en erreur.
		/// </summary>
		public bool ValidFmtEnr(string sEnr, string sFicFormat)
		{
			DataTable dtFmt = LireFormat(sFicFormat);
			List<int> lErreurs = ChampsEnErreur(sEnr, dtFmt);
			if (lErreurs.Count == 0)
			{
				m_sMsgErr = "";
				return true;
			}
			int i = lErreurs[0];
			m_sMsgErr = "[" + m_sCodeFic + "] Le champ " + dtFmt.Rows[i]["Nom"] + " (" + dtFmt.Rows[i]["Type"] + ", largeur " + dtFmt.Rows[i]["Width"] + ") n'est pas conforme : [" + ValeurChamp(sEnr, dtFmt, i) + "]";
			return false;
		}

		/// <summary>
		/// Première table du fichier de format.
		/// </summary>
		internal static DataTable LireFormat(string sFicFormat)
		{
			DataSet ds = new DataSet();
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			using (XmlReader xr = XmlReader.Create(sFicFormat, settings))
				ds.ReadXml(xr);
			if (ds.Tables.Count == 0)
				throw new FormatException("Le fichier de format " + sFicFormat + " ne décrit aucun champ.");
			return ds.Tables[0];
		}

		/// <summary>
		/// Index, dans la table de format, des champs en erreur de la ligne : les champs dont la
		/// valeur ne convient pas à leur type, le premier champ tronqué d'une ligne trop courte, et
		/// le dernier champ d'une ligne trop longue.
		/// </summary>
		internal static List<int> ChampsEnErreur(string sLigne, DataTable dtFmt)
		{
			List<int> lErreurs = new List<int>();
			int iPos = 0;
			for (int i = 0; i < dtFmt.Rows.Count; i++)
			{
				int iLargeur = Convert.ToInt32(dtFmt.Rows[i]["Width"]);
				if (iPos + iLargeur > sLigne.Length)
				{
					lErreurs.Add(i);
					return lErreurs;
				}
				if (!ValeurValide(sLigne.Substring(iPos, iLargeur), dtFmt.Rows[i]["Type"].ToString()))
					lErreurs.Add(i);
				iPos += iLargeur;
			}
			if (sLigne.Length > iPos)
				lErreurs.Add(dtFmt.Rows.Count - 1);
			return lErreurs;
		}

		internal static string ValeurChamp(string sLigne, DataTable dtFmt, int iChamp)
		{
			int iPos = 0;
			for (int i = 0; i < iChamp; i++)
				iPos += Convert.ToInt32(dtFmt.Rows[i]["Width"]);
			if (iPos >= sLigne.Length)
				return "";
			return sLigne.Substring(iPos, Math.Min(Convert.ToInt32(dtFmt.Rows[iChamp]["Width"]), sLigne.Length - iPos));
		}

		private static bool ValeurValide(string sValeur, string sType)
		{
			DateTime dDate;
			switch (sType)
			{
				case "Integer":
				case "Long":
				case "Short":
					return Regex.IsMatch(sValeur, "^ *[0-9]+$");
				case "DateTime":
					return DateTime.TryParseExact(sValeur, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dDate);
				default:
					return true;
			}
		}
	}
}
