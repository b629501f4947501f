/*
 * Wraps a Command so that ToString gives the command's Name, or an empty string when the wrapped
 * command is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SaiNode.Schema.SD;
using Zalvazo.ProfileControl;

namespace Strike7
{
	public class CommandWithName
	{
		private Command m_command;

		public Command Command
		{
			get { return m_command; }
		}

		public CommandWithName(Command command)
		{
			m_command = command;
		}

		public override String ToString()
		{
			if (m_command == null)
				return string.Empty;
			return m_command.Name;
		}
	}
}
