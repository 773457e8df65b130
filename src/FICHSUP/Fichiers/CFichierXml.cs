using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;

namespace FICHSUP.Fichiers
{
    /// <summary>
    /// Classe CFichierXml.
    /// </summary>
    /// Version     V1.0.    Date 19/10/21.
    /// Version     V1.1.    Date 17/01/2022.
    public class CFichierXml : CFichier
    {
        #region Membre XmlTextReader
        /// <summary>
        /// Each open closes the previous reader and replaces it.
        /// </summary>
        private XmlTextReader fichierXmlReader;
        #endregion

        #region Membre
        private int m_iIndex;
        private string m_strNomElem;
        private string m_strAtt;
        private string m_strType;
        private string m_strConteneur;
        #endregion

        #region Accesseur / Modifieur
        public int Index
        {
            get
            {
                return m_iIndex;
            }
            set
            {
                m_iIndex = value;
            }
        }
        public string NomElem
        {
            get
            {
                return m_strNomElem;
            }
            set
            {
                m_strNomElem = value;
            }
        }
        public string Attributs
        {
            get
            {
                return m_strAtt;
            }
            set
            {
                m_strAtt = value;
            }
        }
        public string Type
        {
            get
            {
                return m_strType;
            }
            set
            {
                m_strType = value;
            }
        }
        public string Conteneur
        {
            get
            {
                return m_strConteneur;
            }
            set
            {
                m_strConteneur = value;
            }
        }
        public XmlTextReader Reader
        {
            get
            {
                // FicIsXml reads the first node and then closes this same reader, so the file is
                // opened again for the caller.
                if (FicIsXml(fichierXmlReader))
                {
                    Open();
                    return fichierXmlReader;
                }
                else
                {
                    throw new System.NullReferenceException("Le fichier Xml n'existe pas.");
                }
            }
        }
        #endregion

