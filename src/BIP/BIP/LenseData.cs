/*
 * Each LenseData holds one lens. It has fixed fields (Id, three text lines, group, default
 * colour), which XmlLoadData fills from a reference Lense node, and editable Colour and Assignment
 * fields. Clone copies every field, so a profile can edit its own copy. XmlLoadProgramming then
 * lays a saved colour and assignment over that copy, and XmlSaveProgramming writes back only Id,
 * Colour and Assignment for lenses that differ from the default. The expected order is XmlLoadData
 * on the reference instance, then Clone, then XmlLoadProgramming on the clone.
 */
using System;
using System.Xml;
using Zalvazo.Devices;
using LensColour = Zalvazo.Devices.BipDevice.LensColour;

namespace BIP
{
    /// <summary>
    /// Names are saved as text in the XML and parsed back, so renaming a member breaks existing
    /// files; None marks "no lens".
    /// </summary>
    public enum LenseId
    {
        /// <summary>
        /// As the first member, None has the value 0, so it is also the default of any LenseId
        /// field that has not been set.
        /// </summary>
        None,
        EngineFire,
        Engine1Fire,
        Engine2Fire,
        Engine3Fire,
        Engine4Fire,
        LeftEngineFire,
        RightEngineFire,
        LowPressure,
        APMaster,
        EngineOilTemp,
        Engine1OilTemp,
        Engine2OilTemp,
        Engine3OilTemp,
        Engine4OilTemp,
        Engine1OilPressure,
        Engine2OilPressure,
        Engine3OilPressure,
        Engine4OilPressure,
        AutoPilot,
        ADF,
        FuelLow,
        LeftFuelLow,
        CentreFuelLow,
        RightFuelLow,
        FuelCrossFeed,
        GearUp,
        GearDown,
        OilPressure,
        DME,
        MKR,
        Down,
        Up,
        GearUnsafe,
        MasterCaution,
        MasterWarning,
        StrobeLight,
        LandingLights,
        ParkingBrakes,
        Both,
        COM2,
        PitotHeat,
        RotorLowRpm,
        StallWarning,
        DoorWarning,
        VacLow,
        NAV,
        GPS,
        NAV1,
        COM1,
        NAV2,
        BeaconLight
    }
    /// <summary>
    /// The group is read from the Group element, ignoring case, and stays None when the node has
    /// none.
    /// </summary>
    public enum LenseCollectionId
    {
        None,
        Engines,
        Navigation,
        Cockpit,
        Misc
    }
}

namespace BIP
{
    public class LenseData
    {
        #region Const
        public const string XmlLenseTag = "Lense";
        public const string XmlIdTag = "Id";
        public const string XmlLine1Tag = "Line1";
        public const string XmlLine2Tag = "Line2";
        public const string XmlLine3Tag = "Line3";
        public const string XmlDefaultColourTag = "DefaultColour";
        public const string XmlColourTag = "Colour";
        public const string XmlGroupTag = "Group";
        public const string XmlAssignmentTag = "Assignment";
        #endregion

        #region Members
        /// <summary>
        /// The fields down to m_defaultColour are exposed through read-only properties, so after
        /// loading only Colour and Assignment can be changed from outside.
        /// </summary>
        LenseId m_id;
        string m_line1;
        string m_line2;
        string m_line3;
        LenseCollectionId m_group;
        LensColour m_defaultColour = LensColour.Amber;
        /// <summary>
        /// XmlLoadData does not reset this field; it is set only when a DefaultColour element
        /// parses.
        /// </summary>
        LensColour m_colour;
        /// <summary>
        /// -1 means unassigned; IsProgrammed depends on this exact value.
        /// </summary>
        int m_assignment = -1;
        #endregion

        #region Properties
        public LenseId Id { get { return m_id; } }

        public string Line1 { get { return m_line1; } }
        public string Line2 { get { return m_line2; } }
        public string Line3 { get { return m_line3; } }
        public LensColour DefaultColour { get { return m_defaultColour; } }

        public LenseCollectionId Group { get { return m_group; } }
        public LensColour Colour { get { return m_colour; } set { m_colour = value; } }
        public int Assignment { get { return m_assignment; } set { m_assignment = value; } }

