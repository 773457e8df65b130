/*
 * Provides the business helpers behind the application's forms: period and date conversions,
 * folder handling, binding XML reference tables to list controls, building DataGrid column styles,
 * processing fixed-width text files, writing log reports and reading parameters from the database.
 * The fixed-width steps all work the same way: a format table read through XmlFormatter gives
 * field sizes, and those sizes set how lines are cut (DecoupFic) or where a date is read from each
 * line (CompParamFic). The period stored in the database parameters CLOT_TRIM and CLOT_ANNEE goes
 * through TrPeriodeToDate to become a date range, both for date filtering and for the log header
 * written by Cartouche. The access object passed to the constructor is the only shared state, used
 * by the parameter lookups and the duplicate-key check.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;

using FICHSUP_PSY.Format;

namespace FICHSUP_PSY.metier {
    /// <summary>
    /// CMetier.
    /// </summary>
    public class CMetier {
        /// <summary>
        /// Database access object supplied by the caller. Both RechBDDParamByNom overloads and
        /// bRechKeyExList query through it, while TestUnicite creates its own AccesBD instance.
        /// </summary>
        private QUATEVIA.API.PP.UTILS.BD.AccesBD da;

        /// <summary>
        /// The object is stored as given with no null check, so a null only shows up when a query
        /// method runs.
        /// </summary>
        public CMetier(QUATEVIA.API.PP.UTILS.BD.AccesBD oAccesBD) {

            da = oAccesBD;


        }

        /// <summary>
        /// Uses Convert.ToInt64, so any value inside the 64-bit range counts, surrounding spaces
        /// are accepted and a null string converts to 0. A value out of range such as
        /// "99999999999999999999" throws OverflowException, which is caught and gives false.
        /// </summary>
        public bool IsInteger(string Valeur) {

            try {
                Convert.ToInt64(Valeur);
                return true;
            } catch (Exception) {
                return false;

            }
        }

        /// <summary>
        /// Uses string ==, an exact case-sensitive match. A null list, a null value or an empty
        /// list all give false.
        /// </summary>
        public bool bCompListe(string Val, string[] Liste) {

            if (Liste == null) return false;
            if (Val == null) return false;
            for (int i = 0; i < Liste.Length; i++) {
                if (Val == Liste[i]) return true;
            }
            return false;
        }


        /// <summary>
        /// Index 0 is always 1 January, so each period runs from the start of the year. For period
        /// "2" with separator "/" the result is "01/01/&lt;year&gt;" and "30/06/&lt;year&gt;".
        /// </summary>
        public string[] TrPeriodeToDate(string sPer, string sAnnee, string sep = null) {
            string[] sDate = new string[2];

            // A null separator gives the eight-character DDMMYYYY form, which StringToDate reads
            // in its eight-character case.
            if (sep == null) sep = "";
            sDate[0] = "01" + sep + "01" + sep + sAnnee;

            // "ET" shares the year-end bound with quarter "4". Any other value, including null,
            // reaches the default branch and throws.
            switch (sPer) {
                case "1": // Premier trimestre
                    sDate[1] = "31" + sep + "03" + sep + sAnnee;
                    break;

                case "2": // Deuxime trimestre
                    sDate[1] = "30" + sep + "06" + sep + sAnnee;
                    break;

                case "3": // Troisime trimestre
                    sDate[1] = "30" + sep + "09" + sep + sAnnee;
                    break;

                case "4": // Quatrime trimestre
                case "ET": // Etablissement termin
                    sDate[1] = "31" + sep + "12" + sep + sAnnee;
                    break;

                default:
                    throw new Exception("La période est incorrecte");
            }
            return sDate;
        }

        /// <summary>
        /// Deletes recursively. A folder that is already missing counts as success, and a
        /// SecurityException gives false. Other errors, such as a locked file or missing rights,
        /// pass through to the caller.
        /// </summary>
        public bool DeleteFolder(string sFolderPath) {

            try {
                System.IO.Directory.Delete(sFolderPath, true);
            } catch (System.IO.DirectoryNotFoundException) {

            } catch (System.Security.SecurityException) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders and does nothing when the folder
        /// already exists. The catch clauses match those in DeleteFolder.
        /// </summary>
        public bool CreateFolder(string sFolderPath) {

            try {
                System.IO.Directory.CreateDirectory(sFolderPath);
            } catch (System.IO.DirectoryNotFoundException) {

            } catch (System.Security.SecurityException) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties a folder by deleting it and creating it again. The boolean results of both
        /// helpers are not checked here.
        /// </summary>
        public void ReinitDir(string sDir) {
            if (System.IO.Directory.Exists(sDir)) {
                DeleteFolder(sDir);
            }
            CreateFolder(sDir);
        }

        //Vrifier que le path nest pas celui du rpertoire d'excution
        //FT1.2.374&379
        /// <returns>false si cest celui de lapplication, true si cest pas celui de lapplication</returns>
        public bool isThePathCorrect(string sFilePath, string sPathApplication) {

            // Plain case-sensitive prefix test on the two strings. A null sFilePath throws.
            if (sFilePath.StartsWith(sPathApplication)) {
                return false;
            } else {
                return true;
            }
        }

        #region Transfo format des dates
        /// <summary>
        /// Reads day-first dates by length. Six characters is DDMMYY, with the two-digit year
        /// widened by the invariant calendar. Eight is DDMMYYYY. Ten is DD?MM?YYYY. Any other
        /// length throws ArgumentException. Non-digits throw FormatException, and an impossible day
        /// or month throws from the DateTime constructor.
        /// </summary>
        public DateTime StringToDate(string sDate) {
            char[] toDelimiters = new char[] { '/', '-' };
            DateTime dDate = new DateTime();

            switch (sDate.Length) {
                case 6:
                    dDate = new DateTime(System.Globalization.CultureInfo.InvariantCulture.Calendar.ToFourDigitYear(Convert.ToInt32(sDate.Substring(4, 2))), Convert.ToInt32(sDate.Substring(2, 2)), Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                case 8:
                    // Trim only removes '/' or '-' at the ends, so plain eight-digit input is
                    // unchanged.
                    sDate = sDate.Trim(toDelimiters);
                    dDate = new DateTime(Convert.ToInt32(sDate.Substring(4, 4)), Convert.ToInt32(sDate.Substring(2, 2)), Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                case 10:
                    // The characters at positions 2 and 5 are skipped, not checked, so
                    // "dd/mm/yyyy" and "dd-mm-yyyy" both parse.
                    dDate = new DateTime(Convert.ToInt32(sDate.Substring(6, 4)), Convert.ToInt32(sDate.Substring(3, 2)), Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                default:
                    throw new ArgumentException("La date [" + sDate + "] n'est pas dans un format valide", sDate);
            }
            return dDate;
        }

        /// <summary>
        /// Inclusive range test. A badly formatted string throws instead of returning false, and
        /// CompParamFic counts that case separately.
        /// </summary>
        public bool ValidDate(string sDateDeb, string sDateFin, string sDateValid) {
            DateTime dDateModDeb = StringToDate(sDateDeb);
            DateTime dDateModFin = StringToDate(sDateFin);
            DateTime dDateValidOri = StringToDate(sDateValid);

            if (dDateValidOri >= dDateModDeb) {
                if (dDateValidOri <= dDateModFin) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }

        #endregion

        #region Transfo du trimestre precedant
        /// <summary>
        /// Returns "quarter/year" for the quarter before the one given. For year N, "ET" and "1"
        /// give "4/N-1", "3" gives "2/N", and "4" gives "4/N" unchanged.
        /// </summary>
        public string CalculTrimPrec(string trim, string an) {
            string nTrim = "";
            // A non-numeric year or period gives null rather than an exception. A numeric period
            // outside 1-4, such as "5", passes this check and reaches the default branch, which
            // also returns null.
            if (!IsInteger(an)) {
                return null;
            }

            if (trim != "ET" && !IsInteger(trim)) {
                return null;
            }

            switch (trim) {
                case "ET":
                case "1":
                    nTrim = "4" + "/" + Convert.ToString(Convert.ToInt32(an) - 1);
                    break;
                case "2":
                case "3":
                    nTrim = Convert.ToString(Convert.ToInt32(trim) - 1) + "/" + an;
                    break;
                case "4":
                    nTrim = trim + "/" + an;
                    break;
                default:
                    return null;
            }

            return nTrim;
        }

        #endregion

        /// <summary>
        /// Only the folder's existence is checked. The listed files are joined to the folder with a
        /// backslash and are not checked one by one.
        /// </summary>
        public string[] RecupListDllEtExe(string sPathApp) {
            if (System.IO.Directory.Exists(sPathApp)) {

                string[] sListPath = new string[] {
				//Excutable(s)
				sPathApp + @"\FICHSUP-PSY.exe",
				sPathApp + @"\INFOCENTR.exe",
				sPathApp + @"\Quatevia.ePOP3Client.exe",
				//Composants
				sPathApp + @"\atihutils.dll",
				sPathApp + @"\QUATEVIA.API.PP.UTILS.BD.dll",
				sPathApp + @"\ChargementLib.dll",
				sPathApp + @"\ComQuatevia.dll",
				sPathApp + @"\factory.dll",
				sPathApp + @"\Google.GData.Client.dll",
				sPathApp + @"\Google.GData.Extensions.dll"
				};
                return sListPath;

            } else {
                throw new Exception("Le dossier de lapplication [" + sPathApp + "] nexiste pas sur le poste.");
            }
        }


        //FT 1.2.1063
        public object LoadRef(object obj, string sChRef, string sNomTable, bool bConcat) {

            //Modif rglements pour chercher fichier de format dans le dossier format au lieu de Conf
            XmlFormatter Fmt = new XmlFormatter();
            // Reads the XML file sChRef into a DataSet, takes table sNomTable and binds it to a
            // ComboBox only. It uses the fixed columns "Code" and "Libell".
            DataSet DS = Fmt.ReadXmlToDataset(sChRef);
            if (DS == null) throw new System.NullReferenceException("Table n'existe pas dans le dataset");

            DataTable Dt = DS.Tables[sNomTable];
            if (Dt == null) throw new System.NullReferenceException("table n'existe pas dans le dataset");


            // The sort applies to DefaultView, which is what the combo shows when bound to the
            // table, so items appear ordered by Code.
            Dt.DefaultView.Sort = "Code";

            //Si on doit cumuler 2 champs (Code temp -> libell)	//FT 1.2.949
            if (bConcat) {
                DataColumn colComboTxt;
                colComboTxt = new DataColumn("COMBOTXT", Type.GetType("System.String"));
                Dt.Columns.Add(colComboTxt);
                foreach (DataRow Dr in Dt.Rows) {
                    // Builds display text as "Code - Libell". For example, Code "01" and Libell
                    // "Nord" give "01 - Nord".
                    Dr["COMBOTXT"] = Dr["Code"].ToString() + " - " + Dr["Libell"].ToString();
                }
            }

            // Matches the exact runtime type name, so a class derived from ComboBox falls to the
            // default case and throws.
            switch (obj.GetType().ToString()) {

                case "System.Windows.Forms.ComboBox":
                    ComboBox tCombo = (ComboBox)obj;
                    // After DataSource is set, ValueMember and DisplayMember must name columns of
                    // Dt, or setting them throws.
                    tCombo.DataSource = Dt;
                    tCombo.ValueMember = "Code";

                    if (bConcat) {
                        tCombo.DisplayMember = "COMBOTXT";
                    } else {
                        tCombo.DisplayMember = "Libell";
                    }

                    if (tCombo == null) throw new System.NullReferenceException("Fonction LoadRef, Combo non valide, Ne peut pas tre NULL");
                    return tCombo;
                default: throw new Exception("conversion en CheckedListBox ou combo impossible");
            }

        }

        /// <summary>
        /// More general overload. The caller picks the value column, the display column and an
        /// optional DataView sort expression such as "Code DESC", and CheckedListBox is also
        /// accepted.
        /// </summary>
        public object LoadRef(object obj, string sChRef, string sNomTable, string DfltVwVal, string DfltVwDisp, string DfltVw) {

            XmlFormatter Fmt = new XmlFormatter();
            DataSet DS = Fmt.ReadXmlToDataset(sChRef);
            if (DS == null) throw new System.NullReferenceException("Table n'existe pas dans le dataset");

            DataTable Dt = DS.Tables[sNomTable];
            if (Dt == null) throw new System.NullReferenceException("table n'existe pas dans le dataset");

            // A null sort expression leaves the rows in file order.
            if (DfltVw != null) { Dt.DefaultView.Sort = DfltVw; }

            switch (obj.GetType().ToString()) {

                case "System.Windows.Forms.ComboBox":
                    ComboBox tCombo = (ComboBox)obj;
                    tCombo.DataSource = Dt;
                    tCombo.ValueMember = DfltVwVal;
                    tCombo.DisplayMember = DfltVwDisp;
                    return tCombo;

                case "System.Windows.Forms.CheckedListBox":
                    CheckedListBox tCLB = (CheckedListBox)obj;
                    tCLB.DataSource = Dt;
                    tCLB.ValueMember = DfltVwVal;
                    tCLB.DisplayMember = DfltVwDisp;
                    return tCLB;

                default: throw new Exception("conversion en CheckedListBox ou combo impossible");
            }


        }

        /// <summary>
        /// Checks the juridique code first, then the geographic code, the period and the year. It
        /// then returns text such as "FINESS Juridique : x;FINESS Gographique : y;" followed by the
        /// period wording and its date range.
        /// </summary>
        public string AffParam(string sFinessG, string sFinessJ, string sTrimestre, string sAnnee) {
            XmlFormatter fmt = new XmlFormatter();
            string strMessage = "";

            try {
                // Only a FormatException is wrapped with a message naming the code. Other
                // exception types from VerifFmtFiness pass through unchanged.
                fmt.VerifFmtFiness(sFinessJ);
            } catch (FormatException fe) {
                throw new Exception("Le FINESS juridique n'est pas valide " + Environment.NewLine + fe.Message);
            }

            try {
                fmt.VerifFmtFiness(sFinessG);
            } catch (FormatException fe) {
                throw new Exception("Le FINESS gographique n'est pas valide " + Environment.NewLine + fe.Message);
            }

            // A value made only of spaces counts as missing.
            if (sTrimestre == null || sTrimestre.Trim() == "") {
                throw new Exception("La période n'est pas saisie");
            }

            if (sAnnee == null || sAnnee.Trim() == "") {
                throw new Exception("L'anne n'est pas saisie");
            }

            strMessage = strMessage + "FINESS Juridique : ";
            strMessage = strMessage + sFinessJ + ";";
            strMessage = strMessage + "FINESS Gographique : ";
            strMessage = strMessage + sFinessG + ";";

            // Both values are already known to be non-empty at this point.
            if (sTrimestre != "" && sAnnee != "") {
                // TrPeriodeToDate throws on any period other than 1-4 or "ET" before the switch
                // runs. For "3" the text ends "( du : 01/01/<year> au : 30/09/<year> )".
                string[] sDate = TrPeriodeToDate(sTrimestre, sAnnee, "/");

                switch (sTrimestre) {
                    case "1":
                        strMessage = strMessage + "Du 1er trimestre de l'anne ";
                        strMessage = strMessage + sAnnee + " ( du : ";
                        strMessage = strMessage + sDate[0] + " au : ";
                        strMessage = strMessage + sDate[1] + " ) " + Environment.NewLine;
                        break;

                    case "2":
                        strMessage = strMessage + "Du 2me trimestre de l'anne ";
                        strMessage = strMessage + sAnnee + " ( du : ";
                        strMessage = strMessage + sDate[0] + " au : ";
                        strMessage = strMessage + sDate[1] + " ) " + Environment.NewLine;
                        break;

                    case "3":
                        strMessage = strMessage + "Du 3me trimestre de l'anne ";
                        strMessage = strMessage + sAnnee + " ( du : ";
                        strMessage = strMessage + sDate[0] + " au : ";
                        strMessage = strMessage + sDate[1] + " ) " + Environment.NewLine;
                        break;

                    case "4":
                        strMessage = strMessage + "Du 4me trimestre de l'anne ";
                        strMessage = strMessage + sAnnee + " ( du : ";
                        strMessage = strMessage + sDate[0] + " au : ";
                        strMessage = strMessage + sDate[1] + " ) " + Environment.NewLine;
                        break;

                    case "ET":
                        strMessage = strMessage + "De l'Anne ";
                        strMessage = strMessage + sAnnee + " ( du : ";
                        strMessage = strMessage + sDate[0] + " au : ";
                        strMessage = strMessage + sDate[1] + " ) " + Environment.NewLine;
                        break;
                    default:
                        throw new NullReferenceException("La priode n'est pas valide");
                }
            }

            return strMessage;
        }

        //Rajout des largeurs automatiques
        public DataGrid AjoutDataGridTableStyle(string sPathApp, DataGrid dtGrid, string sNomRefFic, string sNomTableRefFic,
            string sNomRefFmt, string sNomTableRefFmt, DataTable dt, int[] numcol,
            int iIndexFic, int ipostype, int iPosNomRef, string sNomPrimaryKey) {

            // Builds one DataGridTableStyle for dt. Row iIndexFic, column ipostype of the config
            // table decides the headers: "1" means raw column names, and anything else means names
            // from column iPosNomRef of the format table, matched by row index. numcol lists the
            // column indexes to hide, or holds -1 to show all.
            XmlFormatter fmt = new XmlFormatter();
            string[] s = null;

            // A null grid or null table returns null without changing the grid. numcol must hold
            // at least one element because numcol[0] is read below.
            if (dtGrid == null) return null;

            DataGridTableStyle TableStyle = new DataGridTableStyle();
            if (dt == null) return null;

            // Lecture du fichier de config du type d'enregistrement correspondant au fichier
            DataTable dtFic = fmt.ReadXmlToDatatable(sNomRefFic, sNomTableRefFic); //CCAM

            if (dtFic == null) throw new System.NullReferenceException("Le fichier de config est introuvable" + sNomRefFic);

            // Lecture du fichier de méta du fichier contenant la description des colonnes
            DataTable dtFmt = fmt.ReadXmlToDatatable(sNomRefFmt, sNomTableRefFmt);

            if (dtFmt == null) throw new System.NullReferenceException("Le fichier de format est introuvable " + sNomRefFmt);

            string sAffNomCol = "";

            //// checher si on utilise les CIM et si lidentifiant dans le fichier de config est valide
            if ((sAffNomCol = dtFic.Rows[iIndexFic][ipostype].ToString()) == null) { //CIM
                throw new System.NullReferenceException("Le fichier de config " + sNomRefFic + " n'est pas valide");
            }
            // When headers come from the format table, column i takes s[i]. The format table rows
            // must therefore follow dt's column order and be at least as many as its columns.
            // Column 0 always keeps its own name.
            if (sAffNomCol != "1") {
                s = RecupListNomChamps(dtFmt, iPosNomRef);  // Rcuprer les noms du champs pour l'affichage !
            }

            TableStyle.MappingName = dt.TableName;

            int j = 0;
            int iTaillColVisible = 0;

            // A first element of -1 means no column is hidden.
            if (numcol[0] == -1) {
                iTaillColVisible = dt.Columns.Count;
                for (int i = 0; i < dt.Columns.Count; i++) {
                    DataGridTextBoxColumn dtbc = new DataGridTextBoxColumn();
                    dtbc.MappingName = dt.Columns[i].ColumnName;

                    if (sAffNomCol == "1" || i == 0) {
                        dtbc.HeaderText = dt.Columns[i].ColumnName;
                    } else {
                        dtbc.HeaderText = s[i];
                    }

                    TableStyle.GridColumnStyles.Add(dtbc);
                }
            } else {
                // Assumes distinct, in-range indexes. For example, 6 columns with numcol {0, 3}
                // give 4 visible styles.
                iTaillColVisible = dt.Columns.Count - numcol.Length;
                for (int i = 0; i < dt.Columns.Count; i++) {
                    // The break leaves j below numcol.Length only when i is listed. So j reaching
                    // the length means column i is kept.
                    for (j = 0; j < numcol.Length; j++) {
                        if (i == numcol[j]) {
                            break;
                        }
                    }

                    if (j >= numcol.Length) {
                        DataGridTextBoxColumn dtbc = new DataGridTextBoxColumn();
                        dtbc.MappingName = dt.Columns[i].ColumnName;
                        if (sAffNomCol == "1" || i == 0) {  //CIM
                            dtbc.HeaderText = dt.Columns[i].ColumnName;
                        } else {
                            dtbc.HeaderText = s[i];
                        }

                        TableStyle.GridColumnStyles.Add(dtbc);
                    }
                }
            }

            // The style must be on the grid before sizing, because AutoSizeCol looks it up by
            // dt.TableName, the MappingName set above.
            dtGrid.TableStyles.Clear();
            dtGrid.TableStyles.Add(TableStyle);

            // i counts visible column styles, not dt column indexes.
            for (int i = 0; i < iTaillColVisible; i++) {
                if (i == 0) {
                    // The key column is hidden by giving it zero width, and only when it is the
                    // first visible style and its header equals sNomPrimaryKey.
                    if (TableStyle.GridColumnStyles[i].HeaderText == sNomPrimaryKey) {
                        TableStyle.GridColumnStyles[i].Width = 0;
                    }
                } else {

                    //FT 1.2.1055: Largeur Auto si pas de taille en paramtre dans xml 
                    dtGrid = AutoSizeCol(i, dtGrid, dt.TableName, iTaillColVisible - 1);
                    // AutoSizeCol returns early when the grid's own table has no rows, so empty
                    // tables get an even share instead. For example, a grid 600 wide with 4
                    // visible styles gives 600 / 3 = 200 for each style after the first.
                    if (dt.Rows.Count < 1) {
                        TableStyle.GridColumnStyles[i].Width = dtGrid.Width / (iTaillColVisible - 1);
                    }
                }
            }

            return dtGrid;
        }

        //Rajout des largeurs automatiques
        public DataGrid AutoSizeCol(int col, DataGrid dataGrid1, string nomtable, int nbcol) {
            // Integer division happens before the float conversion: width 610 over 4 columns gives
            // 152. nbcol must not be 0, or the division throws DivideByZeroException.
            float width = dataGrid1.Width / nbcol;

            // The grid's DataSource must be a DataTable itself. A DataView or DataSet fails this
            // cast.
            int nbrows = ((DataTable)dataGrid1.DataSource).Rows.Count;

            // si le datagrid est vide, c'est pas la peine d'aller plus loin.
            if (nbrows < 1)
                return dataGrid1;

            // Reading Handle creates the window handle if it does not exist yet. The Graphics
            // object is released after measuring.
            Graphics g = Graphics.FromHwnd(dataGrid1.Handle);
            StringFormat fmt = new StringFormat(StringFormat.GenericTypographic);

            for (int i = 0; i < nbrows; i++) {
                // Measures each cell of the column with a 500-pixel layout width, so longer text
                // wraps there. The column grows to its widest cell but never below the even share.
                SizeF sz = g.MeasureString(dataGrid1[i, col].ToString(), dataGrid1.Font, 500, fmt);

                if (sz.Width > width) {
                    width = sz.Width;
                }
            }

            g.Dispose();
            // Adds 8 pixels of padding. A widest cell of 123.4 becomes 123 + 8 = 131.
            dataGrid1.TableStyles[nomtable].GridColumnStyles[col].Width = (int)width + 8;
            return dataGrid1;
        }

        public string EcritTitre(string sNomApp, string Finess, string Annee, string Trimestre, string sVersion) {

            string strTitle = "";

            // Empty strings are rejected here with NullReferenceException. An invalid period then
            // throws from TrPeriodeToDate.
            if (Finess == "" || Finess == null) throw new NullReferenceException("La FINESS est incorrecte");
            if (Trimestre == "" || Annee == "") throw new NullReferenceException("La priode et l'anne ne sont pas compltes");

            string[] s = TrPeriodeToDate(Trimestre, Annee, "/");

            // Title format is "name - Vers version - finess - start end", with "/" separators in
            // the dates.
            strTitle = sNomApp + " - Vers " + sVersion + " - " + Finess + " - " + s[0] + " " + s[1];


            if (Trimestre == "ET") {
                strTitle = strTitle + " (   termin )";
            }

            return strTitle;
        }

        //creation dun fic avec un no de sequence unique par ligne
        public void AjoutNumSeq(string sFicIn, string sFicOut) {
            //mise en place du stream
            // si le fichier existe ... il est detruit, si il nexiste pas, il est cr
            StreamReader sr = new StreamReader(sFicIn, Encoding.Default);
            // Copies sFicIn to sFicOut, overwriting it, and prefixes each line with a counter
            // starting at 1, padded to eight digits, then a space. The third line "abc" becomes
            // "00000003 abc". PadLeft never truncates, so counts past eight digits just get
            // longer.
            StreamWriter monStreamWriterPGM2;
            try {
                // If opening the output fails, the reader is closed before rethrowing so the input
                // file is not left open.
                monStreamWriterPGM2 = new StreamWriter(sFicOut, false, System.Text.Encoding.Default);
            } catch {
                sr.Close();
                throw;
            }
            int i = 0;
            string r = String.Empty;
            try {
                while ((r = sr.ReadLine()) != null) {
                    i++;
                    // ecrit en sortie les parametres dans l'ordre de la liste
                    monStreamWriterPGM2.WriteLine(@"{0} {1}", i.ToString().PadLeft(8, '0'), r);
                }
            } catch (Exception e) {
                // Callers receive a plain Exception carrying the original message and inner
                // exception.
                throw new Exception(e.Message, e.InnerException);
            } finally {
                sr.Close();
                monStreamWriterPGM2.Close();
            }
        }


        /// <summary>
        /// Copies each line of sFileNameSrc to sFileNameDest cut to the total record length from
        /// the format table. Blank lines and short lines are counted KO and skipped. The report is
        /// then written to the file named by sNomLog, recreating it with the header block.
        /// </summary>
        public void DecoupFic(string sPathApp, string sNomProduit, string sFileNameSrc, string sFileNameDest,
            string sNomLog, string sNomRef, string sNomTable, string sChampRef,
            out int iNbLu, out int iNbOK, out int iNbKO) {

            long lTailleTotale;
            XmlFormatter fmt = new XmlFormatter();
            string sData = "";
            string sErreur = "";
            string s = "Le fichier na pas t trouv ou la configuration du chemin du fichier dans le fichier webLink.Config est incorrecte.";

            iNbLu = 0;
            iNbOK = 0;
            iNbKO = 0;

            DataTable dtable = fmt.ReadXmlToDatatable(sNomRef, sNomTable); ////"RUM"       // 2) Taille du header

            if (dtable == null) {
                throw new System.NullReferenceException("Le fichier de config est incorrect" + sNomRef);
            }

            // Sums the numeric cells of column sChampRef. Sizes 9, 2 and 15 plus one non-numeric
            // row give 26, so a 30-character line is written as its first 26 characters and a
            // 20-character line is KO.
            lTailleTotale = RecupTailleTotale(dtable, sChampRef);

            // Repreage de l'indicateur de longueur variable dans le nom du fichier
            RecupValNumChamp(dtable, "090111", s, sChampRef);

            StreamReader sr = new StreamReader(sFileNameSrc, Encoding.Default);
            StreamWriter sw;
            try {
                sw = new StreamWriter(sFileNameDest, false, System.Text.Encoding.Default);
            } catch {
                sr.Close();
                throw;
            }
            try {
                while ((sData = sr.ReadLine()) != null) {
                    iNbLu = iNbLu + 1;
                    // Lines made only of spaces count as blank. Lines longer than the record
                    // length are shortened, not rejected.
                    if (sData.Trim() == "") {
                        iNbKO = iNbKO + 1;
                        sErreur = sErreur + "[ Erreu Ligne : " + iNbLu + " ] Ligne Vide [" + System.Environment.NewLine;
                        sErreur = sErreur + sData + "]" + System.Environment.NewLine;
                    } else if (sData.Length >= lTailleTotale) {
                        iNbOK = iNbOK + 1;
                        sw.WriteLine(sData.Substring(0, (int)lTailleTotale));
                    } else {
                        iNbKO = iNbKO + 1;
                        sErreur = sErreur + "[ Erreur Ligne : " + iNbLu + " ] Taille incorrecte[" + sData + System.Environment.NewLine;
                    }
                }

            } catch (Exception) {
                // Any failure in the loop becomes a generic message naming the source file.
                // Because out parameters write straight to the caller's variables, those keep the
                // counts reached so far.
                throw new Exception("Impossible douvrir le fichier " + sFileNameSrc);

            } finally {
                sr.Close();
                sw.Close();
            }

            // The report is built after both streams are closed. The error detail section appears
            // only when at least one line was KO.
            string sRes = "";
            sRes = sRes + "Fichier decoup par Rgles et Contrles" + System.Environment.NewLine;
            sRes = sRes + "Productions de fichiers normaliss XML ";//FT 1.2.1070
            sRes = sRes + "pour " + sFileNameDest + System.Environment.NewLine;
            sRes = sRes + "A partir de " + sFileNameSrc + System.Environment.NewLine;
            sRes = sRes + System.Environment.NewLine;
            sRes = sRes + "Total Lignes traites : " + iNbLu + System.Environment.NewLine;
            sRes = sRes + "Total Lignes OK : " + iNbOK + System.Environment.NewLine;
            sRes = sRes + "Total Lignes KO : " + iNbKO + System.Environment.NewLine;
            sRes = sRes + System.Environment.NewLine;
            if (iNbKO > 0) {
                sRes = sRes + "Dtail des erreurs : ";
                sRes = sRes + "+++++++++++++++++++++++++++++++++++++++++++" + System.Environment.NewLine;
                sRes = sRes + System.Environment.NewLine;
                sRes = sRes + sErreur + System.Environment.NewLine;
            }

            // FT 1.2.269 Enregistrer les rsultats du dcoupage
            this.EcritFichierLog(sPathApp, sNomProduit, sNomLog, true, false, false, sRes);
        }

        /// <summary>
        /// Keeps only the lines whose date field falls inside the closing period from the database,
        /// running from 1 January to the end of CLOT_TRIM in CLOT_ANNEE. The date's position and
        /// length come from the format table. Results are appended to the log file sNomLog.
        /// </summary>
        public void CompParamFic(string sPathApp,
            string sFileNameSrc, string sFileNameDest,
            string sNomLog, string sNomProduit, string sNomRef, string sNomTable,
            string sKeyChamp, string sValChamp, string sVarTaillChamp,
            out int iNbLu, out int iNbOK, out int iNbKO, bool bAffCart) {

            XmlFormatter fmt = new XmlFormatter();
            string sData = "";
            string sErreur = "";
            iNbLu = 0;
            iNbOK = 0;
            iNbKO = 0;

            //A recuprer dans config
            string sNomChUSER = "TIC_USER";
            string sNomChPASSWORD = "TIC_PASSWORD";

            /*DECLARATION DE LA PERIODE */
            string sNomChTrimestreEtReferentiel = "CLOT_TRIM";
            string sNomChDatePubliReferentiel = "CLOT_ANNEE";

            // Each lookup throws when its parameter row is missing, so TIC_USER and TIC_PASSWORD
            // must exist even though the values are not kept.
            RechBDDParamByNom(sPathApp, sNomChUSER);
            RechBDDParamByNom(sPathApp, sNomChPASSWORD);

            //Recup valeur trimestre et date Publi pour Intgrit
            string sTrim_REF = RechBDDParamByNom(sPathApp, sNomChTrimestreEtReferentiel);
            string sAnnee_REF = RechBDDParamByNom(sPathApp, sNomChDatePubliReferentiel);

            // A null separator gives DDMMYYYY bounds, read by StringToDate's eight-character case.
            string[] sDateRef = TrPeriodeToDate(sTrim_REF, sAnnee_REF, null);

            DataTable dtable = fmt.ReadXmlToDatatable(sNomRef, sNomTable); ////"RUM"       // 2) Taille du header

            if (dtable == null) {
                throw new System.NullReferenceException("Le fichier de config est incorrect" + sNomRef);
            }

            // The field length comes from the first row whose sKeyChamp equals sValChamp and whose
            // size is numeric, or 0 when there is none.
            int iTaillVarPer = RecupValNumChamp(dtable, sKeyChamp, sValChamp, sVarTaillChamp);
            // The offset is the sum of the sizes of the rows before that row. With sizes 3, 8 and
            // 8 and a match on the third row, the offset is 11 and the length 8, so the date is
            // sData.Substring(11, 8).
            int iPosVarPer = RecupPositionChamp(dtable, sKeyChamp, sValChamp, sVarTaillChamp);

            StreamReader sr = new StreamReader(sFileNameSrc, Encoding.Default);
            StreamWriter sw;
            try {
                sw = new StreamWriter(sFileNameDest, false, System.Text.Encoding.Default);
            } catch {
                sr.Close();
                throw;
            }
            try {
                while ((sData = sr.ReadLine()) != null) {
                    iNbLu = iNbLu + 1;

                    try {
                        // A line too short for the field makes Substring throw. A zero length
                        // gives an empty string, which StringToDate rejects. Both cases end in the
                        // catch below as KO.
                        if (ValidDate(sDateRef[0], sDateRef[1], sData.Substring(iPosVarPer, iTaillVarPer))) {
                            // Ligne valide => on cre le XML
                            iNbOK = iNbOK + 1;
                            sw.WriteLine(sData);

                        } else {
                            // Date invalide
                            iNbKO = iNbKO + 1;
                            sErreur = sErreur + "[ Erreur Ligne : " + iNbLu + " ] Date invalide" + System.Environment.NewLine;
                            sErreur = sErreur + "[" + sData + "]" + System.Environment.NewLine;
                        }

                    } catch (Exception e) {

                        // Per-line failures are counted KO with their exception message, and
                        // processing carries on with the next line.
                        iNbKO = iNbKO + 1;

                        sErreur = sErreur + "[ Erreur Ligne : " + iNbLu + " ] Taille correcte , format de la date non valide" + e.Message + System.Environment.NewLine;
                        sErreur = sErreur + "[" + sData + "]" + System.Environment.NewLine;
                        continue; // passer la ligne suivante

                    }
                }

            } catch (Exception) {
                // Only failures outside the per-line try, such as reading or writing, reach this
                // point.
                throw new Exception("Impossible douvrir le fichier " + sFileNameSrc);

            } finally {
                sr.Close();
                sw.Close();
            }


            string sRes = "";

            sRes = sRes + "------------------------------------------------------" + System.Environment.NewLine;
            sRes = sRes + "**** RESULTATS DE VALIDATION DES DATES : bbbb**********" + System.Environment.NewLine;
            sRes = sRes + "------------------------------------------------------" + System.Environment.NewLine;

            sRes = sRes + System.Environment.NewLine;
            sRes = sRes + "Total Lignes traites : " + iNbLu + System.Environment.NewLine;
            sRes = sRes + "Total Lignes OK : " + iNbOK + System.Environment.NewLine;
            sRes = sRes + "Total Lignes KO : " + iNbKO + System.Environment.NewLine;

            sRes = sRes + System.Environment.NewLine;
            if (iNbKO > 0) {
                sRes = sRes + "Dtail des erreurs : ";
                sRes = sRes + "+++++++++++++++++++++++++++++++++++++++++++" + System.Environment.NewLine;
                sRes = sRes + System.Environment.NewLine;
                sRes = sRes + sErreur + System.Environment.NewLine;
            }

            // Appends to the log, adding the header block when bAffCart is true and no date line.
            this.EcritFichierLog(sPathApp, sNomProduit, sNomLog, bAffCart, false, true, sRes);
        }

        /// <summary>
        /// Cells that are not integers, including empty ones, are skipped, not rejected.
        /// </summary>
        public long RecupTailleTotale(DataTable dtable, string sNomVar) {
            long l = 0;
            foreach (DataRow drows in dtable.Rows) {
                if (IsInteger(drows[sNomVar].ToString())) {
                    l = l + Convert.ToInt64(drows[sNomVar]);
                }

            }
            return l;
        }

        /// <summary>
        /// The first matching row with a numeric value wins. A match with a non-numeric value is
        /// passed over. 0 is returned when nothing is found, so it cannot be told apart from a real
        /// size of 0.
        /// </summary>
        public int RecupValNumChamp(DataTable dtable, string sVarRef, string sValRef, string sVarRes) {
            int l = 0;
            foreach (DataRow drows in dtable.Rows) {
                if (drows[sVarRef].ToString() == sValRef) {
                    if (IsInteger(drows[sVarRes].ToString())) {
                        l = Convert.ToInt32(drows[sVarRes]);
                        break;
                    }
                }

            }
            return l;
        }

        /// <summary>
        /// Compares the ToString form of the cell, so DBNull reads as "". The first match wins, and
        /// "" is returned when nothing matches.
        /// </summary>
        public string RecupValTexteChamp(DataTable dtable, string sVarRef, string sValRef, string sVarRes) {
            string s = "";
            foreach (DataRow drows in dtable.Rows) {
                if (drows[sVarRef].ToString() == sValRef) {
                    s = drows[sVarRes].ToString();
                    break;
                }
            }
            return s;
        }

        /// <summary>
        /// Adds up the sizes of the rows before the first match. When nothing matches, it is the
        /// sum of all rows. A non-numeric size before the match throws.
        /// </summary>
        public int RecupPositionChamp(DataTable dtable, string sVarRef, string sValRef, string sVarRes) {
            int l = 0;
            foreach (DataRow drows in dtable.Rows) {
                if (drows[sVarRef].ToString() == sValRef) {
                    break;
                }

                if (IsInteger(drows[sVarRes].ToString())) {
                    l = l + Convert.ToInt32(drows[sVarRes]);
                } else {
                    throw new Exception("La taille du champ " + sValRef);
                }
            }
            return l;
        }

        /// <summary>
        /// Returns the first row whose column iFiltLib matches, and throws when no row matches.
        /// </summary>
        public int RechIndexTable(DataTable dtable, int iFiltLib, string sNomChamp) {
            for (int i = 0; i < dtable.Rows.Count; i++) {
                if (dtable.Rows[i][iFiltLib].ToString() == sNomChamp) { return i; }
            }
            throw new Exception("Valeur introuvable dans la table " + dtable.TableName);
        }

        /// <summary>
        /// One name per row, in row order. DBNull gives "".
        /// </summary>
        public string[] RecupListNomChamps(DataTable dTable, int iPosNomRef) {

            string[] s = new string[dTable.Rows.Count];
            for (int j = 0; j < dTable.Rows.Count; j++) {
                s[j] = dTable.Rows[j][iPosNomRef].ToString();
            }
            return s;
        }

        /// <summary>
        /// One size per row, in row order. Any non-numeric size throws with its value. A number
        /// valid for IsInteger but beyond the int range still throws OverflowException in
        /// Convert.ToInt32.
        /// </summary>
        public int[] RecupListTailleChamps(DataTable dtable, int iPosTaillRef) {

            int[] i = new int[dtable.Rows.Count];
            for (int j = 0; j < dtable.Rows.Count; j++) {
                if (IsInteger(dtable.Rows[j][iPosTaillRef].ToString())) {
                    i[j] = Convert.ToInt32(dtable.Rows[j][iPosTaillRef].ToString());
                } else {
                    throw new Exception("La taille du champ " + dtable.Rows[j][iPosTaillRef].ToString() + " n'est pas valide");
                }
            }
            return i;
        }

        /// <summary>
        /// Makes column sPKeyRef the primary key, which requires that column to exist with unique
        /// values, then finds the row whose key equals sNomTable. A missing row throws.
        /// </summary>
        public DataRow RechAttributFic(string sNomTable, string sNomRefFic, string sNomTableRefFic, string sPKeyRef) {

            XmlFormatter fmt = new XmlFormatter();

            DataTable dtFic = fmt.ReadXmlToDatatable(sNomRefFic, sNomTableRefFic);

            if (dtFic == null) throw new System.NullReferenceException("Le fichier de config est introuvable" + sNomRefFic);

            DataColumn[] dPrimaryKey = { dtFic.Columns[sPKeyRef] };

            dtFic.PrimaryKey = dPrimaryKey;

            DataRow dr = dtFic.Rows.Find(sNomTable); //CCAM

            if (dr == null) throw new System.NullReferenceException("Les codes " + sNomTable + " n'ont pas t contrls");

            return dr;
        }

        //********************************************************** pour tester l'unicit**********************************
        public void TestUnicite(string sConnectString,
            string[] sListChampsUnique, string[] sListVal,
            string sNomTable, string sNomTableCfg,
            string sCondition, string NumEnr,
            string[] sDate) {

            // Builds "SELECT T.* FROM T[,Cfg]" + sCondition + " AND f=?" for each field, and binds
            // sListVal in order to the '?' markers. sCondition is appended as is and the ANDs
            // follow it, so it must start with a space and a WHERE clause. For example " WHERE
            // T.A=1" with fields X and Y gives "SELECT T.* FROM T WHERE T.A=1 AND X=? AND Y=?".
            QUATEVIA.API.PP.UTILS.BD.AccesBD da = new QUATEVIA.API.PP.UTILS.BD.AccesBD();
            string s = "";

            // One value is needed for each field, in the same order.
            if (sListChampsUnique.Length != sListVal.Length) {
                throw new Exception("Le champ et les valeurs ne sont pas cohrentes");
            }

            int i;

            s = s + "SELECT " + sNomTable + ".* FROM " + sNomTable;
            if (sNomTableCfg != null) { s = s + "," + sNomTableCfg; }
            s = s + sCondition;

            for (i = 0; i < sListChampsUnique.Length; i++) {
                s = s + " AND " + sListChampsUnique[i] + "=?";
            }

            DataTable dt = da.doREQ_SEL_DT(s, sNomTable, sListVal);
            if (dt == null) throw new System.NullReferenceException("contrle d'unicit dans la table : " + sNomTable + " impossible");

            // No rows, or one row whose TIC_NO equals NumEnr (the record itself), returns
            // normally. One row with another TIC_NO, or several rows, throws.
            if (dt.Rows.Count == 1) {
                if (dt.Rows[0]["TIC_NO"].ToString() != NumEnr) {
                    string sAffErrMess = "Le contrle d'unicit de ";
                    sAffErrMess = sAffErrMess + "sur l'enregistrement et les valeurs suivantes";
                    throw new Exception(sAffErrMess);
                }
            } else if (dt.Rows.Count > 1) {
                throw new Exception("Le contrle d'unicit renvoie plusieurs numros de sjours (les donnes dans BDD ne sont pas cohrentes)");
            }
        }


        /// <summary>
        /// Vrai si aucune valeur de la clé n'apparaît plusieurs fois dans la table.
        /// </summary>
        public bool bRechKeyExList(string sNomTable, string sNomKey) {
            // Names are placed straight into the SQL, so they must be plain table and column
            // identifiers. The query returns only key values found more than once.
            DataTable dt = da.doREQ_SEL_DT("SELECT " + sNomKey + " FROM " + sNomTable + " GROUP BY " + sNomKey + " HAVING COUNT(*) > 1", sNomTable);
            return dt.Rows.Count == 0;
        }

        #region EcritFichierLog

        /// <summary>
        /// Opens the file at path fichier, writes the optional header block and date line, then the
        /// message. Closing the StreamWriter also closes the FileStream.
        /// </summary>
        public void EcritFichierLog(
            string sPathApp,
            string sNomProduit,
            string fichier,
            bool AffCart,
            bool AffDate,
            bool Append,
            string Message) {

            System.IO.FileStream FileLogStream;

            if (Append) {
                // Append mode creates the file when it is missing. Create mode empties an existing
                // file.
                FileLogStream = new System.IO.FileStream(fichier, FileMode.Append);
            } else {
                FileLogStream = new System.IO.FileStream(fichier, FileMode.Create);
            }

            System.IO.StreamWriter FileLogStreamW;

            FileLogStreamW = new System.IO.StreamWriter(FileLogStream, Encoding.Default);

            try {
                // The header runs database lookups. If one throws, the finally block still closes
                // the file, which Create mode has already emptied.
                if (AffCart) {
                    Cartouche(sPathApp, FileLogStreamW, "PARAM", sNomProduit);
                }

                if (AffDate) {
                    // DateTime.Now is formatted with the current culture.
                    FileLogStreamW.WriteLine("Date du traitement : " + DateTime.Now);
                }

                FileLogStreamW.WriteLine(Message);
            } finally {
                FileLogStreamW.Close();
            }
        }

        public void EcritFichierLog(
            string fichier,
            bool AffDate,
            bool Append,
            string Message) {

            // This overload never writes the header block, so no application path or product name
            // is needed and null is passed for both.
            this.EcritFichierLog(null, null, fichier, false, AffDate, Append, Message);
        }

        public void Cartouche(string sPathApp, StreamWriter fs, string sNomTable, string sProduit) {

            // Each lookup throws when its row is missing, so all four parameters must exist before
            // a header can be written.
            string sCodFiness = RechBDDParamByNom(sPathApp, "TIC_FINESS");
            string sCodFinessG = RechBDDParamByNom(sPathApp, "TIC_FINESSGEO");
            string sPer = RechBDDParamByNom(sPathApp, "CLOT_TRIM");
            string sAnnee = RechBDDParamByNom(sPathApp, "CLOT_ANNEE");
            string[] sDate = TrPeriodeToDate(sPer, sAnnee, "/");

            fs.WriteLine("");
            fs.WriteLine("************************************************************************ ");
            fs.WriteLine("*");
            fs.WriteLine("*  " + sProduit);
            fs.WriteLine("");
            fs.WriteLine("*  FINESS Juri     : " + sCodFiness);
            fs.WriteLine("*  FINESS Geo      : " + sCodFinessG);
            fs.WriteLine("*  Priode          : " + sDate[0] + " au " + sDate[1]);
            fs.WriteLine("*  Date du Rapport : " + System.DateTime.Now.ToString());
            fs.WriteLine("*");
            fs.WriteLine("************************************************************************ ");
            fs.WriteLine("*");
            fs.WriteLine("*");
        }

        #endregion

        #region Comparaison versions
        /// <summary>
        /// Makes two passes over the XML file. The first reads the nbFic, Signature and Version
        /// attributes of the "Modules" element, with a later element overwriting an earlier one.
        /// The second collects the text of each "Path" element prefixed with sPathApp. Any error
        /// while reading returns null.
        /// </summary>
        public string[] InfoCfg(string sPathApp, out string sVersion, out string sSignature, string sPathFile) {

            int iNbFic = 0;
            int iNbLig = 0;
            sSignature = "";
            sVersion = "";

            //Recup nombre de Fichier actuel
            XmlTextReader tr = new XmlTextReader(sPathFile);

            string[] sSynPath;
            string sPath = "";
            // A null or empty application path, or a missing file, throws ConfigurationException.
            if (sPathApp == "" || sPathApp == null) throw new System.Configuration.ConfigurationException("Le repertoire de l'application est vide.");
            if (!System.IO.File.Exists(sPathFile)) throw new System.Configuration.ConfigurationException("Le fichier de configuration des logiciels n'existe pas.");
            try {
                while (tr.Read()) {

                    if (tr.Name.Equals("Modules") && tr.NodeType == XmlNodeType.Element) {
                        // A missing nbFic attribute gives null, which Convert.ToInt32 turns into
                        // 0.
                        iNbFic = Convert.ToInt32(tr.GetAttribute("nbFic"));
                        sSignature = tr.GetAttribute("Signature");
                        sVersion = tr.GetAttribute("Version");
                    }

                }
            } catch (Exception) {
                tr.Close();
                return null;
            }

            tr.Close();

            // The array is sized from nbFic. More Path elements than that overflow the array
            // inside the try, which returns null. Fewer leave null entries at the end.
            sSynPath = new string[iNbFic];

            tr = new XmlTextReader(sPathFile);
            try {
                while (tr.Read()) {
                    if (tr.Name.Equals("Path") && tr.NodeType == XmlNodeType.Element) {
                        // Moves to the text inside Path. The trimmed text is joined to sPathApp
                        // directly, so it must begin with a separator: "D:\Appli" and " \bin\x.dll
                        // " give "D:\Appli\bin\x.dll".
                        tr.Read();
                        sPath = sPathApp + tr.Value.Trim();
                        sSynPath[iNbLig] = sPath;
                        iNbLig++;
                    }
                }
            } catch (Exception) {
                tr.Close();
                return null;
            }
            tr.Close();
            return sSynPath;
        }
        #endregion

        //donne la valeur d'une donne  partir de son nom dans la BD.

        public string RechBDDParamByNom(string sPathApp, string sNom) {

            // Reads TIC_VALEUR for TIC_NOM. Single quotes are doubled so that a name such as O'X
            // stays one SQL literal. sPathApp plays no part in the query. Exactly one row is
            // required, and zero or several rows throw.
            DataTable dt = da.doREQ_SEL_DT("Select (TIC_VALEUR) From T_TABLEINFOSVSTEM WHERE (TIC_NOM)='" + (sNom == null ? null : sNom.Replace("'", "''")) + "'", "TICVALEURNOM");
            if (dt == null) throw new Exception("Erreur de requte " + sNom + " dans la table T_TABLEINFOSVSTEM");
            if (dt.Rows.Count == 1) {
                return dt.Rows[0][0].ToString();
            } else {
                throw new Exception("Aucune valeur dans la base de donnes: " + sNom + " + n'est contenu dans la table T_TABLEINFOSVSTEM");
            }
        }


        /// <summary>
        /// FT 1.2.443
        /// Rajout pour aller chercher directement dans donne de param dans la base la valeur de param
        /// plus besoin de passer 
        /// </summary>
        public string RechBDDParamByNom(string sNom) {

            // Same lookup without the path argument. The value is returned through ToString, so a
            // DBNull value comes back as "".
            DataTable dt = da.doREQ_SEL_DT("Select (TIC_VALEUR) From T_TABLEINFOSVSTEM WHERE (TIC_NOM)='" + (sNom == null ? null : sNom.Replace("'", "''")) + "'", "TICVALEURNOM");
            if (dt == null) throw new Exception("Erreur de requte " + sNom + " dans la table T_TABLEINFOSVSTEM");
            if (dt.Rows.Count == 1) {
                return dt.Rows[0][0].ToString();
            } else {
                throw new Exception("Aucune valeur dans la base de donnes: " + sNom + " + n'est contenu dans la table T_TABLEINFOSVSTEM");
            }
        }
    }
}
