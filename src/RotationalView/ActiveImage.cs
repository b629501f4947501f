using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using Zalvazo;
using Zalvazo.Exceptions;

namespace RotationalView
{
	/// <summary>
	/// Builds one page from its activeimage XML node: an imageid attribute (in a star view: animation
	/// and frame attributes), exactly one imageparts bitmap, a font and any number of activesection
	/// children.
	/// </summary>
	class ActiveImage
	{
		int m_pageId;
		public int pageId { get { return m_pageId; } }
		int m_id;
		/// <summary>The star view's key of the page: GenerateId of its animation and frame.</summary>
		public int id { get { return m_id; } }
		public List<ActiveSection> activeSection;
		Fonts m_fonts;

		public ActiveImage(XmlNode activePage, Zalvazo.Interfaces.IGetStreamData resources, Fonts fonts)
		{
			XmlNodeList activeNodes = activePage.ChildNodes;
			activeSection = new List<ActiveSection>();
			ActiveSection newActiveSection;
			Bitmap imageParts = null;
			System.IO.Stream imagePartsStream = null;
			Font newFont = null;
			m_fonts = fonts;

			// An element with no attributes at all is rejected before the imageid lookup.
			if (activePage.Attributes.Count == 0) { throw new GeneralException("No attributes set on activeimage. Expecting 'imageid'"); }
			m_pageId = XmlHelpers.GetIntAttrib("imageid", activePage);
			// A star view page names its animation instead, and its frame (none: -1, the still frame).
			int animation = XmlHelpers.GetIntAttrib("animation", activePage);
			int frame = XmlHelpers.GetIntAttrib("frame", activePage);
			m_id = GenerateId(animation, frame == int.MinValue ? -1 : frame);
			// int.MinValue marks a missing or unreadable attribute, so an imageid of int.MinValue
			// itself is never accepted.
			if (m_pageId == int.MinValue && animation == int.MinValue) { throw new GeneralException("No attribute 'imageid' or 'animation' set on activeimage."); }

			string fontName;
			float fontSize;
			foreach (XmlNode node in activeNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					if (string.Compare(node.Name, "imageparts", true) == 0)
					{
						if (node.InnerText != string.Empty)
						{
							// A later imageparts node replaces an earlier one, which is released; only
							// the last is cut into pieces.
							if (imageParts != null) { imageParts.Dispose(); imagePartsStream.Close(); }
							imagePartsStream = resources.OpenStream(node.InnerText);
							imageParts = new Bitmap(imagePartsStream);
							if (imageParts == null) { throw new GeneralException("error reading imageparts 'image' from the resources"); }
						}
						else { throw new GeneralException("error imageparts does not contain any text"); }
					}
					else if (string.Compare(node.Name, "font", true) == 0)
					{
						// An empty font element falls back to the system default font name, but
						// the size attribute is still required.
						fontName = SystemFonts.DefaultFont.Name;
						if (node.InnerText != string.Empty)
						{
							fontName = node.InnerText;
						}
						fontSize = XmlHelpers.GetFloatAttrib("size", node);
						if (float.IsNaN(fontSize)) { throw new GeneralException("No attribute 'size' set on font."); }

						// If several font nodes appear, the last one wins and is shared by every
						// section on the page.
						newFont = m_fonts.CreateFont(fontName, fontSize);
					}
					else if (string.Compare(node.Name, "activesection", true) == 0)
					{
						newActiveSection = new ActiveSection(node);
						activeSection.Add(newActiveSection);
					}
				}
			}
		
			//
			// Create the buttons active or static bitmaps
			if (imageParts != null)
			{
				// Pieces are cut only after every child has been read, so imageparts may appear
				// after the activesection nodes.
				foreach (ActiveSection activeSect in activeSection)
				{
					if (activeSect.activeSection != null)
					{
						if (!activeSect.activeSection.InitSectionPiece(imageParts))
						{
							throw new GeneralException("Page: " + m_pageId + " ,Failed to initalize a ActiveSectionPiece");
						}
					}

					if (activeSect.staticSection != null)
					{
						if (!activeSect.staticSection.InitSectionPiece(imageParts))
						{
							throw new GeneralException("Page: " + m_pageId + " ,Failed to initalize a StaticSectionPiece");
						}
					}
				}
				// The pieces are copies, so the parts bitmap and its stream are done with.
				imageParts.Dispose();
				imagePartsStream.Close();
			}
			else { throw new GeneralException("Page: " + m_pageId + " ,Missing imageparts node."); }

			//
			// Build the fonts
			if (newFont != null)
			{
				// Every section on the page gets the same Font instance.
				foreach (ActiveSection activeSect in activeSection)
				{
					activeSect.font = newFont;
				}
			}
			else { throw new GeneralException("Page: " + m_pageId + " ,Missing font node."); }
		}

		/// <summary>Closes the cells the view made for the sections, since they listen to the hub too.</summary>
		public void CloseCells()
		{
			foreach (ActiveSection section in activeSection)
			{
				if (section.cellData != null) { section.cellData.Close(); }
			}
		}

		/// <summary>One key per animation and frame, each -1 or more (-1, -1: the still frame).</summary>
		public static int GenerateId(int animation, int frame)
		{
			return ((animation + 1) << 16) | ((frame + 1) & 0xFFFF);
		}
	}
}
