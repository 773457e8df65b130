/*
 * Describes a file kind by a label, two extensions, a type and a description file name, and
 * provides lookups that translate one field into another. Each lookup builds a new Traitement and
 * scans its Traitements collection of Fichier entries, comparing a single field with
 * String.Equals, which is ordinal and case-sensitive. A match replaces the result without leaving
 * the loop, so the last matching entry wins. When nothing matches, a fixed default is returned.
 */
using System;

namespace ePOP
{
    //***********************************
    // Variables diverses
    //***********************************
    public class Fichier
    {
        /// <summary>
        /// A new instance starts with the label and extensions the lookups fall back to, but with
        /// empty type and description. The lookups for those two fall back to ROT and RPT_ROT.XML
        /// instead.
        /// </summary>
        public Fichier()
        {
            this.Libelle = "EXOMED";
            this.Extension = "XMN";
            this.ExtePMSI = "XMPMSI";
            this.Type = "";
            this.FichierDescription = "";
        }

        public string Libelle
        {
            get
            {
                return this.mLibelle;
            }
            set
            {
                this.mLibelle = value;
            }
        }
        public string Extension
        {
            get
            {
                return this.mExtension;
            }
            set
            {
                this.mExtension = value;
            }
        }
        public string ExtePMSI
        {
            get
            {
                return this.mExtePMSI;
            }
            set
            {
                this.mExtePMSI = value;
            }
        }
        public string Type
        {
            get
            {
                return this.mType;
            }
            set
            {
                this.mType = value;
            }
        }
        public string FichierDescription
        {
            get
            {
                return this.mFichierDescription;
            }
            set
            {
                this.mFichierDescription = value;
            }
        }

        /// <summary>
        /// The array length comes from nb_fichiers, and it is filled with each entry's label in
        /// collection order.
        /// </summary>
        public string[] sGetListeLibelles()
        {
            Traitement t = new Traitement();
            string[] StrListe = new string[t.nb_fichiers];
            int cpt=0;
            foreach (Fichier f in t.Traitements)
            {
                StrListe[cpt] = f.Libelle;
                cpt++;
            }
            return StrListe;
        }
        /// <summary>
        /// Maps a label to its extension; a label matching no entry gives XMN.
        /// </summary>
        public string sGetLibExtension(string Libelle)
        {
            Traitement t = new Traitement();
            string retour = "XMN";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Libelle, Libelle))
                {
                    retour = f.Extension;
                }
            }
            return retour;
        }
        /// <summary>
        /// Maps a label to its second extension, or XMPMSI when no entry matches.
        /// </summary>
        public string sGetLibExtePMSI(string Libelle)
        {
            Traitement t = new Traitement();
            string retour = "XMPMSI";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Libelle, Libelle))
                {
                    retour = f.ExtePMSI;
                }
            }
            return retour;
        }
        /// <summary>
        /// Maps an extension back to its label, or EXOMED when none matches. If two entries share
        /// an extension, the later one's label is returned.
        /// </summary>
        public string sGetExtLibelle(string Extension)
        {
            Traitement t = new Traitement();
            string retour = "EXOMED";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Extension, Extension))
                {
                    retour = f.Libelle;
                }
            }
            return retour;
        }
        /// <summary>
        /// Finds the type by extension, returning ROT when no entry matches, even though a new
        /// Fichier has an empty type.
        /// </summary>
        public string sGetExtType(string Extension)
        {
            Traitement t = new Traitement();
            string retour = "ROT";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Extension, Extension))
                {
                    retour = f.Type;
                }
            }
            return retour;
        }
        public string sGetLibType(string Libelle)
        {
            Traitement t = new Traitement();
            string retour = "ROT";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Libelle , Libelle))
                {
                    retour = f.Type;
                }
            }
            return retour;
        }
        /// <summary>
        /// Returns the description file name for a label, or RPT_ROT.XML when no entry matches.
        /// </summary>
        public string sGetLibFichierDescription(string Libelle)
        {
            Traitement t = new Traitement();
            string retour = "RPT_ROT.XML";
            foreach (Fichier f in t.Traitements)
            {
                if (String.Equals(f.Libelle, Libelle))
                {
                    retour = f.FichierDescription;
                }
            }
            return retour;
        }

        private string mLibelle;
        private string mExtension;
        private string mExtePMSI;
        private string mType;
        private string mFichierDescription;
    }
}
