/*
 * Carries one mode's X and Y DPI values; the sliders control raises it once for each mode when
 * Apply sends its settings on.
 */
using System;

using Zalvazo.Devices;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT {
  public class DpiValueChangedEventArgs : EventArgs {
    int m_x;
    int m_y;
    DPI_Mode m_mode;

    public DpiValueChangedEventArgs(int x, int y, DPI_Mode mode) {
      this.m_x = x;
      this.m_y = y;
      this.m_mode = mode;
    }

    public int x {
      get { return m_x; }
    }

    public int y {
      get { return m_y; }
    }

    public DPI_Mode mode {
      get { return m_mode; }
    }

  }
}
