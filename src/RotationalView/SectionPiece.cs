/*
 * Describes one sprite cut from a shared parts bitmap. The constructor reads the source corner
 * (from), the size and the drawing position (to) from XML. InitSectionPiece later copies that area
 * out and makes its key colour transparent, and ActiveSection draws the copy at the to point and
 * hit-tests against it.
 */
using System.Xml;
using System.Drawing;
using Zalvazo;
using Zalvazo.Exceptions;

namespace RotationalView
{
	class SectionPiece
	{
		Point m_from = Point.Empty;
		bool m_from_set = false;
		Point m_to = Point.Empty;
		public Point to { get { return m_to; } }
		bool m_to_set = false;
		Size m_size = Size.Empty;
		public Size size { get { return m_size; } }
		bool m_size_set = false;
		Bitmap m_section = null;
		public Bitmap image { get { return m_section; } }
		Color m_alphaColour;
		public Color alphaColour { get { return m_alphaColour; } }

		public SectionPiece(XmlNode sectionPiece)
		{
			XmlNodeList activeNodes = sectionPiece.ChildNodes;

			int x, y;
			int width, height;

			foreach (XmlNode node in activeNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					// Child names match case-insensitively; unknown elements are skipped, and a
					// repeated node overwrites the earlier value.
					if (string.Compare(node.Name, "to", true) == 0)
					{
						x = XmlHelpers.GetIntAttrib("x", node);
						y = XmlHelpers.GetIntAttrib("y", node);
						if (x == int.MinValue
							|| y == int.MinValue)
						{
							throw new GeneralException("One of the attributes for the 'to' node is wrong or missing");
						}
						m_to = new Point(x, y);
						m_to_set = true;
					}
					else if (string.Compare(node.Name, "from", true) == 0)
					{
						x = XmlHelpers.GetIntAttrib("x", node);
						y = XmlHelpers.GetIntAttrib("y", node);
						if (x == int.MinValue
							|| y == int.MinValue)
						{
							throw new GeneralException("One of the attributes for the 'from' node is wrong or missing");
						}
						m_from = new Point(x, y);
						m_from_set = true;
					}
					else if (string.Compare(node.Name, "size", true) == 0)
					{
						width = XmlHelpers.GetIntAttrib("width", node);
						height = XmlHelpers.GetIntAttrib("height", node);
						if (width == int.MinValue
							|| height == int.MinValue)
						{
							throw new GeneralException("One of the attributes for the 'size' node is wrong or missing");
						}
						m_size = new Size(width, height);
						m_size_set = true;
					}
				}
			}

			// All three of size, from and to are required, in any order.
			if (false == m_size_set
				|| false == m_from_set
				|| false == m_to_set)
			{
				throw new GeneralException("One of the nodes (size, from, to) is missing for section piece node (active,static).");
			}
		}
		public bool InitSectionPiece(Bitmap image)
		{
			bool result = true;

			// Any failure, such as an area outside the bitmap, is reported as false; ActiveImage
			// turns that into an exception.
			try
			{
				// For example, from (10,20) with size 40 by 30 copies the area x 10 to 49, y 20 to
				// 49.
				m_section = image.Clone(new Rectangle(m_from, m_size), image.PixelFormat);
				// The key colour is the top-left pixel of the whole parts bitmap, not of the
				// piece, so every piece cut from one bitmap shares it.
				m_alphaColour = image.GetPixel(0, 0);
				m_section.MakeTransparent(m_alphaColour);
			}
			catch (System.Exception)
			{
				result = false;
			}
			return result;
		}
	}
}
