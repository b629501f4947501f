/*
 * Wraps a Shift so ToString gives its Name, or an empty string when no shift is held.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SaiNode.Schema.SD;

namespace Strike7
{
	class ShiftWithName
	{
		private Shift m_shift;

		public Shift Shift
		{
			get { return m_shift; }
		}

		public ShiftWithName(Shift shift)
		{
			m_shift = shift;
		}

		public override String ToString()
		{
			if (m_shift == null)
				return string.Empty;
			return m_shift.Name;
		}
	}
}
