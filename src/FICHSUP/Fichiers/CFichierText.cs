using  System;
using  System.IO;
using  System.Text;
using System.Data;

using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;
using QUATEVIA.API.PP.UTILS;
using System.Configuration;

 
namespace FICHSUP.Fichiers 
{
	/// <summary>
	/// Classe permettant de manipuler des fichiers textes
	/// </summary>
	public class CFichierText:CFichier
	{

		private System.IO.StreamReader fluxLecture;
		private int nbLignes;
		
		#region ----- METHODES PUBLIQUES ------
		/// <summary>
		/// accesseur
		/// </summary>
		public System.IO.StreamReader Reader 
		{get{return fluxLecture;}}
		/// <summary>
		/// accesseur
		/// </summary>
		public int nblig 
		{get{return nbLignes;}}

		/// <summary>
		/// constructeur
		/// </summary>
		public CFichierText()
		{
			fluxLecture=null;
		}

		/// <summary>
		/// constructeur sur le fichier sNom du répertoire sChemin
		/// </summary>
		public CFichierText(string sNom, string sChemin):base(sNom,LstTypeFic.Texte,sChemin)
		{
			fluxLecture=null;
		}

		/// <summary>
		/// ouverture fichier texte
		/// </summary>		 
		public override void Open()
		{
			// Open only wraps an existing file; FileMode.Open never creates it, so a missing path
			// throws here instead of leaving Reader null.
			if(Exist(FullPath))
			{
				System.IO.FileStream fsFichier = new System.IO.FileStream(FullPath,System.IO.FileMode.Open);
				// Encoding.Default is the machine's ANSI code page, so accented characters read
				// correctly only if the file was written in that same code page.
				fluxLecture = new System.IO.StreamReader(fsFichier,System.Text.Encoding.Default);
			}
			else
			{
				throw new Exception("PB impl ouverture fic :"+FullPath);
			}

 
		} 

		/// <summary>
		/// fermeture fichier texte
		/// </summary>		 
		public override void Fermer()
		{

			// Close is skipped when the file has been deleted since Open, so the reader stays open
			// and this throws instead.
			if(Exist(FullPath))
			{
				fluxLecture.Close();
			}
			else
			{
				throw new Exception("PB Impl fermeture fic "+FullPath);
			}
		}

 

		/// <summary>
		/// lecture contenu de la donnée texte
		/// </summary>		 
		public override System.Object Lire()
		{
			// Reader is always a StreamReader once Open has run, so null comes back only when Open
			// was never called or failed.
			if(!FicIsTexte(Reader))
				return null;
			else
				return Reader;
		}

 
		/// <summary>
		/// verification si fichier texte
		/// </summary>		 
		public bool FicIsTexte(System.Object sFic)
		{
			if(sFic is TextReader)
				return true;
			else
				return false;
		}	
 

		/// <summary>
		/// remplir fichier à delimiteur
		/// </summary>		 
		public void RemplirFichierSep(string sPathApp,System.IO.StreamWriter fs,  string sNomTable,string sCommandString,string sep)
		{
			int i;
			// sPathFicFmt is built but never read in this method.
			String sPathFicFmt=sPathApp+ConfigurationSettings.AppSettings["ExportFichier1"];

			AccesBD fb=new AccesBD();
			DataTable Data;
			Boolean bVerif;
			string sLigne="";

			if(fs==null)
			{
				// Every later failure closes fs before throwing, but here fs is null and there is
				// nothing to close.
				throw new NullReferenceException("Impossible file object");
			}

			if (sNomTable==null || sNomTable=="")
			{
				fs.Close();
				throw new ArgumentException("Invalid table Name",sNomTable);
			}

			if (sCommandString==null || sCommandString=="")
			{
				fs.Close();
				throw new ArgumentException("Invalid command string",sCommandString);
			}

			if (sep=="" || sep==null)
			{
				fs.Close();
				throw new ArgumentException("Invalid space",("Space delimitor"));
			}

			System.Text.RegularExpressions.Regex reg;
			// Each alternative matches almost any single character, so IsMatch is true for nearly
			// every non-empty delimiter.
			reg=new System.Text.RegularExpressions.Regex("[^0-?]|[^A-Z]|[^a-z]");
			bVerif=reg.IsMatch(sep);
			if(!bVerif)
			{
				fs.Close();
				throw new ArgumentException("The delimitor "+ sep + " is not matched",sep);
			}

			Data=fb.doREQ_SEL_DT(sCommandString,sNomTable);
		
			if(Data==null)
			{
				fs.Close();
				throw new NullReferenceException("Donnee non trouvee");
			}

			// nbLignes is kept in the field so callers can read the exported row count through
			// nblig afterwards.
			nbLignes=Data.Rows.Count;
			
			//Data manipulation 
			for(i=0;i<nblig;i++)
			{
				DataRow row= Data.Rows[i];
				for(int k=0;k<Data.Columns.Count;k++)
				{
					if(k!=0)
					{
						// The separator goes between columns only, so three columns give "a;b;c"
						// with no trailing separator.
						sLigne +=sep;
					}
					sLigne+=row[k].ToString();
				}
				fs.WriteLine(sLigne);
				sLigne="";
				
			}
			
			// The empty check runs after the loop; with zero rows nothing was written, and fs is
			// closed before the exception.
			if(nblig==0)
			{
				fs.Close();
				throw new Exception("Aucune donnee a constituer");
			}
		}


