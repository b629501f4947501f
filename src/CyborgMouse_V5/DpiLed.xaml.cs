/*
 * Shows which of four DPI modes is active by lighting one of four LED images, taken from one of
 * four colour sets. Setting Type hides all sixteen images, points the four m_dpiLed fields at the
 * chosen set and re-lights the stored mode. Type must be set before SetDpiMode is called, because
 * the constructor leaves those four fields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zalvazo.Branding.BaseBrands.CyborgRAT;

namespace CyborgMouse_V5
{
	public partial class DpiLed : UserControl
	{
		public enum DpiType { Black, White, Red, Infection};

		/// <summary>
		/// These point into the colour set chosen by Type. They stay null until Type is first set.
		/// </summary>
		private Image m_dpiLed1 = null;
		private Image m_dpiLed2 = null;
		private Image m_dpiLed3 = null;
		private Image m_dpiLed4 = null;

		/// <summary>
		/// Remembered so that a change of colour set can light the same position again.
		/// </summary>
		private DPI_Mode m_mode = DPI_Mode.Mode1;
		private DpiType m_type = DpiType.Black;

		public DpiType Type
		{
			set
			{
				m_type = value;
				// All sixteen images are hidden first, so no LED from the previous colour set
				// stays visible.
				this.w_dpiLed1.Visibility = Visibility.Hidden;
				this.w_dpiLed2.Visibility = Visibility.Hidden;
				this.w_dpiLed3.Visibility = Visibility.Hidden;
				this.w_dpiLed4.Visibility = Visibility.Hidden;
				this.w_whiteDpiLed1.Visibility = Visibility.Hidden;
				this.w_whiteDpiLed2.Visibility = Visibility.Hidden;
				this.w_whiteDpiLed3.Visibility = Visibility.Hidden;
				this.w_whiteDpiLed4.Visibility = Visibility.Hidden;
				this.w_glossRedDpiLed1.Visibility = Visibility.Hidden;
				this.w_glossRedDpiLed2.Visibility = Visibility.Hidden;
				this.w_glossRedDpiLed3.Visibility = Visibility.Hidden;
				this.w_glossRedDpiLed4.Visibility = Visibility.Hidden;
				this.w_infectionDpiLed1.Visibility = Visibility.Hidden;
				this.w_infectionDpiLed2.Visibility = Visibility.Hidden;
				this.w_infectionDpiLed3.Visibility = Visibility.Hidden;
				this.w_infectionDpiLed4.Visibility = Visibility.Hidden;

				switch (m_type)
				{
					case DpiType.Black:
						{
							this.m_dpiLed1 = this.w_dpiLed1;
							this.m_dpiLed2 = this.w_dpiLed2;
							this.m_dpiLed3 = this.w_dpiLed3;
							this.m_dpiLed4 = this.w_dpiLed4;
							break;
						}
					case DpiType.White:
						{
							this.m_dpiLed1 = this.w_whiteDpiLed1;
							this.m_dpiLed2 = this.w_whiteDpiLed2;
							this.m_dpiLed3 = this.w_whiteDpiLed3;
							this.m_dpiLed4 = this.w_whiteDpiLed4;
							break;
						}
					case DpiType.Red:
						{
							this.m_dpiLed1 = this.w_glossRedDpiLed1;
							this.m_dpiLed2 = this.w_glossRedDpiLed2;
							this.m_dpiLed3 = this.w_glossRedDpiLed3;
							this.m_dpiLed4 = this.w_glossRedDpiLed4;
							break;
						}
					case DpiType.Infection:
						{
							this.m_dpiLed1 = this.w_infectionDpiLed1;
							this.m_dpiLed2 = this.w_infectionDpiLed2;
							this.m_dpiLed3 = this.w_infectionDpiLed3;
							this.m_dpiLed4 = this.w_infectionDpiLed4;
							break;
						}
				}

				// This keeps the same position lit in the new colour. Example: with Mode3 active,
				// switching from Black to Red hides w_dpiLed3 and shows w_glossRedDpiLed3.
				this.SetDpiMode(m_mode);
			}
			get { return m_type; }
		}

		public DpiLed()
		{
			InitializeComponent();
			// This assigns the field, not the property, so no colour set is chosen yet and the
			// m_dpiLed fields stay null.
			this.m_type = DpiType.Black;
		}

		public void SetDpiMode(DPI_Mode mode)
		{
			m_mode = mode;
			// All four LEDs are hidden first so that at most one is visible. A mode outside Mode1
			// to Mode4 leaves all of them hidden.
			m_dpiLed1.Visibility = Visibility.Hidden;
			m_dpiLed2.Visibility = Visibility.Hidden;
			m_dpiLed3.Visibility = Visibility.Hidden;
			m_dpiLed4.Visibility = Visibility.Hidden;

			switch (mode)
			{
				case DPI_Mode.Mode1:
					{
						m_dpiLed1.Visibility = System.Windows.Visibility.Visible;
						break;
					}

				case DPI_Mode.Mode2:
					{
						m_dpiLed2.Visibility = System.Windows.Visibility.Visible;
						break;
					}

				case DPI_Mode.Mode3:
					{
						m_dpiLed3.Visibility = System.Windows.Visibility.Visible;
						break;
					}

				case DPI_Mode.Mode4:
					{
						m_dpiLed4.Visibility = System.Windows.Visibility.Visible;
						break;
					}

				default:
					break;
			}
		}
	}
}
