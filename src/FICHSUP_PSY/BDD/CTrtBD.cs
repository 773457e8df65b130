using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;

using FICHSUP.Fichiers;
using FICHSUP_PSY.Format;
using FICHSUP_PSY.metier;

namespace FICHSUP_PSY.BDD
{
    /// <summary>
    /// Turns imported activity files into database tables. It writes Schema.ini files, imports the
    /// files, fills null fields, groups and aggregates records, carries over earlier quarters and
    /// does single-record insert, update and delete. Every query is built as text, so any value
    /// placed inside quotes must go through EchappeValeur first.
    /// </summary>
    public class CTrtBD
    {
        #region variables
        private string sPathApp;
        private string sPathTravail;        
        private CMetier m_cmetier;
        private FICHSUP_PSY.Classe.Util m_util;
        private AccesBD oAcBD;
        #endregion variables
        #region Constructeur
        /// <summary>
        /// Constructeur
        /// Initialise de l'objet d'accès a la base de données
        /// </summary>
        /// <param name="oAcBD">Objet d'accès a la base de données</param>
        public CTrtBD(AccesBD oAcBD)
        {
            this.oAcBD = oAcBD;
            m_cmetier = new CMetier (this.oAcBD );

            FileInfo oFInfo = new FileInfo(Application.ExecutablePath);
            sPathApp = oFInfo.DirectoryName ;
            // Falls back to QUATEVIA\Travail under the user's application data folder when the
            // setting is null.
            if (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail != null)
            {
                sPathTravail = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail.ToString();
            }
            else
            {
                sPathTravail = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\QUATEVIA\Travail";
            }
        }

        #endregion Constructeur

        #region methodes

        #region modif structure base

