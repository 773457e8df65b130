using System;
using System.IO;
using System.Xml.Schema;
using System.Xml;
using System.Text;
using System.Data;
using System.Configuration;
using System.Data.OleDb;

using System.Text.RegularExpressions;

using QUATEVIA.API.PP.UTILS.BD;
using QUATEVIA.API.PP.PSY.PIVOINE;

using System.Windows.Forms;
 
using FICHSUP.Fichiers;
using FICHSUP_PSY.metier;
using FICHSUP_PSY.BDD;

namespace FICHSUP_PSY.Format
{
	/// <summary>
	/// Classe de contrôle de format
	/// </summary>
	public class XmlFormatter
	{
		/// <summary>
		/// Enumeration des types de données supportées
		/// </summary>
		public enum LstTypeFmt
		{
			Indef,
			Fichier,
			BDD,
			IG
		}
		
		private AccesBD myAccessBD;
		private DataSet MydataSet;

		/// <summary>
		/// Constructeur
		/// </summary>
		public XmlFormatter()
		{
			myAccessBD=new AccesBD();
		}

		/// <summary>
		/// accesseur
		/// </summary>
		public DataSet DtSet 
		{get
			{
				if(MydataSet!=null)
					return MydataSet;
				else
					throw new NullReferenceException("Non mng");
				
			}
	   }

		#region ----- METHODES PUBLIQUES ------
 
		#region ----- Actions locales -------

		/// <summary>
		/// lecture format
		/// </summary>
		public void LectFmt(LstTypeFmt lTypFmt, CFichier.LstTypeFic lTypFic, string sChFic)
		{
			//lecture données format de fmt non normalisée (Recup des données de format)
			switch(lTypFmt) 
			{
					
				case LstTypeFmt.BDD: //BDD NON SUPPORTEE
				{
					
					SaisieBDD();
					break;
				}

				case LstTypeFmt.Fichier:
				{ 
					//fichier 
					//type supporté
					SaisieFichier( lTypFic,  sChFic);
					
					break;

				}
						
				case LstTypeFmt.IG:
				{
					
					SaisieIG();
					break;
				}

				case LstTypeFmt.Indef:
				{
					
					SaisieSupport();
					break;
				}
					
				default:
				{
					throw new FormatException("Non mng");
					
				}
					
			}
					
			
		}

		#endregion

		#region ----- Saisie  DIFFERENTE ------
		
		/// <summary>
		/// Saisie Depuis la bdd : non supporte cf école structurée
		/// </summary>
		private void SaisieBDD()
		{

		}


		/// <summary>
		/// Saisie Fichier : cf école structurée : format non normalisé
		/// </summary>
		private void SaisieFichier(CFichier.LstTypeFic lTypFic, string sChFic)
		{
			switch(lTypFic) 
			{

				//inconnu
				case CFichier.LstTypeFic.Indef:
				{
					SaisieFichierIndef();
					break;
				}

				//format texte supporté pour le moment .ini
				case CFichier.LstTypeFic.Texte:
				{ 
					
					//sChFic est chemin du fichier
					SaisieFichierTxt(sChFic);
					
					break;

				}

				//format xml supporté pour le moment
				case CFichier.LstTypeFic.Xml:
				{ 
					//sChFic est chemin du fichier
					SaisieFichierXml(sChFic);
						
					
					break;

				}
					
				default:
				{
					//fichier non reconnu
					throw new FormatException("Non mng");
					
				}
					
			}
			
		}


		/// <summary>
		/// Saisie IG : non supporte cf école structurée
		/// </summary>
		private void SaisieIG()
		{
 
		}


		/// <summary>
		/// Saisie indef : non supporte cf école structurée
		/// </summary>
		private void SaisieSupport ()
		{
 
		}

		/// <summary>
		/// Saisie fichier de type inconnu : non supporte
		/// </summary>
		private void SaisieFichierIndef()
		{

		}

		/// <summary>
		/// Saisie Données Texte ini :
		/// </summary>
		private void SaisieFichierTxt(string sChFic)
		{
			
		}