		/// <summary>
		/// remplir fichier à longueur fixe
		/// </summary>		 
		public void RemplirFichierFixe(string sPathApp,System.IO.StreamWriter fs,  string sNomTable,string sCommandString, int [] tTailles, int posdeb)
		{
			int i;
			String sPathFicFmt=sPathApp+ConfigurationSettings.AppSettings["ExportFichier2"];

			
			AccesBD fb=new AccesBD();
			DataTable Data;
			
			string sLigne="";

			if(fs==null)
			{
				throw new NullReferenceException("Impossible file object");
			}

			if (sNomTable==null || sNomTable=="")
			{
				fs.Close();
				throw new ArgumentException("Invalid table Name",sNomTable);
			}

			if (sCommandString==null || sCommandString=="")
			{
				fs.Close();
				throw new ArgumentException("Invalid command string",sCommandString);
			}

 
			Data=fb.doREQ_SEL_DT(sCommandString,sNomTable);
 
		
			if(Data==null)
			{
				fs.Close();
				throw new NullReferenceException("Donnee non trouvee");
			}

			nbLignes=Data.Rows.Count;
			//Data manipulation 
			for(i=0;i<nblig;i++)
			{
				DataRow row= Data.Rows[i];
				// Columns before posdeb are skipped, so tTailles[0] is the width of column posdeb.
				// tTailles needs at least Columns.Count - posdeb entries.
				for(int k=posdeb;k<Data.Columns.Count;k++)
				{
					if(Data.Columns[k].DataType.FullName=="System.String")
					{
						// Strings are left-aligned and integers right-aligned. PadRight never
						// truncates, so a value longer than its width makes the line longer and
						// shifts the later fields.
						sLigne +=row[k].ToString().PadRight(tTailles[k-posdeb]);
					}

					else if(Data.Columns[k].DataType.FullName=="System.Int32")
					{
						sLigne +=row[k].ToString().PadLeft(tTailles[k-posdeb]);
					}
					else
					{
						// Any column type other than String or Int32 (decimal, DateTime, ...)
						// stops the export, and fs is closed.
						fs.Close();
						throw new Exception("Type non reconnu");
					}
					
				}
				fs.WriteLine(sLigne);
				sLigne="";
				
			}
		
			
			if(nblig==0)
			{
				fs.Close();
				throw new System.IO.FileLoadException("Pas d'exportation de fichier de : "+sNomTable+" car un champs est vide",sNomTable);
			}
		}

		/// <summary>
		/// methode de remplacement d'un mois dans fichier Nda
		/// </summary>
		public void RemplaceMoisFichier(string sNomFicIn, string sNomFicOut)
		{
			StreamReader fsRead = new StreamReader(sNomFicIn,System.Text.Encoding.Default);
			StreamWriter fsWrite = new StreamWriter(sNomFicOut,false,System.Text.Encoding.Default);
			string sLigLu;
			string sLig ;
			sLig="" ;
			try
			{
				while ((sLigLu = fsRead.ReadLine()) != null)
				{
						// Characters 16 and 17 of each line are replaced by a 6-character value, so
						// every line grows by 4. A line shorter than 18 characters makes Substring
						// throw.
						sLig = sLigLu.Substring(0, 16) + "200510" + sLigLu.Substring(18,(sLigLu.Length - 18));
						fsWrite.WriteLine( sLig );
				}
			}
			finally
			{
				// Both files are closed, whether the loop completes or throws.
				fsRead.Close();
			
				fsWrite.Close();
			}


		}


		#endregion
		#region ----- METHODES PROTEGEES ------
		#endregion
		#region ----- METHODES PRIVEES ------
		#endregion
 
	}

}