        /// <summary>
        /// Cette méthode permet de mettre a jour les chmaps a NULL dans la BDD à partir d'un fichier
        /// </summary>
        /// <param name="sPathApp">Chemin de l'application</param>
        /// <param name="sNomTable">Nom de la table a importer</param>
        /// <param name="sNomRefFmt">Nom du fichier des formats XML</param>
        /// <param name="sNomTableFmt">Nom de la table XML</param>
        /// <param name="postaille">Postaille du type de champs</param>
        /// <param name="sKey">Nom du champ clé à ne pas modifier</param>
        public void MAJChampsNull(string sPathApp, string sNomTable, string sNomRefFmt, string sNomTableFmt, int postaille, string sKey)
        {
            // sTypeFull and sType are full .NET type names read from configuration. A column gets
            // the zero padding or the '0' fill only when its DataType.FullName matches one of them
            // exactly.
            string sType = ConfigurationSettings.AppSettings["sType"];
            string sTypeFull = ConfigurationSettings.AppSettings["sTypeFull"];

            XmlFormatter oControlFmt = new XmlFormatter();
            string sReq;

            //Traitement des erreurs :

            //controle de l'application
            if (sPathApp == "" || sPathApp == null)
            {
                throw new ConfigurationException("Le chemin de l' application ne peut pas être null.");
            }

            //Controle de la table a modifier
            if (sNomTable ==null || sNomTable == "")
            {
                throw new NullReferenceException("Le nom de la table ne peut pas être null.");
            }

            //controle du fichier de format
            if (sNomTableFmt == null || sNomTableFmt == "")
            {
                throw new NullReferenceException("Le nom de la table du fichier de format ne peut pas être null.");
            }
            if (!File.Exists(sNomRefFmt))
            {
                throw new FileNotFoundException("Le fichier de format est introuvable.", sNomRefFmt);
            }
            // Zero is accepted even though the message says "greater than zero". Only negative
            // values are rejected.
            if (postaille < 0)
            {
                throw new ArgumentException("La postaille doit être supérieur a zero.");
            }

            //-------- Recupere la table a partir de fichier Xml

            DataTable oTableFmt = oControlFmt.ReadXmlToDatatable(sNomRefFmt, sNomTableFmt);
            if (oTableFmt == null)
            {
                throw new NullReferenceException("Il n'a pas pu y avoir de lecture du fichier de format XMl " + sNomRefFmt);
            }

            //-------- Recupere les champs de la table a MAJ

            sReq = "SELECT * FROM " + sNomTable;

            DataTable oTable = this.oAcBD .doREQ_SEL_DT(sReq, sNomTable);
            if (oTable == null)
            {
                throw new NullReferenceException("Les champs de la table ne sont pas retournés.Nom de table : " + sNomTable);
            }

            //-------- Si le champs est null dans la table
            //            on le met dans la BDD a zero

            foreach (DataColumn dc in oTable.Columns)
            {

                //Champs bigint
                if (dc.DataType.FullName == sTypeFull)
                {
                    sReq = "UPDATE " + sNomTable + " set";
                    // The fill value is "0000000" followed by the value in the format row's
                    // postaille column. For example, a value of 5 gives '00000005'. Only null
                    // cells are changed.
                    sReq = sReq + " " + dc.ColumnName + " = '0000000" + oTableFmt.Rows[dc.Ordinal][postaille].ToString() + "' Where " + dc.ColumnName + " is null";

                    if (!this.oAcBD.doREQ_ACT(sReq))
                    {
                        throw new Exception("Erreur lors de la MAJ des champs de la table " + sNomTable);
                    }
                }

                //Champs décimaux
                if (dc.DataType.FullName == sType)
                {
                    // The key column is skipped only when sKey is not null. With a null sKey,
                    // every matching column is filled, the key included.
                    if (dc.ColumnName == sKey && sKey != null)
                    {
                        // Pas de modification pour la clé
                    }
                    else
                    {
                        sReq = "UPDATE " + sNomTable + " set";
                        sReq = sReq + " " + dc.ColumnName + " = '0' Where " + dc.ColumnName + " is null";

                        if (!this.oAcBD .doREQ_ACT(sReq))
                        {
                            throw new Exception("Erreur lors de la MAJ des champs de la table " + sNomTable);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Méthode de MAJ de la période dans la base de données
        /// </summary>
        /// <param name="sPathApp">Chmin de l'application</param>
        /// <param name="sNomTable">Nom de la table a MAJ</param>
        /// <param name="sTrimestre">Nom du trimestre</param>
        /// <param name="sAnnee">Le libelle de l'annee</param>
        public void MAJPeriode(string sPathApp, string sNomTable, string sAnnee, string sTrimestre)
        {
            // Sets the same start and end dates on every row of the table, because the UPDATE has
            // no WHERE clause.
            string sReq;
            string[] t_sMois;

            //Recupére les date de début de période et de fin de période
             t_sMois = m_cmetier.TrPeriodeToDate(sTrimestre, sAnnee, null);

             //Requete de mise a jour des dates
             sReq = "UPDATE " + sNomTable + " SET Périoddebut = '" + t_sMois[0] +
                                                "', Périodfin = '" + t_sMois[1] + "'";

             if (!this.oAcBD .doREQ_ACT(sReq))
             {
                 throw new Exception("Erreur lors de la mise a jour des dates de périodes.");
             }

        }

        /// <summary>
        /// Permet de copier la donnée reçu dans la table TEMP
        /// </summary>
        /// <param name="sVar">La valeur de la variable a mettre a jour</param>
        /// <param name="sData">Les données a mettre a jour</param>
        public void CopieDataToBDD(string sVar,string sData)
        {
            // Uses a freshly built AccesBD, not the instance passed to the constructor. The update
            // therefore runs through whatever connection that default constructor opens.
            AccesBD oAcBd = new AccesBD();
            string sReq;

             // Writes the value into every row of Temp. sVar is a column name and is placed in the
             // query unescaped.
             sReq = "UPDATE Temp SET "+sVar+" ='"+ EchappeValeur(sData) +"'";

             if (!oAcBd.doREQ_ACT(sReq))
             {
                 throw new Exception("Erreur lors de la mise a jour des données.");
             }
        }

        #endregion modif structure base

        #region recup

        /// <summary>
        /// Permet de recupérer la valeur de l'élément dont le nom
        /// est transmis en paramètre
        /// </summary>
        /// <param name="sPathApp">Chemin vers le répertoire de l'application</param>
        /// <param name="sNom">La nom de l'élément a récupérer</param>
        /// <returns>La valeur de l'élément dont le nom est transmis en 
        /// paramètre</returns>
        public string RechBDDParamByNom(string sPathApp, string sNom)
        {
            DataTable oTableBDDParam;

            // Temp works as a name/value table: SRC holds the name and Val the value.
            oTableBDDParam = this.oAcBD.doREQ_SEL_DT("SELECT Val FROM Temp WHERE SRC = '" + EchappeValeur(sNom) + "'", "TEMP");

            if (oTableBDDParam == null  )
            {
                throw new Exception("Il n'y a pas de donnée pour le nom :\"" + sNom + "\"."); 
            }
            else
            {
                // Exactly one matching row is required. Zero rows also falls through to the "too
                // many data" exception below.
                if (oTableBDDParam.Rows.Count == 1)
                {
                    return oTableBDDParam.Rows[0][0].ToString();
                }

            }

            throw new Exception("Il y a trop de données pour le nom :\"" + sNom + "\"."); 
        }
        /// <summary>
        /// Permet de recupérer la valeur de l'élément dont le nom
        /// est transmis en paramètre
        /// </summary>       
        /// <param name="sNom">La nom de l'élément a récupérer</param>
        /// <returns>La valeur de l'élément dont le nom est transmis en 
        /// paramètre</returns>
        public string RechBDDParamByNom( string sNom)
        {
            DataTable oTableBDDParam;

            oTableBDDParam = this.oAcBD.doREQ_SEL_DT("SELECT Val FROM Temp WHERE SRC = '" + EchappeValeur(sNom) +"'", "TEMP");

            if (oTableBDDParam == null)
            {
                throw new Exception("Il n'y a pas de donnée pour le nom :\"" + sNom + "\".");
            }
            else
            {
                if (oTableBDDParam.Rows.Count == 1)
                {
                    return oTableBDDParam.Rows[0][0].ToString();
                }

            }

            throw new Exception("Il y a trop de données pour le nom :\"" + sNom + "\".");
        }

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une requête
        /// </summary>
        /// <param name="sValeur">La valeur a insérer</param>
        /// <returns>La valeur avec les apostrophes doublées</returns>
        private static string EchappeValeur(string sValeur)
        {
            // Doubling apostrophes keeps a value such as l'hôpital inside its quotes
            // ('l''hôpital'). A null value stays null and becomes empty text when concatenated.
            return sValeur == null ? null : sValeur.Replace("'", "''");
        }

        /// <summary>
        /// Vérifie que la valeur de la clef est un entier non signé
        /// </summary>
        /// <param name="sValKey">La valeur de la clef</param>
        private static void ControleValeurClef(string sValKey)
        {
            // Accepts digits only, for example "42". Values such as "", "-1" and "4.2" throw. The
            // key is later appended without quotes, so this check is what limits it to a number.
            if (sValKey == null || !Regex.IsMatch(sValKey, @"^\d+$"))
            {
                throw new FormatException("La valeur de la clef doit être un entier non signé");
            }
        }

        #endregion recup

        #region Import

        /// <summary>
        /// Permet d'importer les fichier a partir de la liste des tables
        /// </summary>
        /// <param name="sPathApplication">Chemin de l'application</param>
        /// <param name="connectString">Chaine de connexion</param>
        /// <param name="tListTables">Tableau de nom des tables</param>
        /// <param name="tListFic">Tableau d'intitulé du chemin source des fichiers</param>
        /// <param name="tListFicFmt">Tableau des fichiers de format</param>
        /// <param name="tNomTableFicFmt">Tableau des noms de table des fichiers de format</param>
        /// <param name="sRepWks">Chemin vers le repertoire de travail</param>
        /// <param name="sep">Le séparateur de champs</param>
        public void ImportFileToBase(string sPathApplication, string connectString, string[] tListTables, string[] tListFic, string[] tListFicFmt, string[] tNomTableFicFmt, string sRepWks, string sep)
        {
            // Each index i of the four arrays describes one import: table, data file, format file
            // and format table name. tListTables drives the loop, so the other arrays must be at
            // least as long.
            string sNomTable;
            string sNomFic;
            string sNomInitial;
            string sFicFmt;
            string sNomTableFic;

            CFichierXml FXml = new CFichierXml();
            
            //------------------------Gestion des erreurs

            //-------------Test du repertoire
                if (sRepWks == "" || sRepWks == null)
                {
                    throw new ArgumentException("Le nom du repertoire de travail passé en paramètre de la fonction ImportFileToBase ne doit pas être null", sRepWks);
                }
               
                if (!Directory.Exists(sRepWks))
                {
                    throw new ArgumentException("Le chemin du repertoire de travail passé en paramètre de la fonction ImportFileToBase est inxistant", sRepWks);
                }

             //-------------Le tableau
                if (tListTables == null)
                {
                    throw new NullReferenceException("Le tableau de nom de tables passé en paramètre de la fonction ImportFileToBase ne doit pas être null");
                }

                if (tListFic == null)
                {
                    throw new NullReferenceException("Le tableau du chemin source des fichiers passé en paramètre de la fonction ImportFileToBase ne doit pas être null");
                }

                if (tListFicFmt == null)
                {
                    throw new NullReferenceException("Le tableau du chemin source des fichiers de formats passé en paramètre de la fonction ImportFileToBase ne doit pas être null");
                }
                   // tNomTableFicFmt is only checked for null. Its entries are passed through as
                   // they are.
                   if (tNomTableFicFmt == null)
                {
                    throw new NullReferenceException("Le tableau du nom des fichier de formats passé en paramètre de la fonction ImportFileToBase ne doit pas être null");
                }     
                   foreach (string sTable in tListTables)
                   {
                       if (sTable == "" || sTable == null)
                       {
                           throw new ArgumentException("Le tableau de nom de tables passé en paramètre de la fonction ImportFileToBase ne doit pas avoir d'entrée à null.", sTable+" non renseigné.");

                       }
                   }
                   foreach (string sFic in tListFic)
                   {
                       if (sFic == "" || sFic == null)
                       {
                           throw new ArgumentException("Le tableau du chemin source des fichiers passé en paramètre de la fonction ImportFileToBase ne doit pas avoir d'entrée à null.", sFic);

                       }
                       if (!File.Exists(sFic))
                       {
                           throw new ArgumentException("Le tableau du chemin source des fichiers passé en paramètre de la fonction ImportFileToBase ne doit pas avoir d'entrée inexistante.", sFic);

                       }
                   }
                   foreach (string sFmt in tListFicFmt)
                   {
                       if (sFmt == "" || sFmt == null)
                       {
                           throw new ArgumentException("Le tableau du chemin source des fichiers de format passé en paramètre de la fonction ImportFileToBase ne doit pas avoir d'entrée à null.", sFmt);
                       }
                       if (!File.Exists(sFmt))
                       {
                           throw new ArgumentException("Le tableau du chemin source des fichiers de format passé en paramètre de la fonction ImportFileToBase ne doit pas avoir d'entrée inexistante.", sFmt);
                       }
                   }

                
                   try
                   {
                    // Each pass rewrites the single-section Schema.ini before importing. That file
                    // therefore describes only the file currently being imported.
                    for (int i = 0; i < tListTables.Length; i++)
                    {
                        sNomTable = tListTables[i];
                        sNomFic = tListFic[i];
                        sFicFmt = tListFicFmt[i];
                        sNomTableFic = tNomTableFicFmt[i];

                        // Creation du fichier ini a partir des fichiers de format

                        if (FXml.PathFicIsXml(sFicFmt))
                        {
                            //Creation des fichiers ini a partir d'un fichier de format XML

                            XmlToSchemaIni(sPathApplication, sNomFic, sep, sFicFmt, sNomTableFic);
                        }
                        else
                        {
                            //Creation des fichiers ini a partir d'un fichier de format txt

                            SchemaIni(sPathApplication, sNomFic, sep, sFicFmt);
                        }


                        // Recuperation du dernier repertoire de sNomFic

                        sNomInitial = sNomFic.Substring(sNomFic.LastIndexOf(@"\") + 1, sNomFic.Length - sNomFic.LastIndexOf(@"\") - 1);

                        // Nom intial du fichier

                        string fic = sPathApplication + ConfigurationSettings.AppSettings["sci_swowcbg_psy"] + @"\" + sNomInitial;
                        //Copie du fichier dans le repertoire de travail si il existe pas
                      if (!File.Exists(fic))
                      {
                          File.Copy(sNomFic, fic);
                      }
        
                      // Importe le fichier dans la base
                      
                      if (!this.oAcBD.ImporterFichier(fic, sNomTable, 1))
                      {
                          throw new Exception("Erreur lors de l'importation du fichier dans la base a cause du fichier " + sNomFic);
                      }
                      // Removes leading spaces from Chmpisvid after the import. The return value
                      // is not checked, so a table without that column goes through silently.
                      this.oAcBD.doREQ_ACT(@"UPDATE " + sNomTable + @" SET Chmpisvid = LTRIM(Chmpisvid)");
                       }
                    
                   }
                   catch (ArgumentException)
                   {
                       throw new Exception("Erreur a cause de la structure des fichiers dans la fonction ImportFileToBase.");
                   }
                   catch (NullReferenceException)
                   {
                       throw new Exception("Erreur a cause de la structure des fichiers dans la fonction ImportFileToBase.");
                   }
            }



        #region creation du fichier ini

        /// <summary>
                /// Permet de creer les fichiers Schema.ini
                /// </summary>
                /// <param name="sPathApplication">Chemin de l'application</param>
                /// <param name="sNomFic">Nom du fichier a passé en parametre</param>
                /// <param name="sep">Le séparateur de champs</param>
                /// <param name="sFicFmt">Nom du fichier de format</param>
                public void SchemaIni(string sPathApplication,string sNomFic, string sep, string sFicFmt)
                {
                    string sVar;
                    // Schema.ini goes into the folder that ImportFileToBase copies the data file into:
                    // the Jet text driver reads it from the directory of the file it imports.
                    string sIni = sPathApplication + ConfigurationSettings.AppSettings["sci_swowcbg_psy"] + @"\Schema.ini";

                    // Recupére le nom du fichier en cours de déplacement
                    string sNomInitial = sNomFic.Substring(sNomFic.LastIndexOf(@"\") + 1, sNomFic.Length - sNomFic.LastIndexOf(@"\") - 1);

                    if (sNomFic == "" || sNomFic == null)
                    {
                        throw new ArgumentException("Le nom du fichier passé en paramètre de la fonction ImportFileToBase ne doit pas être null", sNomFic);
                    }

                    if (!File.Exists(sNomFic))
                    {
                        throw new ArgumentException("Le nom du fichier passé en paramètre de la fonction ImportFileToBase est inxistant", sNomFic);
                    }

                    FileStream fo = new FileStream(sNomFic, FileMode.Open);
                    StreamReader sr = new StreamReader(fo, Encoding.Default);
                    FileStream foFmt = null;
                    StreamReader srFmt;
                    StreamWriter sw;
                    try
                    {
                        foFmt = new FileStream(sFicFmt, FileMode.Open);
                        srFmt = new StreamReader(foFmt, Encoding.Default);
                        // append is false, so each call replaces the whole Schema.ini.
                        sw = new StreamWriter(sIni, false, Encoding.Default);
                    }
                    catch
                    {
                        sr.Close();
                        if (foFmt != null) foFmt.Close();
                        throw;
                    }

                    try
                    {
                        sw.WriteLine("[" + sNomInitial + "]");
                        sw.WriteLine("ColNameHeader = False ");
                        // A null separator produces a fixed-width schema. Any other value, the
                        // empty string included, produces Delimited(sep).
                        if (sep != null)
                        {
                            sw.WriteLine("Format = Delimited(" + sep + ")");
                        }
                        else
                        {
                            sw.WriteLine("Format = fixed");
                        }
                        sw.WriteLine("CharacterSet = ANSI");
                        sw.WriteLine("Col1=Type Text");

                        // Defini le nom et le type des champs

                        string sLine;
                        // i starts at 0 and is incremented before writing, so format line n is
                        // written as Coln, starting at Col1.
                        int i = 0;

                        do
                        {
                            sLine = srFmt.ReadLine();
                            if (sLine != null)
                            {
                                string[] words = sLine.Split(';');

                                // A format line reads name;…;width[;type]. For example,
                                // "NOM;x;10;Text" gives "Col1=NOM Text Width 10". With other than
                                // four fields the type defaults to Char. Fewer than three fields
                                // makes words[2] throw, which ends up as the generic read error
                                // below.
                                if (words.Length == 4)
                                {
                                    sVar = words[3];
                                }
                                else
                                {
                                    sVar = "Char"; 
                                }

                                i++;

                                sw.WriteLine("Col" + i + "=" + words[0] + " " + sVar + " Width " + words[2]);
                            }
                        }
                        while (sLine != null);
                        if (!File.Exists(sIni))
                        {
                            throw new Exception("Il n' y a pas eu de création de schema.ini");
                        }
                    }
                    catch
                    {
                        throw new Exception("Il y a eu un problème de lecture du fichier");
                    }
                    finally
                    {
                        // Closing the readers also closes the FileStreams they wrap. sr is opened
                        // only so the data file must exist and be readable while the schema is
                        // written.
                        sr.Close();
                        srFmt.Close();
                        sw.Close();
                    }          
            }

                /// <summary>
                /// Permet de creer les fichiers Schema.ini
                /// </summary>
                /// <param name="sPathApplication">Chemin de l'application</param>
                /// <param name="sNomFic">Nom du fichier a passé en parametre</param>
                /// <param name="sep">Le séparateur de champs</param>
                /// <param name="sFicFmtXml">Nom du fichier de format au format XML</param>
                /// <param name="sNomTable">Nom de la table du fichier de format</param>
                public void XmlToSchemaIni(string sPathApplication, string sNomFic, string sep, string sFicFmtXml, string sNomTable)
                {
                    string sIni = sPathApplication + ConfigurationSettings.AppSettings["sci_swowcbg_psy"] + @"\Schema.ini";
                    
                    // Recupére le nom du fichier en cours de déplacement
                    string sNomInitial = sNomFic.Substring(sNomFic.LastIndexOf(@"\") + 1, sNomFic.Length - sNomFic.LastIndexOf(@"\") - 1);

                    if (sNomFic == "" || sNomFic == null)
                    {
                        throw new ArgumentException("Le nom du fichier passé en paramètre de la fonction ImportFileToBase ne doit pas être null", sNomFic);
                    }

                    if (!File.Exists(sNomFic))
                    {
                        throw new ArgumentException("Le nom du fichier passé en paramètre de la fonction ImportFileToBase est inexistant", sNomFic);
                    }

                    FileStream fo = new FileStream(sNomFic, FileMode.Open);
                    StreamReader sr = new StreamReader(fo, Encoding.Default);
                    XmlFormatter oCFmt = new XmlFormatter();
                    DataTable oTFmt;
                    StreamWriter sw;
                    try
                    {
                        // The format table must have Nom, Type and Width columns. Rows are written in
                        // table order as Col1, Col2, and so on.
                        oTFmt = oCFmt.ReadXmlToDatatable(sFicFmtXml, sNomTable);

                        //Creation du fichier de schema
                        sw = new StreamWriter(sIni, false, Encoding.Default);
                    }
                    catch
                    {
                        sr.Close();
                        throw;
                    }

                    try
                    {
                        sw.WriteLine("[" + sNomInitial + "]");
                        sw.WriteLine("ColNameHeader = False ");

                        if (sep != null)
                        {
                            sw.WriteLine("Format = Delimited(" + sep + ")");
                        }
                        else
                        {
                            sw.WriteLine("Format = fixed");
                        }

                        sw.WriteLine("CharacterSet = ANSI");
                        sw.WriteLine("Col1=Type Text");

                        // Defini le nom et le type des champs

                        int i = 0;

                        // A null oTFmt fails here and ends up as the generic read error.
                        foreach (DataRow r in oTFmt.Rows)
                        {
                            i++;
                            sw.WriteLine("Col" + i + "=" + r["Nom"].ToString() + " " + r["Type"].ToString() + " Width " + r["Width"].ToString());
                        }

                        if (!File.Exists(sIni))
                        {
                            throw new Exception("Il n' y a pas eu de création de schema.ini");
                        }
                    }
                    catch
                    {
                        throw new Exception("Il y a eu un problème de lecture du fichier");
                    }
                    finally
                    {
                        sr.Close();
                        sw.Close();
                    }
            }
        #endregion creation du fichier ini

        /// <summary>
        /// Permet d'importer un tableau de fichier dans la base de données
        /// </summary>
        /// <param name="sPathApplication">Chemin de l'application</param>
        /// <param name="tChamps">Les champs</param>
        /// <param name="tFic">Le tableau de fichiers</param>
        /// <param name="tFicFmt">Le tableau de fichiers de format</param>
        /// <param name="tNomTables">Le tableau de noms de tables</param>
        /// <param name="sep">Le séparateur de champs</param>
        public void ImportFicBDD(string sPathApplication, string[] tChamps, string[] tFic, string[] tFicFmt, string[] tNomTables, string sep)
        {
            string connectString = sPathApplication + ConfigurationSettings.AppSettings["sci_swowcbg_psy"];
            // Builds a Jet OLE DB connection string over the Schema.ini path. It is passed on, but
            // the import itself goes through oAcBD.
            string sCheminIni = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + connectString;

            string sPathDirWks = sPathApplication + ConfigurationSettings.AppSettings["sPathDirWks"];

            //---Controle sur les fichier a importer
            foreach (string fic in tFic)
            {
                if (!File.Exists(fic))
                {
                    throw new ArgumentException("Le tableau de liste des fichiers passé en paramètre de la fonction ImportFicBDD i'est pas valide",fic);
                }
            }

            //---Controle sur les fichier de format 
            foreach (string Ficfmt in tFicFmt)
            {
                if (!File.Exists(Ficfmt))
                {
                    throw new ArgumentException("Le tableau de liste des fichiers de format passé en paramètre de la fonction ImportFicBDD i'est pas valide", Ficfmt);
                }
            }

            //---Controle pour la table
            if (tNomTables == null)
            {
                throw new NullReferenceException("Le nom des tables passées en paramètre de la fonction ImportFicBDD i'est pas null");
            }

            
            //-------------------- Creation du repertoire de travail -------
            m_cmetier.ReinitDir(sPathDirWks);
 

            //-------------------- Importe des fichiers dans la base -------
            this.ImportFileToBase(sPathApplication, sCheminIni, tChamps, tFic, tFicFmt, tNomTables, sPathDirWks,sep );
            

            //-------------------- Supprime le repertoire de travail -------
            if (!m_cmetier.DeleteFolder(sPathDirWks))
            {
                throw new Exception("Erreur lors de la supression du repertoire de travail");
            }
        }
        #endregion Import

        #region regroupement de tables
        /// <summary>
        /// permet de regrouper les informations d'une table identitovigilance dans la base de données
        /// </summary>
        /// <param name="sPathApp">Chemin de l'application</param>
        /// <param name="sNomTableSrc">Nom de la table source</param>
        /// <param name="sNomTableDest">Nom de la table destination</param>
        /// <param name="sNomTableRef">Nom de la table de référence</param>
        /// <param name="sNomRef">Nom du fichier de référence</param>
        /// <param name="sNomLog">Nom du fichier de LOG</param>
        /// <param name="iPosNomRef">La postaille du champs contenant le nom dans la table de référence</param>
        /// <param name="iPosTaillRef">La postaille du champs contenant la taille de champs dans la tables de référence</param>
        public void GroupTable(string sPathApp, string sNomTableSrc, string sNomTableDest, string sNomTableRef, string sNomRef, string sNomLog, int iPosNomRef, int iPosTaillRef)
       {
                XmlFormatter oCFmt = new XmlFormatter();

                string sReq;

                DataTable oDtNewChmp;

                string sr_Periode = "Periode";
                string sr_ConstanteEnt = "Constante";
                string sr_FinessG = "Finess_G";
                string sr_FinessJ = "Finess_J";

                string sValFinessG = RechBDDParamByNom(sPathApp, sr_FinessG);
                string sValFinessJ = RechBDDParamByNom(sPathApp, sr_FinessJ);
                string sValPeriode = RechBDDParamByNom(sPathApp, sr_Periode);
                string sVarConstanteEnt = RechBDDParamByNom(sPathApp, sr_ConstanteEnt);


                // Here the Periode and Constante values from Temp are used as the period and year
                // arguments of TrPeriodeToDate.
                string[] tDate = m_cmetier.TrPeriodeToDate(sValPeriode, sVarConstanteEnt, null);

                //-------- Création de la table fait progressivement par ajout de champs

                    int i = 10;

                    

                    //-------- Recupere les champs de la table source
                     sReq = "SELECT * FROM "+sNomTableSrc ;

                    DataTable oDT = this.oAcBD .doREQ_SEL_DT (sReq, sNomTableSrc);

                    if (oDT == null)
                    {
                        throw new NullReferenceException("Il n'y a pas de nom de champs retourné dans la fonction GroupTable.");
                    }

                    //-------- Recupere le nom et le type du champs a partir du fichier de configuration
                    
                    DataTable oTable = oCFmt.ReadXmlToDatatable(sNomRef, sNomTableRef);

                    if (oTable == null)
                    {
                        throw new NullReferenceException("Il n'y a pas de données renvoyées par la table " + sNomTableRef);
                    }

                    // The reference list is indexed up to the source table's column count in the
                    // capping loop. It must therefore hold at least as many entries as the source
                    // table has columns.
                    int iNbEnrRef=oTable.Rows.Count;

                    string[] tNomChmpNRP = m_cmetier.RecupListNomChamps(oTable, iPosNomRef);
                    int[] tTaillChmp = m_cmetier.RecupListTailleChamps(oTable, iPosTaillRef);

                    //Supprime la table tmp si elle existe
                    this.oAcBD.doREQ_ACT("DROP TABLE tmp");


                    //-------- Regroupement de la table source dans la table tmp
                    sReq=GetCreateQuery(tNomChmpNRP, iNbEnrRef,sNomTableSrc,i);
                    
                    if (!this.oAcBD.doREQ_ACT(sReq))
                    {
                        throw new Exception("Erreur lors de la création de la table");
                    }

                    // -------- Ecrit le LOG AVANT insertion des champs
                    //Detecte les enregistrements vides
                    sReq= "SELECT * "+ 
                            " FROM tmp"+
                            " WHERE ("+
                            " Pérsocialesn <> 607" +
                            " OR Pérnatétablisn <> 607" +
                            " OR Pérnatépayndos <> 607" +
                            " OR Pérnatériovensn <> 607" +
                            " OR Né=0" +
                            " OR Hospjrduréesn <> 607" +
                            " OR Adasuisisocalesn <> 607" +
                            " OR Adasuisidipens is null)";
                    
                    
                    oDtNewChmp = this.oAcBD .doREQ_SEL_DT (sReq,"tmp");
                    
                    // Si il y a au moins un enregistrement avec des données incorrectes
                    if (oDtNewChmp.Rows.Count > 0)
                    {
                        //Ecrit le resultat du regroupement dans un fichier LOG
                        EcritLogRegroupement(sNomLog, sNomTableDest, oDtNewChmp);

                        // Opens the log with its associated program and blocks until that program
                        // closes. Processing resumes only after that; a program already running
                        // that shows it starts no process, and there is nothing to wait for.
                        System.Diagnostics.Process p = System.Diagnostics.Process.Start(sNomLog);

                        if (p != null) p.WaitForExit();
                    }

                    // -----------------  Recherche des enregistrements déjà présents dans la table destination

                    sReq = "SELECT " + sNomTableDest + ".* FROM " + sNomTableDest +
                            " INNER JOIN tmp ON " + sNomTableDest + ".Nrpannée = tmp.Nrpannée" +
                            " AND " + sNomTableDest + ".Nrpfiness = tmp.Nrpfiness" +
                            " AND " + sNomTableDest + ".Constanteent = tmp.Constanteent" +
                            " AND " + sNomTableDest + ".NUM_CONTEXTE = tmp.NUM_CONTEXTE";
                    
                    DataTable oDtResult = this.oAcBD .doREQ_SEL_DT (sReq, sNomTableDest);

                    int iNbEnrResultsold = oDtResult.Rows.Count;

                    if (oDtResult.Rows.Count > 0)
                    {
                        if (MessageBox.Show("Des enregistrements de la période existent déjà dans la table de destination.\rVoulez-vous les remplacer ?", "Regroupement", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            //On efface les enregistrements de la période pour l'établissement
                            sReq = "DELETE FROM " + sNomTableDest +
                                    " WHERE Périoddebut = '" + tDate[0] +
                                    "' AND Périodfin = '" + tDate[1] +
                                    "' AND (Nrpfiness = '" + EchappeValeur(sValFinessJ) +
                                    "' OR Nrpfiness = '" + EchappeValeur(sValFinessG) + "')";

                            this.oAcBD.doREQ_ACT(sReq);
                        }
                        else
                        {
                            // Declining leaves tmp in place. It is dropped at the start of the
                            // next call.
                            return;
                        }
                    }

                    // -----------------  Plafonne les champs regroupés

                    for (int j = i; j < oDT.Columns.Count; j++)
                    {
                        sReq = GetMaxQuery(tNomChmpNRP[j], tTaillChmp[j]);

                        if (!this.oAcBD.doREQ_ACT(sReq))
                        {
                            throw new Exception("Erreur lors de la mise a jour des champs regroupés");
                        }
                    }

                    // -----------------  Insert des champs

                    sReq = UpdateQuery(sNomTableDest, oDT.Columns.Count, tNomChmpNRP, i);

                    if (!this.oAcBD.doREQ_ACT(sReq))
                    {
                        throw new Exception("Erreur lors du regroupement des tables");
                    }

                    // These counts are taken after the insert and are used only for the summary
                    // message.
                    sReq = "SELECT * FROM " + sNomTableSrc;

                    int iNbEnrSrc = this.oAcBD.doREQ_SEL_DT(sReq, sNomTableSrc).Rows.Count;

                    sReq = "SELECT * FROM tmp";

                    int iNbEnrResultat = this.oAcBD.doREQ_SEL_DT(sReq, "tmp").Rows.Count;

                    MessageBox.Show(iNbEnrResultsold + " eléments ont été remplacés dans la table de destination\rCompteur lignes avant : " + iNbEnrSrc + "\rLe regroupement a inséré " + iNbEnrResultat + " enregistrements");
            
         
        }



        /// <summary>
        /// Fonction qui creer la requete de regroupement de la table source dans la table tmp
        /// </summary>
        /// <param name="tListFild">Liste des champs</param>
        /// <param name="iNbFild">Nombre de champs</param>
        /// <param name="NameTable">Nom de la table source</param>
        /// <param name="iInd">Indice du premier champ regroupé</param>
        /// <returns>La requête de regroupement</returns>
       private string GetCreateQuery(string[] tListFild, int iNbFild, string NameTable, int iInd)
       {
           string sQuery = @"SELECT ";
            
           // Example: fields [x,a,b,c], iNbFild 4, iInd 3 give "SELECT a, b, Max(c) AS c INTO tmp
           // FROM T GROUP BY a, b". Index 0 is skipped.
           for (int i = 1; i < iNbFild; i++)
            {
                if (i > 1)
                {
                    sQuery += @", ";
                }

                if (i < iInd)
                {
                    sQuery += tListFild[i];
                }
                else
                {
                    sQuery = sQuery + @"Max(" + tListFild[i] + @") AS " + tListFild[i];
                }
            }
            
           sQuery += @" INTO tmp";
           sQuery = sQuery + @" FROM " + NameTable + @" GROUP BY ";

           for (int j = 1; j < iInd; j++)
           {
               if (j > 1)
               {
                   sQuery += @", ";
               }
               sQuery += tListFild[j];
           }

           return sQuery;
       }

       /// <summary>
       /// Fonction qui creer la requete de plafonnement d'un champ regroupé selon sa taille
       /// </summary>
       /// <param name="sNomChamp">Nom du champ</param>
       /// <param name="iTaille">Taille du champ</param>
       /// <returns>La requête de mise a jour</returns>
       private string GetMaxQuery(string sNomChamp, int iTaille)
       {
           string sQuery;
           char cMax = '9';

           sQuery = @"UPDATE tmp";
           // The cap is a run of nines as long as the field width. For example, iTaille 3 gives
           // "999", and any value above 999 is set to 999. A width of 1 or less gives "9".
           sQuery = sQuery + @" SET " + sNomChamp + @" = " + cMax.ToString().PadRight(iTaille, cMax);
           sQuery += @" WHERE";
           sQuery = sQuery + @" " + sNomChamp + @" > " + cMax.ToString().PadRight(iTaille, cMax);

           return sQuery;
       }

       /// <summary>
       /// Fonction qui creer la requete d'insertion des enregistrements regroupés dans la table destination
       /// </summary>
       /// <param name="sCh">Nom de la table destination</param>
       /// <param name="iNbFild">Nombre de champs</param>
       /// <param name="tListFild">Liste des champs</param>
       /// <param name="iVal">Indice du premier champ regroupé</param>
       /// <returns>La requête d'insertion</returns>
       private string UpdateQuery(string sCh, int iNbFild, string[] tListFild, int iVal)
       {
           // Builds INSERT INTO dest SELECT … FROM tmp with no column list. Key fields are named
           // bare and aggregated fields as tmp.field, starting at index 1.
           string sQuery = @"INSERT INTO " + sCh + @" SELECT ";
            
           for (int i = 1; i < iNbFild; i++)
            {
                if (i > 1)
                {
                    sQuery += @", ";
                }

                if (i < iVal)
                {
                    sQuery += tListFild[i];
                }
                else
                {
                    sQuery = sQuery + @"tmp." + tListFild[i] + @" AS " + tListFild[i];
                }                 
            }
            
            sQuery += @" FROM tmp";

            return sQuery;
       }

      /// <summary>
      /// Permet d'Insérer les informations des enregistrements éronnés dans le fichier LOG
      /// </summary>
      /// <param name="sNomLog">Nom du fichier LOG</param>
      /// <param name="sNomTable">Nom de la table</param>
      /// <param name="oTable">Table des informations a ajouter</param>
       private void EcritLogRegroupement(string sNomLog, string sNomTable, DataTable oTable)
       {
           // The header is written first, whatever the table. Record lines follow only for
           // monsourd_psy.
           m_cmetier.EcritFichierLog(sNomLog, false, true, "Liste des enregistrements");
           m_cmetier.EcritFichierLog(sNomLog, false, true, "pour lesquels aucune variable n'a pu être mise à jour,");
           m_cmetier.EcritFichierLog(sNomLog, true, true, "");
           m_cmetier.EcritFichierLog(sNomLog, false, true, "sont présentes");

           m_cmetier.EcritFichierLog(sNomLog, false, true, "dans la table "+sNomTable+@".dbf :");
           m_cmetier.EcritFichierLog(sNomLog, false, true, "");
           m_cmetier.EcritFichierLog(sNomLog, false, true, "Identifiant NRP                     Finess");          
           m_cmetier.EcritFichierLog(sNomLog, false, true, "");
           m_cmetier.EcritFichierLog(sNomLog, false, true, "Année     Constante    Sexe    Date de Nais    Mode_E    Mode_S");
           

           // For any other table name, only the header lines are written.
           if (sNomTable == "monsourd_psy")
           {
                for (int i = 0; i < oTable.Rows.Count; i++)
                {
                m_cmetier.EcritFichierLog(sNomLog, false, true, ("   " + oTable.Rows[i]["Nrpannée"] + "          " + oTable.Rows[i]["Constanteent"] + "               " + oTable.Rows[i]["Bénéfmobissuedel"] + "                " + oTable.Rows[i]["Mvtentreemode"] + "        " + oTable.Rows[i]["Mvtsortemode"]));               
                }
           }
        
       }
        /// <summary>
        /// Permet d'agréger les doublons des sejours PSYS
        /// </summary>
        /// <param name="sPathApp">Chemin de l'application</param>
        /// <param name="sNomTableSrc">Nom de la table source</param>
        public void AgregRPA(string sPathApp, string sNomTableSrc)
       {
            // Builds RPA_AGREGE with one row per year, finess, Constanteent and NUM_CONTEXTE,
            // carrying the earliest entry, the latest exit, the total duration and the exit mode
            // of the last stay.
            string sReq;
            string sr_Periode = "Periode";
            string sr_ConstanteEnt = "Constante";

            string sValPeriode = RechBDDParamByNom(sPathApp, sr_Periode);
            string sVarConstanteEnt = RechBDDParamByNom(sPathApp, sr_ConstanteEnt);

            String[] tDate = m_cmetier.TrPeriodeToDate(sValPeriode, sVarConstanteEnt, null);

            //Supprime les tables de travail si elles existent

            sReq = @"DROP TABLE RPA_AGREGE";
            this.oAcBD.doREQ_ACT(sReq);

            sReq = @"DROP TABLE TMP_SEJOURS";
            this.oAcBD.doREQ_ACT(sReq);

            sReq = @"DROP TABLE TMP_ENTREES";
            this.oAcBD.doREQ_ACT(sReq);

            sReq = @"DROP TABLE TMP_SORTIES";
            this.oAcBD.doREQ_ACT(sReq);

            //----Copie des sejours de la table source
            sReq = "SELECT " + sNomTableSrc + ".Nrpannée, " + sNomTableSrc + ".Nrpfiness, " + sNomTableSrc + ".Constanteent, " + sNomTableSrc + ".NUM_CONTEXTE," +
                " " + sNomTableSrc + ".Mvtentreemode, " + sNomTableSrc + ".Mvtsortemode, " + sNomTableSrc + ".Mvtentreeted, " + sNomTableSrc + ".Mvtsorteted," +
                " " + sNomTableSrc + ".Mvtentréefictiveymd, " + sNomTableSrc + ".Mvtsortiedateymd, " + sNomTableSrc + ".Durées, " + sNomTableSrc + ".Sejoursansortie," +
                " " + sNomTableSrc + ".Persocialedateymd, " + sNomTableSrc + ".Adasuisidebymd, " + sNomTableSrc + ".Hospjrduréesn, " + sNomTableSrc + ".Adasuisidipens" +
                " INTO TMP_SEJOURS FROM " + sNomTableSrc +
                " WHERE NUM_CONTEXTE is not null";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de l'agrégation des séjours.");
            }

            //----Regroupement des dates des sejours par contexte
            sReq = "SELECT Nrpannée, Nrpfiness, Constanteent, NUM_CONTEXTE, Min(Mvtentréefictiveymd) AS DateEntree," +
                " Max(Mvtsortiedateymd) AS DateSortie, Sum(Durées) AS DureeTotale" +
                " INTO TMP_ENTREES FROM TMP_SEJOURS" +
                " GROUP BY Nrpannée, Nrpfiness, Constanteent, NUM_CONTEXTE";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de l'agrégation des séjours.");
            }

            //----Mode de sortie du dernier sejour (un seul par contexte, le plus grand si deux sejours
            //----finissent le meme jour)
            sReq = "SELECT TMP_SEJOURS.Nrpannée, TMP_SEJOURS.Nrpfiness, TMP_SEJOURS.Constanteent, TMP_SEJOURS.NUM_CONTEXTE, Max(TMP_SEJOURS.Mvtsortemode) AS Mvtsortemode" +
                " INTO TMP_SORTIES FROM TMP_SEJOURS INNER JOIN TMP_ENTREES" +
                " ON TMP_SEJOURS.Nrpannée = TMP_ENTREES.Nrpannée AND TMP_SEJOURS.Nrpfiness = TMP_ENTREES.Nrpfiness" +
                " AND TMP_SEJOURS.Constanteent = TMP_ENTREES.Constanteent AND TMP_SEJOURS.NUM_CONTEXTE = TMP_ENTREES.NUM_CONTEXTE" +
                " AND TMP_SEJOURS.Mvtsortiedateymd = TMP_ENTREES.DateSortie" +
                " GROUP BY TMP_SEJOURS.Nrpannée, TMP_SEJOURS.Nrpfiness, TMP_SEJOURS.Constanteent, TMP_SEJOURS.NUM_CONTEXTE";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de l'agrégation des séjours.");
            }

            //----Création de la table agrégée pour la période
            sReq = "SELECT TMP_ENTREES.*, TMP_SORTIES.Mvtsortemode, '" + tDate[0] +
                "' AS Périoddebut, '" + tDate[1] +
                "' AS Périodfin INTO RPA_AGREGE FROM TMP_ENTREES LEFT JOIN TMP_SORTIES" +
                " ON TMP_ENTREES.Nrpannée = TMP_SORTIES.Nrpannée AND TMP_ENTREES.Nrpfiness = TMP_SORTIES.Nrpfiness" +
                " AND TMP_ENTREES.Constanteent = TMP_SORTIES.Constanteent AND TMP_ENTREES.NUM_CONTEXTE = TMP_SORTIES.NUM_CONTEXTE";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de l'agrégation des séjours.");
            }

            //Supprime les tables de travail

            sReq = @"DROP TABLE TMP_SEJOURS";
            this.oAcBD.doREQ_ACT(sReq);

            sReq = @"DROP TABLE TMP_ENTREES";
            this.oAcBD.doREQ_ACT(sReq);

            sReq = @"DROP TABLE TMP_SORTIES";
            this.oAcBD.doREQ_ACT(sReq);
       }


        /// <summary>
        /// Permet d' ajouter les informations du trimestre précédent dans la base
        /// </summary>
        /// <param name="sPathApp">Chmin de l'application</param>
        /// <param name="sNomTable">Nom de la table destination</param>
        /// <param name="sListKeys">Tableau de clés pour la comparaison</param>
        /// <param name="sListExceptFic">Tableau des fichiers que le traitement ne concerne pas</param>
        /// <param name="sFinessG">Finess géographique de l'établissement</param>
        /// <param name="sFinessJ">Finess juridique de l'établissement</param>
        /// <param name="sTrimestre">Nom du trimestre a ajouter</param>
        /// <param name="sAnnee">Annnée que l'on veut traiter</param>
        /// <param name="sNomRef">Nom du fichier de référence</param>
        /// <param name="sNomTableRef">Nom de la table de référence</param>
       public void AjoutTrimPrec(string sPathApp, string sNomTable, string[] sListKeys, string[] sListExceptFic, string sFinessG, string sFinessJ, string sTrimestre, string sAnnee, string sNomRef, string sNomTableRef)
        {

            string sReq;

            //-------- Calcul du trimestre et de l'année précédent

            string sTrAnnPrec = m_cmetier.CalculTrimPrec(sTrimestre, sAnnee);
            string[] tTrAnnPrec = sTrAnnPrec.Split('/');
            string sTrPrec = tTrAnnPrec[0];
            string sAnPrec = tTrAnnPrec[1];


            //-------- Si le sTrimestre demandé est le premier trimestre

            if (sTrimestre == "1")
            {
                return;
            }

            //-------- Avec ajout de l'année et du trimestre

            string[] tDate = m_cmetier.TrPeriodeToDate(sTrimestre,sAnnee, null);
            string[] tDatePrec = m_cmetier.TrPeriodeToDate(sTrPrec, sAnPrec, null);

             //Si c'est une exception on arrete le traitement
            if (m_cmetier.bCompListe(sNomTable, sListExceptFic))
            {
                return;
            }

   
            // ----- Récupere la table 

            this.oAcBD.doREQ_ACT("DROP TABLE TMP");
                        
            // Copies rows of other establishments for the previous year and earlier months. Rows
            // whose key already appears for this establishment in the current period are excluded.
            sReq = "Select * "+
                    "Into TMP "+
                    "from "+sNomTable+" "+
                    "where Nrpfiness <>'"+EchappeValeur(sFinessG)+"' "+
                    "and Nrpfiness <>'"+EchappeValeur(sFinessJ)+"' "+
                    "and Nrpannée='"+tDatePrec[0]+"' "+
                    "and Nrpsexemois<'"+tDatePrec[1]+"'";

                // Each key in sListKeys adds a NOT IN condition, so a row is kept only if none of
                // its keys is found.
                foreach(string s_Key in sListKeys)
                {
                    sReq +=" AND " +
                            s_Key + " NOT IN (SELECT " +
                            s_Key+ " from " +
                            sNomTable + " where (Nrpfiness ='" +
                            EchappeValeur(sFinessG) + "' or Nrpfiness='" +
                            EchappeValeur(sFinessJ) +"') and Nrpannée='" +
                            tDate[0]+"' and Nrpsexemois<'" +
                            tDate[1] + "')";
                }

                if (!this.oAcBD.doREQ_ACT(sReq))
                    {
                        throw new Exception("Erreur lors du traitement des trimestres précédents.");
                    }

            
            
            // ----- Affiche le compte après
            DataTable oTable = this.oAcBD.doREQ_SEL_DT("SELECT Count(*) FROM tmp","Tmp");

            if (oTable == null)
            {
                throw new Exception("il n'y a pas eu de recup dans la table tmp");
            }

           //----- Si il y a des enregistrements dans la table TMP
           // on les copie dans importtmp_monsrpa

            if ( System.Convert.ToInt64( oTable.Rows[0][0].ToString()) > 0)
            {
                // The copy runs only when the user answers Yes.
                if (MessageBox.Show("Le résultat du calcul du compte des éléments restant apres traitement des périodes précédentes est :\r---><value>\rConfirmez vous l'ajout des éléments restants dans la base ?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    // Ajoute les trimestres antérieurs dans importtmp_monsrpa

                    sReq = "INSERT INTO importtmp_monsrpa SELECT * FROM Tmp";

                    if (!this.oAcBD.doREQ_ACT(sReq))
                    {
                        throw new Exception("Erreur lors de l'ajout des trimestres précédents.");
                    }
                }
            }

            // Copie la période dans la table TMP
            sReq = "UPDATE Tmp SET Trimestre = '" + EchappeValeur(sTrimestre) + "', Annee = '" + EchappeValeur(sAnnee) + "'";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de la mise a jour de la période des trimestres précédents.");
            }

            // Ajoute les éléments restants dans la table
            if (!this.oAcBD.doREQ_ACT("INSERT INTO " + sNomTable + " SELECT * FROM Tmp"))
            {
                throw new Exception("Erreur lors de l'ajout des trimestres précédents dans la table.");
            }

            // Supprime la table TMP
            this.oAcBD.doREQ_ACT("DROP TABLE TMP");
        }
              
        #endregion regroupement de tables

        #region Merge

         /// <summary>
                /// Supprime les doublons dans les tables d'identitovigilance
                /// </summary>
                /// <param name="sPathApp">Chemin de l'application</param>
                /// <param name="sNomTable">Nom de la table</param>
                /// <param name="sListKey">Tableau des clefs</param>
                /// <param name="sListExceptFic">Liste des fichiers exceptés</param>
                /// <param name="sFinessG">Numéo geographique finess de l'établissement</param>
                /// <param name="sFinessJ">Numéro juridique finess de l'établissement</param>
                /// <param name="sTrimestre">Periode de validité (trimestre)</param>
                /// <param name="sAnnee">Periode de validité (année)</param>
                public void UnicityPatient(string sPathApp, string sNomTable, string[] sListKey, string[] sListExceptFic, string sFinessG, string sFinessJ, string sTrimestre, string sAnnee)
                {
                    string sReq_ = "";
                    DataTable oTable_;
                    string sValkey;
                    string var01;
                    string var02;
                    string var03;
                    //trimestre et année précedent
                    string sTrAnnPrec = m_cmetier.CalculTrimPrec(sTrimestre, sAnnee);
                    string[] tTrAnnPrec = sTrAnnPrec.Split('/');
                    string sTrPrec = tTrAnnPrec[0];
                    string sAnPrec = tTrAnnPrec[1];


                    // Si le sTrimestre demandé est le premier trimestre

                    if (sTrimestre == "1")
                    {
                        return;
                    }


                    //Si c'est une exception on arrete le traitement
                    if (m_cmetier.bCompListe(sNomTable, sListExceptFic))
                    {
                        return;
                    }

                    // Si le fichier n'a pas de doublon on s'en va

                    if (m_cmetier.bRechKeyExList("monperson", "PerEiCle"))
                    {
                        return;
                    }

                    //--------------------
                    //1/2 Traitement doublon
                    //--------------------
                   

                    sReq_ = @"Select monperson.[PerEiCle], monperson.[PérhaCréeymd], monperson.[PerSocialeDateymd]  into tmp2 from monperson where IsNull(PerEiCle, ' ') <> ' '";
                    sReq_ = sReq_ + " AND Nrpfiness <>'" + EchappeValeur(sFinessG) + "'";
                    sReq_ = sReq_ + " AND Nrpfiness <>'" + EchappeValeur(sFinessJ) + "'";
                    sReq_ = sReq_ + " AND IsNull(PerEiCle, ' ') <> ' ' " +
                        "and PerEiCle in(select PerEiCle " +
                                        " from(select PerEiCle from monperson " +
                                        " group by PerEiCle " +
                                        " having count (PerEiCle)>1)as x)" +
                        "order by PerEiCle, PérhaCréeymd desc";
                    
                    if (!this.oAcBD.doREQ_ACT(sReq_))
                    {
                        throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                    }
                    sReq_ = @"Delete from tmp2 where [PérhaCréeymd] is null";
                    if (!this.oAcBD.doREQ_ACT(sReq_))
                    {
                        throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                    }

                    sReq_ = "Select PérEiCle from tmp2 group by PérEiCle";


                    oTable_ = this.oAcBD.doREQ_SEL_DT(sReq_, "Tmp2");

                    for (int i = 0; i < oTable_.Rows.Count; i++)
                    {
                        var01 = "";
                        var02 = "";
                        var03 = "";
                        sValkey = oTable_.Rows[i][0].ToString();

                        // Takes at most the three most recent rows of the key. Each update
                        // rewrites every row of that key.
                        sReq_ = "select top 3 PérEiCle, PérhaCréeymd, Persocialedateymd from tmp2 where PérEiCle ='" + EchappeValeur(sValkey) + "' order by PérhaCréeymd desc";

                        DataTable oTableQry = this.oAcBD.doREQ_SEL_DT(sReq_, "tmp2");
                        // Updates run from the oldest to the most recent, so the last row read,
                        // the most recent, wins: all rows of the key end up with its dates.
                        for (int j = 2; j >= 0; j--)
                        {
                            if (oTableQry.Rows.Count > j)
                            {
                                var01 = oTableQry.Rows[j][1].ToString();
                                var02 = oTableQry.Rows[j][2].ToString();
                                var03 = oTableQry.Rows[j][0].ToString();

                                sReq_ = "UPDATE monperson SET PérhaCréeymd='" + EchappeValeur(var01) +
                                    "', PerSocialeDateymd='" + EchappeValeur(var02) + "' where PerEiCle='" + EchappeValeur(var03) + "'";

                                if (!this.oAcBD.doREQ_ACT(sReq_))
                                {
                                    throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                                }
                            }
                        }

                        // Repeats the last update of the loop. With no row read, var03 is empty
                        // and the WHERE matches only an empty key.
                        sReq_ = "UPDATE monperson SET PérhaCréeymd='" + EchappeValeur(var01) + "', PerSocialeDateymd='" + EchappeValeur(var02) + "' where PerEiCle='" + EchappeValeur(var03) +"'";

                        if (!this.oAcBD.doREQ_ACT(sReq_))
                        {
                            throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                        }
                    }

                    if (!this.oAcBD.doREQ_ACT("DROP TABLE tmp2"))
                    {
                        throw new Exception("Erreur lors du traitement des doublons a cause de la requête DROP TABLE tmp2");
                    }

                    // sNomTable is emptied and refilled from monperson. Its whole content is
                    // replaced, not just the duplicated keys.
                    sReq_ = "DELETE FROM " + sNomTable;

                    if (!this.oAcBD.doREQ_ACT(sReq_))
                    {
                        throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                    }
                    
                    sReq_ = "INSERT INTO " + sNomTable + " select * from monperson";
                    
                    
                    if (!this.oAcBD.doREQ_ACT(sReq_))
                    {
                        throw new Exception("Erreur lors du traitement des doublons a cause de la requête " + sReq_);
                    }
                  

                }
        #endregion Merge
        #region chgtString
       
          /// <summary>
        /// Effectue le changement de ligne dans une table et renvoi l'objet Table correspondant
        /// !!!! Attention : table obligatoire pour la MAJ ou l'insertion dans la base
        /// </summary>
        /// <param name="connectString">Chaine de connexion a la base</param>
        /// <param name="sNomTable">Nom de la table</param>
        /// <param name="NumEnr">Numérod e la ligne a recuperer</param>
        /// <returns>Potentiellement nulle en cas de probleme ou la table</returns>
        public DataRow ChgtMAJ(string connectString, string sNomTable,string NumEnr)
        {
            //Controle sur les parametres
            if (sNomTable == "" || sNomTable == null)
            {
                throw new NullReferenceException("Le nom des tables ne doit pas être null");
            }

            if (NumEnr == "" || NumEnr == null)
            {
                throw new NullReferenceException("Le numero de l' enregistrement ne doit pas être null");
            }
            //!!! Il faut que la table soit obligatoire
            //!!!! il faut que la clef primaire soit autoincrémentée
            string sReq;

            // The record number is checked for digits only before being placed unquoted in the
            // query.
            Regex oRegex = new Regex(@"^\d+$");//Regex de test

            if (!oRegex.IsMatch(NumEnr))
            {
                throw new FormatException("Le numero de l'enregistrement doit être un entier non signé");
            }

            sReq = @"SELECT * FROM " + sNomTable + @" WHERE NumEnregistrement=" + NumEnr;

            DataTable oTable = this.oAcBD.doREQ_SEL_DT(sReq, sNomTable);

            // Zero or several matching rows both throw. Otherwise the single row is returned.
            if (oTable.Rows.Count != 1 )
            {
                throw new Exception("Il n'y a pas de valeur de coordonnée pour NRP");
            }

            DataRow oCurRow = this.SelectedRow(oTable,0 );


            return oCurRow;
           
        }


        /// <summary>
        /// Selectionne la bonne ligne dans une table
        /// </summary>
        /// <param name="dTable">La table</param>
        /// <param name="iCurCell">Le numéro de la ligne</param>
        /// <returns>La ligne sélectionnée</returns>
        public DataRow SelectedRow(DataTable dTable, int iCurCell)
        {
            if (dTable == null)
            {
                throw new NullReferenceException("Il n'y a pas de nom de table passé en paramètre de la fonction SelectedRow");
            }

            //Controle pour le nombre d'enregistrement
            if (iCurCell< 0 || iCurCell >= dTable.Rows.Count)
            {
                throw new NullReferenceException("Le nombre d'enregistrements passé en paramètre de la fonction SelectedRow est différent du nombre d'enregistrements en cours");
            }

            return dTable.Rows[iCurCell];
        }

        /// <summary>
        /// Effectue l' insertion dans la base de données
        /// </summary>
        /// <param name="connectString">chaine de connection</param>
        /// <param name="sNomTable">nom de la table</param>
        /// <param name="sListChamps">Liste des champs</param>
        /// <param name="sListVal">Liste des valeurs</param>
        public void InsertEnrInBDD(string connectString, string sNomTable, string[] sListChamps, string[] sListVal)
        {
            string sReq = "";

            //Le nombre d'occurences dans les champs et les valeurs 
            //doit correspondre
            if (sListChamps.Length != sListVal.Length)
            {
                throw new Exception("Il n'y a pas le même nombre de variables dans sListChamps et sListVal (La postaille doit idem).");
            }

            //-------- Preparation de la requete

            sReq = @"INSERT INTO " + sNomTable + @" (";

            //Ajout de la liste des champs dans la requete
            for (int i = 1; i < sListChamps.Length; i++)
            {
                if (i > 1)
                {
                    sReq += @",";
                }
                sReq += sListChamps[i];
            }
            sReq += @") VALUES (";

            //Ajout de la liste des valeurs dans la requete
            for (int i = 1; i < sListChamps.Length; i++)
            {
                if (i > 1)
                {
                    sReq += @",";
                }
                sReq = sReq + "'" + EchappeValeur(sListVal[i]) + "'";
            }

            sReq += @")";

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de l'insertion dans la table");
            }

            

        }

        /// <summary>
        /// Effectue la MAJ des enregistrements dans la base de données
        /// </summary>
        /// <param name="connectString">chaine de connection</param>
        /// <param name="sNomTable">nom de la table</param>
        /// <param name="sListChamps">Liste des champs</param>
        /// <param name="sListVal">Liste des valeurs</param>
        /// <param name="sNomKey">Nom du champ de la Clef pour filtrer le MAJ</param>
        /// <param name="sValKey">Val de la Clef pour filtrer le MAJ</param>
        public void UpdateEnrInBDD(string connectString, string sNomTable, string[] sListChamps, string[] sListVal, string sNomKey, string sValKey)
        {
            string sReq = "";

            //Le nombre d'occurences dans les champs et les valeurs 
            //doit correspondre
            if (sListChamps.Length != sListVal.Length)
            {
                throw new Exception("Il n'y a pas le même nombre de variables dans sListChamps et sListVal (La postaille doit idem)");
            }

             //-------- Preparation de la requete

            sReq = @"UPDATE " + sNomTable + @" SET ";

            // Index 0 is skipped here too. An array holding only index 0 leaves SET with nothing
            // after it.
            for (int i = 1; i < sListChamps.Length; i++)
            {
                if (i > 1)
                {
                    sReq += @",";
                }
                sReq +=  sListChamps[i] + @"='" + EchappeValeur(sListVal[i]) + @"'";
            }

            // The key value is validated before being appended unquoted. Table, column and key
            // names are placed in the query as they are.
            ControleValeurClef(sValKey);

            sReq += @" WHERE " + sNomKey + @"=" + sValKey;

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de la MAJ dans la base");
            }
            
        }

        /// <summary>
        /// Effectue la suppression des enregistrements dans la base de données
        /// </summary>
        /// <param name="connectString">chaine de connection</param>
        /// <param name="sNomTable">nom de la table</param>
        /// <param name="sNomKey">Nom du champ de la Clef pour filtrer le MAJ</param>
        /// <param name="sValKey">Val de la Clef pour filtrer le MAJ</param>
        public void DeleteEnrInBDD(string connectString, string sNomTable, string sNomKey, string sValKey)
        {
            string sReq = "";

           // -------- Preparation de la requete

            sReq =  @"DELETE FROM " + sNomTable;

            // Only a digits-only key value passes, so the DELETE always carries a numeric WHERE
            // value.
            ControleValeurClef(sValKey);

            sReq +=  @" WHERE " + sNomKey + @"=" + sValKey ;

            if (!this.oAcBD.doREQ_ACT(sReq))
            {
                throw new Exception("Erreur lors de la suppression");
            }
        }

        /// <summary>
        /// Permet de remplir les valeurs de la table datarow avec les valeurs de 
        /// Champs passées en paramètre
        /// </summary>
        /// <param name="r">La table avec 1 et un seul enregistrement a remplir</param>
        /// <param name="Champs">Le tableau des champs a insérer</param>
        /// <returns>La ligne remplie</returns>
        public DataRow Remplissage(DataRow r, string[] Champs)
        {
            //Controle de la table
            if (r == null || Champs == null)
            {
                throw new NullReferenceException("Le paramètre passé en paramètre de la fonction Remplissage doit avoir 1 et un seul enregistrement");
            }
            
            //Recupere la taille du tableau de valeurs
            int iNbTxtbox = Champs.Length;

            //Le nombre de champs du tableau doit être égale au nombre de champs de la table en cours -1
            //Car on enlève le numéro de l'enregistrement
            if ((r.ItemArray.Length - 1) != iNbTxtbox)
            {
                throw new ArgumentException("Il ya un problème de correspondance entre le nombe de champs du tableau et le nombre de champs de la table");
            }

            //Remplissage du numérod e l enregistrement en cours 
            for (int i = 0; i < iNbTxtbox; i++)
            {
                // Trims the caller's array in place. A null entry throws here.
                Champs[i] = Champs[i].Trim();
                // A blank value keeps the row's existing content for that column instead of
                // clearing it.
                if (Champs[i] != "")
                {
                    r[(i + 1)] = Champs[i];
                }
            }

            return r;
        }

        #endregion chgtString
        #endregion methodes
    }
}