		/// <summary>
		/// Saisie Données XML 
		/// </summary>
		private void SaisieFichierXml(string sChFic)
		{
			// The single-argument overload reads with Encoding.Default and gives the DataSet no
			// name.
			MydataSet=ReadXmlToDataset(sChFic);

			// DtSet throws NullReferenceException itself when MydataSet is null, so this
			// ArgumentException is never reached.
			if(DtSet == null)
				throw new System.ArgumentException("Impossible file pal");
		}
	
		#endregion

		#region ----- Actions specifiques ------
		
	
		/// <summary>
		/// construction format ini d'un fichier TXT
		/// </summary>
		public void SchemaIni(string sPathApplication,string sNomFic, string sep, string sFicFmt)
		{
			string sLigne;

			string sPathFmt=sPathApplication+ConfigurationSettings.AppSettings["SaisieFormat"];
			// Keeps the file name after the last backslash; with no backslash, LastIndexOf returns
			// -1 and the whole name is kept. This runs before the null check below, so a null
			// sNomFic throws NullReferenceException here.
			string sNomAFmt=sNomFic.Substring(sNomFic.LastIndexOf("\\")+1,sNomFic.Length-sNomFic.LastIndexOf("\\")-1);
			
			//Verif système
			if (sNomFic == "" || sNomFic == null)
			{
				throw new System.ArgumentException("Invlalid file", sNomFic);
			}

			if (!File.Exists(sNomFic))
			{
				throw new System.ArgumentException("The file not exist", sNomFic);
			}
			
		    //fonctionnement système
			FileStream fs = new FileStream(sNomFic,FileMode.Open);
			StreamReader sr = new StreamReader(fs,System.Text.Encoding.Default);

			FileStream fd = null;
			StreamReader sd;
			StreamWriter sw;
			try
			{
				fd = new FileStream(sFicFmt,FileMode.Open);
				sd = new StreamReader(fd,System.Text.Encoding.Default);

				sw = new StreamWriter(sPathFmt,false,System.Text.Encoding.Default);
			}
			catch
			{
				sr.Close();
				if (fd != null) fd.Close();
				throw;
			}

			try
			{

				//tête de fichier
				sw.WriteLine("["+sNomAFmt+"]");
				// These lines are the header of a text-driver Schema.ini section for the file
				// named in brackets: no header row, the given delimiter, 25 rows scanned to guess
				// types, and the OEM character set.
				sw.WriteLine("ColNameHeader=False");
				sw.WriteLine("Format=Delimited("+ sep + ")");
				sw.WriteLine("MaxScanRow=25");
				sw.WriteLine("CharacterSet=OEM");

				//écriture balise
				int nbcol=0;
				do
				{
					
					sLigne=sd.ReadLine();
					if (sLigne!=null)
					{
						// Each format line must have at least three ';'-separated fields. Field 0
						// becomes the column name and field 2 the type, e.g. "NUM;x;Text" gives
						// "Col1=NUM Text".
						string[] tCol=sLigne.Split(Convert.ToChar(";"));
						nbcol++;
						sw.WriteLine("Col"+nbcol +"="+tCol[0]+" "+tCol[2]);
					}
				}while(sLigne!=null);

				//fmt exist
				if(!File.Exists(sPathFmt))
				{
					throw new System.Exception("Aucun fichier format crée");
				}

 
			}

			catch
			{
				// The bare catch replaces every inner error, including the missing-format case
				// above, with this single message.
				throw new System.Exception("Impossible manipuler fichier en lecteur");
			}

			finally
			{
 
				// fs and fd are closed through their readers.
				sr.Close();
				sd.Close();
 
				sw.Close();

 
				
			}
 			//fin fonction
		}


