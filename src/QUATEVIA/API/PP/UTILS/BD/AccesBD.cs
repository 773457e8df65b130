using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Quatevia.Commun.ParametrageRepertoire;
using System.IO;

namespace QUATEVIA.API.PP.UTILS.BD
{
    /// <summary>
    /// ///////////////////////////////////////////////
    ///             Classe AccesBD
    /// ///////////////////////////////////////////////
    /// Objet       Ouvrir et fermer des tables de la base de données, 
    ///             écrire dans une table et consulter une table
    /// </summary>
    public class AccesBD
    {
        //Chaîne de connexion à la base
        private static string sConnection;

        /// <summary>
        /// Initialise la chaîne de connexion à partir du répertoire de travail
        /// et du fichier de configuration.
        /// </summary>
        public AccesBD()
        {
            FileInfo curDir;
            string curDirName;

            //Si la variable repertoire travail est indéfinie
            if (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail == string.Empty)
            {
                curDir = new FileInfo(Application.ExecutablePath);
                curDirName = curDir.DirectoryName;  //Repertoire de l'exe en cours d'execution

                // The configured value is appended right after the folder, so it must carry its
                // own leading separator and the database file name.
                sConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Mode=Share Deny None;" + "Data Source=" + curDirName + ConfigurationSettings.AppSettings["cConnectionS"];
            }
            else
            {
                string curRepTravail;
                curRepTravail = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail.ToString();

                // The working-directory setting, when set, replaces the executable's folder as the
                // database location.
                sConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Mode=Share Deny None;" + "Data Source=" + curRepTravail + ConfigurationSettings.AppSettings["cConnectionS"];
            }

        }

        /// <summary>
        /// Méthode GetConnection.
        /// </summary>
        /// <returns>string sConnection</returns>
        public static string GetConnection()
        {
            FileInfo curDir;
            string curDirName;

            //Si la variable repertoire travail est indéfinie
            if(Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail == string.Empty)
            {
                curDir=new FileInfo(Application.ExecutablePath);
                curDirName=curDir.DirectoryName;  //Repertoire de l'exe en cours d'execution

                // Rebuilds and overwrites the shared static string on every call, so a change of
                // working directory takes effect without a new instance.
                sConnection="Provider=Microsoft.Jet.OLEDB.4.0;Mode=Share Deny None;" + "Data Source=" + curDirName + ConfigurationSettings.AppSettings["cConnectionS"];

            }
            else
            {
                string  curRepTravail;
                curRepTravail=Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail.ToString();

                sConnection="Provider=Microsoft.Jet.OLEDB.4.0;Mode=Share Deny None;" + "Data Source=" + curRepTravail + ConfigurationSettings.AppSettings["cConnectionS"];

            }
            return sConnection;
        }
        /// <summary>
        /// Procédure doREQ_SEL_DS.
        /// Sélectionner les données dans une base.
        /// </summary>
        /// <param name="sRequete"></param>
        /// <param name="sNomTable"></param>
        /// <returns>DataSet</returns>
        //fonction qui execute la requete sRequete en récupérant les données de la base 
        //et les mettant dans un dataset ds (retourne le dataset rempli)
        //remplit ce DataSet avec les lignes récupérées sur la requete sRequete
        public DataSet doREQ_SEL_DS(string sRequete, string sNomTable)
        {
            OleDbDataAdapter daSelect;
            DataSet ds = new DataSet();

            // The adapter opens and closes its own connection around Fill, so no connection is
            // held after the call.
            daSelect = new OleDbDataAdapter(sRequete, sConnection);

            try
            {
                daSelect.Fill(ds, sNomTable);
                return ds;
            }
            finally
            {
                daSelect.Dispose();
            }
        }

        /// <summary>
        /// Procédure doREQ_SEL_DT.
        /// </summary>
        /// <param name="sRequete"></param>
        /// <param name="sNomTable"></param>
        /// <param name="tValeurs">Valeurs des paramètres ? de la requête, dans leur ordre</param>
        /// <returns></returns>
		//fonction qui execute la requete sRequete en récupérant les données de la base 
        //et les mettant dans une datatable tbLigne (retourne la datatable remplit)
        //envoie la requete et remplit une datatable avec les lignes récupérées 
        public DataTable doREQ_SEL_DT(string sRequete, string sNomTable, params object[] tValeurs)
        {
            OleDbDataAdapter daSelect;
            DataSet ds = new DataSet();

            DataTable tbLigne;

            daSelect = new OleDbDataAdapter(sRequete, sConnection);
            foreach (object oValeur in tValeurs)
                daSelect.SelectCommand.Parameters.AddWithValue("?", oValeur);

            try
            {
                daSelect.Fill(ds, sNomTable);

                // Indexing by the same name passed to Fill returns the table just filled; with no
                // rows the table still exists but is empty.
                tbLigne=ds.Tables[sNomTable];

                return tbLigne;
            }
            finally
            {
                daSelect.Dispose();
            }

        }

