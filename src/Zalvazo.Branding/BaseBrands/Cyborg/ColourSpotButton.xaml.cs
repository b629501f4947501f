/*
 * Keeps one colour, shows it as a solid fill on w_colour, and raises its own Click event as soon
 * as the left mouse button goes down on the hit-test element, not when the button is released.
 */
namespace Zalvazo.Branding.BaseBrands.Cyborg
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;

    public partial class ColourSpotButton : UserControl
    {
        public event EventHandler<EventArgs> Click;
        /// <summary>
        /// Only the SetColour overloads write this, so Colour always matches the fill last painted.
        /// </summary>
        private Color m_colour;

        public Color Colour
        {
            get { return m_colour; }
            set { SetColour(value); }
        }

        public ColourSpotButton()
        {
            InitializeComponent();
        }

        public void SetColour(Color colour)
        {
            m_colour = colour;
            w_colour.Fill = new SolidColorBrush(colour);
        }
        public void SetColour(byte Red, byte Green, byte Blue)
        {
            // Alpha 255 makes the colour fully opaque.
            SetColour(Red,Green,Blue,255);
        }

        public void SetColour(byte Red, byte Green, byte Blue, byte Alpha)
        {
            m_colour = new Color()
            {
                R = Red,
                G = Green,
                B = Blue,
                A = Alpha
            };
            w_colour.Fill = new SolidColorBrush(m_colour);
        }

        private void Event_ColourButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Event_hitTest_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With no subscribers Click is null, and the press is simply ignored.
            if (Click != null) {
                Click(this, new EventArgs());
            }
        }
    }
}
