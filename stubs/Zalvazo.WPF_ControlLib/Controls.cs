// Stand-in for the maker's WPF control library (Zalvazo.WPF_ControlLib, not in this project): small working
// controls with the members the brand and settings pages use. Their looks are in Themes/Generic.xaml.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Zalvazo.WPF_ControlLib
{
    public class ColourEventArgs : EventArgs
    {
        public ColourEventArgs(Color colour) { Colour = colour; }
        public Color Colour { get; private set; }
    }

    /// <summary>A field of colours: hue from left to right, brightness from top to bottom.</summary>
    public class ColourSwatch : Control
    {
        public event EventHandler<ColourEventArgs> MouseClickOverColour;
        public event EventHandler<ColourEventArgs> MouseDragOverColour;

        static ColourSwatch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColourSwatch), new FrameworkPropertyMetadata(typeof(ColourSwatch)));
        }

        /// <summary>The colour at a point of a field of the given size.</summary>
        public static Color ColourAt(Point point, Size size)
        {
            double hue = Math.Max(0, Math.Min(1, point.X / size.Width)) * 6;
            double value = 1 - Math.Max(0, Math.Min(1, point.Y / size.Height));
            int sector = (int)Math.Floor(hue) % 6;
            double f = hue - Math.Floor(hue);
            byte v = (byte)(255 * value), p = 0, q = (byte)(255 * value * (1 - f)), t = (byte)(255 * value * f);
            switch (sector)
            {
                case 0: return Color.FromRgb(v, t, p);
                case 1: return Color.FromRgb(q, v, p);
                case 2: return Color.FromRgb(p, v, t);
                case 3: return Color.FromRgb(p, q, v);
                case 4: return Color.FromRgb(t, p, v);
                default: return Color.FromRgb(v, p, q);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (MouseClickOverColour != null)
                MouseClickOverColour(this, new ColourEventArgs(ColourAt(e.GetPosition(this), RenderSize)));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed && MouseDragOverColour != null)
                MouseDragOverColour(this, new ColourEventArgs(ColourAt(e.GetPosition(this), RenderSize)));
        }
    }

    /// <summary>Links to the maker's social network pages, opened in the browser.</summary>
    public class SocialNetworkingLinks : StackPanel
    {
        readonly Hyperlink m_facebook = new Hyperlink(new Run("Facebook"));
        readonly Hyperlink m_twitter = new Hyperlink(new Run("Twitter"));

        public SocialNetworkingLinks()
        {
            Orientation = Orientation.Horizontal;
            foreach (Hyperlink link in new[] { m_facebook, m_twitter })
            {
                link.RequestNavigate += (s, e) => Process.Start(e.Uri.ToString());
                Children.Add(new TextBlock(link) { Margin = new Thickness(0, 0, 10, 0) });
            }
        }

        public string FacebookUrl
        {
            get { return m_facebook.NavigateUri == null ? null : m_facebook.NavigateUri.ToString(); }
            set { m_facebook.NavigateUri = new Uri(value); }
        }

        public string TwitterUrl
        {
            get { return m_twitter.NavigateUri == null ? null : m_twitter.NavigateUri.ToString(); }
            set { m_twitter.NavigateUri = new Uri(value); }
        }
    }

    /// <summary>A battery gauge: Value is the charge in percent.</summary>
    public class BatteryChargeIndicator : ProgressBar
    {
        public BatteryChargeIndicator()
        {
            Width = 60;
            Height = 16;
        }

        public new int Value
        {
            get { return (int)base.Value; }
            set { base.Value = value; }
        }
    }

    /// <summary>A slider with two thumbs: LeftValue and RightValue between Minimum and Maximum.</summary>
    public class DoubleSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty = Register("Minimum", 0.0);
        public static readonly DependencyProperty MaximumProperty = Register("Maximum", 100.0);
        public static readonly DependencyProperty MiddleValueProperty = Register("MiddleValue", 0.0);
        public static readonly DependencyProperty SmallChangeProperty = Register("SmallChange", 1.0);
        public static readonly DependencyProperty LargeChangeProperty = Register("LargeChange", 10.0);
        public static readonly DependencyProperty LeftValueProperty = DependencyProperty.Register("LeftValue", typeof(double), typeof(DoubleSlider),
            new FrameworkPropertyMetadata(0.0, (d, e) => ((DoubleSlider)d).OnLeftValueChanged((double)e.OldValue, (double)e.NewValue)));
        public static readonly DependencyProperty RightValueProperty = DependencyProperty.Register("RightValue", typeof(double), typeof(DoubleSlider),
            new FrameworkPropertyMetadata(0.0, (d, e) => ((DoubleSlider)d).OnRightValueChanged((double)e.OldValue, (double)e.NewValue)));
        public static readonly RoutedEvent LeftValueChangedEvent = EventManager.RegisterRoutedEvent("LeftValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DoubleSlider));
        public static readonly RoutedEvent RightValueChangedEvent = EventManager.RegisterRoutedEvent("RightValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DoubleSlider));

        Canvas m_track;
        Thumb m_leftThumb, m_rightThumb;

        static DoubleSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DoubleSlider), new FrameworkPropertyMetadata(typeof(DoubleSlider)));
        }

        static DependencyProperty Register(string name, double value)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(DoubleSlider),
                new FrameworkPropertyMetadata(value, (d, e) => ((DoubleSlider)d).PlaceThumbs()));
        }

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double MiddleValue { get { return (double)GetValue(MiddleValueProperty); } set { SetValue(MiddleValueProperty, value); } }
        public double SmallChange { get { return (double)GetValue(SmallChangeProperty); } set { SetValue(SmallChangeProperty, value); } }
        public double LargeChange { get { return (double)GetValue(LargeChangeProperty); } set { SetValue(LargeChangeProperty, value); } }
        public double LeftValue { get { return (double)GetValue(LeftValueProperty); } set { SetValue(LeftValueProperty, value); } }
        public double RightValue { get { return (double)GetValue(RightValueProperty); } set { SetValue(RightValueProperty, value); } }

        public event RoutedEventHandler LeftValueChanged
        {
            add { AddHandler(LeftValueChangedEvent, value); }
            remove { RemoveHandler(LeftValueChangedEvent, value); }
        }

        public event RoutedEventHandler RightValueChanged
        {
            add { AddHandler(RightValueChangedEvent, value); }
            remove { RemoveHandler(RightValueChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_track = Template.FindName("PART_Track", this) as Canvas;
            m_leftThumb = Template.FindName("PART_LeftThumb", this) as Thumb;
            m_rightThumb = Template.FindName("PART_RightThumb", this) as Thumb;
            if (m_track == null || m_leftThumb == null || m_rightThumb == null)
                return;
            m_track.SizeChanged += (s, e) => PlaceThumbs();
            // A thumb can't pass the other one.
            m_leftThumb.DragDelta += (s, e) => LeftValue = Math.Max(Minimum, Math.Min(RightValue, LeftValue + ToValue(e.HorizontalChange)));
            m_rightThumb.DragDelta += (s, e) => RightValue = Math.Min(Maximum, Math.Max(LeftValue, RightValue + ToValue(e.HorizontalChange)));
            PlaceThumbs();
        }

        protected virtual void OnLeftValueChanged(double oldValue, double newValue)
        {
            PlaceThumbs();
            RaiseEvent(new RoutedEventArgs(LeftValueChangedEvent, this));
        }

        protected virtual void OnRightValueChanged(double oldValue, double newValue)
        {
            PlaceThumbs();
            RaiseEvent(new RoutedEventArgs(RightValueChangedEvent, this));
        }

        double Span { get { return m_track == null ? 0 : Math.Max(1, m_track.ActualWidth - m_leftThumb.ActualWidth); } }

        double ToValue(double pixels)
        {
            return pixels / Span * (Maximum - Minimum);
        }

        void PlaceThumbs()
        {
            if (m_track == null || Maximum <= Minimum)
                return;
            Canvas.SetLeft(m_leftThumb, (LeftValue - Minimum) / (Maximum - Minimum) * Span);
            Canvas.SetLeft(m_rightThumb, (RightValue - Minimum) / (Maximum - Minimum) * Span);
        }
    }

    /// <summary>Shows an X/Y axis position as a pointer in a box with three rings.</summary>
    public class AxisBox : Control
    {
        public static readonly DependencyProperty XProperty = Register("X", 0.5);
        public static readonly DependencyProperty YProperty = Register("Y", 0.5);
        public static readonly DependencyProperty X_MinimumProperty = Register("X_Minimum", 0.0);
        public static readonly DependencyProperty X_MaximumProperty = Register("X_Maximum", 1.0);
        public static readonly DependencyProperty Y_MinimumProperty = Register("Y_Minimum", 0.0);
        public static readonly DependencyProperty Y_MaximumProperty = Register("Y_Maximum", 1.0);
        public static readonly DependencyProperty PointerVisibleProperty = DependencyProperty.Register("PointerVisible", typeof(bool), typeof(AxisBox), new FrameworkPropertyMetadata(true));
        /// <summary>The pointer's place in the box, 0 to 1 each way (read by the template).</summary>
        public static readonly DependencyProperty PointerLeftProperty = DependencyProperty.Register("PointerLeft", typeof(double), typeof(AxisBox));
        public static readonly DependencyProperty PointerTopProperty = DependencyProperty.Register("PointerTop", typeof(double), typeof(AxisBox));

        static AxisBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AxisBox), new FrameworkPropertyMetadata(typeof(AxisBox)));
        }

        static DependencyProperty Register(string name, double value)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(AxisBox), new FrameworkPropertyMetadata(value, (d, e) => ((AxisBox)d).Place()));
        }

        public double X { get { return (double)GetValue(XProperty); } set { SetValue(XProperty, value); } }
        public double Y { get { return (double)GetValue(YProperty); } set { SetValue(YProperty, value); } }
        public double X_Minimum { get { return (double)GetValue(X_MinimumProperty); } set { SetValue(X_MinimumProperty, value); } }
        public double X_Maximum { get { return (double)GetValue(X_MaximumProperty); } set { SetValue(X_MaximumProperty, value); } }
        public double Y_Minimum { get { return (double)GetValue(Y_MinimumProperty); } set { SetValue(Y_MinimumProperty, value); } }
        public double Y_Maximum { get { return (double)GetValue(Y_MaximumProperty); } set { SetValue(Y_MaximumProperty, value); } }
        public bool PointerVisible { get { return (bool)GetValue(PointerVisibleProperty); } set { SetValue(PointerVisibleProperty, value); } }

        void Place()
        {
            SetValue(PointerLeftProperty, (ActualWidth - 8) * (X - X_Minimum) / (X_Maximum - X_Minimum));
            SetValue(PointerTopProperty, (ActualHeight - 8) * (Y - Y_Minimum) / (Y_Maximum - Y_Minimum));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Place();
        }
    }

    /// <summary>Shows one axis value as a bar filled from Minimum to Value.</summary>
    public class AxisBar : RangeBase
    {
        public static readonly DependencyProperty BarVisibleProperty = DependencyProperty.Register("BarVisible", typeof(bool), typeof(AxisBar), new FrameworkPropertyMetadata(true));
        /// <summary>How much of the bar is filled, 0 to 1 (read by the template).</summary>
        public static readonly DependencyProperty FractionProperty = DependencyProperty.Register("Fraction", typeof(double), typeof(AxisBar));

        public new event EventHandler ValueChanged;
        public event EventHandler MaximumChanged;
        public event EventHandler MinimumChanged;

        static AxisBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AxisBar), new FrameworkPropertyMetadata(typeof(AxisBar)));
        }

        public bool BarVisible { get { return (bool)GetValue(BarVisibleProperty); } set { SetValue(BarVisibleProperty, value); } }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            SetValue(FractionProperty, Maximum > Minimum ? (Value - Minimum) / (Maximum - Minimum) : 0);
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            if (MaximumChanged != null) MaximumChanged(this, EventArgs.Empty);
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            if (MinimumChanged != null) MinimumChanged(this, EventArgs.Empty);
        }
    }
}
