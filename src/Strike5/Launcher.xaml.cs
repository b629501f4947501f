/*
 * Lets the user assign programs to the slots of w_programIconGrid and persists the assignments in
 * an XML file in the profile folder. The constructor registers for language and seed events and
 * fills the program list from Start Menu shortcuts. OnApplyTemplate loads the saved slots and then
 * creates the stitch for w_selectedIconButton. Selecting a slot or clicking a program copies
 * launch items between stitches with Clone. Apply then writes every slot that has a stitch back to
 * the XML file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Microsoft.Win32;

using Zalvazo;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Branding;

using System.Xml;
using System.Diagnostics;

namespace Strike5
{
	public partial class Launcher : UserControl
	{
		/// <summary>
		/// Built once per instance; LoadProgramming and SaveProgramming both use this path.
		/// </summary>
		string ProgrammingXmlFilename = Folders.Profile + "\\Strike5AppLaunch.xml";

		TabItem m_parentTab;
		IProfileEvents m_events;
		
		/// <summary>
		/// m_selectedProgramStitch ties w_selectedIconButton to the program being edited and is
		/// null until OnApplyTemplate runs. m_selectedIconButtonStitch is the stitch of the grid
		/// slot selected last, and is null until the first selection.
		/// </summary>
		Components.Launcher.IconButtonAppLaunchStitch m_selectedProgramStitch = null;
		Components.Launcher.IconButtonAppLaunchStitch m_selectedIconButtonStitch = null;


		// Constructor
		public Launcher(TabItem parentTab)
		{
			InitializeComponent();
			m_parentTab = parentTab;
			// May be null, which is why InitEvents and UnregisterEvents check it.
			m_events = Zalvazo.ProfileEvents.EventsInstance.Events;

			ApplyLocalizationStrings();
			InitEvents();

			// Add event handlers for the program icon grid
			w_programIconGrid.ResetBackground = Strike5.Properties.Resources.ResetBackground;
			w_programIconGrid.IconButtonSelected += new EventHandler<EventArgs>(Event_IconButtonSelected);
			w_programIconGrid.IconButtonReset += new EventHandler<EventArgs>(Event_IconButtonReset);

			// Populate the list of programs
			new PopulateProgramList(w_programList, Event_AppButton_Click, Folders.StartMenuPrograms, "*.lnk", SearchOption.AllDirectories);
		}

		/// <summary>
		/// The grid's template is applied first so that GetButton can find slot buttons while
		/// LoadProgramming runs.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			w_programIconGrid.ApplyTemplate();

			LoadProgramming();
			m_selectedProgramStitch = new Components.Launcher.IconButtonAppLaunchStitch(w_selectedIconButton, new AppLaunchItem());
		}

		// Apply localization strings
		void ApplyLocalizationStrings()
		{
			// Left column
			m_parentTab.Header = Pr0fileEditorForms.Localize.Launcher.ToUpper();
			// Every label is upper-cased; this method runs again whenever the language changes.
			w_description.Content = Pr0fileEditorForms.Localize.Strike5LauncherTitle.ToUpper();
			w_apply.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();

			// Right column
			w_browseButton.Content = Pr0fileEditorForms.Localize.BrowseForApps.ToUpper();
			w_selectProgramsLabel.Content = Pr0fileEditorForms.Localize.SelectAnApplication.ToUpper();
			System.Drawing.Bitmap image;

			// Launcher help image
			image = Pr0fileEditorForms.Localize.Image_Strike5_LauncherHelp;
			w_launcherHelp.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(image);
			w_launcherHelp.Width = image.Width;
			w_launcherHelp.Height = image.Height;
		}

		// Register with the global events
		void InitEvents()
		{
			if (m_events != null)
			{
				m_events.LanguageChanged.Register(Event_LanguageChanged);
				m_events.SeedChanged.Register(Event_SeedChanged);
			}
		}

		// Unregister with the global events
		void UnregisterEvents()
		{
			if (m_events != null)
			{
				m_events.LanguageChanged.Unregister(Event_LanguageChanged);
				m_events.SeedChanged.Unregister(Event_SeedChanged);
			}
		}

		/// <summary>
		/// Returns null when the dialog is cancelled; the filter lists .EXE files and all files
		/// together.
		/// </summary>
		string PickImportFile()
		{
			string fileName = null;
			OpenFileDialog openDialog = new OpenFileDialog();
			openDialog.InitialDirectory = Folders.GetFolder(Zalvazo.SafeNativeMethods.FolderID.ProgramFiles);
			openDialog.DefaultExt = ".EXE";
			openDialog.Filter = "Program Files(*.EXE;*.*)|*.EXE;*.*";
			bool? result = openDialog.ShowDialog();

			// Process dialog box results
			if (result == true)
			{
				// Open document
				fileName = openDialog.FileName;
			}
			return fileName;
		}

		// Load saved programming and configure buttons
		void LoadProgramming()
		{
			// Any exception, such as a missing file, a non-numeric index or bad Base64, ends
			// loading silently, and items applied before the failure stay in place.
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, external resources referenced by the document are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(ProgrammingXmlFilename);
				XmlNodeList nodes = xmlDoc.GetElementsByTagName("LaunchItem");

				// Temporary variables
				String elementName;
				String programming;
				System.Drawing.Bitmap image;
				int index;
				Zalvazo.AppLaunchItem item;	
				IconButton iconButton;
				XmlAttribute attribute;

				// Iterate through launcher items and add them to the programming icons
				foreach (XmlNode node in nodes)
				{
					// Init variables
					image = null;
					programming = String.Empty;
					// -1 marks a missing Index attribute, and the empty string marks a missing
					// launch string.
					index = -1;

					// Get the launch parent node's attributes
					attribute = node.Attributes["Index"];
					if (attribute != null)
					{
						index = int.Parse(attribute.Value);
						
						// Iterate through the parent node's children
						foreach (XmlNode n in node.ChildNodes)
						{
							// Element names are matched in lower case, so "LaunchString" and
							// "Image" as written by XmlAddLaunchItem are recognised.
							elementName = n.Name.ToLower();

							switch (elementName)
							{
								case "launchstring":
									programming = n.InnerText;
									break;

								case "image":
									using (MemoryStream decodeStream = new MemoryStream())
									{
										byte[] decode = System.Convert.FromBase64String(n.InnerText);
										decodeStream.Write(decode, 0, decode.Length);
										decodeStream.Seek(0, SeekOrigin.Begin);
										// The decode stream is disposed when the using block ends,
										// and a bitmap needs its stream for as long as it lives,
										// so a copy is kept.
										using (System.Drawing.Bitmap decoded = new System.Drawing.Bitmap(decodeStream))
											image = new System.Drawing.Bitmap(decoded);
									}
									break;
							}
						}

						// A slot is filled only when the index, the image and a non-empty launch
						// string are all present; for example, an item without an Image element is
						// skipped.
						if (index != -1 && image != null && programming != String.Empty)
						{
							item = new Zalvazo.AppLaunchItem();
							item.SetLaunchString(programming, image);
							iconButton = w_programIconGrid.GetButton(index);
							if (iconButton != null)
							{
								// The new stitch is not stored here; SaveProgramming and the
								// handlers read stitches back from each button's Tag.
								new Components.Launcher.IconButtonAppLaunchStitch(iconButton, item);
							}
						}
					}
				}

			}
			catch (Exception)
			{
			}
		}

		void SaveProgramming()
		{
			// Builds a fresh document each time, so slots without a stitch or without programming
			// are absent from the saved file.
			XmlDocument xmlDoc = new XmlDocument();
			XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", null, null);
			xmlDoc.AppendChild(declaration);
			XmlElement root = xmlDoc.CreateElement("Launch");
			xmlDoc.AppendChild(root);

			Components.Launcher.IconButtonAppLaunchStitch stitch;
			// Every child of the grid is cast to IconButton as the loop iterates.
			foreach (IconButton iconButton in this.w_programIconGrid.Children)
			{
				if (iconButton != null)
				{
					stitch = iconButton.Tag as Components.Launcher.IconButtonAppLaunchStitch;
					if (stitch != null)
					{
						XmlAddLaunchItem(xmlDoc, root, stitch.AppLaunch, w_programIconGrid.GetIndex(iconButton));
					}
				}
			}

			try
			{
				// On failure, the user is alerted and the file on disk is left as it was.
				xmlDoc.Save(ProgrammingXmlFilename);
			}
			catch
			{
				// Tell user saving failed we think because file is open
				MessageBox.Show("Failed to update file '" + ProgrammingXmlFilename + "'. Please delete this file and try again.", "Alert", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		/// <summary>
		/// Writes one LaunchItem with an Index attribute, the launch string, and the image as PNG
		/// encoded in Base64, the same shape LoadProgramming reads back.
		/// </summary>
		void XmlAddLaunchItem(XmlDocument doc, XmlElement root, AppLaunchItem item, int index)
		{
			// Ignore items without position
			if (index == -1)
				return;

			// Ignore items without launch string
			if(String.IsNullOrEmpty(item.Programming))
				return;

			XmlElement launchElement = doc.CreateElement("LaunchItem");
			root.AppendChild(launchElement);

			// Set index attribute
			launchElement.SetAttribute("Index", index.ToString());

			// Create launch string element
			XmlElement programmingElement = doc.CreateElement("LaunchString");
			programmingElement.InnerText = item.Programming;
			launchElement.AppendChild(programmingElement);

			// Create icon element
			XmlElement imageElement = doc.CreateElement("Image");

			byte[] imageBytes;
			using (System.IO.MemoryStream imageStream = new System.IO.MemoryStream())
			{
				item.AppImage.Save(imageStream, ImageFormat.Png);
				// The stream is rewound after saving so the whole PNG can be read into the byte
				// array.
				imageStream.Seek(0, System.IO.SeekOrigin.Begin);
				imageBytes = new byte[imageStream.Length];
				imageStream.Read(imageBytes, 0, (int)imageStream.Length);
			}
			// None means no line breaks, so the image text is a single Base64 run.
			imageElement.InnerText = System.Convert.ToBase64String(imageBytes, Base64FormattingOptions.None);

			launchElement.AppendChild(imageElement);
		}

		// Event handlers //////////////////////////////////////////////////////////////////

		// English, French, etc
		void Event_LanguageChanged(NoArgs args)
		{
			ApplyLocalizationStrings();
		}

		void Event_SeedChanged(SeedChangedArgs args)
		{
			// After a seed change both handlers are removed, so later language changes no longer
			// relabel this control.
			UnregisterEvents();
		}

		void Event_BrowseApps_Click(object sender, RoutedEventArgs e)
		{
			string fileName = PickImportFile();
			// A cancelled dialog leaves both the editor and the stitch unchanged.
			if (!String.IsNullOrEmpty(fileName))
			{
				m_selectedProgramStitch.SetProgramming(fileName);
				w_programEditString.Text = fileName;
			}
		}

		void Event_ProgramString_KeyDown(object sender, KeyEventArgs e)
		{
			// Intercept the return key being pressed in the program text edit box
			if (e.Key == Key.Return)
			{
				// Return replaces the editor stitch with one on a blank item before applying the
				// typed text.
				m_selectedProgramStitch = new Components.Launcher.IconButtonAppLaunchStitch(w_selectedIconButton, new AppLaunchItem());
				m_selectedProgramStitch.SetProgramming(this.w_programEditString.Text);
			}
		}

		void Event_IconButtonReset(object sender, EventArgs e)
		{
			// Reset only reveals the Apply button; nothing is saved until Apply is clicked.
			ShowApplyButton_BeginStoryboard.Storyboard.Begin();
		}

		/// <summary>
		/// Moves the selection marker from the previous slot to this one. If the slot already has
		/// programming, it is treated like a program click so its launch string loads into the
		/// editor.
		/// </summary>
		void Event_IconButtonSelected(object sender, EventArgs e)
		{
			IconButton button = sender as IconButton;
			if (button == null)
				return;

			// Make changes to GUI
			if (m_selectedIconButtonStitch != null)
			{
				m_selectedIconButtonStitch.Button.IsSelected = false;
			}
			button.IsSelected = true;

			// Save stitch
			m_selectedIconButtonStitch = button.Tag as Components.Launcher.IconButtonAppLaunchStitch;
			if (!String.IsNullOrEmpty(m_selectedIconButtonStitch.AppLaunch.Programming))
			{
				Event_AppButton_Click(sender, e);
			}
		}

		/// <summary>
		/// Shared by program list buttons and grid slots. The clicked item's copy goes into the
		/// editor with the caret at the end. If the selected slot is empty and the clicked item has
		/// programming, the slot also gets a copy and Apply appears; for example, selecting an
		/// empty slot and then clicking a program fills that slot.
		/// </summary>
		void Event_AppButton_Click(object sender, EventArgs args)
		{
			IconButton button = sender as IconButton;
			if (button == null)
				return;

			Components.Launcher.IconButtonAppLaunchStitch stitch = button.Tag as Components.Launcher.IconButtonAppLaunchStitch;
			if (stitch == null)
				return;

			// Make changes to GUI
			m_selectedProgramStitch.AppLaunch = stitch.AppLaunch.Clone();
			w_programEditString.Text = m_selectedProgramStitch.Programming;
			w_programEditString.Focus();
			w_programEditString.CaretIndex = w_programEditString.Text.Length;

			if (m_selectedIconButtonStitch != null)
			{
				if (String.IsNullOrEmpty(m_selectedIconButtonStitch.Programming) == true &&
						String.IsNullOrEmpty(stitch.Programming) == false)
				{
					m_selectedIconButtonStitch.AppLaunch = stitch.AppLaunch.Clone();
					ShowApplyButton_BeginStoryboard.Storyboard.Begin();
				}
			}
		}

		void Event_Apply_Click(object sender, RoutedEventArgs e)
		{
			this.SaveProgramming();
			// The Apply button is hidden even when saving failed.
			HideApplyButton_BeginStoryboard.Storyboard.Begin();
		}

		/// <summary>
		/// Clears the selected slot and then forwards the click, so if the sender's Tag holds a
		/// stitch with programming, the now-empty slot receives a copy of it.
		/// </summary>
		void Event_SelectedIconButton_Click(object sender, EventArgs e)
		{
			// Make changes to GUI
			if (m_selectedIconButtonStitch == null)
				return;

			// Assign blank programming to icon button
			m_selectedIconButtonStitch.SetProgramming(String.Empty);

			// Just in case user clicked on a programming shortcut after clicking the reset
			// button, we will process the click event.
			Event_AppButton_Click(sender, e);
		}
		}
}
