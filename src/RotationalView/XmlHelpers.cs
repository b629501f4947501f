/*
 * Static helpers read values out of XML nodes. They cover typed attributes found by
 * case-insensitive name, and comma-separated inner text for anchors, padding, rectangles and font
 * styles, plus points, fonts, colours and string alignment. The attribute readers all go through
 * GetAttrib and return a fixed value when the attribute is missing or empty. The padding,
 * rectangle and point readers use int.Parse, which throws on non-numeric entries. ReadColorCode
 * relies on StringToInt, which takes either a 0x-prefixed hex string or a decimal integer.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using System.Xml.Serialization;



namespace RotationalView
{
    internal class XmlHelpers
    {
        
        /// <summary>
        /// Returns int.MinValue when the attribute is missing or empty, so callers can tell absence
        /// apart from 0. A value that is present but not numeric makes Int32.Parse throw.
        /// </summary>
        public static int GetIntAttrib(string attribName, XmlNode node)
        {
            int val = int.MinValue;
            string valString = GetAttrib(attribName, node);
            if (!String.IsNullOrEmpty(valString))
            {

                val = Int32.Parse(valString);
            }
            return val;
        }
        /// <summary>
        /// Returns 0 when the attribute is missing or empty, so absence and an explicit 0 look the
        /// same.
        /// </summary>
        public static uint GetUIntAttrib(string attribName, XmlNode node)
        {
            uint val = 0;
            string valString = GetAttrib(attribName, node);
            if (!String.IsNullOrEmpty(valString))
            {
                val = UInt32.Parse(valString);
            }
            return val;
        }
        /// <summary>
        /// Parses base 16, so "ff" gives 255 and "ffffffff" gives -1. It returns int.MinValue when
        /// the attribute is missing or empty.
        /// </summary>
        public static int GetHexIntAttrib(string attribName, XmlNode node)
        {
            int val = int.MinValue;
            string valString = GetAttrib(attribName, node);
            if (!String.IsNullOrEmpty(valString))
            {
                val = Convert.ToInt32(valString, 16);         
            }

            return val;
        }
        /// <summary>
        /// Works like GetHexIntAttrib but unsigned, with 0 for a missing or empty attribute;
        /// "ffffffff" gives 4294967295.
        /// </summary>
        public static uint GetHexUIntAttrib(string attribName, XmlNode node)
        {
            uint val = 0;
            string valString = GetAttrib(attribName, node);
            if (!String.IsNullOrEmpty(valString))
            {
                val = Convert.ToUInt32(valString, 16);
            }
            return val;
        }
        /// <summary>
        /// Returns NaN when the attribute is missing or empty. Single.Parse uses the current
        /// culture, so the expected decimal separator depends on it.
        /// </summary>
        public static float GetFloatAttrib(string attribName, XmlNode node)
        {
            float val = Single.NaN;
            string valString = GetAttrib(attribName, node);
            if (!String.IsNullOrEmpty(valString))
            {
                val = Single.Parse(valString);
            }
            return val;
        }
        /// <summary>
        /// Returns the value of the first attribute whose name matches when case is ignored. When
        /// none matches it returns an empty string, which the typed readers treat as missing.
        /// </summary>
        public static string GetAttrib(string attribName, XmlNode node)
        {
            string result = String.Empty;
            foreach (XmlAttribute att in node.Attributes)
            {
                if (String.Compare(att.Name, attribName, true) == 0)
                {
                    result = att.Value;
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Each comma-separated entry adds one AnchorStyles flag, matched case-insensitively.
        /// Entries are not trimmed and unknown ones are skipped, so "Left,Top" gives Left | Top
        /// while "Left, Top" gives only Left.
        /// </summary>
        public static AnchorStyles ReadAnchorNode(XmlNode node)
        {
            string values = node.InnerText;
            string[] valuesList = values.Split(new char[] { ',' });
            AnchorStyles anchorVal = AnchorStyles.None;
            foreach (string s in valuesList)
            {
                switch (s.ToLower())
                {
                    case "left":
                        anchorVal = anchorVal | AnchorStyles.Left;
                        break;
                    case "right":
                        anchorVal = anchorVal | AnchorStyles.Right;
                        break;
                    case "top":
                        anchorVal = anchorVal | AnchorStyles.Top;
                        break;
                    case "bottom":
                        anchorVal = anchorVal | AnchorStyles.Bottom;
                        break;
                }
            }
            return anchorVal;
        }

        /// <summary>
        /// One value pads all four sides. Otherwise the values fill left, top, right and bottom in
        /// that order and missing ones stay 0, so "2,4" gives left 2, top 4, right 0, bottom 0.
        /// </summary>
        public static Padding ReadPadding(XmlNode node)
        {
            string values = node.InnerText;
            string[] valuesList = values.Split(new char[] { ',' });
            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;
            if (valuesList.Length == 1)
            {
                int pad = int.Parse(valuesList[0]);
                bottom = pad;
                right = pad;
                top = pad;
                left = pad;
            }
            else
            {
                left = int.Parse(valuesList[0]);
                if (valuesList.Length >= 2)
                    top = int.Parse(valuesList[1]);
                if (valuesList.Length >= 3)
                    right = int.Parse(valuesList[2]);
                if (valuesList.Length >= 4)
                    bottom = int.Parse(valuesList[3]);
            }
            
            return new Padding(left, top, right, bottom);
        }

        /// <summary>
        /// The node must carry both x and y attributes holding integer text.
        /// </summary>
        public static Point ReadPoint(XmlNode node)
        {

            return new Point(int.Parse(node.Attributes["x"].Value), int.Parse(node.Attributes["y"].Value));
        }

        /// <summary>
        /// Needs at least four comma-separated integers in x, y, width, height order. Extra entries
        /// are ignored, and fewer than four give Rectangle.Empty.
        /// </summary>
        public static Rectangle ReadRectangle(XmlNode node)
        {
            string values = node.InnerText;
            string[] valuesList = values.Split(new char[] { ',' });
            Rectangle retVal = Rectangle.Empty;
            if (valuesList.Length >= 4)
            {
                int x = 0, y = 0, width = 0, height = 0;
                x = int.Parse(valuesList[0]);
                y = int.Parse(valuesList[1]);
                width = int.Parse(valuesList[2]);
                height = int.Parse(valuesList[3]);
                retVal = new Rectangle(x, y, width, height);
            }
            return retVal;
        }

        /// <summary>
        /// ORs together the named styles, matched case-insensitively, and skips unknown names.
        /// Regular is the zero flag, so "regular,bold" gives Bold.
        /// </summary>
        public static FontStyle ReadFontStyle(XmlNode node)
        {
            string styles = node.InnerText;
            string[] stylesList = styles.Split(new char[] { ',' });
            FontStyle fs = FontStyle.Regular;
            if (stylesList.Length > 0)
            {
                foreach (string style in stylesList)
                {
                    switch (style.ToLower())
                    {
                        case "bold":
                            fs = fs | FontStyle.Bold;
                            break;
                        case "italic":
                            fs = fs | FontStyle.Italic;
                            break;
                        case "regular":
                            fs = fs | FontStyle.Regular;
                            break;
                        case "underline":
                            fs = fs | FontStyle.Underline;
                            break;
                        case "strikeout":
                            fs = fs | FontStyle.Strikeout;
                            break;
                    }
                }
            }
            return fs;
        }

        /// <summary>
        /// Takes the family name from the inner text and the point size from the size attribute,
        /// and creates the base font through fonts. The requested style then goes through
        /// GeneralHelpers.CheckAndSetSupportedFontStyle before the styled copy is built.
        /// </summary>
        public static Font ReadFont(XmlNode node, Fonts fonts, FontStyle style)
        {
            Font retVal = SystemFonts.DefaultFont;
            string name = node.InnerText;
            float size = float.Parse(node.Attributes["size"].Value);

            Font f = fonts.CreateFont(name, size);
            style = Zalvazo.Helpers.GeneralHelpers.CheckAndSetSupportedFontStyle(f, style);

            Font font = new Font(f, style);
            if (font != null)
            {
                retVal = font;
            }

            return retVal;

        }

        /// <summary>
        /// Reads an ARGB colour packed into one integer and shifts out each byte. Any text shorter
        /// than 10 characters, the length of "0xAARRGGBB", is treated as having no alpha, so
        /// "0xFF8000" gives opaque red 255, green 128, blue 0. Text StringToInt rejects yields
        /// Transparent.
        /// </summary>
        public static Color ReadColorCode(XmlNode node)
        {
            Color retVal = Color.Transparent;
             int iColor;
             string values = node.InnerText;
             if (StringToInt(values, out iColor))
             {
                 int a = (iColor >> 24) & 0xff;
                 int r = (iColor >> 16) & 0xff;
                 int g = (iColor >> 8) & 0xff;
                 int b = (iColor & 0xff);
                 if (values.Length < 10)
                 {
                     a = 255;
                 }

                 retVal = Color.FromArgb(a, r, g, b);
             }
            return retVal;
        }

        /// <summary>
        /// A 0x prefix, in either case, selects a hand-written hex parse that reports success for
        /// any such input. All other text goes to int.TryParse.
        /// </summary>
        private static bool StringToInt(string inputString, out int value)
        {
           value = 0;
            int offset;
            bool OKFlag = false;
            if (inputString.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
            {

                // Is Hex.
                for (int i = 2; i < inputString.Length; i++)
                {
                    // Upper-casing lets a-f fall in the A-F range. Codes 0x30-0x39 are '0'-'9' and
                    // 0x41-0x46 are 'A'-'F', and other characters add nothing. Each digit shifts
                    // the total left four bits and adds its value, with 0x37 being 'A' minus 10,
                    // so "0x1F" gives 1, then 16 + 15 = 31.
                    offset = inputString.ToUpper()[i];
                    if ((offset > 0x2F) && (offset < 0x3A))
                    {
                        // Is a numerical value.
                        value = value << 4;
                        value = value + (offset - 0x30);
                    }
                    if ((offset > 0x40) && (offset < 0x47))
                    {
                        // Is a alpha value.
                        value = value << 4;                        
                        value = value + (offset - 0x37);
                    }


                }
                OKFlag = true;
            }
            else
            {
                OKFlag = int.TryParse(inputString, out value);
            }
            return OKFlag;
        }



        /// <summary>
        /// Maps "center" to Center and "right" to Far, matched case-insensitively; anything else,
        /// including "left", gives Near.
        /// </summary>
        public static StringAlignment ReadStringAlignment(XmlNode node)
        {
            StringAlignment StrAlign = StringAlignment.Near;
            switch (node.InnerText.ToLower())
            {
                case "center":
                    StrAlign = StringAlignment.Center;
                    break;
                case "right":
                    StrAlign = StringAlignment.Far;
                    break;

            }
            return StrAlign;
        }
    }


}
