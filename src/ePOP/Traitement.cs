using System;
using System.Xml ;
using System.IO;
// Win 32 pour la registry
using Microsoft.Win32;
using System.Windows.Forms;
using System.Configuration;

namespace ePOP
{
	/// <summary>
	/// Reads the file types declared in the XML list found next to the executable.
	/// </summary>
	public class Traitement
	{
		// atributs privé 
		private Fichier[] _Traitement ;
		private int _nb_fichiers ;

		// Lecture du fichier de atttributes
		public Fichier[] Traitements
		{
			get{return _Traitement;}
		}
		// lecture du fichier de configuration
		public Traitement()
		{
			this._Traitement = lire_traitement();
		}

		// nombre de fichier dans fichier de configuration
		public int nb_fichiers
		{
			get {return _nb_fichiers;}
			set {_nb_fichiers=value;}
		}

		/// <summary>
		/// Procedure pour lire les attributs d'un fichier à partir du fichier de configuration
		/// </summary>
		/// <returns>Fichier[]</returns>
		private Fichier[] lire_traitement()
		{
			System.IO.FileInfo fi = new System.IO.FileInfo(Application.ExecutablePath);
			// FILEPATHlIST is appended directly to the directory name, so the setting must begin
			// with a path separator.
			XmlTextReader Lecture = new XmlTextReader(fi.DirectoryName + ConfigurationSettings.AppSettings["FILEPATHlIST"]) ;
			Lecture.XmlResolver = null;
			int i=0;
			// lire les fichiers 
			while(Lecture.Read()) 
			{
				// lire le nom du fichier
				if (Lecture.Name == "Configuration" && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					// nb_fichiers sizes the array. If the attribute is missing, the count is 0,
					// and the first slot assignment below throws IndexOutOfRange.
					this.nb_fichiers = Convert.ToInt32(Lecture.GetAttribute("nb_fichiers"));
					break;
				}
			}
			// allouer memoir pour les fichiers
			Fichier[] temp = new Fichier[nb_fichiers];
			temp[i] = new Fichier();
			
			// lecture le fichier XML
			while(Lecture.Read()) 
			{
				// lire le nom du fichier
				if (Lecture.Name == "Libelle" && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					// This moves onto the text node; an empty element yields the end tag, whose
					// Value is an empty string.
					Lecture.Read();
					temp[i].Libelle=Lecture.Value;
				}
				// lire l'est du fichier
				if (Lecture.Name == "Extension" && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					Lecture.Read();
					temp[i].Extension=Lecture.Value;
				}
				// lire le PMSI du fichier
				if (Lecture.Name == "ExtePMSI"   && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					Lecture.Read();
					temp[i].ExtePMSI=Lecture.Value;
				}
				// lire le type du fichier
				if (Lecture.Name == "Type" && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					Lecture.Read();
					temp[i].Type=Lecture.Value;
				}
				// lire la description du fichier
				if (Lecture.Name == "FichierDescription" && Lecture.NodeType == System.Xml.XmlNodeType.Element) 
				{
					Lecture.Read();
					temp[i].FichierDescription=Lecture.Value;
					i++;
					if(i<nb_fichiers)
					{
						temp[i] = new Fichier();
					}
				}
			}
			Lecture.Close();
			//retourner la listes des objects fichiers
			return temp;
		}
		// rechercher les sttribut par type de fichier
		public Fichier RechAttributs(string TypFic)
		{
			Fichier[] fichier;
			// apeller lire_traitement pour récupérer la liste des fichiers
			fichier = lire_traitement();
			//chercher le fichier dans la lipste

			for(int i=0; i < fichier.Length; i++)
			{
				//retourner le fichier si trouvé
				if(fichier[i].Libelle==TypFic)
				{
					return fichier[i];
				}
			}
			return null;
		}
	}
}