        #region Constructeurs
        public CFichierXml()
        {
            fichierXmlReader = null;
            // Minus one marks an instance not filled by DecrypteurXml, whose indexes start at
            // zero.
            m_iIndex = -1;
            m_strNomElem = null;
            m_strAtt = null;
            m_strType = null;
            m_strConteneur = null;
        }
        /// <summary>
        /// Only this constructor opens the file; when it is absent the reader stays null and Lire
        /// fails.
        /// </summary>
        public CFichierXml(string sNom, string sChemin)
            : base(sNom, sChemin)
        {
            m_iIndex = -1;
            m_strNomElem = null;
            m_strAtt = null;
            m_strType = null;
            m_strConteneur = null;

            //Type du fichier: Xml (!Indéfini)
            typfic = LstTypeFic.Xml;

            //SI le fichier existe dans le repertoire
            if (Exist(FullPath))
            {
                //Ouverture de fichier XML en mode lecture 
                fichierXmlReader = new XmlTextReader(FullPath);
                // Without a resolver, external entities and DTDs are not fetched while reading.
                fichierXmlReader.XmlResolver = null;
            }
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Méthode Open.
        /// Ouvre le fichier .
        /// </summary>
        public override void Open()
        {
            //Si le fichier existe dans le repertoire
            if (Exist(FullPath))
            {
                Fermer();
                //Ouverture de fichier XML en mode lecture 
                fichierXmlReader = new XmlTextReader(FullPath);
                fichierXmlReader.XmlResolver = null;
            }
        }

        /// <summary>
        /// Méthode Fermer.
        /// Ferme le fichier.
        /// </summary>
        public override void Fermer()
        {
            //Si le fichier n'est pas null
            if (fichierXmlReader != null)
            {
                //Ferme le fichier 
                fichierXmlReader.Close();
            }
        }

        /// <summary>
        /// Méthode Lire.
        /// Lit le flux Xml.
        /// </summary>
        public override Object Lire()
        {
            DataSet dsXml = new DataSet();
            //Essai
            try
            {
                //lecture du fichier XML
                dsXml.ReadXml(fichierXmlReader);
                //Si le dataset XML = null
                if (dsXml == null)
                {
                    throw new System.NullReferenceException("Le dataset Xml n'existe pas");
                }

                return dsXml;
            }
            catch (XmlException exp) //Capture une exception
            {
                // Only the message is kept; the original exception and its line position are
                // dropped.
                throw new System.Xml.XmlException("ERREUR" + exp.Message);
            }
            finally
            {
                //Ferme le fichier
                fichierXmlReader.Close();
            }
        }

        //Méthode qui verifie si le fichier est bien xml
        public bool FicIsXml(object sFic)
        {
            XmlTextReader fichierXmlReader=null;
            try
            {
                if (sFic is XmlTextReader)
                {
                    fichierXmlReader = (XmlTextReader)sFic;

                    //Lecture du fichier XML avec la méthode Read()
                    if (fichierXmlReader.Read() == false)
                    {
                        return false; //Le fichier n'est pas xml
                    }
                    return true; //Le fichier est xml
                }
                return false;
            }
            catch(XmlException )
            {
                // Any reader that is not an XmlTextReader returns false rather than throwing.
                throw new System.Xml.XmlException("Le fichier n'est pas au format Xml"); 
            }
            catch (Exception exp)
            {
                throw new System.Exception("Erreur inattendue", exp);
            }
            finally
            {
                if (fichierXmlReader != null)
                {
                    fichierXmlReader.Close();
                }
            }

        }


        //Méthode qui verifie si le fichier est bien xml
        public bool PathFicIsXml(string sFic)
        {
            //Ouverture de fichier XML en mode lecture
            XmlTextReader fichierXmlReader = new XmlTextReader(sFic);
            fichierXmlReader.XmlResolver = null;
            try
            {
                //Lecture du fichier XML avec la méthode Read()
                fichierXmlReader.Read();

                return true; //Le fichier est xml
            }
            catch(XmlException )
            {
                // Only the first node is read, so a file malformed further on still counts as XML.
                return false; //Le fichier n'est pas xml
            }
            catch (Exception exp)
            {
                throw new System.Exception("Erreur inattendue", exp);
            }
            finally
            {
                if (fichierXmlReader != null)
                {
                    fichierXmlReader.Close();
                }
            }
        }

        //Méthode du décrypteur du fichier xml
        public CFichierXml[] DecrypteurXml(string sNomRef, int nblg)
        {
            // verification 
            if (sNomRef == null || sNomRef == "")
            {
                return null;
            }
            if (nblg < 1)
            {
                return null;
            }

            //Declaration of variables
            int j = 0;          // Index XML file line

            // Reads in the system's default ANSI code page unless the file's declaration or byte
            // order mark overrides it.
            StreamReader sr = new StreamReader(sNomRef, System.Text.Encoding.Default);

            XmlTextReader xr = new XmlTextReader(sr);
            xr.XmlResolver = null;

            // The array holds at most nblg elements; a file with more elements overflows it, and
            // the catch below returns null.
            CFichierXml[] cXmlFileTab = new CFichierXml[nblg];

            // Current nesting depth: raised on each start tag and lowered on each end tag, so the
            // root is at zero.
            int Int_inc = 0;            // Inc container index
            bool FicFinCont = false;    //container is finished while read

            string Str_LastBal=""; //Last element's mark (element's name)        
            string Mark_container_name = ""; //Mark of container (element's name)

            //main function that read Xml file
            try
            {
                while (xr.Read())  //read XML file line by line
                {

                    switch (xr.NodeType)
                    {
                        case XmlNodeType.Element: //element
                            if ((xr.Name != "") && (!FicFinCont))
                            {
                                //if it's an empty element  <element/>
                                if (xr.Name == Str_LastBal)
                                {
                                    //printing the last element while activating the container flag

                                    FicFinCont = true;
                                    Mark_container_name = Str_LastBal;

                                }
                                else
                                {
                                    //identify the element 
                                    cXmlFileTab[j] = new CFichierXml();
                                    cXmlFileTab[j].Index = Int_inc;
                                    cXmlFileTab[j].NomElem = xr.Name;

                                    //searching attributes and putting them in attributes array
                                    int kk = 0;

                                    // Attribute names only, joined by semicolons, e.g. id;code for
                                    // two attributes.
                                    cXmlFileTab[j].Attributs = "";

                                    while (xr.MoveToNextAttribute())
                                    {
                                        if (kk != 0)
                                        {
                                            cXmlFileTab[j].Attributs += ";";
                                        }

                                        cXmlFileTab[j].Attributs += xr.Name;

                                        kk++;
                                    }

                                    //updating index
                                    if (Int_inc == 0)
                                    {
                                        // Only the depth-zero element is named as root; its empty
                                        // container stops the upward search below.
                                        cXmlFileTab[j].Type = ("Racine" + cXmlFileTab[j].Index);
                                        cXmlFileTab[j].Conteneur = "";
                                    }

                                    j++;
                                }
                            }
                            // Every start tag, skipped or not, deepens by one until its end tag; an
                            // empty element <a/> has no end tag and does not deepen.
                            xr.MoveToElement();
                            if (!xr.IsEmptyElement)
                            {
                                Int_inc++;
                            }
                            break;
                        case XmlNodeType.Text: //text value XML file arrow
                            if (!FicFinCont)
                            {
                                // The element holding text is the last one recorded, so text
                                // before any element would index -1 and end in null.
                                cXmlFileTab[j - 1].Type = ("Element" + cXmlFileTab[j - 1].Index);

                                //searching the container containing the current element
                                int i_aux = 1;
                                int j_aux = 1;

                                // The root has no container to look for.
                                bool go_on = cXmlFileTab[j - 1].Index > 0;

                                // Walks back to the nearest earlier entry one level shallower,
                                // sets it as the container, then repeats upward until an ancestor
                                // already has a container.
                                while (go_on)
                                {
                                    //verification of the existence of the element 
                                    if (cXmlFileTab[j - j_aux - i_aux].Index ==
                                         cXmlFileTab[j - j_aux].Index - 1)
                                    {
                                        cXmlFileTab[j - j_aux].Conteneur = (cXmlFileTab[j - j_aux - i_aux].NomElem);

                                        if (cXmlFileTab[j - j_aux].Type == null)
                                        {
                                            // Entries typed before, such as the root or
                                            // text-bearing elements, keep their type.
                                            cXmlFileTab[j - j_aux].Type = ("Container" + cXmlFileTab[j - j_aux].Index);
                                        }

                                        if (cXmlFileTab[j - j_aux - i_aux].Conteneur != null)
                                        {
                                            go_on = false;
                                        }
                                        else
                                        {

                                            j_aux++;
                                            i_aux = 1;
                                        }
                                    }
                                    else
                                    {
                                        i_aux++;
                                    }
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (xr.Name != "")
                            {

                                if (Mark_container_name == xr.Name)
                                {
                                    //closing the container (not an empty one)

                                    FicFinCont = false;
                                }

                                Str_LastBal = xr.Name;

                                Int_inc--;
                            }
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }

                }

                xr.Close();

                // Unused slots at the end of the array stay null when the file has fewer elements
                // than nblg.
                return cXmlFileTab;
            }
            catch (Exception)
            {
                xr.Close();
                return null;
            }
        }

        #endregion
    }
}
