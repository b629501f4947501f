/*
 * Holds one lighting program: an Id, a Brightness value and its own set of lens entries copied
 * from a catalog. The XML load only updates lenses that are already present, matched by the Id
 * child of each child node, so a program never gains lenses the catalog lacks. Saving writes a
 * BipProgramming element with Id and Brightness attributes and one child for each lens whose own
 * save returns a node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zalvazo.Helpers;

namespace BIP
{
    public class BipProgramming
    {
        public const string XmlBipProgrammingTag = "BipProgramming";

        public const string XmlProgram_AttributeId = "Id";
        public const string XmlProgram_AttributeBrightness = "Brightness";

        private string m_id;
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        /// <summary>
        /// Starts at 100 and keeps that value when a loaded Brightness attribute is missing or is
        /// not an integer.
        /// </summary>
        private int m_brightness = 100;
        public int Brightness
        {
            get { return m_brightness; }
            set { m_brightness = value; }
        }

        /// <summary>
        /// Keyed by LenseId; the getter hands out the live dictionary, so changes made through it
        /// are what gets saved.
        /// </summary>
        private Dictionary<LenseId, LenseData> m_lenses = new Dictionary<LenseId, LenseData>();
        public Dictionary<LenseId, LenseData> LenseProgramming
        {
            get { return m_lenses; }
        }

        #region Constructors
        public BipProgramming(Dictionary<LenseId, LenseData> lenses)
        {
            // Make a deep copy of the lenses
            m_lenses = new Dictionary<LenseId, LenseData>();
            // Keys come from each LenseData's own Id rather than from the source keys; two entries
            // with the same Id would make Add throw.
            foreach (LenseData ld in lenses.Values)
            {
                m_lenses.Add(ld.Id, ld.Clone());
            }

        }
        #endregion

        #region Save/Load
        /// <summary>
        /// Apart from the null check, returns false only when the outer try catches an exception;
        /// child nodes that fail to parse are logged and skipped, and the result stays true.
        /// </summary>
        internal bool XmlLoadProgramming(XmlNode data)
        {
            bool success = false;
            if (m_lenses == null)
            {
                PR("XmlLoadProgramming: Lense data not loaded m_lenses == null");
                return success;
            }

            try
            {
                XmlAttribute idAttr = data.Attributes[BipProgramming.XmlProgram_AttributeId];
                XmlAttribute brightnessAttr = data.Attributes[BipProgramming.XmlProgram_AttributeBrightness];

                if (idAttr != null)
                    m_id = idAttr.Value;

                if (brightnessAttr != null)
                {
                    string brightness = brightnessAttr.Value;
                    int b = 0;
                    // A non-numeric value such as "bright" fails TryParse and leaves the current
                    // brightness unchanged.
                    if (Int32.TryParse(brightness, out b))
                        m_brightness = b;
                }

                XmlNodeList lenses = data.ChildNodes;
                string textbuffer;
                LenseId lenseToLoad;
                foreach (XmlNode lense in lenses)
                {
                    lenseToLoad = LenseId.None;
                    textbuffer = "";

                    try
                    {
                        // The indexer picks the first child element named Id; if there is none,
                        // the null access throws here, the catch logs it, and lenseToLoad stays
                        // None so the node is skipped.
                        textbuffer = lense[BipProgramming.XmlProgram_AttributeId].InnerText;
                        // Enum.Parse accepts either a member name or its numeric value as text.
                        lenseToLoad = (LenseId)Enum.Parse(typeof(LenseId), textbuffer);
                    }
                    catch (Exception)
                    {
                        PR("XmlLoadProgramming: Cannot parse " + textbuffer + " to an int");
                    }

                    if (lenseToLoad != LenseId.None)
                    {
                        // Lenses that are not in this program's copy are ignored rather than
                        // added.
                        if (m_lenses.ContainsKey(lenseToLoad))
                            m_lenses[lenseToLoad].XmlLoadProgramming(lense);
                    }
            }

                success = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("XmlLoadProgramming: " + e.Message);
                
            }
            return success;
        }
        internal XmlNode XmlSaveProgramming(XmlDocument xmlDoc)
        {
            XmlNode buff;
            XmlElement programChannel = xmlDoc.CreateElement(XmlBipProgrammingTag);
            XmlAttribute idAttr = xmlDoc.CreateAttribute(XmlProgram_AttributeId);
            idAttr.Value = m_id;
            programChannel.Attributes.Append(idAttr);
            XmlAttribute brightnessAttr = xmlDoc.CreateAttribute(XmlProgram_AttributeBrightness);
            brightnessAttr.Value = m_brightness.ToString();
            programChannel.Attributes.Append(brightnessAttr);

            foreach (LenseData ld in m_lenses.Values)
            {
                buff = ld.XmlSaveProgramming(xmlDoc);
                if (buff != null)
                    programChannel.AppendChild(buff);
            }

            return programChannel;
        }
        #endregion

        private void PR(string msg)
        {
            Console.WriteLine("BipProgramming: " + msg);
        }
    }
}