		/// <summary>
		/// Construction fichier formateur ACCESS (NON SUPPORTE)
		/// </summary>
		public void CreationFmtBdd(string sPathApplication, string[] sExtension,  string[] sFicXml,string[] sNomTable)
		{
			
			string sPathFichFmtBDD=sPathApplication+ConfigurationSettings.AppSettings["ExportFmtBDD"];

            CMetier oMetier = new CMetier(myAccessBD);

			//verif systèmes
			if (sPathFichFmtBDD == "" || sPathFichFmtBDD == null)
			{
				throw new System.ArgumentException("Invlalid Data", sPathFichFmtBDD);
			}

			if(!Directory.Exists(sPathFichFmtBDD))
			{
				if(!oMetier.CreateFolder(sPathFichFmtBDD)) 
				{
                    throw new System.ArgumentException("Impossible creation du dossier", sPathFichFmtBDD);
					
				}
			}

			if(sExtension==null)
			{
				throw new System.NullReferenceException("pas d'info");
			}

			if(sFicXml==null)
			{
				throw new System.NullReferenceException("pas d'info");
			}

			if(sNomTable==null)
			{
				throw new System.NullReferenceException("Saisir noms des tables");

			}


			foreach (string sChneFichier in sFicXml)
			{
 

				//verif systèmes
				if (sChneFichier == "" || sChneFichier == null)
				{
					throw new System.ArgumentException("Invlalid Data", sChneFichier);
				}

				if (!File.Exists(sChneFichier))
				{
					throw new System.ArgumentException("No such file", sChneFichier);
				}

			}


			if(sExtension.Length!=sFicXml.Length)
			{
				throw new System.ArgumentException("Nombre de coordonnées différentes");
			}

			if(sExtension.Length!=sNomTable.Length)
			{
				throw new System.ArgumentException("Extensions et noms des tables pas dimentionnés de la même façon");
			}
			
			//lecture fichier dans lequel on formalise les entités
			int i,k;
			DataTable dtTab;
			string sFicFmtBDD;


			//on spécifie sous fichier format
			StreamWriter sw = null;
			
			try
			{
				for( i=0;i< sExtension.Length ; i++ ) 
				{

					//on régit des sous fichiers formateur de donnée
					sFicFmtBDD=sPathFichFmtBDD + @"\"+ sExtension[i] + ".Schema.ini";
					
					if(!File.Exists(sFicFmtBDD))
					{
						//Lecture structure xml et création table temporaire en mémoire
						dtTab=ReadXmlToDatatable(sFicXml[i],sNomTable[i]);

						sw = new StreamWriter(sFicFmtBDD,false,System.Text.Encoding.Default);
						k=0;
					
						foreach (DataRow row in dtTab.Rows)
						{
						
							// k is the running start offset. For Taille values 3 and 5, the rows
							// get offsets 0 and 3.
							sw.WriteLine(row["Champs"].ToString()+","+ k.ToString()+",Text,"+row["Taille"].ToString()+",se base sur parametre "+ row["Type"].ToString() );
							k+=System.Convert.ToInt32(row["Taille"]);
						
						}

						sw.Close();
					}
			
				}
			}

			catch(Exception e)
			{
				// The writer opened for the current file is closed before the error is reported.
				if (sw != null) sw.Close();
				throw new System.Exception("Creation format KO : "+ e.Message);
			}

		}


		/// <summary>
		/// Verification format saisie utilisateur
		/// </summary>
		public bool VerifFmtFiness(string sNumFiness)
		{
			// Accepts any run of capital letters, then "940", then exactly six digits, e.g.
			// "940123456". The input is upper-cased first, so lower-case letters also pass.
			Regex regFin = new Regex("^[A-Z]*940[0-9]{6}$");
					 
			// A null sNumFiness throws NullReferenceException from ToUpper.
			if(regFin.IsMatch(sNumFiness.ToUpper()))
				return true;
			
			// This method never returns false: a mismatch always throws.
			throw new FormatException("FINESS incorrect");
			
				
		}
 

	   /// <summary>
		/// Verification format opérationnelle (pivoine)
		/// </summary>
		public void ControlValidFic(string FileFormatDescriptionFix,
						        string FicName,
						        string FicErr, 
								string FicResult,
								string ReferenceDir,
						        out int iNbLu,
						        out int iNbOK,
						        out int iNbKO)

		{
			try
			{
				//init
				iNbKO=0;iNbLu=0; iNbOK=0;
 
				CCtrlFmtFicSep oCtrlFmtSep = new CCtrlFmtFicSep(FileFormatDescriptionFix);
				
				//fichier a vérifier
				oCtrlFmtSep.FileToProcess=FicName;

				//fichiers résultats de vérification
				oCtrlFmtSep.ErrorFile=FicErr;

				oCtrlFmtSep.ReferenceDir=ReferenceDir;
				
				
				oCtrlFmtSep.ResultFile=FicResult;

				//fonctionnement de control des formats (verification de la source du fichier)
				oCtrlFmtSep.ValidFic();
				

				//Données retours
				if(oCtrlFmtSep.NbLu!=0)
				{
					iNbLu=oCtrlFmtSep.NbLu;
					iNbKO=oCtrlFmtSep.NbKO;
					iNbOK=oCtrlFmtSep.NbOK;
				}
				
				
				// If ValidFic throws, FreeRes is skipped.
				oCtrlFmtSep.FreeRes();
 

			}

			catch(System.Exception e)
			{
				throw new System.Exception ("Releve de non conformité :"+e.Message);
			}
		}

