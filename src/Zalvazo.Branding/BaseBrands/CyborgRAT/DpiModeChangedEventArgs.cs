/*
 * Carries the DPI mode that became current when the user picks a mode in the sliders control.
 */
using System;

using Zalvazo.Devices;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT {
  public class DpiModeChangedEventArgs : EventArgs {
    DPI_Mode m_mode;

    public DpiModeChangedEventArgs(DPI_Mode mode) {
      this.m_mode = mode;
    }

    public DPI_Mode mode {
      get { return m_mode; }
    }

  }
}
