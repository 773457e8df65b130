using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using System.Drawing;

namespace FICHSUP_PSY.Classe
{
     /// <summary>
    /// Classe utilitaire
    /// </summary>
    public class Util
    {
        public string _PathApplication;
        public string _PathWorkApp;

        public string _ConnectionString;

        public FICHSUP_PSY.BDD.CTrtBD _oTrtBD;
        public QUATEVIA.API.PP.UTILS.BD.AccesBD _oAccesBD;
        public FICHSUP_PSY.metier.CMetier _oMet;

        public string _Version;
        
        #region Constructeur
        
        /// <summary>
        /// Constructeur permettant d'instancier les différents objets métier
        /// </summary>
        public Util()
        {
            FileInfo oFileInfo = new FileInfo(Application.ExecutablePath);
            
            _PathApplication = oFileInfo.DirectoryName;
            // An empty working folder setting makes the database path relative to the executable
            // folder; otherwise the configured working folder is used. The path is read from the
            // RepertoireBDData setting.
            if (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail == string.Empty)
            {
                _ConnectionString = @"Data Source=" + _PathApplication + ConfigurationSettings.AppSettings["RepertoireBDData"];
            }
            else
            {
                _PathWorkApp = (Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail).ToString();
                _ConnectionString = @"Data Source=" + _PathWorkApp + ConfigurationSettings.AppSettings["RepertoireBDData"];
            }
            
            _oAccesBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD();
            _oTrtBD = new FICHSUP_PSY.BDD.CTrtBD(_oAccesBD);
            
            _oMet = new FICHSUP_PSY.metier.CMetier(_oAccesBD);
            
            string sPathWork;
            // InfoCfg always gets the database path built from the executable folder, even when
            // the connection string above uses the working folder.
            _oMet.InfoCfg( _PathApplication, out _Version,out sPathWork, _PathApplication + ConfigurationSettings.AppSettings["RepertoireBDData"]); 
        }
      
        #endregion

        #region Gestions des exceptions

        /// <summary>
        /// Méthode pour la gestion des erreurs provenant des accès à la BD.
        /// </summary>
        /// <param name="ex">Exception générant l'erreur.</param>
        public void ExceptionBD(SqlException ex)
        {
            try
            {
                string msg;
                switch (ex.Number)
                {
                    case 547:   // Référence au champ clé de la table cause d'erreur dans les données(Ajouter/Delete ou Edition/Update )
                        // Error 547 is a SQL Server foreign key violation. An INSERT means the
                        // referenced parent row is missing; other statements mean child rows still
                        // refer to the key.
                        if (ex.Message.IndexOf("INSERT") > -1)
                        {
                            msg = "Enregistrement clé dont la référence n'existe pas." ;
                        }
                        else
                        {
                            msg = "Clé existante dans la base, Suppression impossible.";
                        }
                        break;
                    // Error 2627 is a SQL Server unique or primary key violation.
                    case 2627:   // Clé primaire déjà existante dans la table cause d'erreur dans les données(Ajouter/Delete ou Edition/Update )
                        msg = "Clé existante dans la base, Ajout sur clé impossible.";
                        break;
                    default:
                        msg = ex.Message;
                        break;
                }
                MessageBox.Show(msg);
            }
            catch {}
        }

        /// <summary>
        /// Méthode pour la gestion des erreurs diverses.
        /// </summary>
        /// <param name="ex">Exception générant l'erreur.</param>
        public void Exception(Exception ex)
        {
            MessageBox.Show(ex.Message);
        }

        #endregion

        #region DataGrid

