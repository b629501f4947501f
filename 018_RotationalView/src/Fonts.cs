using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Text;

using Zalvazo.Interfaces;

namespace RotationalView
{
	class Fonts
	{
		PrivateFontCollection m_fonts;

		public Fonts()
		{
			m_fonts = new PrivateFontCollection();
		}

		/// <summary>
		/// Registers every embeddedfont resource with the private collection; resources that cannot
		/// be opened are skipped.
		/// </summary>
		public unsafe void XmlReadFonts(XmlDocument xmlDoc, IGetStreamData resources)
		{
			XmlNodeList embeddedFonts = xmlDoc.GetElementsByTagName("embeddedfont");
			if (embeddedFonts != null && embeddedFonts.Count > 0)
			{
				Stream fontFile;
				for (int index = 0; index < embeddedFonts.Count; ++index)
				{
					fontFile = resources.OpenStream(embeddedFonts[index].InnerText);
					if (fontFile != null)
					{
						byte[] fontdata = new byte[fontFile.Length];
						// A single Read is trusted to fill the whole buffer, and fonts larger than
						// int.MaxValue bytes cannot be loaded.
						fontFile.Read(fontdata, 0, (int)fontFile.Length);
						fixed (byte* pFont = fontdata)
						{
							// The pointer is only pinned inside this block.
							m_fonts.AddMemoryFont((IntPtr)pFont, (int)fontFile.Length);
						}
						fontFile.Close();
					}
				}
			}
		}
		public Font CreateFont(string fontName, float fontSize)
		{
			bool fontFound = false;
			Font newFont = null;

			// See if the font was in the embedded collection of fonts
			FontFamily[] families = m_fonts.Families;
			foreach (FontFamily family in families)
			{
				// Names are compared ignoring case and surrounding spaces.
				if (fontName.ToLower().Trim().Equals(family.Name.ToLower().Trim()))
				{
					newFont = new Font(family, fontSize);
					fontFound = true;
					break;
				}
			}
			// if it hasn't found the font we need to look in the system fonts
			if (!fontFound) { newFont = new Font(fontName, fontSize); }

			return newFont;
		}
	}
}