        /// <summary>
        /// Any value other than exactly -1 counts as programmed, including 0 and other negatives;
        /// for example, Assignment 0 gives true and -1 gives false.
        /// </summary>
        public bool IsProgrammed
        {
            get
            {
                bool prog = true;
                if (m_assignment == -1)
                    prog = false;

                return prog;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Make a deep copy of this object
        /// </summary>
        /// <returns>LenseData deep copy</returns>
        public LenseData Clone()
        {
            // The fixed fields have no setters, so the private fields of the new instance are
            // written directly.
            LenseData clone = new LenseData();

            clone.m_id = this.Id;
            clone.m_assignment = m_assignment;
            clone.m_colour = m_colour;
            clone.m_defaultColour = m_defaultColour;
            clone.m_group = m_group;
            clone.m_line1 = m_line1;
            clone.m_line2 = m_line2;
            clone.m_line3 = m_line3;

            return clone;
        }
        #endregion

        #region Save/Load
        /// <summary>
        /// Fills the fixed properties from a reference Lense node; Id and Group are parsed ignoring
        /// case.
        /// </summary>
        internal bool XmlLoadData(XmlNode node)
        {
            // The fixed fields are reset first, so an instance reused after a failed node carries
            // no values from the earlier node.
            bool success = true;

            // Reset members
            m_line1 = string.Empty;
            m_line2 = string.Empty;
            m_line3 = string.Empty;
            m_group = LenseCollectionId.None;
            m_id = LenseId.None;
            // Blank stays in place when the node has no DefaultColour element, so such a lens is
            // saved only when its colour differs from Blank.
            m_defaultColour = LensColour.Blank;

            try
            {
                // Throwing sends control to the catch below, so a null node returns false.
                if (node == null)
                    throw new Exception("XmlNode is null");

                // Itterate through the node 
                foreach (XmlNode buffer in node)
                {
                    // Unknown element names are ignored, and a repeated element overwrites the
                    // earlier value.
                    switch (buffer.Name)
                    {
                        case XmlGroupTag:
                            // A Group or Id that does not parse throws to the outer catch and
                            // returns false, with the fields read so far left in place.
                            m_group = (LenseCollectionId)Enum.Parse(typeof(LenseCollectionId), buffer.InnerText, true);
                            break;
                        case XmlIdTag:
                            // Enum.Parse also accepts numeric text, so "3" becomes Engine2Fire.
                            m_id = (LenseId)Enum.Parse(typeof(LenseId), buffer.InnerText, true);
                            break;
                        case XmlLine1Tag:
                            m_line1 = buffer.InnerText;
                            // Text is upper-cased using the current culture, whatever its case in
                            // the file.
                            m_line1 = m_line1.ToUpper();
                            break;
                        case XmlLine2Tag:
                            m_line2 = buffer.InnerText;
                            m_line2 = m_line2.ToUpper();
                            break;
                        case XmlLine3Tag:
                            m_line3 = buffer.InnerText;
                            m_line3 = m_line3.ToUpper();
                            break;
                        case XmlDefaultColourTag:
                            // This inner try means a bad colour is only logged; the load still
                            // succeeds, with Blank as the default.
                            try
                            {
                                m_defaultColour = (LensColour)Enum.Parse(typeof(LensColour), buffer.InnerText, true);
                                // The current colour starts equal to the default, so a lens that
                                // has not been changed is not saved.
                                m_colour = m_defaultColour;
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("(DefaultColour): " + e.Message);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                PR("XmlLoadData: " + m_id + ": " + e.Message);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Runs on a profile's clone, given one saved Lense element, and changes only Colour and
        /// Assignment.
        /// </summary>
        internal void XmlLoadProgramming(XmlNode node)
        {
            string buffer;
            try
            {
                // A missing Colour element throws inside the try, and the colour from the
                // reference list is kept.
                buffer = node[LenseData.XmlColourTag].InnerText;
                // An unknown colour name throws, is logged, and leaves the colour from the
                // reference list in place.
                m_colour = (LensColour)Enum.Parse(typeof(LensColour), buffer, true);
            }
            catch (Exception e)
            {
                PR("XmlLoadProgramming (Colour): " + e.Message);
            }

            // Reset to empty so that, when the Assignment element is missing, TryParse fails
            // instead of reusing the colour text.
            buffer = "";
            try
            {
                // The XmlNode indexer returns null for a missing child, so reading InnerText
                // throws and is caught here.
                buffer = node[LenseData.XmlAssignmentTag].InnerText;
            }
            catch (Exception e)
            {
                PR("XmlLoadProgramming (assignment): " + e.Message);
            }
            // A missing or invalid Assignment leaves the lens unassigned (-1).
            if (!Int32.TryParse(buffer, out m_assignment))
                m_assignment = -1;
        }
        /// <summary>
        /// For example, with Assignment -1 and the colour equal to the default, null is returned;
        /// with Assignment 2, an element holding Id, Colour and 2 is written.
        /// </summary>
        internal XmlNode XmlSaveProgramming(XmlDocument xmlDoc)
        {
            // Only lenses that are assigned or recoloured are written, which keeps the file
            // limited to changes.
            if (!IsProgrammed && m_defaultColour == m_colour)
                return null;

            XmlElement child = null;
            try
            {

                child = xmlDoc.CreateElement(XmlLenseTag);
                // Children are written in the order Id, Colour, Assignment, but both loaders find
                // them by name, so the order does not matter to them.
                XmlElement id = xmlDoc.CreateElement(XmlIdTag);
                XmlElement colour = xmlDoc.CreateElement(XmlColourTag);
                XmlElement assignment = xmlDoc.CreateElement(XmlAssignmentTag);
                
                // Enum names are written as text so that Enum.Parse can read them back.
                id.InnerText = m_id.ToString();
                colour.InnerText = m_colour.ToString();
                assignment.InnerText = m_assignment.ToString();

                child.AppendChild(id);
                child.AppendChild(colour);
                child.AppendChild(assignment);

            }
            catch (Exception e)
            {
                Console.WriteLine("ProgramingXmlNode: " + e.Message);
                // A null result is skipped by the caller, just as for an unchanged lens.
                child = null;
            }

            return child;
        }
        #endregion

        /// <summary>
        /// Adds a fixed prefix to console messages so they can be traced to this class.
        /// </summary>
        private void PR(string msg)
        {
            Console.WriteLine("LenseProgramming: " + msg);
        }
    }
}
