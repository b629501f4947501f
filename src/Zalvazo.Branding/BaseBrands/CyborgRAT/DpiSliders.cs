/*
 * A user control that edits four DPI modes, each with an X and a Y value, on one double slider.
 * The left thumb edits the X value and the right thumb the Y value of the mode whose radio button
 * is checked. Each radio button's Content is the DPISettingValues object for its mode, so
 * switching modes reads that object and animates the thumbs to its values. Dragging a thumb writes
 * into the current object and enables Apply, which sends all four modes on. SetPageMode does
 * nothing until OnApplyTemplate has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Zalvazo.Devices;
using Zalvazo.Localization;
using Zalvazo.WPF_ControlLib;
using Zalvazo.Helpers;

namespace Zalvazo.Branding.BaseBrands.CyborgRAT {
  public partial class DpiSliders : UserControl {
    /// <summary>
    /// none leaves the slider range and the defaults as they were, because the Dpi setter's switch
    /// ignores it.
    /// The mice's pages name the ranges by their place in this list (Two to Four); the M.M.O.7's Mmo7 is
    /// the 6400 range, the control's own.
    /// </summary>
    public enum SliderDpi { none, dpi6400, dpi5600, dpi4000, Two = dpi6400, Three = dpi5600, Four = dpi4000, Mmo7 = dpi6400 }
    /// <summary>
    /// Set once OnApplyTemplate has applied the radio buttons' templates; until then SetPageMode
    /// returns at once.
    /// </summary>
    private bool m_templatesApplied = false;
    /// <summary>
    /// Defaults for the four modes, filled in by the Dpi setter for the chosen range and copied
    /// into the settings only by SetDefaults.
    /// </summary>
    private int m_mode1defaultDpi;
    private int m_mode2defaultDpi;
    private int m_mode3defaultDpi;
    private int m_mode4defaultDpi;
    /// <summary>
    /// Starts at none so that the constructor's first assignment of dpi6400 is not skipped by the
    /// setter's equality check.
    /// </summary>
    private SliderDpi m_sliderDpi = SliderDpi.none;

    /// <summary>
    /// Shows or collapses the help question mark; reading it reports whether the mark is visible.
    /// </summary>
    public bool ShowHelpHover {
      get {
        return InformationDPIQuestion.Visibility == System.Windows.Visibility.Visible;
      }
      set {
        if (value == true) {
          InformationDPIQuestion.Visibility = System.Windows.Visibility.Visible;
        }
        else {
          InformationDPIQuestion.Visibility = System.Windows.Visibility.Collapsed;
        }
      }
    }

    /// <summary>
    /// Plays the same storyboards as entering or leaving the DPI area, opening or closing the help.
    /// </summary>
    public bool ShowHelp {
      set {
        if (value == true) {
          OnMouseEnterDPI_BeginStoryboard.Storyboard.Begin();
        }
        else {
          OnMouseLeaveDPI_BeginStoryboard.Storyboard.Begin();
        }
      }
    }

    /// <summary>
    /// Picking a range sets the slider's style, limits and steps, and puts all three thumbs at the
    /// minimum; for example, dpi4000 gives 125 to 4000 in steps of 125. The mode defaults change
    /// too, but the four settings keep their values until SetDefaults runs.
    /// </summary>
    public SliderDpi Dpi {
      set {
        if (value == m_sliderDpi) {
          return;
        }

        m_sliderDpi = value;
        // The value-change handlers skip these thumb moves, as they do animation frames.
        bool animRunningLeft = m_animRunningLeft, animRunningRight = m_animRunningRight;
        m_animRunningLeft = m_animRunningRight = true;
        switch (m_sliderDpi) {
          case SliderDpi.dpi6400:
            mainSlider.Style = (Style)this.FindResource("Cyborg_6400DPI_DoubleSlider");
            m_mode1defaultDpi = 800;
            m_mode2defaultDpi = 1600;
            m_mode3defaultDpi = 3200;
            m_mode4defaultDpi = 6400;
            mainSlider.Maximum = 6400;
            mainSlider.Minimum = 25;
            mainSlider.LargeChange = 100;
            mainSlider.SmallChange = 25;
            mainSlider.LeftValue = 25;
            mainSlider.MiddleValue = 25;
            mainSlider.RightValue = 25;
            break;
          case SliderDpi.dpi5600:
            mainSlider.Style = (Style)this.FindResource("Cyborg_5600DPI_DoubleSlider");
            m_mode1defaultDpi = 800;
            m_mode2defaultDpi = 1600;
            m_mode3defaultDpi = 3200;
            m_mode4defaultDpi = 5600;
            mainSlider.Maximum = 5600;
            mainSlider.Minimum = 100;
            mainSlider.LargeChange = 100;
            mainSlider.SmallChange = 25;
            mainSlider.LeftValue = 100;
            mainSlider.MiddleValue = 100;
            mainSlider.RightValue = 100;
            break;
          case SliderDpi.dpi4000:
            mainSlider.Style = (Style)this.FindResource("Cyborg_4000DPI_DoubleSlider");
            m_mode1defaultDpi = 750;
            m_mode2defaultDpi = 1500;
            m_mode3defaultDpi = 2500;
            m_mode4defaultDpi = 4000;
            mainSlider.Maximum = 4000;
            mainSlider.Minimum = 125;
            mainSlider.LargeChange = 500;
            mainSlider.SmallChange = 125;
            mainSlider.LeftValue = 125;
            mainSlider.MiddleValue = 125;
            mainSlider.RightValue = 125;
            break;
          default:
            break;
        }
        // The saved flags are put back, so an animation that was already running keeps its handler
        // muted until it completes.
        m_animRunningLeft = animRunningLeft;
        m_animRunningRight = animRunningRight;
      }
    }

    /// <summary>
    /// Raised after the user checks a mode's radio button, with the mode that is then current.
    /// </summary>
    public event EventHandler<DpiModeChangedEventArgs> ModeChanged;
    /// <summary>
    /// Raised once for each of the four modes when Apply is clicked, before SendCommitToDevice.
    /// </summary>
    public event EventHandler<DpiValueChangedEventArgs> ValueChanged;
    public event EventHandler<EventArgs> SendCommitToDevice;
    public event EventHandler<EventArgs> SendResetToDevice;
    #region constructor

    /// <summary>
    /// The setting the thumbs currently show and edit, taken from a radio button's Content, so it
    /// is one of the four m_dpiN objects.
    /// </summary>
    private DPISettingValues m_currentDPISetting;
    /// <summary>
    /// One 150 ms storyboard per thumb, built in OnApplyTemplate; while they are null,
    /// AnimateToNewValues sets the thumbs directly.
    /// </summary>
    private DoubleAnimation m_animLeftDPI;
    private Storyboard m_animSBLeftDPI;
    private DoubleAnimation m_animRightDPI;
    private Storyboard m_animSBRightDPI;
    /// <summary>
    /// True while a thumb is being animated; the value-changed handlers return early then, so
    /// animation frames are not written into the current setting and do not enable Apply.
    /// </summary>
    private bool m_animRunningLeft = false;
    private bool m_animRunningRight = false;

    private DPISettingValues m_dpi1;
    public DPISettingValues Dpi1 {
      get { return this.m_dpi1; }
    }
    private DPISettingValues m_dpi2;
    public DPISettingValues Dpi2 {
      get { return this.m_dpi2; }
    }
    private DPISettingValues m_dpi3;
    public DPISettingValues Dpi3 {
      get { return this.m_dpi3; }
    }
    private DPISettingValues m_dpi4;
    public DPISettingValues Dpi4 {
      get { return this.m_dpi4; }
    }

    public DPISettingValues CurrentDpiSetting {
      get { return m_currentDPISetting; }
    }
    
    /// <summary>
    /// Dpi is set first so the default fields hold the 6400 range (800, 1600, 3200, 6400) when
    /// SetDefaults copies them into the settings. Each setting becomes its radio button's Content,
    /// and SetPageMode and the Checked handler later read it back from there.
    /// </summary>
    public DpiSliders() {
      // Required to initialize variables
      InitializeComponent();
      Dpi = SliderDpi.dpi6400;

      m_dpi1 = new DPISettingValues(DPI_Mode.Mode1);
      m_dpi2 = new DPISettingValues(DPI_Mode.Mode2);
      m_dpi3 = new DPISettingValues(DPI_Mode.Mode3);
      m_dpi4 = new DPISettingValues(DPI_Mode.Mode4);
      m_currentDPISetting = m_dpi1;

      DPIRadioButton1.Content = m_dpi1;
      DPIRadioButton2.Content = m_dpi2;
      DPIRadioButton3.Content = m_dpi3;
      DPIRadioButton4.Content = m_dpi4;

      SetDefaults();
    }

    public override void OnApplyTemplate() {
      base.OnApplyTemplate();

      // Setup the animations for these two sliders:
      m_animLeftDPI = new DoubleAnimation();
      m_animSBLeftDPI = new Storyboard();
      m_animLeftDPI.Duration = new Duration(TimeSpan.FromMilliseconds(150));
      m_animSBLeftDPI.Children.Add(m_animLeftDPI);
      // With FillBehavior.Stop the thumb falls back to its base value when the storyboard ends,
      // which is why the Completed handlers write the target value themselves.
      m_animSBLeftDPI.FillBehavior = FillBehavior.Stop;
      Storyboard.SetTargetName(m_animLeftDPI, this.mainSlider.Name);
      Storyboard.SetTargetProperty(m_animLeftDPI, new System.Windows.PropertyPath(DoubleSlider.LeftValueProperty));
      m_animSBLeftDPI.Completed += new EventHandler(animSBLeftDPI_Completed);

      m_animRightDPI = new DoubleAnimation();
      m_animSBRightDPI = new Storyboard();
      m_animRightDPI.Duration = new Duration(TimeSpan.FromMilliseconds(150));
      m_animSBRightDPI.Children.Add(m_animRightDPI);
      m_animSBRightDPI.FillBehavior = FillBehavior.Stop;
      Storyboard.SetTargetName(m_animRightDPI, this.mainSlider.Name);
      Storyboard.SetTargetProperty(m_animRightDPI, new System.Windows.PropertyPath(DoubleSlider.RightValueProperty));
      m_animSBRightDPI.Completed += new EventHandler(animSBRightDPI_Completed);


      // The flag is set after the templates are applied and before the first SetPageMode call,
      // which selects mode 1.
      DPIRadioButton1.ApplyTemplate();
      DPIRadioButton2.ApplyTemplate();
      DPIRadioButton3.ApplyTemplate();
      DPIRadioButton4.ApplyTemplate();
      m_templatesApplied = true;

      SetPageMode(DPI_Mode.Mode1);

      // Localization strings: can only do this after the templates have been applied!
      ApplyLocalisationStrings();

      // Set manipulation listeners after the templates are loaded
      this.mainSlider.LeftValueChanged += new RoutedEventHandler(mainSlider_LeftValueChanged);
      this.mainSlider.RightValueChanged += new RoutedEventHandler(mainSlider_RightValueChanged);
      // Checked is hooked only after SetPageMode(Mode1), so the initial selection does not raise
      // ModeChanged.
      DPIRadioButton1.Checked +=new RoutedEventHandler(DPIRadioButton_Checked);
      DPIRadioButton2.Checked +=new RoutedEventHandler(DPIRadioButton_Checked);
      DPIRadioButton3.Checked +=new RoutedEventHandler(DPIRadioButton_Checked);
      DPIRadioButton4.Checked +=new RoutedEventHandler(DPIRadioButton_Checked);
    }

    /// <summary>
    /// The final value is written while m_animRunningLeft is still true, so the left handler
    /// ignores this write as well; only then is the flag cleared.
    /// </summary>
    private void animSBLeftDPI_Completed(object sender, EventArgs e) {
      mainSlider.LeftValue = (double)m_animLeftDPI.To;
      m_animRunningLeft = false;
    }

    /// <summary>
    /// Same as the left handler, for the right thumb and the Y value.
    /// </summary>
    private void animSBRightDPI_Completed(object sender, EventArgs e) {
      mainSlider.RightValue = (double)m_animRightDPI.To;
      m_animRunningRight = false;
    }

    public void ApplyLocalisationStrings() {
      // Each label keeps its XAML text when the localized string is null; the DPI settings title
      // is upper-cased.
      this.label_DPISettings.Content = GetLocaleString((string)label_DPISettings.Content, Pr0fileEditorForms.Localize.DPISettings, true);
      this.resetToDefaults.Content = GetLocaleString((string)resetToDefaults.Content, Pr0fileEditorForms.Localize.ResetToDefaults);
      this.applyButton.Content = GetLocaleString((string)applyButton.Content, Pr0fileEditorForms.Localize.Apply);

      Language language = new Language();

      // The help image and its width and height come from the localized resources.
      this.w_informationDpiImage.Source = ImageHelpers.ConvertToBitmapSource(Pr0fileEditorForms.Localize.Image_DoubleDpiSlider);
      this.w_informationDpiImage.Width = Pr0fileEditorForms.Localize.Image_DoubleDpiSlider.Width;
      this.w_informationDpiImage.Height = Pr0fileEditorForms.Localize.Image_DoubleDpiSlider.Height;
    }

    private string GetLocaleString(string defaultString, string newString) { return GetLocaleString(defaultString, newString, false); }
    /// <summary>
    /// Returns newString, or defaultString when newString is null, upper-cased when asked; for
    /// example, ("Apply", null, true) gives "APPLY".
    /// </summary>
    private string GetLocaleString(string defaultString, string newString, bool uppercase) {
      string locale = defaultString;
      if (newString != null) locale = newString;
      if (uppercase) locale = locale.ToUpper();

      return locale;
    }

    /// <summary>
    /// The mode comes from the sender's Content rather than from which button fired. SetPageMode
    /// makes that setting current and moves the thumbs before ModeChanged is raised.
    /// </summary>
    private void DPIRadioButton_Checked(object sender, RoutedEventArgs e) {
      RadioButton rb = sender as RadioButton;
      if (rb == null) { return; }

      DPISettingValues dpisettings = rb.Content as DPISettingValues;
      SetPageMode(dpisettings.Mode);

      if (ModeChanged != null) {
        ModeChanged(this, new DpiModeChangedEventArgs(m_currentDPISetting.Mode));
      }
    }

    private void mainSlider_LeftValueChanged(object sender, EventArgs e) {
      if (m_animRunningLeft) return;

      // The slider's stepped value is stored as the current mode's X value.
      m_currentDPISetting.X_Value = mainSlider.steppedLeftValue();
      applyButton.IsEnabled = true;
    }

    private void mainSlider_RightValueChanged(object sender, EventArgs e) {
      if (m_animRunningRight) return;

      m_currentDPISetting.Y_Value = mainSlider.steppedRightValue();
      applyButton.IsEnabled = true;
    }

    /// <summary>
    /// SetDefaults only writes the four settings; afterwards both buttons are disabled until the
    /// next edit.
    /// </summary>
    private void ResetToDefaults_Click(object sender, RoutedEventArgs e) {
      SetDefaults();

      if (SendResetToDevice != null) {
        SendResetToDevice(this, new EventArgs());
      }
      resetToDefaults.IsEnabled = false;
      applyButton.IsEnabled = false;
    }

    /// <summary>
    /// Sends every mode on, then enables Reset while Apply waits for the next edit.
    /// </summary>
    private void ApplyButton_Click(object sender, RoutedEventArgs e) {
      SetDpiToMouse();
      applyButton.IsEnabled = false;
      resetToDefaults.IsEnabled = true;
    }

    /// <summary>
    /// Each mode gets its default for both X and Y; for example, mode 2 in the 5600 range becomes
    /// 1600 by 1600.
    /// </summary>
    public void SetDefaults() {
      m_dpi1.X_Value = m_mode1defaultDpi; m_dpi1.Y_Value = m_mode1defaultDpi;
      m_dpi2.X_Value = m_mode2defaultDpi; m_dpi2.Y_Value = m_mode2defaultDpi;
      m_dpi3.X_Value = m_mode3defaultDpi; m_dpi3.Y_Value = m_mode3defaultDpi;
      m_dpi4.X_Value = m_mode4defaultDpi; m_dpi4.Y_Value = m_mode4defaultDpi;
    }

    /// <summary>
    /// The four ValueChanged events go out in mode order, before the single commit event.
    /// </summary>
    private void SetDpiToMouse() {
      SetDpiModeValue(m_dpi1);
      SetDpiModeValue(m_dpi2);
      SetDpiModeValue(m_dpi3);
      SetDpiModeValue(m_dpi4);

      if (SendCommitToDevice != null) {
        SendCommitToDevice(this, new EventArgs());
      }
    }

    private void SetDpiModeValue(DPISettingValues mode) {
      if (ValueChanged != null) {
        // The setting's values are cast to int for the event.
        ValueChanged(this, new DpiValueChangedEventArgs((int)mode.X_Value, (int)mode.Y_Value, mode.Mode));
      }
    }

    /// <summary>
    /// Once the handlers are attached, checking a different button here fires Checked, so a call
    /// from outside also raises ModeChanged. A mode outside the four changes nothing.
    /// </summary>
    public void SetPageMode(DPI_Mode mode) {
      if (!m_templatesApplied) return;

      switch (mode) {
        case DPI_Mode.Mode1:
          m_currentDPISetting = this.DPIRadioButton1.Content as DPISettingValues;
          this.DPIRadioButton1.IsChecked = true;
          AnimateToNewValues(m_currentDPISetting.X_Value, m_currentDPISetting.Y_Value);
          break;
        case DPI_Mode.Mode2:
          m_currentDPISetting = this.DPIRadioButton2.Content as DPISettingValues;
          this.DPIRadioButton2.IsChecked = true;
          AnimateToNewValues(m_currentDPISetting.X_Value, m_currentDPISetting.Y_Value);
          break;
        case DPI_Mode.Mode3:
          m_currentDPISetting = this.DPIRadioButton3.Content as DPISettingValues;
          this.DPIRadioButton3.IsChecked = true;
          AnimateToNewValues(m_currentDPISetting.X_Value, m_currentDPISetting.Y_Value);
          break;
        case DPI_Mode.Mode4:
          m_currentDPISetting = this.DPIRadioButton4.Content as DPISettingValues;
          this.DPIRadioButton4.IsChecked = true;
          AnimateToNewValues(m_currentDPISetting.X_Value, m_currentDPISetting.Y_Value);
          break;
      }
    }

    /// <summary>
    /// Values from outside are clamped into the slider's range first; in the 5600 range, X 50 and Y
    /// 9000 become 100 and 5600. The thumbs move only when the given mode is the one shown, and
    /// Apply is then disabled.
    /// </summary>
    public void SetDpiValues(DPI_Mode mode, DpiPair dpi) {
      if (dpi == null) return;

      dpi = CheckAndSetValues(dpi);

      switch (mode) {
        case DPI_Mode.Mode1:
          m_dpi1.X_Value = dpi.X;
          m_dpi1.Y_Value = dpi.Y;
          break;
        case DPI_Mode.Mode2:
          m_dpi2.X_Value = dpi.X;
          m_dpi2.Y_Value = dpi.Y;
          break;
        case DPI_Mode.Mode3:
          m_dpi3.X_Value = dpi.X;
          m_dpi3.Y_Value = dpi.Y;
          break;
        case DPI_Mode.Mode4:
          m_dpi4.X_Value = dpi.X;
          m_dpi4.Y_Value = dpi.Y;
          break;
      }

      if (m_currentDPISetting != null && m_currentDPISetting.Mode == mode) {
        AnimateToNewValues(m_currentDPISetting.X_Value, m_currentDPISetting.Y_Value);
        applyButton.IsEnabled = false;
      }
    }

    /// <summary>
    /// The clamping writes into the passed pair itself, which is then returned.
    /// </summary>
    private DpiPair CheckAndSetValues(DpiPair dpiValues) {
      if (dpiValues.X < mainSlider.Minimum) dpiValues.X = (int)mainSlider.Minimum;
      if (dpiValues.X > mainSlider.Maximum) dpiValues.X = (int)mainSlider.Maximum;

      if (dpiValues.Y < mainSlider.Minimum) dpiValues.Y = (int)mainSlider.Minimum;
      if (dpiValues.Y > mainSlider.Maximum) dpiValues.Y = (int)mainSlider.Maximum;

      return dpiValues;
    }

    /// <summary>
    /// Each thumb is animated only if it differs from its target, starting from where it is now;
    /// its running flag mutes its handler until the storyboard completes.
    /// </summary>
    private void AnimateToNewValues(double newLeftValue, double newRightValue) {
      if (mainSlider.LeftValue != newLeftValue) {
        if (m_animLeftDPI != null && m_animSBLeftDPI != null) {
          m_animLeftDPI.To = newLeftValue;
          m_animLeftDPI.From = mainSlider.LeftValue;
          m_animSBLeftDPI.Begin(this);
          m_animRunningLeft = true;
        }
        else {
          // Before OnApplyTemplate there are no storyboards, so the thumb is set at once from the
          // current setting.
          mainSlider.LeftValue = m_currentDPISetting.X_Value;
        }
      }

      if (mainSlider.RightValue != newRightValue) {
        if (m_animRightDPI != null && m_animSBRightDPI != null) {
          m_animRightDPI.To = newRightValue;
          m_animRightDPI.From = mainSlider.RightValue;
          m_animSBRightDPI.Begin(this);
          m_animRunningRight = true;
        }
        else {
          mainSlider.RightValue = m_currentDPISetting.Y_Value;
        }
      }
    }

    #endregion

    #region storyboard events
    /// <summary>
    /// Plays the show or hide storyboard for the Apply button to match its new enabled state.
    /// </summary>
    private void Event_ApplyEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
      if (this.applyButton.IsEnabled) { this.ShowApply_BeginStoryboard.Storyboard.Begin(); }
      else { this.HideApply_BeginStoryboard.Storyboard.Begin(); }
    }

    /// <summary>
    /// Does the same for the Reset to defaults button.
    /// </summary>
    private void Event_ResetToDefaultsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
      if (this.resetToDefaults.IsEnabled) { this.ShowResetToDefaults_BeginStoryboard.Storyboard.Begin(); }
      else { this.HideResetToDefaults_BeginStoryboard.Storyboard.Begin(); }
    }
    #endregion

  }
}
