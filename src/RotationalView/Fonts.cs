using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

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
		public void XmlReadFonts(XmlDocument xmlDoc, IGetStreamData resources)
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
						try
						{
							byte[] fontdata = new byte[fontFile.Length];
							// A single Read is trusted to fill the whole buffer, and fonts larger than
							// int.MaxValue bytes cannot be loaded.
							fontFile.Read(fontdata, 0, (int)fontFile.Length);
							// The collection reads the font from this memory for as long as it lives,
							// so the buffer stays pinned.
							GCHandle pFont = GCHandle.Alloc(fontdata, GCHandleType.Pinned);
							m_fonts.AddMemoryFont(pFont.AddrOfPinnedObject(), (int)fontFile.Length);
						}
						finally
						{
							fontFile.Close();
						}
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