        /// <summary>
        /// Méthode permettant de paramétrer un datagrid.
        /// </summary>
        /// <param name="NomDataGrid">Nom du Datagrid a paramétrer de type DataGrid</param>
        /// <param name="NomDataSet">Nom du dataset ayant les données a charger de type DataSet</param>
        /// <param name="Columns">Tableau contenant les noms des colonnes du Select de la requete de type String</param>
        /// <param name="LibColumns">Tableau contenant les alias des colonnes du Select de la requete de type String</param>    
        public void RemplirDataGrid(System.Windows.Forms.DataGrid NomDataGrid,
                                        DataSet NomDataSet,
                                        string[] Columns,
                                        string[] LibColumns             )
        {
            try
            {
                // Only the first table is bound to the grid, but a style is added for every table
                // in the set; a style whose MappingName does not match the bound table has no
                // effect on the display.
                NomDataGrid.DataSource = NomDataSet.Tables[0].DefaultView;
                foreach (DataTable dataTable in NomDataSet.Tables)
                {
                    DataGridTableStyle TableStyle = new DataGridTableStyle();
                    TableStyle.MappingName = dataTable.TableName;

                    TableStyle.AlternatingBackColor = Color.Lavender;
                    TableStyle.BackColor = Color.WhiteSmoke;
                    TableStyle.GridLineColor = Color.Black;
                    TableStyle.HeaderBackColor = Color.LightSteelBlue;
                    TableStyle.RowHeadersVisible = false;
                    TableStyle.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(177)));
                    TableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
                    TableStyle.ReadOnly = true;
                    int j = 0;
                    // Columns and LibColumns are paired by position, so LibColumns must be at
                    // least as long as Columns.
                    foreach (string column in Columns)
                    {
                        DataGridTextBoxColumn TextColumn = new DataGridTextBoxColumn();
                        TextColumn.MappingName = column;
                        TextColumn.HeaderText = LibColumns[j];
                        TableStyle.GridColumnStyles.Add(TextColumn);
                        j++;
                    }
                    // Adding a style with a MappingName already present in TableStyles throws, so
                    // calling this twice on the same grid fails unless the styles are cleared
                    // first.
                    NomDataGrid.TableStyles.Add(TableStyle);

                    NomDataGrid.FlatMode = true;
                    NomDataGrid.CaptionVisible=false;
                    NomDataGrid.DataMember = "";
                    NomDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
                    NomDataGrid.Location = new System.Drawing.Point(0, 0);
                    NomDataGrid.ReadOnly = true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode permettant d'inserer une colonne vide dans une table, ceci uniquement pour utiliser la fonction DataGridColumnAutoResize.
        /// </summary>
        /// <param name="NomDataSet">Nom du dataset ayant les données a charger de type DataSet</param>
        /// <param name="IndexColumn">Index de la colonne de type Int</param>
        /// <param name="NomColumn">Nom de la colonne à inserer de type String</param>
        /// <param name="ValeurColumn">Nom de la valeur à inserer de type String</param>
        /// <remarks> Existe juste en prévision d'une possibilité future d'avoir une colonne supplémentaire dans la grille.</remarks>
        public void AjoutColumn(DataSet NomDataSet,
                                int IndexColumn,
                                string NomColumn,
                                string ValeurColumn)
        {
            try
            {
                DataColumn oDataColumn = new DataColumn();
                oDataColumn.DataType = System.Type.GetType("System.String");
                oDataColumn.Caption = NomColumn;
                oDataColumn.ColumnName = NomColumn;
                oDataColumn.DefaultValue = ValeurColumn;

                DataTable oDataTable = NomDataSet.Tables[0];

                // Adding the column with DefaultValue set fills ValeurColumn into every row
                // already in the table.
                oDataTable.Columns.Add(oDataColumn);

                for (int i = 0; i<= oDataTable.Rows.Count - 1; i++)
                {
                    // ItemArray returns a copy of the row values, so this assignment does not
                    // change the row; the new column gets its value from DefaultValue when it is
                    // added.
                    oDataTable.Rows[i].ItemArray[IndexColumn] = ValeurColumn;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode permettant de recalculer la largeur des colonnes d'un datagrid, en fonction du contenu de la colonne et/ou de son entête.
        /// </summary>
        /// <param name="oDataGrid">datagrid à paramétrer de type QUATEVIADataGrid</param>
        /// <param name="NbColumnAjoute">nombre de colonnes ajoutée de type Int</param>
        public void DataGridColumnAutoResize(ref QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIADataGrid oDataGrid,
                                             int NbColumnAjoute)
        {                        
            try
            {
                DataTable oDataTable;
                if (oDataGrid.DataSource.GetType() == typeof(DataTable))
                {
                    oDataTable = (DataTable) oDataGrid.DataSource;
                }
                else if (oDataGrid.DataSource.GetType() == typeof (DataView))
                {                    
                    DataView oDataView = (DataView)oDataGrid.DataSource;
                    oDataTable = oDataView.Table;
                }
                else if (oDataGrid.DataSource.GetType() == typeof (DataSet))
                {
                    DataSet oDataSet = (DataSet) oDataGrid.DataSource;
                    // With a DataSet source, DataMember selects the table; an empty DataMember
                    // gives no table and the next line fails.
                    oDataTable = oDataSet.Tables[oDataGrid.DataMember];
                }
                else
                {
                    // Any other source type, including a binding source or a list, is refused
                    // here.
                    throw new Exception("Type de données non reconnue dans la cs");
                }

                string tableName = oDataTable.TableName;

                Graphics graphics = oDataGrid.CreateGraphics();
                int i = 0;
                int j = 0;
                int k = 0;

                // Fixed size of 20: a table with more than 20 styled, visible columns runs past
                // the end of these arrays and the exception is rethrown to the caller.
                int[] visibleColIndex = new int[20];
                int[] tableColIndex = new int[20];
                float[] pixWidth = new float[20];

                foreach (DataColumn col in oDataTable.Columns)
                {
                    // j counts only columns that have a grid style, while i counts every table
                    // column; k counts those whose style width is above zero, so hidden columns
                    // keep their width.
                    if (oDataGrid.TableStyles[tableName].GridColumnStyles.Contains(col.ColumnName))
                    {
                        if (oDataGrid.TableStyles[tableName].GridColumnStyles[j].Width > 0)
                        {
                            visibleColIndex[k] = i;
                            tableColIndex[k] = j;
                            k = k + 1;
                        }
                        j = j + 1;
                    }
                    i = i + 1;
                }

                // Only the k slots filled above are measured and resized.
                Array.Resize(ref visibleColIndex, k);
                Array.Resize(ref tableColIndex, k);

                Font headerFont = oDataGrid.TableStyles[tableName].HeaderFont;
                k = 0;
                foreach (int index in tableColIndex)
                {
                    SizeF size = graphics.MeasureString(oDataGrid.TableStyles[tableName].GridColumnStyles[index].HeaderText, headerFont);
                    // size.Width * (1 + 2 / size.Width) equals size.Width + 2, a two-pixel margin.
                    // Example: a header 50 px wide gives 52.
                    pixWidth[k] = size.Width * (1.0F + (2.0F / size.Width));
                    k = k + 1;
                }
               
                foreach (DataRow row in oDataTable.Rows)
                {
                    k = 0;
                    // Deleted rows are skipped because reading their values throws; rows whose
                    // first field is DBNull are also left out of the measurement.
                    if (row.RowState != DataRowState.Deleted && row[0] != System.DBNull.Value)
                    {
                        object[] fieldArray = row.ItemArray;
                        i = 0;
                        // The field of each visible column is measured, in the order of the
                        // headers.
                        foreach (int iCol in visibleColIndex)
                        {
                            string text = fieldArray[iCol].ToString();
                            Font font = oDataGrid.Font;
                            SizeF size = graphics.MeasureString(text, font);
                            float currWidth = size.Width * (1.0F + (2.0F / size.Width));
                            if (pixWidth[k] < currWidth)
                            {
                                pixWidth[k] = currWidth;
                            }
                            k = k + 1;
                            i = i + 1;
                        }
                    }
                }
                k = 0;
                foreach (int index in tableColIndex)
                {
                    // The final width is rounded to whole pixels; the header width is the minimum
                    // because cell widths only replace it when they are larger.
                    oDataGrid.TableStyles[tableName].GridColumnStyles[index].Width = Convert.ToInt32(pixWidth[k]);
                    k = k + 1;
                }
                graphics.Dispose();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode permettant de recalculer la largeur des colonnes d'un datagrid, en fonction du contenu de la colonne et de son entête.
        /// </summary>
        /// <param name="oDataGrid">datagrid à paramétrer de type QUATEVIADataGrid</param>
        /// <param name="NbColumnAjoute">nombre de colonnes ajoutée de type Int</param>
        public void DataGridColumnAutoResize(ref DataGrid oDataGrid,int NbColumnAjoute)
        { 
            try
            {
                DataTable oDataTable;
                if (oDataGrid.DataSource.GetType() == typeof (DataTable))
                {
                    oDataTable = (DataTable) (oDataGrid.DataSource);                    
                }
                else if (oDataGrid.DataSource.GetType() == typeof (DataView))
                {
                    DataView oDataView = (DataView) (oDataGrid.DataSource);
                    oDataTable = oDataView.Table;
                }
                else if (oDataGrid.DataSource.GetType() == typeof (DataSet))
                {
                    DataSet oDataSet = (DataSet) (oDataGrid.DataSource);
                    oDataTable = oDataSet.Tables[oDataGrid.DataMember];
                }
                else
                {
                    throw new Exception("Type de données non reconnue dans la cs");
                }


                string tableName = oDataTable.TableName;

                Graphics graphics = oDataGrid.CreateGraphics();
                int i = 0;
                int j = 0;
                int k = 0;

                // Arrays are sized to the table's column count, so a grid with more columns than
                // the table or a negative NbColumnAjoute cannot fit here; the loops below index
                // them by position.
                int[] visibleColIndex = new int[oDataTable.Columns.Count];
                int[] tableColIndex = new int[oDataTable.Columns.Count];
                float[] pixWidth = new float[oDataTable.Columns.Count];
                float[] pixWidthCopy = new float[oDataTable.Columns.Count];

                foreach (DataColumn col in oDataTable.Columns)
                {
                    if (oDataGrid.TableStyles[tableName].GridColumnStyles.Contains(col.ColumnName))
                    {
                        if (oDataGrid.TableStyles[tableName].GridColumnStyles[j].Width > 0)
                        {
                            visibleColIndex[k] = i;
                            tableColIndex[k] = j;
                            k = k + 1;
                        }
                        j = j + 1;
                    }
                    i = i + 1;
                }

                // Only the k slots filled above are measured, rotated and resized.
                Array.Resize(ref visibleColIndex, k);
                Array.Resize(ref tableColIndex, k);
                Array.Resize(ref pixWidth, k);
                Array.Resize(ref pixWidthCopy, k);

                Font headerFont = oDataGrid.TableStyles[tableName].HeaderFont;
                k = 0;
                foreach (int index in tableColIndex)
                {
                    SizeF size = graphics.MeasureString(oDataGrid.TableStyles[tableName].GridColumnStyles[index].HeaderText, headerFont);
                    pixWidth[k] = size.Width * (1.0F + (2.0F / size.Width));
                    k = k + 1;
                }

                foreach (DataRow row in oDataTable.Rows)
                {
                    k = 0;
                    if (row.RowState != DataRowState.Deleted && row[0] != System.DBNull.Value)
                    {
                        object[] fieldArray = row.ItemArray;
                        i = 0;
                        // The field of each visible column is measured, in the order of the
                        // headers.
                        foreach (int iCol in visibleColIndex)
                        {
                            string text = fieldArray[iCol].ToString();
                            Font font = oDataGrid.Font;
                            SizeF size = graphics.MeasureString(text, font);
                            float currWidth = size.Width * (1.0F + (2.0F / size.Width));
                            if (pixWidth[k] < currWidth)
                            {
                                pixWidth[k] = currWidth;
                            }
                            k = k + 1;
                            i = i + 1;
                        }
                    }
                }

                // The copy keeps the measured widths intact while pixWidth is overwritten in place
                // by the rotation below.
                pixWidth.CopyTo(pixWidthCopy, 0);

                //déplacer les dernières colonne ajoutée me mettre la première
                {
                    int j1;
                    k = 0;
                    // Rotation of widths: with 5 widths and NbColumnAjoute = 2, copy indexes 3 and
                    // 4 move to positions 0 and 1, and indexes 0..2 move to positions 2..4. The
                    // added columns are thus sized as if they were first in the grid.
                    j1 = pixWidth.Length - NbColumnAjoute;
                    for (i = j1; i <= pixWidth.Length - 1; i++)
                    {
                        pixWidth[k] = pixWidthCopy[i];
                        k++;
                    }

                    k = NbColumnAjoute;
                    // Second half of the rotation; with NbColumnAjoute = 0 this copies every width
                    // back to its own index, leaving the order unchanged.
                    for(j1 = 0; j1 <= pixWidth.Length - NbColumnAjoute - 1;j1++)
                    {
                        pixWidth[k] = pixWidthCopy[j1];
                        k++;                            
                    }
                }

                //parametrer les dimmensions des colonnes
                k = 0;
                foreach (int index in tableColIndex)
                {
                    oDataGrid.TableStyles[tableName].GridColumnStyles[index].Width = Convert.ToInt32(pixWidth[k]);
                    k = k + 1;
                }
                graphics.Dispose();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region AccesBDD

        /// <summary>
        /// Méthode permettant de transformer un champs de la base en un champ comparable dans la requete
        /// </summary>
        /// <param name="chaine">champ de type string</param>
        /// <returns>champ de type string</returns>
        public string SQLChangeQuote(string chaine)
        {
            // Doubling single quotes keeps a value inside a SQL string literal, e.g. O'Neil
            // becomes O''Neil; null is returned as null.
            return (chaine == null) ? chaine : chaine.Replace("'", "''");
        }

        #endregion

        #region .Net

        /// <summary>
        /// Méthode permettant de mettre à jour la valeur de la case a cocher Afficher barre d'outils dans 
        /// menu affichage de la frm d'application
        /// </summary>
        /// <param name="AfficheParam">true affiche barre</param>
        public static void SaveAfficheParam(bool AfficheParam)
        {
            try
            {
                FICHSUP_PSY.Properties.Settings.Default.AfficheParam = AfficheParam;
                // Save writes the user setting to disk, so the choice is kept across runs.
                FICHSUP_PSY.Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        ///Méthode permettant de copier la référence dans le nouveau répertoire
        /// </summary>
        /// <param name="RepExe">Répertoire d'exécution</param>
        /// <param name="RepProfile">Répertoire userprofile</param>
        public void CopierRefVersNouveauRepertoire(string RepExe, string RepProfile)
        { 
            try
            {
                //Copier REF AMBU12 s'il existe
                if (Directory.Exists(RepExe + "REF" + ConfigurationSettings.AppSettings["VersionRefAmbupOam"]))
                {
                    // A profile folder that does not exist yet has nothing to delete.
                    _oMet.DeleteFolder(RepProfile + ConfigurationSettings.AppSettings["RepertoirePackRefAmbupOam"]);
                    Directory.CreateDirectory(RepProfile + ConfigurationSettings.AppSettings["RepertoirePackRefAmbupOam"]);
                    Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.CopierVersRepertoire(RepExe + "REF" + ConfigurationSettings.AppSettings["VersionRefAmbupOam"], RepProfile + ConfigurationSettings.AppSettings["RepertoirePackRefAmbupOam"]);
                }
                //Copier REF ANO12 s'il existe
                if (Directory.Exists(RepExe + "REF" + ConfigurationSettings.AppSettings["oVersionRefANO"]))
                {
                    _oMet.DeleteFolder(RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefANO"]);
                    Directory.CreateDirectory(RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefANO"]);
                    Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.CopierVersRepertoire(RepExe + "REF" + ConfigurationSettings.AppSettings["oVersionRefANO"], RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefANO"]);
                }
                //Copier REF_XPSY s'il existe
                if (Directory.Exists(RepExe + "REF_" + ConfigurationSettings.AppSettings["XRepPackRefExamenComptl"]))
                {
                    _oMet.DeleteFolder(RepProfile + ConfigurationSettings.AppSettings["XRepertoirePackRefExamenComptl"]);
                    Directory.CreateDirectory(RepProfile + ConfigurationSettings.AppSettings["XRepertoirePackRefExamenComptl"]);
                    Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.CopierVersRepertoire(RepExe + "REF_" + ConfigurationSettings.AppSettings["XRepPackRefExamenComptl"], RepProfile + ConfigurationSettings.AppSettings["XRepertoirePackRefExamenComptl"]);
                }
                //Copier REF_ZXPSY s'il existe
                if (Directory.Exists(RepExe + "REF" + ConfigurationSettings.AppSettings["oVersionRefZIP"]))
                {
                    _oMet.DeleteFolder(RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefZIP"]);
                    Directory.CreateDirectory(RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefZIP"]);
                    Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.CopierVersRepertoire(RepExe + "REF" + ConfigurationSettings.AppSettings["oVersionRefZIP"], RepProfile + ConfigurationSettings.AppSettings["oRepertoirePackRefZIP"]);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Méthode pour charger une combo box avec le fichier xml
        /// </summary>
        /// <param name="obj">Nom du composant à remplir</param>
        /// <param name="sChRef">Chemin d'accès au fichier</param>
        /// <param name="sNomTable">Nom de la table</param>
        /// <param name="DfltVwVal">Libellé à afficher</param>
        /// <param name="DfltVwDisp">Code correspondant au libellé</param>
        /// <param name="DfltVw">Critère de tri</param>
        /// <param name="bConcat">Vrai ou faux pour concaténer les deux colonnes en paramètres</param>
        public object LoadRefNewVersionFichSup(object obj, string sChRef, string sNomTable, string DfltVwVal, string DfltVwDisp, string DfltVw, bool bConcat)
        {
            try
            {
                FICHSUP_PSY.Format.XmlFormatter oCFmt; 
                oCFmt = new FICHSUP_PSY.Format.XmlFormatter();

                DataSet oDataSet = oCFmt.ReadXmlToDataset(sChRef);

                if (oDataSet == null) throw new System.NullReferenceException("Pas de datatset");

                DataTable dt = oDataSet.Tables[sNomTable];

                if (dt == null) throw new System.NullReferenceException("Il n'y a pas de table"); 

                // DfltVw is a DataView sort expression such as a column name with ASC or DESC;
                // null keeps the file order.
                if (DfltVw != null)
                {
                    dt.DefaultView.Sort = DfltVw;	
                }

                if (bConcat)
                {
                    // The joined column is named by concatenating both column names, e.g. Code +
                    // ListLib gives CodeListLib, and holds values like "12 - Label".
                    DataColumn col = new DataColumn(DfltVwVal + DfltVwDisp , Type.GetType("System.String"));// Nom de la colonne, type de la colonne - exemple Code + ListLib

                    dt.Columns.Add(col);
                    
                    foreach (DataRow oDataRow in dt.Rows)
                    {
                        oDataRow[DfltVwVal + DfltVwDisp] = oDataRow[DfltVwVal].ToString() + " - " + oDataRow[DfltVwDisp].ToString();
                    }

                }

                // The match is on the full type name.
                switch(obj.GetType().ToString())
                {
                    case "System.Windows.Forms.ComboBox":
                        System.Windows.Forms.ComboBox ocboBoxObj = (System.Windows.Forms.ComboBox) obj;
                        ocboBoxObj.DataSource = dt;
                        ocboBoxObj.ValueMember = DfltVwVal; 
                        if(bConcat == true)
                        {
                            ocboBoxObj.DisplayMember = DfltVwVal + DfltVwDisp;
                        }
                        else
                        {
                            ocboBoxObj.DisplayMember = DfltVwDisp;
                        }
                        if(ocboBoxObj == null) throw new System.NullReferenceException("Pas de liste"); 
                        return ocboBoxObj;
                    case "QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox":
                        QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox oQUATEVIAComboBox = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox) obj;
                        oQUATEVIAComboBox.DataSource = dt;
                        oQUATEVIAComboBox.ValueMember = DfltVwVal; 
                        if(bConcat == true)
                        {
                            oQUATEVIAComboBox.DisplayMember = DfltVwVal + DfltVwDisp;
                        }
                        else
                        {
                            oQUATEVIAComboBox.DisplayMember = DfltVwDisp;
                        }
                        if(oQUATEVIAComboBox == null) throw new System.NullReferenceException("Pas de liste"); 
                        return oQUATEVIAComboBox;
                    case "System.Windows.Forms.CheckedListBox":
                        System.Windows.Forms.CheckedListBox oCLbxObj = (System.Windows.Forms.CheckedListBox) obj; 
						
                        for(int i=0; i < dt.Rows.Count;i++)
                        {
                            // CheckedListBox items are built as "second column - first column" by
                            // position, so the query or file must list the code before the label.
                            oCLbxObj.Items.Add(dt.Rows[i].ItemArray[1].ToString() + " - " + dt.Rows[i].ItemArray[0].ToString());
                        }
                        if(oCLbxObj == null) throw new System.NullReferenceException("Pas de liste"); 
                        return oCLbxObj;
                    case "System.Data.DataTable":
                        return dt;
                    default :
                        throw new System.Exception("Composant inconnu");
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Méthode pour charger 2 combo box avec une table 
        /// </summary>
        /// <param name="CbxCode">Combobox Code</param>
        /// <param name="CbxLibelle">Combobox Libelle</param>
        /// <param name="sRequete">Requete SQL</param>
        /// <param name="Code">Nom du Code</param>
        /// <param name="Libelle">Nom du Libelle</param>
        public void Load2ComboBox(ref QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox CbxCode, ref QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox CbxLibelle, string sRequete ,string Code, string Libelle)
        {
            try
            {
                DataSet oDataSet = _oAccesBD.doREQ_SEL_DS(sRequete,"Table");

                if(oDataSet == null) throw new System.NullReferenceException("Pas de datatset"); 
                
                DataTable oDataTable = oDataSet.Tables[0];

                if(oDataTable == null) throw new System.NullReferenceException("Il n'y a pas de table"); 

                // The list is sorted through the table's view: a sorted combo box refuses a data
                // source. Both combos share one table, so selecting in one moves the other to the
                // same row.
                oDataTable.DefaultView.Sort = Code; //Trier la liste
                CbxCode.DataSource = oDataTable;
                CbxCode.ValueMember = Code;
                CbxCode.DisplayMember = Code;

                CbxLibelle.DataSource = oDataTable;
                CbxLibelle.ValueMember = CbxCode.ValueMember;
                CbxLibelle.DisplayMember = Libelle;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode pour charger une combo box avec une table 
        /// </summary>
        /// <param name="obj">Nom du composant à remplir</param>
        /// <param name="sRequete">Requete SQL</param>
        /// <param name="Code">Nom du Code</param>
        /// <param name="Libelle">Nom du Libelle</param>
        public object LoadRefBDFichSup(object obj, string sRequete, string Code, string Libelle)
        {
            try
            {
                System.Data.DataSet oDataSet = _oAccesBD.doREQ_SEL_DS(sRequete,"Table");

                if(oDataSet == null) throw new System.NullReferenceException("Pas de datatset"); 
                
                System.Data.DataTable Dt = oDataSet.Tables[0];

                if(Dt == null) throw new System.NullReferenceException("Il n'y a pas de table"); 

                // A query containing UNION is left unsorted so its own order is kept; a null Code
                // also leaves the order untouched.
                if(sRequete.IndexOf("UNION") == -1 && Code != null)
                {
                    Dt.DefaultView.Sort = Code;	
                }

                switch(obj.GetType().ToString())
                {
                    case "System.Windows.Forms.ComboBox":
                        System.Windows.Forms.ComboBox ocboBoxObj = (System.Windows.Forms.ComboBox) obj; 
                        ocboBoxObj.DataSource = Dt;
                        ocboBoxObj.ValueMember = Code;
                        ocboBoxObj.DisplayMember = Libelle;
                        if(ocboBoxObj == null) throw new System.NullReferenceException("Pas de liste"); 
                        return ocboBoxObj;
                    case "System.Windows.Forms.CheckedListBox":
                        System.Windows.Forms.CheckedListBox oCLbxObj = (System.Windows.Forms.CheckedListBox) obj; 
						
                        for(int i=0; i < Dt.Rows.Count;i++)
                        {
                            oCLbxObj.Items.Add(Dt.Rows[i].ItemArray[1].ToString() + " - " + Dt.Rows[i].ItemArray[0].ToString());
                        }
                        if(oCLbxObj == null) throw new System.NullReferenceException("Pas de liste"); 
                        return oCLbxObj;
                    case "System.Data.DataTable":
                        return Dt;
                    default :
                        throw new System.Exception("Composant inconnu");    
                }
            }
            catch
            {
                return null;
            }
        }

        public object LoadRefBDFichSupTest(object obj, string sRequete, string Code, string Libelle)
        {
            try
            {
                System.Data.DataSet oDataSet = _oAccesBD.doREQ_SEL_DS(sRequete, "Table");

                if (oDataSet == null) throw new System.NullReferenceException("Pas de datatset");

                System.Data.DataTable Dt = oDataSet.Tables[0];

                if (Dt == null) throw new System.NullReferenceException("Il n'y a pas de table");

                if (sRequete.IndexOf("UNION") == -1 && Code != null)
                {
                    Dt.DefaultView.Sort = Code;
                }

                switch (obj.GetType().ToString())
                {
                    case "System.Windows.Forms.ComboBox":
                        System.Windows.Forms.ComboBox ocboBoxObj = (System.Windows.Forms.ComboBox)obj;
                        ocboBoxObj.DataSource = Dt;
                        ocboBoxObj.ValueMember = Code;
                        ocboBoxObj.DisplayMember = Libelle;
                        if (ocboBoxObj == null) throw new System.NullReferenceException("Pas de liste");
                        // This variant returns the table rather than the combo box, so the caller
                        // gets the data that was bound.
                        return Dt;
                    case "System.Windows.Forms.CheckedListBox":
                        System.Windows.Forms.CheckedListBox oCLbxObj = (System.Windows.Forms.CheckedListBox)obj;

                        for (int i = 0; i < Dt.Rows.Count; i++)
                        {
                            oCLbxObj.Items.Add(Dt.Rows[i].ItemArray[1].ToString() + " - " + Dt.Rows[i].ItemArray[0].ToString());
                        }
                        if (oCLbxObj == null) throw new System.NullReferenceException("Pas de liste");
                        return oCLbxObj;
                    case "System.Data.DataTable":
                        return Dt;
                    default:
                        throw new System.Exception("Composant inconnu");
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Fichier

        /// <summary>
        /// Méthode qui sauvegarde un fichier de config dans le format sTC
        /// </summary>
        /// <param name="sList">Tableau de string contenant les données du fichier</param>
        /// <param name="bSTC">Sauvegarde en STC ou pas</param>
        public void SauvListFicCfg(string[] sList, bool bSTC)
        {
            try
            {
                string Donnees = "";

                // Lines are joined with CR LF between them and none after the last. An empty array
                // gives an empty string.
                foreach (string LigneDonnees in sList)
                {
                    if (Donnees != "")//on met les cr mais pas a la derniere ligne
                        Donnees = Donnees + (char)13 + (char)10;
                    Donnees = Donnees + LigneDonnees;
                }

                string sNomTable;
                if (bSTC)
                    sNomTable = "T_MooSTC";
                else
                    sNomTable = "T_MooCfg";

                _oTrtBD.CopieDataToBDD(sNomTable, Donnees);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode pour récupérer les infos d'un format de fichier
        /// </summary>
        /// <param name="sFic">Code du fichier</param>
        /// <param name="sNomRef">Nom du fichier xml du format</param>
        /// <param name="sNomTable">Nom de la table</param>
        /// <param name="sPKey">Nom de la clée primaire</param>
        public DataRow RechInfosFormat(string sFic, string sNomRef, string sNomTable, string sPKey)
        {
            try
            {
                FICHSUP_PSY.Format.XmlFormatter oCFmt; 
                oCFmt = new FICHSUP_PSY.Format.XmlFormatter();

                DataTable dt = oCFmt.ReadXmlToDatatable(sNomRef, sNomTable);

                DataColumn[] keys = new DataColumn[1];

                // A missing sPKey column makes keys[0] null, which throws when set as the primary
                // key; like a missing row, this is caught and the method returns null.
                keys[0] = dt.Columns[sPKey];

                dt.PrimaryKey = keys;

                DataRow row = dt.Rows.Find(sFic);
                if (row == null)
                {
                    throw new System.NullReferenceException("Pas d'enregistrement " + sFic + " trouvé");
                }
                return row;
            }
            catch 
            {
                return null;    
            }
        }

        #endregion

        #region Saisie

        /// <summary>
        /// Méthode pour tester la validité d'un fichier
        /// </summary>
        /// <param name="Dir">Code du fichier</param>
        /// <param name="Enr">Enregistrement à tester</param>
        public void SaisieValide(string Dir,string Enr)
        {
            try
            {
                string formatFic = _PathApplication + ConfigurationSettings.AppSettings["FormatOriFichSupPsy"];
                QUATEVIA.API.PP.UTILS.CCtrlFmtFic oFmtFic = new QUATEVIA.API.PP.UTILS.CCtrlFmtFic(Dir);

                // The check uses the format file beside the executable even when a working folder
                // is configured.
                if (!oFmtFic.ValidFmtEnr(Enr, formatFic)) throw new Exception(oFmtFic.MsgErr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode permettant de formater une valeur monétaire pour l'envoyer en bd
        /// </summary>
        /// <param name="sMontant">Montant</param>
        /// <returns>Montant formaté (ex:5€25 = 525)</returns>
        public string Montant(string sMontant)
        {
            try
            {
                string sReturn;

                // "." or an empty string gives "00". The non-short-circuit | evaluates both
                // comparisons, and a null amount does not match either test.
                if(sMontant == "." | sMontant == "")
                {
                    sReturn = "00";
                    return sReturn;
                }
                else
                {
                    sReturn = sMontant.ToString();

                    int index = sReturn.IndexOf(".");

                    if(index != -1)
                    {
                        sReturn = sMontant.Substring(0,index);
                        // Example: "5.2" gives "5" + "20" = "520", and "5" gives "500". Two
                        // decimals are kept, so "5.256" gives "525".
                        sReturn = sReturn + sMontant.Substring(index + 1,sMontant.Length - 1 - index).PadRight(2,'0').Substring(0,2);
                    }
                    else
                    {
                        sReturn = sReturn + "00";
                    }
                    return sReturn;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Méthode permettant de formater une valeur monétaire pour l'envoyer en bd, en choissant le nombre de valeurs après la virgule
        /// </summary>
        /// <param name="sMontant">Montant</param>
        /// <param name="NbAVirgule">Nombre de chiffres après la virgule</param>        
        /// <returns>Montant formaté (ex:5€25 = 525)</returns>
        public string Montant(string sMontant, int NbAVirgule)
        {
            try
            {
                string sReturn;

                if (sMontant == "." | sMontant == "")
                {
                    sReturn = "00";
                    return sReturn;
                }
                else
                {
                    sReturn = sMontant.ToString();

                    int index = sReturn.IndexOf(".");

                    if (index != -1)
                    {
                        sReturn = sMontant.Substring(0, index);
                        // With NbAVirgule = 3, "5.2" gives "5200" and "5" gives "5000".
                        sReturn = sReturn + sMontant.Substring(index + 1, sMontant.Length - 1 - index).PadRight(NbAVirgule, '0').Substring(0, NbAVirgule);
                    }
                    else
                    {
                        for(int i = 0; i < NbAVirgule; i++)
                        { 
                           sReturn = sReturn + "0";
                        }
                    }
                    return sReturn;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Méthode pour inverser une valeur monétaire pour l'afficher dans la grille
        /// </summary>
        /// <param name="smontant">Montant</param>
        /// <returns>Montant formaté (ex:525 = 5,25€)</returns>
        public string MaskMontant(string sMontant)
        {
            try
            {
                string sReturn;

                if(sMontant == "")
                {
                    sReturn = "0,00";
                }
                else
                {
                    // Example: "525" gives "5,25", and "5" gives "0,05".
                    sMontant = sMontant.PadLeft(3, '0');
                    sReturn = sMontant.Substring(0,sMontant.Length - 2);
                    sReturn = sReturn + "," + sMontant.Substring(sMontant.Length - 2,2);
                }
                
                return sReturn;
            }
            catch
            {
                return sMontant;
            }
        }

        /// <summary>
        /// Méthode pour inverser une valeur monétaire pour l'afficher dans la grille, en choissant le nombre de valeurs après la virgule
        /// </summary>
        /// <param name="smontant">Montant</param>
        /// <param name="NbAVirgule">Nombre de chiffres après la virgule</param>
        /// <returns>Montant formaté (ex:525 = 5,25€)</returns>
        public string MaskMontant(string sMontant, int NbAVirgule)
        {
            try
            {
                string sReturn;

                if (sMontant == "")
                {
                    // The empty case always gives two decimals, whatever NbAVirgule is.
                    sReturn = "0,00";
                }
                else
                {
                    sMontant = sMontant.PadLeft(NbAVirgule + 1, '0');
                    sReturn = sMontant.Substring(0, sMontant.Length - NbAVirgule);
                    sReturn = sReturn + "," + sMontant.Substring(sMontant.Length - NbAVirgule, NbAVirgule);
                }

                return sReturn;
            }
            catch
            {
                return sMontant;
            }
        }

        /// <summary> 
        /// Méthode pour paramétrer une valeur monétaire en fonction de consigne(1 seul trou qu virgule...)
        /// </summary>
        /// <param name="QUATEVIATextbox">Composant</param>
        /// <param name="e">KeyPressEventArgs</param>  
        /// <remarks>utilisé dans l'evenement TextBox_KeyPress</remarks>     
        public void Montant_KeyPress(QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox QUATEVIATextbox, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == '.')
                {
                    // A dot is replaced by sending a comma keystroke. The dot itself is then
                    // blocked by the digit test below, so only the comma reaches the box.
                    System.Windows.Forms.SendKeys.Send(",");
                }

                if (e.KeyChar == ',')
                {
                    // A comma is refused when one is already present after the first character, or
                    // when the box is empty, so the amount never starts with a comma.
                    if (QUATEVIATextbox.Text.IndexOf(",") > 0 || QUATEVIATextbox.Text == "")
                    {
                        e.Handled = true;
                    }
                }
                // Only digits, Backspace (8) and a comma pass; Enter is refused as a character but
                // turned into Tab below to move to the next field.
                if (!System.Char.IsDigit(e.KeyChar) &&  e.KeyChar != 8 && e.KeyChar != ',')
                {
                    e.Handled = true;
                }
                if (e.KeyChar == 13)
                {
                    System.Windows.Forms.SendKeys.Send("{TAB}");
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode pour paramétrer une valeur monétaire en fonction de consigne(valeurs après la virgule : 2 max)
        /// </summary>
        /// <param name="QUATEVIATextbox">Composant</param>
        /// <remarks>utilisée dans l'évènement LostFocus</remarks>     
        public void MontantIsValid(QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox QUATEVIATextbox)
        {
            try
            {
                int index = QUATEVIATextbox.Text.IndexOf(",");

                if (index != -1)
                {
                    // Only the count of digits after the comma is checked; the user is warned and
                    // focus returns to the box, but the text is not changed.
                    if (QUATEVIATextbox.Text.Substring(index + 1, QUATEVIATextbox.Text.Length - 1 - index).Length > 2)
                    {
                        MessageBox.Show("Le nombre de chiffres après la virgule est supérieur à 2.", "Erreur à la saisie",
                                         MessageBoxButtons.OK,
                                         MessageBoxIcon.Warning);
                        QUATEVIATextbox.Select();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode pour paramétrer une valeur monétaire en fonction de consigne(valeurs après la virgule : valeurs choisies)
        /// </summary>
        /// <param name="QUATEVIATextbox">Composant</param>
        /// <param name="NbAVirgule">Nombre de valeurs après la virgule</param>
        /// <remarks>utilisée dans l'évènement LostFocus</remarks>     
        public void MontantIsValid(QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox QUATEVIATextbox ,int NbAVirgule)
        {
            try
            {
                string message = "";

                int index = QUATEVIATextbox.Text.IndexOf(",");

                if (index != -1)
                {
                    if (QUATEVIATextbox.Text.Substring(index + 1, QUATEVIATextbox.Text.Length - 1 - index).Length > NbAVirgule)
                    {
                        // The message shows NbAVirgule zeros, e.g. 3 gives "000", rather than the
                        // number itself.
                        for (int i = 0; i < NbAVirgule; i++)
                        {
                            message = message + "0";
                        }
                        MessageBox.Show("Le nombre de chiffres après la virgule est supérieur à " + message, "Erreur à la saisie",
                                         MessageBoxButtons.OK,
                                         MessageBoxIcon.Warning);
                        QUATEVIATextbox.Select();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Méthode pour gérer les touches clavier autorisées de l'utilisateur(Valeurs numériques et Suppr)
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>  
        /// <remarks>utilisé dans l'evenement TextBox_KeyPress</remarks>     
        public void Number_KeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                // IsNumber also accepts other Unicode numeric characters, not only 0 to 9;
                // Backspace (8) is kept for editing.
                if (!System.Char.IsNumber(e.KeyChar) && e.KeyChar != 8 )
                {
                    e.Handled = true;
                }
                if (e.KeyChar == 13)
                {
                    System.Windows.Forms.SendKeys.Send("{TAB}");
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
