/*
 * Keeps the lens catalog and the list of BipProgramming entries, and saves and loads that list as
 * XML. Construction reads the catalog from an embedded resource into a dictionary keyed by
 * LenseId. Every new or loaded program is built from that dictionary, so the catalog is in place
 * before AddNewBipProgramming or any load runs. A load replaces the list only when the file holds
 * at least one BipProgramming element, and a save writes all programs under a Bip root.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Zalvazo.Helpers;

namespace BIP
{
    public class BipsConfig
    {
        private const string XmlRootTag = "Bip";

        public const string XmlLenseResource = "BIP.BIP.Lenses.xml";
        /// <summary>
        /// Default path used by the parameterless load and save, built from the profile folder.
        /// </summary>
        string XmlLenseProgrammingFile = Zalvazo.Folders.Profile + @"\BipProgramming.xml";

        private List<BipProgramming> m_programming = new List<BipProgramming>();
        public List<BipProgramming> Programming
        {
            get { return m_programming; }
        }
        /// <summary>
        /// Filled once by PopulateLenseList; it stays empty if the resource cannot be read, and
        /// programs built from it then have no lenses.
        /// </summary>
        private Dictionary<LenseId, LenseData> m_lenses = new Dictionary<LenseId, LenseData>();

        #region Constructors
        public BipsConfig()
        {
            this.PopulateLenseList();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// AddNewBipProgramming
        /// </summary>
        /// <returns></returns>
        public BipProgramming AddNewBipProgramming()
        {
            // The new program gets its own lens entries from the catalog and joins the list that
            // XmlSaveProgramming writes.
            BipProgramming newPrograming = new BipProgramming(m_lenses);
            m_programming.Add(newPrograming);
            return newPrograming;
        }
        #endregion

        #region populate/Load Methods
        /// <summary>
        /// Populate the lense list, used a referance
        /// </summary>
        private void PopulateLenseList()
        {
            // Load the default Lense Programming
            XmlNodeList lenses = XmlLoadLenses(BipsConfig.XmlLenseResource, Assembly.GetExecutingAssembly());
            // Null means reading the resource threw; a document with no lens elements gives an
            // empty list instead, and the loop below then does nothing.
            if (lenses == null)
            {
                PR("XmlLoadLenses: returned an empty list");
                return;
            }

            LenseData newLense = null;
            foreach (XmlNode lense in lenses)
            {
                // A fresh LenseData is made only after the previous one was stored, so when
                // XmlLoadData fails or Add throws on a duplicate Id, the same instance is reused
                // for the next node.
                if (newLense == null)
                    newLense = new LenseData();

                if (newLense.XmlLoadData(lense))
                {
                    try
                    {
                        m_lenses.Add(newLense.Id, newLense);
                        newLense = null;
                    }
                    catch (Exception e)
                    {
                        PR("PopulateLenseList: " + e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Load the given lense resource
        /// </summary>
        /// <param name="file"></param>
        /// <param name="resourceAsm"></param>
        /// <returns></returns>
        private XmlNodeList XmlLoadLenses(string file, Assembly resourceAsm)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNodeList lenses = null;
            try
            {
                // With an assembly, the name is read as an embedded resource stream; without one,
                // it is loaded as a file path.
                if (resourceAsm != null)
                {
                    System.IO.Stream st = Zalvazo.Helpers.Reflection.OpenAssemblyStream(file, resourceAsm);
                    xmlDoc.Load(st);
                    st.Close();
                }
                else
                {
                    xmlDoc.Load(file);
                }
                // GetElementsByTagName matches at any depth, not only direct children of the root.
                lenses = xmlDoc.GetElementsByTagName(LenseData.XmlLenseTag);

            }
            catch (Exception e)
            {
                Console.WriteLine("XmlLoadLenses: " + e.Message);
            }
            return lenses;
        }
        #endregion

        #region Save/Load
        /// <summary>
        /// XmlLoadProgramming: Load the configuration from file
        /// </summary>
        /// <param name="file">Name of the file to load</param>
        /// <returns>True on success</returns>
        public bool XmlLoadProgramming()
        {
            return XmlLoadProgramming(this.XmlLenseProgrammingFile);
        }
        public bool XmlLoadProgramming(string file)
        {
            bool success = false;
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(file);

                XmlNodeList programs = xmlDoc.GetElementsByTagName(BipProgramming.XmlBipProgrammingTag);
                // An empty or unrelated file returns false and leaves the current list untouched.
                if (programs.Count <= 0)
                    return success;

                // From here the old list is gone; if one program fails, the loop stops, the list
                // keeps only the programs loaded before it, and false is returned.
                m_programming.Clear();
                success = true;
                BipProgramming newBipProgramming;
                foreach (XmlNode program in programs)
                {
                    newBipProgramming = new BipProgramming(m_lenses);
                    if (!newBipProgramming.XmlLoadProgramming(program))
                    {
                        success = false;
                        break;
                    }

                    m_programming.Add(newBipProgramming);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("XmlLoadProgramming: " + e.Message);
                
            }
            return success;
        }
        /// <summary>
        /// XmlSaveProgramming: Save the configuration to File
        /// </summary>
        /// <param name="file">Name of the file to save</param>
        public void XmlSaveProgramming()
        {
            XmlSaveProgramming(this.XmlLenseProgrammingFile);
        }
        /// <summary>
        /// Builds a fresh document on each call, so the file holds exactly the programs in the
        /// list; exceptions from xmlDoc.Save are not caught here.
        /// </summary>
        public void XmlSaveProgramming(string file)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement(XmlRootTag);
            xmlDoc.AppendChild(root);

            XmlNode progamming;
            foreach (BipProgramming profile in m_programming)
            {
                progamming = profile.XmlSaveProgramming(xmlDoc);
                if (progamming != null)
                {
                    root.AppendChild(progamming);
                }
            }
            xmlDoc.Save(file);
        }
        #endregion

        private void PR(string msg)
        {
            Console.WriteLine("BipsConfig: " + msg);
        }
    }
}
