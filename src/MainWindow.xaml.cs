/*
 * Main window: its constructor sets up commands and debug columns, runs InPaket.init for all
 * program startup, then applies the owner name and full-screen settings that init loaded. Once the
 * window has loaded, a DispatcherTimer fires every 250 ms on the UI thread and drains
 * AMgränssnitt.mainAM, taking stacked packets only after stackFärdig is set and then the live
 * queue. Each Paket2 is converted by FönsterResurser and printed through printHuvudFönster, whose
 * _grafik collection is exposed as G for binding. Ctrl+D toggles two debug columns and Ctrl+W
 * focuses the combo box whose items open list, full-screen and settings windows; closing the
 * window clears the shared thread flag and ends the process.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.IO.Ports;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace IPLogg01
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static handle to the main window, set first thing in the constructor.
        /// </summary>
        public static MainWindow mainWin;
        /// <summary>
        /// Assigned from printHuvudFönster._grafik in the constructor, as the source for data
        /// binding.
        /// </summary>
        public ObservableCollection<Händelse> G { get; set; }
        public Print printHuvudFönster = new Print();

        public MainWindow()
        {
            mainWin = this;                  // referens till mitt window 
            printHuvudFönster.wref = this;   // referance för att kunna starta debug
            G = printHuvudFönster._grafik;     // lägg till grafik till bindingen (data för bindingen)
        

            InitializeComponent();
            initCommand();
            initGridViewColumns();

            // This sets KundSpecifikation.ägare from the licence files and fullskärm from
            // fullskarm.txt. The lines below depend on both, so this call must stay above them.
            InPaket.init();                  //startar kolla mitt hej porten mm
            Title = Title + " " + KundSpecifikation.ägare;
            // Both flags come from the presence of fullskarm.txt during init: a full-screen window
            // opens at once and its combo entry is made visible.
            hsStartahelskärm = KundSpecifikation.fullskärm;
            hsAktiveraHelskärm = KundSpecifikation.fullskärm; 
            if (hsStartahelskärm)
            {
                WindowHelskärm NyttFönster = new WindowHelskärm(100);
                NyttFönster.Show();
            }

            if (hsAktiveraHelskärm)
            {
                cbiHelskärm.Visibility = System.Windows.Visibility.Visible;
            }
        }


        /// <summary>
        /// Created in Window_Loaded rather than in the constructor, so polling starts only once the
        /// window has loaded.
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// True while the two debug columns are in myGridView; cmdDebugExecuted keeps it paired
        /// with them.
        /// </summary>
        public bool debugrubriker = false;


        private bool hsStartahelskärm;
        private bool hsAktiveraHelskärm; 

        /// <summary>
        /// Built once and reused, so the toggle adds and removes these same column objects; their
        /// bindings are set in initGridViewColumns.
        /// </summary>
        public GridViewColumn gvcDebughex = new GridViewColumn();
        public GridViewColumn gvcDebug = new GridViewColumn();


        private void Hämta()
        {
            // Stacked packets are read only after FillStack has set stackFärdig; until then they
            // stay on the stack and only live packets are shown.
            if (AMgränssnitt.mainAM.stackFärdig)
            {
                while (AMgränssnitt.mainAM.AntalStack() > 0)
                {
                    Händelse händelse = FönsterResurser.OmvandlaPaket2tillLarm(AMgränssnitt.mainAM.HämtaStack());         //Omvandla binär till händelse
                    printHuvudFönster.PrintHändelseLista(händelse);
                    // The list jumps to the last row once, when the final stacked packet has been
                    // taken, not after every row.
                    if (AMgränssnitt.mainAM.AntalStack() == 0) ListaHoppatillSista();
                }
            }

        // Live packets are drained on every tick, whatever the state of stackFärdig.
        while (AMgränssnitt.mainAM.AntalLive() > 0)
        {
            Händelse händelse = FönsterResurser.OmvandlaPaket2tillLarm(AMgränssnitt.mainAM.HämtaLive());
            printHuvudFönster.PrintHändelse(händelse, 1);
        }

        }



        private void HämtaÄndrade()
        {
            // Passes a newly constructed, empty Händelse to SättaÄndring.
            Händelse händelse = new Händelse();
            printHuvudFönster.SättaÄndring(händelse);
        }



        internal void ListaHoppatillSista()
        {
            // MoveCurrentToLast sets the view's current item, which ScrollIntoView then brings
            // into sight.
            listView1.Items.MoveCurrentToLast();
            listView1.ScrollIntoView(listView1.Items.CurrentItem);
        }

        /// <summary>
        /// Changes the three labels' text colour as a side effect and returns the brush for the
        /// caller to assign; chbxCA1_Checked sets it as the window Background.
        /// </summary>
        public LinearGradientBrush FixaBakgrundFärger()
        {
            System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();
            System.Windows.Media.Brush brush = (System.Windows.Media.Brush)bc.ConvertFrom("#FFDDDADA");
            System.Windows.Media.Brush brush1 = (System.Windows.Media.Brush)bc.ConvertFrom("#FF6D767C");
            System.Windows.Media.Brush brush2 = (System.Windows.Media.Brush)bc.ConvertFrom("#FFADB9BB");

            System.Windows.Media.SolidColorBrush colorBrush1 = (System.Windows.Media.SolidColorBrush)brush1;
            System.Windows.Media.SolidColorBrush colorBrush2 = (System.Windows.Media.SolidColorBrush)brush2;
            System.Windows.Media.Color color1 = colorBrush1.Color;
            System.Windows.Media.Color color2 = colorBrush2.Color;

            label1.Foreground = brush;
            labelCA.Foreground = brush;
            labelFönster.Foreground = brush;

            // Vertical gradient: the top half is solid color1, since nothing comes before the 0.5
            // stop, and it blends into color2 at the bottom.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0.5, 0),
                EndPoint = new Point(0.5, 1),
                GradientStops =
                {
                    new GradientStop(color1,0.5),
                    new GradientStop(color2,1.0),
                }
            };
            return linearGradientBrush;
        }

        /// <summary>
        /// Undoes FixaBakgrundFärger, setting the labels back to black and setting the background
        /// itself to LightGray.
        /// </summary>
        public void OfixaBakgrundFärger()
        {
            label1.Foreground = Brushes.Black;
            labelCA.Foreground = Brushes.Black;
            labelFönster.Foreground = Brushes.Black;
            this.Background = Brushes.LightGray;
        }


        private void TimerTick()
        {
            Hämta();
        }


        private void SkapaDispatcherTimer()
        {
            this.dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            this.dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // An interval of 250 milliseconds, so packets are polled about four times a second.
            this.dispatcherTimer.Interval = new TimeSpan(0 /*hour*/, 0 /*min*/, 0 /*sec*/, 0 /*msec*/, 250);
            this.dispatcherTimer.Start();
        }



        private void NyttSökFönster(int typ)
        {
            WindowLista NyttFönster = new WindowLista(typ);
            NyttFönster.Show();
        }



        /// <summary>
        /// Each command gets a CommandBinding for its handlers and an InputBinding for its key
        /// gesture, both registered on the window itself.
        /// </summary>
        public void initCommand()
        {
            CommandBinding cmdBindingDebug = new CommandBinding(cmdDebug, cmdDebugExecuted, cmdDebugCanExecute);
            this.CommandBindings.Add(cmdBindingDebug);

            KeyGesture kgDebug = new KeyGesture(Key.D, ModifierKeys.Control);       //CTRL + D som snabbkommando för cmdDebug
            InputBinding inDebug = new InputBinding(cmdDebug, kgDebug);
            this.InputBindings.Add(inDebug);

            CommandBinding cmdBindingNewWindow = new CommandBinding(cmdFocusNewWindowComboBox, cmdNewWindowExecuted, cmdNewWindowCanExecute);
            this.CommandBindings.Add(cmdBindingNewWindow);

            KeyGesture kgNewWindows = new KeyGesture(Key.W, ModifierKeys.Control);       //CTRL + W som snabbkommando för cmdFocusNewWindowComboBox
            InputBinding inNewWindow = new InputBinding(cmdFocusNewWindowComboBox, kgNewWindows);
            this.InputBindings.Add(inNewWindow);

        }

        public static RoutedCommand cmdDebug = new RoutedCommand();
        

        private void cmdDebugCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// The flag decides whether to append the two columns or remove them, so each press
        /// reverses the one before.
        /// </summary>
        private void cmdDebugExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (debugrubriker==false)
            {
                myGridView.Columns.Add(gvcDebughex);      //verkar som man måste göra detta i den ordnigen som man visa vilka det ska vara 
                myGridView.Columns.Add(gvcDebug);         //efter varandra helt enkelt kan inte lägga till en i den ordningen som Columns eller sätta in på viss plats 
                debugrubriker = true;
            }
            else
            {
                myGridView.Columns.Remove(gvcDebughex);
                myGridView.Columns.Remove(gvcDebug);
                debugrubriker = false;
            }
            e.Handled = true;
        }

        public static RoutedCommand cmdFocusNewWindowComboBox = new RoutedCommand();
        
        private void cmdNewWindowCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        
        private void cmdNewWindowExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            comboBox1.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Binds the columns to each row item's debughex and debug properties; they are shown only
        /// after Ctrl+D.
        /// </summary>
        public void initGridViewColumns()
        {
            gvcDebughex.DisplayMemberBinding = new Binding("debughex");
            gvcDebughex.Header = "Debug HEX";
            gvcDebughex.Width = 1000;
            gvcDebug.DisplayMemberBinding = new Binding("debug");
            gvcDebug.Header = "Debug";
            gvcDebug.Width = 600;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SkapaDispatcherTimer();
        }



        private void Window_Closed(object sender, EventArgs e)
        {
            InPaket.destruktor();
            Thread.Sleep(500);             //vänta på destruktorn
            // Environment.Exit(0) ends the whole process, foreground threads included, so closing
            // does not wait for them to finish.
            Environment.Exit(0);
        }
    
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            TimerTick();
            // Asks WPF to re-query CanExecute for all commands after each poll.
            CommandManager.InvalidateRequerySuggested();
        }

        private void listView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (listView1.SelectedIndex != -1)          //sant om man klickat på något
            {
                // The selected row's index is passed on to PrintEventListView.
                Int32 nr = listView1.SelectedIndex;
                printHuvudFönster.PrintEventListView(nr);
            }
        }

        private void listView1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void ComboBoxItem_Selected_CA(object sender, RoutedEventArgs e)
        {
        }

        private void comboBox1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window;
            // IsInitialized is false then, so nothing is reset.
            if (!IsInitialized) return;
            // man ska inte kunna välja default item.
            if (comboBox1.SelectedItem is ComboBoxItem)       // den ska inte välja sin egen standard!!
            {
                // Clearing the selection raises SelectionChanged again with a null item, which
                // fails the test above, so this stops after one pass; it also leaves every entry
                // free to be picked again and raise its Selected handler.
                comboBox1.SelectedIndex = -1;
            }
        }

        private void comboBox1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void chbxCA1_Checked(object sender, RoutedEventArgs e)
        {
            this.Background = FixaBakgrundFärger();
        }

        private void chbxCA1_Unchecked(object sender, RoutedEventArgs e)
        {
            OfixaBakgrundFärger();
        }

        private void ComboBoxItem_Selected_Nytt(object sender, RoutedEventArgs e)
        {
            // The number is passed unchanged to the WindowLista constructor; the Alla and Larm
            // entries pass 1 and 2.
            int typ = 4;
            NyttSökFönster(typ);
        }

        private void ComboBoxItem_Selected_Alla(object sender, RoutedEventArgs e)
        {
            int typ = 1;
            NyttSökFönster(typ);
        }

        private void ComboBoxItem_Selected_Larm(object sender, RoutedEventArgs e)
        {
            int typ = 2;
            NyttSökFönster(typ);
        }

        private void ComboBoxItem_Selected_Helskärm(object sender, RoutedEventArgs e)
        {
            // Opens a new full-screen window on each pick, with the same argument the constructor
            // uses.
            WindowHelskärm NyttFönster = new WindowHelskärm(100);
                NyttFönster.Show();
        }

        private void ComboBoxItem_Selected_Inställningar(object sender, RoutedEventArgs e)
        {
            WindowInställningar NyttFönster = new WindowInställningar();
            NyttFönster.Show();
        }

    }
}