		/// <summary>
		/// Writes a log that totals the validation counts and lists, for each line of the error
		/// file, the field and its type from the reference table. posrefErr is 1-based and
		/// posrefFmt is 0-based.
		/// </summary>
		public void InterpretValidFic(string sPathApp, 
			                          string sNomProduit, 
			                          string sFileErrSrc, 
									  string sNomLog, 
			                          char sep, 
			                          int posrefErr,
			                          int posrefFmt,
			                          string sNomRef,
			                          string sNomTable, 
			                          int iNbLu,
									  int iNbOK,
									  int iNbKO,
									  bool bAffCart)
									  
		{
			//controle résultats erreur donne par fichier log
			StreamReader sr = new StreamReader(sFileErrSrc,System.Text.Encoding.Default);
			string sLigLu;
			string sLiterErr="";
			
			//dataset des type de colonnes : contient tableau assemblé pour faire un dataset
			FICHSUP_PSY.metier.CMetier oMetier = new FICHSUP_PSY.metier.CMetier(myAccessBD); 
			string sType;

			//Recup des données XML avec déclaration de tableau contenant le fichier xml
			DataTable dtTypeCol;
			try
			{
				dtTypeCol=ReadXmlToDatatable(sNomRef,sNomTable);
			}
			catch
			{
				sr.Close();
				throw;
			}
 
			if(dtTypeCol==null)
			{
				sr.Close();
				throw new System.NullReferenceException("Aucune donnée contenue dans table mémoire "+sNomRef);
			}

			try
			{


				//Pour chaque ligne
				while ((sLigLu = sr.ReadLine()) != null)
				{
                    //De cette ligne
                    string[] SplitLig = sLigLu.Split(sep);
                    //cast numerique
                    if (!oMetier.IsInteger(SplitLig[posrefErr -1]))
                    {
                        throw new System.Exception("non traitee");
                    }


                    //je cherche l'enregistrement correspondant a la colonne en erreur
                    sType = dtTypeCol.Rows[Convert.ToInt32(SplitLig[posrefErr - 1])][posrefFmt].ToString();

                    sLiterErr = sLiterErr + "Champs/Boucle : " + SplitLig[0] + " / Type : " + sType + System.Environment.NewLine;

                }



                string strMessageLog = "";
                strMessageLog = strMessageLog + "Analyse des erreurs : " + System.Environment.NewLine;
                strMessageLog += "*******************************************************";
                strMessageLog = strMessageLog + "Liestes des noms des champs du fichier incriminé par erreurs survenues" + System.Environment.NewLine;
                strMessageLog += System.Environment.NewLine;
                strMessageLog += "Nb lignes du fichier analysé" + "\t" + "\t"  + ":"+ iNbLu + System.Environment.NewLine;
                strMessageLog += "Nb lignes aucune erreurs : " + "\t" + "\t" + ":" + iNbOK + System.Environment.NewLine;
                strMessageLog += "Nb lignes en erreurs : " + "\t" + "\t"  + ":"+ iNbKO + System.Environment.NewLine;
                strMessageLog += System.Environment.NewLine;

                // Per-field details are written only when some lines failed; the three counters
                // are written in every case.
                if (iNbKO > 0)
                {
                    strMessageLog += "Type des champs en erreur";
                    strMessageLog += "***********************************************" + System.Environment.NewLine;
                    strMessageLog += System.Environment.NewLine;
                    strMessageLog = strMessageLog + sLiterErr + System.Environment.NewLine;
                }


                
                oMetier.EcritFichierLog(sPathApp, sNomProduit, sNomLog, bAffCart, false, true, strMessageLog);
			}

			catch (Exception e)
			{
				throw new System.Exception ("Impossible interpretation du fichier d'erreurs  :"+e.Message);
			}
			
			finally
			{
				sr.Close();
			}
		}