        /// <summary>
        /// Procédure doREQ_ACT.
        /// Modifier des données ds une table de la base.
        /// </summary>
        /// <param name="sRequete"></param>
        /// <returns>bool</returns>
        //exécute la requete sRequete pour insérer une ligne dans la base
        //retourne True si l'insertion s'est bien passée, False sinon
        public bool doREQ_ACT(string sRequete)
        {
            OleDbConnection cnConnex = new OleDbConnection(sConnection);
            OleDbCommand cmCommande = new OleDbCommand(sRequete, cnConnex);

            try
            {
                // A timeout of zero lets a long insert or delete run without limit instead of
                // failing after the default wait.
                cmCommande.CommandTimeout = 0;
                cnConnex.Open();
                cmCommande.ExecuteNonQuery();

                return true;
            }
            catch (Exception Exp)
            { 
                // Any failure, including a bad connection string, is reported only on the console
                // and turned into false.
                Console.WriteLine(Exp);
                return false;
            }
            finally
            {
                cmCommande.Dispose();
                // Close runs even when Open threw, and closing a connection that never opened does
                // nothing.
                cnConnex.Close();
            }
        }

        //fonction qui prend la requete sRequete en parametre et exécute cette requete (sélection) 
        //dans la base
        //retourne ensuite la valeur du scalaire, à conditions que la requete ne retourne qu'une seule 
        //valeur; autrement retourne nothing
        /// <summary>
        /// Procédure doREQ_SEL.
        /// Sélectionner un élément dans une table de la base
        /// </summary>
        /// <param name="sRequete"></param>
        /// <returns>Object</returns>
        public virtual object doREQ_SEL(string sRequete)
        {
            OleDbConnection cnConnex = new OleDbConnection(sConnection);
            OleDbCommand cmCommande = new OleDbCommand(sRequete, cnConnex);

            try
            {
                cmCommande.CommandTimeout = 0;
                cnConnex.Open();
                // Returns the first column of the first row; further rows and columns are ignored,
                // and an empty result gives null.
                return cmCommande.ExecuteScalar();
            }
            catch
            {
                // Errors and an empty result both come back as null, so callers cannot tell them
                // apart.
                return null;
            }
            finally
            {
                cmCommande.Dispose();
                cnConnex.Close();
            }
        }

        public bool ImporterFichier(string sNomFichier, string sNomTable, int iTypBD)
        {
            string sRequete = "";
            FileInfo fi = new FileInfo(sNomFichier);
            switch(iTypBD)
            {
                case 1: //ACCES
                    sRequete = "Insert Into " + sNomTable +
                        " Select InputStream.* From MicrosoftAccess.23628.0;Database=" + fi.DirectoryName +
                        @"\" + fi.Name + ".MDB;Dynasev=off.InputStream";
                    break;
                case 2: //XML
                    sRequete = "Insert Into " + sNomTable +
                        " Select InputStream.* From Xml.Xml8;FileName=" + fi.DirectoryName +
                        @"\" + fi.Name + ";Root=\"docroot\"";
                    break;

                default:    //Aucun
                    // Any type other than 1 or 2 leaves the table untouched and returns false.
                    return false;
            }

            // The table is emptied before the insert, so it holds only the imported file's rows;
            // both run in one transaction, so a failed insert leaves the table as it was.
            OleDbConnection cnConnex = new OleDbConnection(sConnection);
            cnConnex.Open();
            OleDbTransaction trImport = cnConnex.BeginTransaction();
            try
            {
                new OleDbCommand("DELETE * FROM " + sNomTable, cnConnex, trImport).ExecuteNonQuery();
                new OleDbCommand(sRequete, cnConnex, trImport).ExecuteNonQuery();
                trImport.Commit();
                return true;
            }
            catch (Exception Exp)
            {
                Console.WriteLine(Exp);
                trImport.Rollback();
                return false;
            }
            finally
            {
                cnConnex.Close();
            }
        }
    }
}
