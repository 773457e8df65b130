/*
 * Flattens an XML file into an array of DecryptXml records. Each start tag gets one record, in
 * document order, holding the element's depth, name, comma-separated attribute names, a type tag
 * and its parent's name. DecrypteurXml reads the file once with XmlTextReader and keeps a depth
 * counter that rises on non-empty start tags and falls on end tags. A text node starts a backward
 * walk that fills in the containers and types of records already read. An element named like the
 * one just closed is skipped with its whole subtree, so only the first of a run of same-named
 * siblings is recorded.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

namespace ePOP
{
    //***********************************
    // Variables pour l'ouverture du ficher xml
    //***********************************
    public class DecryptXml
    {
        /// <summary>
        /// Index -1 and null strings mark an unfilled record; the container walk in DecrypteurXml
        /// depends on Conteneur staying null until a parent is found.
        /// </summary>
        public DecryptXml()
        {
            this.Index = -1;
            this.Nom = null;
            this.Attributs = null;
            this.Type = null;
            this.Conteneur = null;
        }
        public int Index
        {
            get
            {
                return mIndex;
            }
            set
            {
                this.mIndex = value;
            }
        }
        public string Nom
        {
            get
            {
                return mNom;
            }
            set
            {
                this.mNom = value;
            }
        }
        public string Attributs
        {
            get
            {
                return mAttributs;
            }
            set
            {
                this.mAttributs = value;
            }
        }
        public string Type
        {
            get
            {
                return mType;
            }
            set
            {
                this.mType = value;
            }
        }
        public string Conteneur
        {
            get
            {
                return mConteneur;
            }
            set
            {
                this.mConteneur = value;
            }
        }

        /// <summary>
        /// Returns null for a null or empty path, for a size below 1, or when reading fails inside
        /// the try. That includes recording more than nblg elements, which makes the array write
        /// throw. Slots past the last recorded element stay null.
        /// </summary>
        public DecryptXml[] DecrypteurXml(string sNomRef, int nblg)
        {
            //renvoi l'index , le nom , l'attribut , le type et le conteneur
            //type = text + index pour les element de type text
            //type = element + index pour le reste
            //conteneur donne le nom du conteneur
            int sl;             //index
            int sk;             //index
            // cpt is the current nesting depth (0 at the root), and n is how many records have
            // been filled.
            int cpt=0;
            int n=0;
            bool bSuite;
            bool bStop=false;
            // strlast holds the name of the element most recently closed; strBalise holds the name
            // whose end tag ends the skip while bStop is set.
            string strlast="";
            string strBalise="";
            if ((sNomRef =="") || (sNomRef == null))
            {
                return null;
            }
            if (nblg < 1)
            {
                return null;
            }
            // The readers are created before the try, so a missing or unreadable file throws to
            // the caller instead of returning null.
            StreamReader rd = new StreamReader(sNomRef, Encoding.Default);
            XmlTextReader xmlTextReader = new XmlTextReader(rd);
            xmlTextReader.XmlResolver = null;
            DecryptXml [] record = new DecryptXml[nblg];
            try
            {
                while (xmlTextReader.Read())
                {
                    switch (xmlTextReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if ((xmlTextReader.Name != "") && (bStop == false))
                            {
                                // A start tag named like the element just closed counts as a
                                // repeat. In <l><i>1</i><i>2</i></l> the second i is skipped, and
                                // nothing more is recorded until an end tag named i arrives.
                                if (xmlTextReader.Name == strlast)
                                {
                                    bStop = true;
                                    strBalise = strlast;
                                }
                                else
                                {
                                    record[n] = new DecryptXml();
                                    record[n].Index = cpt;
                                    record[n].Nom = xmlTextReader.Name;
                                    int p=0;
                                    record[n].Attributs = "";
                                    // Only attribute names are kept, in reading order: <e a="1"
                                    // b="2"> gives "a, b", and an element with no attributes gives
                                    // "".
                                    while (xmlTextReader.MoveToNextAttribute())
                                    {
                                        if (p != 0)
                                        {
                                            record[n].Attributs += ", ";
                                        }
                                        record[n].Attributs += xmlTextReader.Name;
                                        p++;
                                    }
                                    // The root gets an empty, non-null container here, and that is
                                    // what halts the container walk below.
                                    if (cpt == 0)
                                    {
                                        record[n].Type = "element" + record[n].Index;
                                        record[n].Conteneur = "";
                                    }
                                    n++;
                                }
                            }
                            // Every start tag, skipped or not, deepens by one until its end tag; an
                            // empty element <a/> has no end tag and does not deepen.
                            xmlTextReader.MoveToElement();
                            if (!xmlTextReader.IsEmptyElement)
                            {
                                cpt++;
                            }
                            break;
                        case XmlNodeType.Text:
                            if (bStop == false)
                            {
                                // The most recently recorded element is marked as carrying text,
                                // tagged with its depth.
                                record[n - 1].Type = "text" + record[n - 1].Index;
                                sl = 1;
                                sk = 1;
                                // The root has no container to look for.
                                bSuite = record[n - 1].Index > 0;
                                // record[n-sk] is the record being placed, and record[n-sk-sl]
                                // scans earlier records for one exactly one level shallower, which
                                // becomes its container. The walk stops once that container
                                // already has its own container; otherwise sk steps back one
                                // record. Trace a(0) b(1) c(2) with text in c: c gets b; b has
                                // none, so b gets a and type element1; a has "", so the walk
                                // stops.
                                while (bSuite == true)
                                {
                                    if (record[n - sk - sl].Index == record[n - sk].Index - 1)
                                    {
                                        record[n - sk].Conteneur = record[n - sk - sl].Nom;
                                        if (record[n - sk].Type == null)
                                        {
                                            record[n - sk].Type = "element" + record[n - sk].Index;
                                        }
                                        if (record[n - sk - sl].Conteneur != null)
                                        {
                                            bSuite = false;
                                        }
                                        else
                                        {
                                            sk++;
                                            sl = 1;              // ==> remis a 1 attention
                                        }
                                    }
                                    else
                                    {
                                        sl++;
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (xmlTextReader.Name != "")
                            {
                                // The first end tag with the skipped name resumes recording. It
                                // still sets strlast, so a third same-named sibling is skipped
                                // too.
                                if (strBalise == xmlTextReader.Name)
                                {
                                    bStop = false;
                                }
                                strlast = xmlTextReader.Name;
                                // Depth is decremented for every end tag, including skipped ones,
                                // as it is raised for every opening tag.
                                cpt--;
                            }
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                };
                xmlTextReader.Close();
                return record;
            }
            catch (Exception)
            {
                // Any failure while parsing discards the partly filled array.
                xmlTextReader.Close();
                return null;
            }
        }

        private int mIndex;      //Index du tableau
        private string mNom;     //Nom de l'element 
        private string mAttributs; //Nom des attributs
        private string mType;    //Type :element ou texte
        private string mConteneur; //Nom de l'element conteneur
    }
}
