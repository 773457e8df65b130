using System;
using System.IO;
using System.Xml;
using FICHSUP;

namespace FICHSUP.Fichiers
{
    /// <summary>
    /// Classe CFichier.
    /// Contient les informations de base d'un fichier.
    /// </summary>
    /// Version     V1.0.    Date 19/10/21.
    /// Version     V1.1.    Date 17/01/2022.
    public abstract class CFichier
    {
        #region Membres
        //Liste des types de fichiers
        public enum LstTypeFic { Indef, Xml, Zip, Texte };

        //Nom du fichier
        private string m_strNom;
        //Repertoire du fichier
        private string m_strRep;
        //Chemin complet
        private string m_strRepNom;
        //Type du fichier
        protected LstTypeFic typfic;
        #endregion

        #region Accesseur / Modifieur
        /// <summary>
        /// Accesseur Name.
        /// Utilisation : FIL01 FIL03
        /// </summary>
        public string Name
        {
            get
            {
                //Si le fichier existe
                if (m_strNom != null)
                {
                    return m_strNom;
                }
                //Sinon
                else
                {
                    // Only null throws; the parameterless constructor sets an empty name, which is
                    // returned as is.
                    throw new System.IO.FileNotFoundException("Le fichier n'existe pas.");
                }
            }
        }
        /// <summary>
        /// Accesseur Folder.
        /// </summary>
        public string Folder
        {
            get
            {
                //Si le repertoire existe
                if (m_strRep != null)
                {
                    return m_strRep;
                }
                //Sinon
                else
                {
                    throw new System.IO.DirectoryNotFoundException("Le repertoire n'existe pas.");
                }
            }
        }
        /// <summary>
        /// Accesseur Repertoire et Nom du fichier.
        /// </summary>
        public string FullPath
        {
            get
            {
                //Si le fichier n'existe pas
                if (m_strNom == null)
                {
                    throw new System.IO.FileNotFoundException("Le fichier n'existe pas.");
                }
                //Sinon s'il n'y a pas de repertoire
                else if (m_strRep == null)
                {
                    // An empty folder passes this check, so the path becomes a leading backslash
                    // plus the name.
                    throw new System.IO.DirectoryNotFoundException("Pas de Repertoire.");
                }
                else
                {
                    //Si le repertoire fini avec un \
                    if (Folder.EndsWith(@"\"))
                    {
                        // Avoids a doubled separator: folder "C:\Data\" and name "a.xml" give
                        // "C:\Data\a.xml", as does folder "C:\Data".
                        m_strRepNom = m_strRep + m_strNom;
                    }
                    //Sinon
                    else
                    {
                        m_strRepNom = m_strRep + @"\" + m_strNom;
                    }

                    return m_strRepNom;
                }
            }
        }
        /// <summary>
        /// Accesseur FileType.
        /// </summary>
        public LstTypeFic FileType
        {
            get
            {
                return typfic;
            }
        }
        #endregion

        #region Constructeurs
        public CFichier()
        {
            // Empty strings rather than null, so Name and Folder return without throwing on a
            // default instance.
            m_strNom = "";
            typfic = LstTypeFic.Indef;
            m_strRep = "";
        }
        public CFichier(string sNom, string sChemin)
        {
            m_strNom = sNom;
            typfic = LstTypeFic.Indef;
            m_strRep = sChemin;
        }
        public CFichier(string sNom, LstTypeFic sTypFic, string sChemin)
        {
            m_strNom = sNom;
            typfic = sTypFic;
            m_strRep = sChemin;
        }
        #endregion

        #region Méthodes
        //Méthode Exist. Verif l'existence d'un fichier.
        public bool Exist(string sPathFic)
        {
            //Si le parametre est null
            if (sPathFic == null)
            {
                return false;
            }
            else
            {
                //Variable avec le chemin du fichier
                FileInfo cFile = new FileInfo(sPathFic);
                //Si l'existance du fichier==True
                if (cFile.Exists)
                {
                    return true;
                }
                //Sinon
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Méthode ExistFolder.
        /// Verif l'existence d'un repertoire.
        /// </summary>
        public bool ExistFolder(string sFolder)
        {
            //Si le repertoire existe
            if (Directory.Exists(sFolder))
            {
                return true;
            }
            //Sinon
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Méthode de séparation du chemin d'accès
        /// et du nom de fichier.
        /// </summary>
        public string[] SplitPath(string sCheminComplet)
        {
            string[] cCheminFichier = new string[2];

            // Blank or whitespace-only paths are refused before any Substring call.
            if (sCheminComplet == null || sCheminComplet.Trim() == "")
            {
                throw new ArgumentException("Chemin incorrect ou nulle", sCheminComplet);
            }

            //Retourne le 1er sous-tableau avec le nom du fichier
            cCheminFichier[0] = sCheminComplet.Substring(sCheminComplet.LastIndexOf(@"\") + 1,
                sCheminComplet.Length - sCheminComplet.LastIndexOf(@"\") - 1);

            //Retourne le 2ème sous-tableau avec le repertoire du fichier (vide pour un nom seul)
            cCheminFichier[1] = sCheminComplet.Substring(0, Math.Max(0, sCheminComplet.LastIndexOf(@"\")));

            return cCheminFichier;
        }
        #endregion

        /// <summary>
        /// Méthode Open.
        /// Ouvre le fichier.
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// Méthode Fermer.
        /// Ferme le fichier.
        /// </summary>
        public abstract void Fermer();

        /// <summary>
        /// Méthode Lire.
        /// Lit le flux Xml.
        /// </summary>
        public abstract Object Lire();
    }
}
