/*
 * Shows incoming events in a topmost full-screen window with no cursor. The constructor creates
 * the interface from söktyp. Window_Loaded hooks window messages and starts a 250 ms timer. Each
 * tick blinks the background while the newest colour code is 1, updates the clock, then drains the
 * interface: first a completed stack batch, replayed on a cleared list, then live packets appended
 * one by one. Packets are converted by FönsterResurser.OmvandlaPaket2tillLarm and printed through
 * the Print object, whose collection G exposes. Title-bar maximise and F11 switch to borderless
 * full screen, and Esc returns to a normal window.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Input;


namespace IPLogg01
{
    /// <summary>
    /// Interaction logic for WindowHelskärm.xaml
    /// </summary>
    public partial class WindowHelskärm : Window
    {
        #region Fields

        private AMgränssnitt användaremittGränssnitt;
        private DispatcherTimer dispatcherTimer;
        public ObservableCollection<Händelse> G { get; set; }
        public Print printHelskärmFönster = new Print();
        private int söktyp;  // 0 = MG-nr, 1 = CA-nr

        private Brush fhelskärmfärgblinkbg;
        private Brush fhelskärmfärgnormalbg;
        private Brush fhelskärmfärgblinkfg;
        private Brush fhelskärmfärgnormalfg;
        /// <summary>
        /// ffärgnr is the colour code of the last event handled. ffärgnrminne is the code last
        /// acted on, used to detect a change between ticks.
        /// </summary>
        private Int32 ffärgnr = 0;
        private Int32 ffärgnrminne = 0;
        /// <summary>
        /// fväxlafärg is the blink phase (0 normal, 1 blink). fväxlacounter counts ticks between
        /// phase flips.
        /// </summary>
        private Int32 fväxlafärg = 0;
        private Int32 fväxlacounter = 0;

        /// <summary>
        /// Captured in the constructor so that blinking can put the list's own background back.
        /// </summary>
        Brush flistviewnormalbg;

        /// <summary>
        /// Win32 message and system-command values that WndProc compares against.
        /// </summary>
        public const int WM_SYSCOMMAND = 274;
        public const int SC_MAXIMIZE = 61488;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// söktyp is the view type, 100 for full screen, and is passed unchanged to the interface
        /// factory.
        /// </summary>
        public WindowHelskärm(int söktyp)
        {
            // The printer gets a reference back to this window. Window_Closed sets it to null
            // again.
            printHelskärmFönster.fswref = this;

            G = printHelskärmFönster._grafik;

            this.söktyp = söktyp; 

            användaremittGränssnitt = AMgränssnitt.skapaNyAM(söktyp);

            InitializeComponent();

            this.Cursor = Cursors.None;
            this.label1.Visibility = Visibility.Hidden;
            this.Topmost = true; // Helscreen

            // This must be read before any blink changes the list background. FixaBakgrundFärger
            // also stores the normal foreground, so both must be set before the first tick uses
            // them.
            flistviewnormalbg = listView1.Background;
            fhelskärmfärgnormalbg = FixaBakgrundFärger();
            this.Background =  fhelskärmfärgnormalbg;

          
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Stack items are taken only once the interface marks the batch complete. The list is
        /// cleared and the whole batch replayed, and then the flag is reset so the same batch is
        /// not replayed next tick. Live items are handled after that, so they land after the
        /// replayed history.
        /// </summary>
        private void Hämta()
        {
            if (användaremittGränssnitt.stackFärdig == true)
            {
                printHelskärmFönster.PrintClearScreen();

                while (användaremittGränssnitt.AntalStack() > 0)
                {
                    Paket2 p2 = användaremittGränssnitt.HämtaStack();
                    Händelse grafiklarm = FönsterResurser.OmvandlaPaket2tillLarm(p2);

                    PaketTolk fh = new PaketTolk(p2);
                    // Replaces the text set by OmvandlaPaket2tillLarm with the full-screen message
                    // decoded from the same packet.
                    grafiklarm.händelsetext = fh.fullskärmMessage;

                    // This sets ffärgnr. The last packet handled in a tick decides which colour
                    // code TimerTick acts on in the next tick.
                    FönsterBakgrund(grafiklarm);

                    printHelskärmFönster.PrintHändelseLista(grafiklarm, 3);

                    // Scrolls only after the last stack item, so the list jumps to the end once
                    // per batch.
                    if (användaremittGränssnitt.AntalStack() == 0) ListaHoppatillSista();

                    // A reset packet clears the list after being printed, so the display starts
                    // empty after it. Later packets in the same loop are still added.
                    if (fh.fullskärmGotReset)
                    {
                        printHelskärmFönster.PrintClearScreen();
                    }
                }

                användaremittGränssnitt.stackFärdig = false;
            }

            while (användaremittGränssnitt.AntalLive() > 0)
            {
                Paket2 p2 = användaremittGränssnitt.HämtaLive();
                Händelse grafiklarm = FönsterResurser.OmvandlaPaket2tillLarm(p2);

                PaketTolk fh = new PaketTolk(p2);
                grafiklarm.händelsetext = fh.fullskärmMessage;

                FönsterBakgrund(grafiklarm);

                printHelskärmFönster.PrintHändelse(grafiklarm, 3);

                if (fh.fullskärmGotReset)
                {
                    printHelskärmFönster.PrintClearScreen();
                }
            }
        }

        /// <summary>
        /// Maps a colour code to the blink background. Only code 1 makes TimerTick blink. Other
        /// codes only replace the stored brush and, by changing ffärgnr, trigger one restore to
        /// normal colours. Codes 9, 10 and any unknown code all give LightGray.
        /// </summary>
        private void FönsterBakgrund(Händelse h)
        {
            BrushConverter cw = new BrushConverter();
            ffärgnr = h.färg;
            switch (ffärgnr)
            {   
                case 1: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FFB70000");                      
                        break;  // röd
                case 2: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FF42BD13");
                        break;
                case 3: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FFFFADA8");
                        break;                      
                case 4: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FFB7FF8A");
                        break;
                case 5: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FF414494");
                        break;
                case 6: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FFABABFF");
                        break;
                case 7: fhelskärmfärgblinkbg = Brushes.Orange;
                        break;
                case 8: fhelskärmfärgblinkbg = Brushes.Yellow;
                        break;
                case 9: fhelskärmfärgblinkbg = Brushes.LightGray;
                        break;
                case 10: fhelskärmfärgblinkbg = Brushes.LightGray;
                        break;
                case 11: fhelskärmfärgblinkbg = (Brush)cw.ConvertFrom("#FFD6D6D6");
                        break;
                default: fhelskärmfärgblinkbg = Brushes.LightGray;
                    break;
            }
           
            fhelskärmfärgblinkfg  = Brushes.Black;
        }


        /// <summary>
        /// Called once per 250 ms tick while the code is 1. Starting from counter 0, ticks 1–3 show
        /// normal colours and raise the counter to 3. Tick 4 flips the phase, resets the counter to
        /// 0 and then increments it to 1. After that the phase flips every third tick, so each
        /// phase lasts 750 ms.
        /// </summary>
        private void FönsterBakgrundBlinka()
        {
            if (fväxlacounter == 3) fväxlafärg ^= 1;
            
            if(fväxlafärg == 1)
            {
                this.Background = fhelskärmfärgblinkbg;
                this.Foreground = fhelskärmfärgblinkfg;
                listView1.Background = fhelskärmfärgblinkbg;
            }
            else
            {
                this.Background = fhelskärmfärgnormalbg;
                this.Foreground = fhelskärmfärgnormalfg;
                listView1.Background = flistviewnormalbg;
            }

            if (fväxlacounter == 3) fväxlacounter = 0;
            fväxlacounter++;
        }


        private void FönsterBakgrundÅterställ()
        {
            this.Background = fhelskärmfärgnormalbg;
            this.Foreground = fhelskärmfärgnormalfg;
            listView1.Background = flistviewnormalbg;
        }


        /// <summary>
        /// Builds a vertical gradient whose first stop is at 0.5, so the top half is solid in the
        /// first colour and then blends to the second at the bottom. As a side effect it sets the
        /// window foreground and stores it as the normal foreground used by blink and restore.
        /// </summary>
        public LinearGradientBrush FixaBakgrundFärger()
        {
            BrushConverter bc = new BrushConverter();
            Brush brush = (Brush)bc.ConvertFrom("#FFDDDADA");
            this.Foreground = brush; fhelskärmfärgnormalfg = brush;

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
            this.Background = Brushes.LightGray;
        }

        /// <summary>
        /// Making the last item current and scrolling to it keeps the newest row in view.
        /// </summary>
        internal void ListaHoppatillSista()
        {
            this.listView1.Items.MoveCurrentToLast();
            this.listView1.ScrollIntoView(listView1.Items.CurrentItem);
        }

        #endregion Methods   

        #region event

        /// <summary>
        /// Each tick keeps focus while maximised, handles blinking, updates the clock and then
        /// fetches packets. A colour change made by Hämta is therefore acted on in the next tick.
        /// </summary>
        private void TimerTick()
        {
            if (WindowState == WindowState.Maximized)
                this.Focus();

            if (ffärgnr == 1)
            {
                FönsterBakgrundBlinka();
                ffärgnrminne = ffärgnr;
            }
            // When the code changes, for example from 1 to 2, normal colours are restored once and
            // the new code is remembered. This way the restore does not repeat every tick.
            if (ffärgnr != ffärgnrminne)
            {
                FönsterBakgrundÅterställ();
                ffärgnrminne = ffärgnr;
            }

            label2.Content = DateTime.Now.ToString("HH:mm");

            Hämta();
        }


        private void SkapaDispatcherTimer()
        {
            // DispatcherTimer setup
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // A 250 ms interval, so the blink and clock timing above are counted in
            // quarter-seconds.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            dispatcherTimer.Start();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists by the time the window has loaded. The hook sends every
            // window message to WndProc. The timer also starts here, so ticks begin only once the
            // window is up.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(hwnd).AddHook(new HwndSourceHook(WndProc));
            SkapaDispatcherTimer();
        }


        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SYSCOMMAND:
                    int command = wParam.ToInt32();
                    // Maximize from the title bar goes full screen without a border, and is marked
                    // handled so the default maximize does not also run. The low four bits are the
                    // system's own and are masked off.
                    if ((command & 0xFFF0) == SC_MAXIMIZE)
                    {
                        Maximize_Event();
                        handled = true;
                    }
                    break;
            }
            // Returns zero for every message. Only the handled flag decides whether default
            // processing still runs.
            return IntPtr.Zero;
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            TimerTick();
            // Asks WPF to re-query CanExecute on commands once per tick.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The printer reference is dropped and the timer stopped before the interface is closed,
        /// so no tick runs Hämta against a closed interface. The timer is only created in
        /// Window_Loaded.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            printHelskärmFönster.fswref = null;
            dispatcherTimer.Stop();
            användaremittGränssnitt.stängAM();
        }

        private void Maximize_Event()
        {
            // Removing the border before maximising gives a borderless full-screen window.
            this.WindowStyle = WindowStyle.None;
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        /// <summary>
        /// Esc always returns to a bordered normal window. F11 toggles between that and borderless
        /// maximised.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = System.Windows.WindowState.Normal;
            }

            if (e.Key == Key.F11)
            {
                if (WindowState == WindowState.Maximized)
                {
                    this.WindowStyle = WindowStyle.SingleBorderWindow;
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                else
                {
                    this.WindowStyle = WindowStyle.None;
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
            }
        }
        #endregion event
    }
}
