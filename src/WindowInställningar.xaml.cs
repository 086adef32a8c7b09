/*
 * Settings window. Four buttons, all shown or all hidden by
 * KundSpecifikation.knappStatusUppdatering, each send one request through SendToLN to the same
 * fixed host on port 8090. Two radio buttons switch the theme. Dark copies the application's dark
 * resources into its default theme keys, and light removes those keys and sets this window's BGI
 * brush.
 */
using System.Windows;
using System.Windows.Media;
using System.Net.Sockets;

namespace IPLogg01
{
    /// <summary>
    /// Interaction logic for WindowInställningar.xaml
    /// </summary>
    public partial class WindowInställningar : Window
    {
        public WindowInställningar()
        {
            InitializeComponent();

            // The same flag drives all four buttons. Hidden keeps their layout space, so the
            // arrangement does not shift.
            if (KundSpecifikation.knappStatusUppdatering == true)
                b1.Visibility = Visibility.Visible;
            else
                b1.Visibility = Visibility.Hidden;


            if (KundSpecifikation.knappStatusUppdatering == true)
                b2.Visibility = Visibility.Visible;
            else
                b2.Visibility = Visibility.Hidden;

            if (KundSpecifikation.knappStatusUppdatering == true)
                b3.Visibility = Visibility.Visible;
            else
                b3.Visibility = Visibility.Hidden;

            if (KundSpecifikation.knappStatusUppdatering == true)
                b4.Visibility = Visibility.Visible;
            else
                b4.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Builds the same top-half-solid gradient as the full-screen window but leaves the
        /// foreground unchanged.
        /// </summary>
        public LinearGradientBrush FixaBakgrundFärger()
        {
            BrushConverter bc = new BrushConverter();

            Brush ljusmörksiden1 = (Brush)bc.ConvertFrom("#FF6D767C");
            Brush ljusmörksiden2 = (Brush)bc.ConvertFrom("#FFADB9BB");

            SolidColorBrush ljs1 = (SolidColorBrush)ljusmörksiden1;
            SolidColorBrush ljs2 = (SolidColorBrush)ljusmörksiden2;
            var color1 = ljs1.Color;
            var color2 = ljs2.Color;

            var lsc = new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0),
                EndPoint = new Point(0.5, 1),
                GradientStops =
                {
                    new GradientStop(color1, 0.5),
                    new GradientStop(color2, 1)
                }
            };
            return lsc;
        }

        public void OfixaBakgrundFärger()
        {
        }
        #region EventProc

        private void b1_Click(object sender, RoutedEventArgs e)
        {
            // Each button sends a different SendToLN request, but all four go to the same host and
            // port.
            SendToLN.sendFrågaTF("192.168.58.244", 8090);
        }

        private void b2_Click(object sender, RoutedEventArgs e)
        {
            SendToLN.sendFrågaLarm("192.168.58.244", 8090);
        }

        private void b3_Click(object sender, RoutedEventArgs e)
        {
            SendToLN.sendFrånkoppla1("192.168.58.244", 8090);
        }

       void b4_Click(object sender, RoutedEventArgs e)
        {
            SendToLN.send("192.168.58.244", 8090);
        }



        private void RadioButton_Checked_Ljus(object sender, RoutedEventArgs e)
        {
            // Light theme sets this window's BGI resource, which the background reads as a
            // DynamicResource, and takes back the application-level keys that the dark theme set.
            this.Resources["BGI"] = new SolidColorBrush(Colors.LightGray);
            Application.Current.Resources.Remove("BackgroundThemeDefault");
            Application.Current.Resources.Remove("ForegroundThemeDefault");
        }

        /// <summary>
        /// The dark resources are written at application level, so every DynamicResource lookup of
        /// the two default keys in any window picks them up. The light handler removes these keys
        /// again.
        /// </summary>
        private void RadioButton_Checked_Mörk(object sender, RoutedEventArgs e)
        {
            FixaBakgrundFärger();



            Application.Current.Resources["BackgroundThemeDefault"] = Application.Current.Resources["BackgroundThemeDark"];
            Application.Current.Resources["ForegroundThemeDefault"] = Application.Current.Resources["ForegroundDark"];
            
            // Shows the resource's text form. For a SolidColorBrush that is its colour in
            // #AARRGGBB form.
            MessageBox.Show(this, "Change theme " + Application.Current.Resources["ForegroundThemeDefault"]);
        }
        #endregion EventProc

    }
}
