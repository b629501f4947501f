using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zalvazo.Localization;
using System.Windows.Media.Animation;

namespace Zalvazo.Branding
{
	/// <summary>
	/// A country flag control
	/// </summary>
	public partial class Flag : UserControl
	{
		#region Variables

		LanguageInfo m_language;
		#endregion


		#region Events
		/// <summary>
		/// Expose the click event
		/// </summary>
		public event EventHandler Click = null;
		#endregion


		#region Public Properties

		/// <summary>
		/// Gets or sets the language information.
		/// </summary>
		/// <value>The language information.</value>
		public Zalvazo.Localization.LanguageInfo LanguageInformation
		{
			get { return m_language; }
			set 
			{ 
				// Every assignment reloads the image, even when the same language is set again.
				m_language = value;
				Set();
			}
		}

		/// <summary>
		/// Gets the flag URI.
		/// </summary>
		/// <value>The flag URI.</value>
		public Uri FlagUri
		{
			get
			{
				return m_language.FlagUri;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Flag()
		{
			InitializeComponent();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Sets this instance.
		/// </summary>
		void Set()
		{
			System.Windows.Media.Imaging.BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();

			// BitmapImage properties may only be set between BeginInit and EndInit. EndInit starts
			// the load from UriSource.
			bi.BeginInit();
			bi.UriSource = FlagUri;
			bi.EndInit();

			
			FlagImage.Source = bi;
			// The size is fixed to the bitmap's size in device-independent pixels, so with Stretch
			// None the flag is neither scaled nor cropped.
			FlagImage.Width = bi.Width;
			FlagImage.Height = bi.Height;
			FlagImage.MinHeight = bi.Height;
			FlagImage.MinWidth = bi.Width;
			// LanguageInfo is cast to CultureInfo here, so the tooltip shows the culture's
			// DisplayName.
			FlagImage.ToolTip = ( (System.Globalization.CultureInfo)m_language ).DisplayName;

			Update();
		}

		/// <summary>
		/// Gets the flag reference image.
		/// </summary>
		/// <value>The flag reference image.</value>
		public Image FlagReferenceImage
		{
			get
			{
				return FlagImage;
			}
		}
		#endregion


		#region Public Methods

		/// <summary>
		/// Updates this instance.
		/// </summary>
		public void Update()
		{
			// When Update is called before a language is set, the enabled state stays as it is.
			if ( m_language == null )
			{
				return;
			}

			// The flag for the current culture is disabled, so it cannot be chosen again. A
			// disabled control also gets no mouse input, so Click is not raised for it.
			if ( m_language.IsCurrentCulure == true )
			{
				IsEnabled = false;
			}
			else
			{
				IsEnabled = true;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Layout the root_ mouse left button down.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void LayoutRoot_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			// Click fires on mouse down, not on release, and its sender is the Flag, not the
			// image.
			if ( Click != null )
			{
				Click( this, new EventArgs() );
			}
		}
		#endregion
	}
}