		/// <summary>
		/// methode de controle à saisie : format utilisateur
		/// </summary>
		public void SaisieValide(string sPathApp, string Dir, string Enr)
		{
			//recup info systèmes
			CMetier oMetier = new CMetier(myAccessBD); 

			//classe pour le recuperer le chemin systeme (bdd accès)
			CTrtBD oTrtBD = new CTrtBD(this.myAccessBD);
			string sNumPer ="NUMPER";
            string sDtFin ="DTFIN";
			
			//Lit bdd avec chemin saisie par ini
			string sNumeroperiode = oTrtBD.RechBDDParamByNom(sPathApp, sNumPer);

			string sParamDtFin = oTrtBD.RechBDDParamByNom(sPathApp, sDtFin);
            oMetier.TrPeriodeToDate(sNumeroperiode, sParamDtFin,null);

			//empreinte systeme
			string sPathFicFmt=sPathApp+ConfigurationSettings.AppSettings["ExportFichier1"];

			//operateur controle :
			QUATEVIA.API.PP.UTILS.CCtrlFmtFic oFmtFic = new QUATEVIA.API.PP.UTILS.CCtrlFmtFic(Dir);

			//sinon message erreurs
			if(!oFmtFic.ValidFmtEnr(Enr,sPathFicFmt))
			{
				throw new Exception(oFmtFic.MsgErr);
			}
 

		}
	

		/// <summary>
		/// méthodes de lecture de fichier xml en dataset avec stream
		/// </summary>
		public DataSet ReadXmlToDataset(string xmlFilename,String sNomDataSet)
		{
			try
			{ 
				//ouverture fichier : on fait reconnaitre le type en forcant l'encodage de lecture
				DataSet Dtset = new DataSet(sNomDataSet);

				// This overload forces UTF-8 whatever the file's encoding. The one-argument
				// overload uses Encoding.Default.
				StreamReader sr = new StreamReader(xmlFilename,System.Text.Encoding.UTF8);

				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are ignored and no resolver is set, so external entities and DTD references
				// are not fetched while reading.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				XmlReader xr = XmlReader.Create(sr, settings);
			
				try
				{
					Dtset.ReadXml(xr);
				}
				finally
				{
					xr.Close();
					sr.Close();
				}
			
				return Dtset;
			}
			
			catch (Exception e)
			{
				// Only the message is kept: the exception type and stack trace are lost.
				throw new System.Exception(e.Message);
			}

		}
		
		/// <summary>
		/// surcharger méthode
		/// </summary>
		public DataSet ReadXmlToDataset(string xmlFilename)
		{
			try
			{ 
				DataSet Dtset = new DataSet();
				StreamReader sr = new StreamReader(xmlFilename,System.Text.Encoding.Default);

				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				XmlReader xr = XmlReader.Create(sr, settings);
			
				try
				{
					Dtset.ReadXml(xr);
				}
				finally
				{
					xr.Close();
					sr.Close();
				}
			
				return Dtset;
			}
			
			catch (Exception e)
			{
				throw new System.Exception(e.Message);
			}

		}
		
		/// <summary>
		/// methode de recup de données format xml
		/// </summary>
		public DataTable ReadXmlToDatatable(string xmlFilename,String sNomTable)
		{
			DataSet  Dtset;

			// The unnamed overload is used, so the file is read with Encoding.Default.
			Dtset=ReadXmlToDataset(xmlFilename);

			if(Dtset==null)
			{
				throw new System.NullReferenceException("Pas de données en mémoire");
			}

			// The table name is matched against the element names loaded into the DataSet. A
			// missing name gives null, which is turned into an exception below.
			DataTable cTab =Dtset.Tables[sNomTable];

			if(cTab==null)
			{
				throw new System.NullReferenceException("Aucune table trouve");
			}

			return cTab;

		}
	

		 #endregion


		#endregion
		#region ----- METHODES PROTEGEES ------
		#endregion
		#region ----- METHODES PRIVEES ------
		#endregion
 
		#region ----- DOMAINE PRIVE------

		#endregion
				
	}
}
