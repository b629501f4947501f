/*
 * Pairs a ControlButton with an IconButton and caches the Command that
 * ProfileOperations.FindCommand returns for the Guid from ControlProgrammable.Command(1) on that
 * ControlButton. The constructor fills the cache, and UpdateCommand refreshes it, leaving it null
 * when there is no ControlButton.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SaiNode.Schema.SD;
using Zalvazo.ProfileControl;

namespace Strike7
{
	public class ButtonInformation
	{
		private ControlButton m_hidButton;
		private IconButton m_iconButon;
		private Command	m_command;

		public Command Command
		{
			get { return m_command; }
		}

		public ControlButton HidButton
		{
			get { return m_hidButton; }
		}

		public IconButton IconButton
		{
			get { return m_iconButon; }
		}

		public ButtonInformation(ControlButton hidButton, IconButton iconButton)
		{
			m_hidButton = hidButton;
			m_iconButon = iconButton;

			UpdateCommand();
		}

		public Command UpdateCommand()
		{
			m_command = null;
			if ((object)m_hidButton != null)
			{
				Guid guid = ((ControlProgrammable)m_hidButton).Command(1);
				m_command = ProfileOperations.FindCommand(guid);
			}
			return m_command;
		}
	}
}
