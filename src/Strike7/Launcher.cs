/*
 * A WPF control for assigning programs to the buttons of an icon grid, saving those assignments to
 * an XML file and sending the file over an Mcp connection. Two stitches hold the state.
 * m_selectedProgramStitch drives the preview button, and m_selectedIconButtonStitch is the grid
 * button being edited. Picking a grid button and then a program copies the program's item into the
 * preview and, if the grid button is empty, into the grid button too. Apply then rewrites the
 * whole file and sends it at once if connected, or when the next Connected event arrives. Saved
 * assignments are loaded back in OnApplyTemplate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using MadCommLib;
using Pr0fileEditorForms;
using Zalvazo;
using Zalvazo.Branding;
using Zalvazo.CustomArgs;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.ProfileControl;

namespace Strike7
{
	/// <summary>
	/// Interaction logic for Launcher.xaml
	/// </summary>
	public partial class Launcher : UserControl
	{
		private const int SmartTechnologyAppId = 0x2;
		private const string FileTransferTo = "/mnt/data/programlaunch.xml";

		private MadCommLib.Mcp m_fileTransfer;
		private Strike7.Components.Launcher.IconButtonAppLaunchStitch m_selectedProgramStitch;
		private Strike7.Components.Launcher.IconButtonAppLaunchStitch m_selectedIconButtonStitch;
		/// <summary>
		/// Static path shared by LoadProgramming, SaveProgramming and Thread_SendFile, so the file
		/// sent is always the one just saved.
		/// </summary>
		private static string AppLaunchXmlFilename	= Zalvazo.Folders.Profile + "\\Strike7AppLaunch.xml";
		private TabItem	m_parentTabItem;
		private object m_okToSendLock = new object();
		/// <summary>
		/// Starts signalled so the first send proceeds. Each send thread waits, resets and sets it
		/// again after sending, so only one thread is inside the send step at a time.
		/// </summary>
		private ManualResetEvent m_okToSend = new ManualResetEvent(true);
		/// <summary>
		/// Set when Apply happens while disconnected. Event_fileTransfer_Connected reads it, and
		/// the send thread, Rejected and Disconnected clear it.
		/// </summary>
		private bool m_sendOnConnect = false;
		public Launcher(TabItem header)
		{
			InitializeComponent();
			m_parentTabItem = header;
			m_parentTabItem.Header = Pr0fileEditorForms.Localize.Launcher.ToUpper();
			// The Apply button stays hidden until an assignment changes.
			HideApplyButton_BeginStoryboard.Storyboard.Begin();
			// Fills w_iconList from .lnk files in the Start Menu programs folder and its
			// subfolders, wiring each entry to Event_AppButton_Click.
			new Strike7.Components.Launcher.PopulateProgramList(w_iconList, Event_AppButton_Click, Zalvazo.Folders.StartMenuPrograms, "*.lnk", SearchOption.AllDirectories);
			// The preview stitch starts with an empty AppLaunchItem.
			m_selectedProgramStitch = new Strike7.Components.Launcher.IconButtonAppLaunchStitch(w_selectedIconButton, new AppLaunchItem());
			w_iconButtonGrid.IconButtonSelected += Event_IconButtonGrid_IconButtonSelected;
			w_iconButtonGrid.IconButtonReset += Event_LaunchButton_Reset;
			Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
		}

		void ApplyLocalizationStrings()
		{
			m_parentTabItem.Header = Pr0fileEditorForms.Localize.Launcher.ToUpper();
			w_description.Content = Pr0fileEditorForms.Localize.Strike7LauncherAppTitle.ToUpper();
			w_dragAndDropLabel.Content = Pr0fileEditorForms.Localize.SelectAnApplication.ToUpper();
			w_browseButton.Content = Pr0fileEditorForms.Localize.BrowseForApps.ToUpper();
			w_applyButton.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
			System.Drawing.Bitmap helpBitmap = Pr0fileEditorForms.Localize.Image_Strike7_LauncherHelp;
			w_help.Source = Zalvazo.Helpers.ImageHelpers.ConvertToBitmapSource(helpBitmap);
			w_help.Width = helpBitmap.Width;
			w_help.Height = helpBitmap.Height;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ApplyLocalizationStrings();
			// The grid template is applied before LoadProgramming, which looks grid buttons up by
			// index.
			w_iconButtonGrid.ApplyTemplate();
			LoadProgramming();
		}

		void Event_LanguageChanged(NoArgs args)
		{
			ApplyLocalizationStrings();
		}

		void Event_IconButtonGrid_IconButtonSelected(object sender, EventArgs e)
		{
			IconButton button = sender as IconButton;
			if	(button == null)
				return;

			// Deselects the previous grid button so only one shows as selected.
			if	(m_selectedIconButtonStitch != null)
			{
				m_selectedIconButtonStitch.Button.IsSelected = false;
			}
			button.IsSelected = true;
			m_selectedIconButtonStitch = button.Tag as Strike7.Components.Launcher.IconButtonAppLaunchStitch;
			// A grid button that already has a launch string is shown in the preview through the
			// program-click path. That path's empty check keeps it from reassigning the button.
			if	(!string.IsNullOrEmpty(m_selectedIconButtonStitch.AppLaunch.Programming))
			{
				Event_AppButton_Click(sender,e);
			}
		}

		private void Event_AppButton_Click(object sender,EventArgs args)
		{
			Strike7.Components.Launcher.IconButtonAppLaunchStitch stitch;
			IconButton button = sender as IconButton;
			if	(button == null)
				return;
			stitch = button.Tag as Strike7.Components.Launcher.IconButtonAppLaunchStitch;
			if	(stitch == null)
				return;
			// The preview gets stitch.AppLaunch.Clone() rather than the source stitch's own item.
			m_selectedProgramStitch.AppLaunch = stitch.AppLaunch.Clone();
			w_programEditString.Text = m_selectedProgramStitch.Programming;
			w_programEditString.Focus();
			// Puts the caret at the end so typing appends to the launch string.
			w_programEditString.CaretIndex = w_programEditString.Text.Length;

			// Assigns only when a grid button is selected, that button has no launch string and
			// the clicked entry has one. So clicking programs never overwrites a filled grid
			// button, and an assignment reveals Apply.
			if	(m_selectedIconButtonStitch != null && string.IsNullOrEmpty(m_selectedIconButtonStitch.Programming) && !string.IsNullOrEmpty(stitch.Programming))
			{
				m_selectedIconButtonStitch.AppLaunch = stitch.AppLaunch.Clone();
				ShowApplyButton_BeginStoryboard.Storyboard.Begin();
			}
		}

		private void Event_BrowseApps_Click(object sender,RoutedEventArgs e)
		{
			string fileName = PickImportFile();
			if	(!string.IsNullOrEmpty(fileName))
			{
				m_selectedProgramStitch.SetProgramming(fileName);
				w_programEditString.Text = fileName;
			}
		}

		/// <summary>
		/// A reset changes the saved set, so Apply is shown again.
		/// </summary>
		private void Event_LaunchButton_Reset(object sender,EventArgs args)
		{
			ShowApplyButton_BeginStoryboard.Storyboard.Begin();
		}

		private string PickImportFile()
		{
			string path = null;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.InitialDirectory = Zalvazo.Folders.GetFolder(Zalvazo.SafeNativeMethods.FolderID.ProgramFiles);
			dialog.DefaultExt = ".EXE";
			dialog.Filter = "Program Files(*.EXE)|*.EXE|All files(*.*)|*.*";
			bool? result = dialog.ShowDialog();
			// ShowDialog returns bool?, and only true counts. Cancelling returns null, which
			// Event_BrowseApps_Click treats as nothing picked.
			if ((result.GetValueOrDefault() && result.HasValue))
			{
				path = dialog.FileName;
			}
			return path;
		}

		/// <summary>
		/// Reads each LaunchItem with an Index attribute and matches its LaunchString and Image
		/// children case-insensitively. It applies the item only when an index, an image and a
		/// non-empty string are all present and the grid has a button at that index. For example,
		/// Index="3" with both children fills grid button 3. Any exception, such as a missing file,
		/// a non-numeric Index or bad base64, silently ends loading and keeps the items already
		/// applied.
		/// </summary>
		private void LoadProgramming()
		{
			try
			{
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				// With no resolver, the document's external references are not fetched while
				// loading.
				document.XmlResolver = null;
				document.Load(AppLaunchXmlFilename);
				System.Xml.XmlNodeList elementsByTagName = document.GetElementsByTagName("LaunchItem");
				string elementName;
				string programming = string.Empty;
				Bitmap bitmap = null;

				foreach (System.Xml.XmlNode node in elementsByTagName)
				{
					// Reset for each node so an image or string from an earlier LaunchItem cannot
					// carry over.
					bitmap = null;
					programming = string.Empty;
					int index = -1;
					System.Xml.XmlAttribute attribute = node.Attributes["Index"];
					if (attribute != null)
					{
						index = int.Parse(attribute.Value);
						foreach (System.Xml.XmlNode childNode in node.ChildNodes)
						{
							elementName = childNode.Name.ToLower();
							if	(elementName != null)
							{
								if	(elementName == "launchstring")
								{
									programming = childNode.InnerText;
								}
								else if	(elementName == "image")
								{
									using	(System.IO.MemoryStream stream = new System.IO.MemoryStream())
									{
										byte[] buffer = System.Convert.FromBase64String(childNode.InnerText);
										stream.Write(buffer,0,buffer.Length);
										stream.Seek(0L,SeekOrigin.Begin);
										// A copy, since a bitmap needs its stream for as long as it lives.
										using	(Bitmap image = new Bitmap(stream))
											bitmap = new Bitmap(image);
									}
								}
							}
						}
						if	(((index != -1)
						&&	(bitmap != null))
						&&	(programming != string.Empty))
						{
							AppLaunchItem item = new AppLaunchItem();
							item.SetLaunchString(programming, bitmap);
							IconButton button = w_iconButtonGrid.GetButton(index);
							if	(button != null)
								new Strike7.Components.Launcher.IconButtonAppLaunchStitch(button, item);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Rebuilds the whole file from the grid's current buttons on every save, so removed
		/// assignments disappear from it. Only the final write is guarded, and its failure is
		/// reported in a message box.
		/// </summary>
		private void SaveProgramming()
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			System.Xml.XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", null, null);
			doc.AppendChild(declaration);
			System.Xml.XmlElement root = doc.CreateElement("Launch");
			doc.AppendChild(root);

			Strike7.Components.Launcher.IconButtonAppLaunchStitch stitch;
			foreach (IconButton button in w_iconButtonGrid.Children)
			{
				if	(button != null)
				{
					stitch = button.Tag as Strike7.Components.Launcher.IconButtonAppLaunchStitch;
					if	(stitch != null)
					{
						XmlAddLaunchItem(doc,root, stitch.AppLaunch ,w_iconButtonGrid.GetIndex(button));
					}
				}
			}
			try
			{
				doc.Save(AppLaunchXmlFilename);
			}
			catch
			{
				MessageBox.Show("Failed to update file '" + AppLaunchXmlFilename + "'. Please delete this file and try again.", "Alert", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		private void XmlAddLaunchItem(System.Xml.XmlDocument doc, System.Xml.XmlElement root, AppLaunchItem item, int index)
		{
			// An index of -1 means the button was not found in the grid, and an empty launch
			// string means nothing is assigned. Neither is written.
			if	(index == -1)
			{
				return;
			}
			if	(string.IsNullOrEmpty(item.Programming))
			{
				return;
			}
			System.Xml.XmlElement child = doc.CreateElement("LaunchItem");
			root.AppendChild(child);
			child.SetAttribute("Index", index.ToString());
			System.Xml.XmlElement programmingElement = doc.CreateElement("LaunchString");
			programmingElement.InnerText = item.Programming;
			child.AppendChild(programmingElement);
			System.Xml.XmlElement imageElement = doc.CreateElement("Image");
			byte[] buffer;
			using	(System.IO.MemoryStream stream = new MemoryStream())
			{
				// The image is stored as base64 PNG, the form LoadProgramming decodes.
				item.AppImage.Save(stream,System.Drawing.Imaging.ImageFormat.Png);
				stream.Seek(0,System.IO.SeekOrigin.Begin);
				buffer = new byte[stream.Length];
				stream.Read(buffer,0,(int)stream.Length);
			}
			imageElement.InnerText = Convert.ToBase64String(buffer,Base64FormattingOptions.None);
			child.AppendChild(imageElement);
		}

		void Event_ProgramString_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if	(e.Key == Key.Return)
			{
				// Enter replaces the preview stitch with a fresh one holding the typed text,
				// instead of editing the current item.
				m_selectedProgramStitch = new Strike7.Components.Launcher.IconButtonAppLaunchStitch(w_selectedIconButton, new AppLaunchItem());
				m_selectedProgramStitch.SetProgramming(w_programEditString.Text);
			}
		}

		void Event_SelectedIconButton_Reset(object sender, EventArgs e)
		{
			// Clears both the preview's launch string and the edit box.
			m_selectedProgramStitch.SetProgramming(null);
			w_programEditString.Text = string.Empty;
		}

		void Event_SelectedButton_Click(object sender, EventArgs e)
		{
			if (m_selectedIconButtonStitch == null)
				return;

			// Empties the selected grid button first, so the empty check in Event_AppButton_Click
			// passes and the sender's item replaces it.
			m_selectedIconButtonStitch.SetProgramming(string.Empty);
			Event_AppButton_Click(sender, e);
		}

		private void Event_ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			HideApplyButton_BeginStoryboard.Storyboard.Begin();

			// Saving comes before any send, so the thread sends the current assignments.
			SaveProgramming();

			if (m_fileTransfer == null)
				SetupFileTransferSystem();
			if (m_fileTransfer.IsConnected)
			{
				new Thread(Thread_SendFile).Start();
				return;
			}
			else
				m_sendOnConnect = true;
		}

		private void Thread_SendFile()
		{
			// A background thread does not keep the process alive.
			Thread.CurrentThread.IsBackground = true;
			// Read once: a Rejected or Disconnected event may set the field to null meanwhile.
			Mcp fileTransfer = m_fileTransfer;
			// The lock makes wait-then-reset a single step among send threads, so two threads
			// cannot both pass the signalled event.
			lock(m_okToSendLock)
			{
				m_okToSend.WaitOne();
				m_okToSend.Reset();
			}
			m_sendOnConnect = false;
			if (fileTransfer != null && fileTransfer.IsConnected)
				fileTransfer.SendFile(AppLaunchXmlFilename, FileTransferTo);

			// Reopens the gate for the next send thread.
			m_okToSend.Set();

		}

		/// <summary>
		/// Handlers attach once per Mcp instance, and each new instance gets its own subscriptions.
		/// </summary>
		void SetupFileTransferSystem()
		{
			m_fileTransfer = new Mcp(SmartTechnologyAppId);
			m_fileTransfer.Connected += Event_fileTransfer_Connected;
			m_fileTransfer.Rejected += Event_fileTransfer_Rejected;
			m_fileTransfer.Disconnected += Event_fileTransfer_Disconnected;
		}

		void Event_fileTransfer_Rejected(object sender, EventArgs e)
		{
			m_fileTransfer = null;
			m_sendOnConnect = false;
		}

		void Event_fileTransfer_Connected(object sender, EventArgs e)
		{
			// Sends only if an Apply is pending, so connecting alone sends nothing.
			if (m_sendOnConnect)
				new Thread(Thread_SendFile).Start();
		}

		void Event_fileTransfer_Disconnected(object sender, EventArgs e)
		{
			m_fileTransfer = null;
			m_sendOnConnect = false;
		}
	}
}
