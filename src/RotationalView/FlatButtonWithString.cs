/*
 * A flat button that carries a free string value alongside it.
 */
namespace RotationalView
{
	internal class FlatButtonWithString : FlatButton
	{
		private string m_value;
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
