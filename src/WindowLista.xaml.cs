/*
 * Shows a live list of events for one search type. A 250 ms dispatcher timer calls Hämta, which
 * pulls packets from an AMgränssnitt instance, turns each into a Händelse and hands it to a Print
 * object, whose collection G the list displays. A combo box holds a "Välj alla" checkbox plus one
 * checkbox per CA seen; checking or unchecking them, or clicking an item beside its checkbox,
 * passes the selection on to the AMgränssnitt object. Ctrl+D toggles two debug columns. The timer
 * starts on Loaded and stops on Closed, when the AMgränssnitt instance is closed too.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;


namespace IPLogg01
{
    public partial class WindowLista : Window
    {
        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Each window creates its own instance from its search type and closes it in
        /// Window_Closed; all packet fetching and CA filtering goes through it.
        /// </summary>
        AMgränssnitt användaremittGränssnitt;
        public bool debugrubriker = false;
        /// <summary>
        /// Hämta writes this into label1 on every tick, so a change made by the type selectors
        /// shows up on the next tick.
        /// </summary>
        int söktyp;

        public ObservableCollection<Händelse> G { get; set; }
        public Print printListFönster = new Print();

        public GridViewColumn gvcDebughex = new GridViewColumn();
        public GridViewColumn gvcDebug = new GridViewColumn();

        /// <summary>
        /// The index is the CA number, 0 to 255. An entry stays null until that CA is first seen,
        /// and the handlers find a CA by comparing references against these entries.
        /// </summary>
        CheckBox[] cbCA = new CheckBox[256];
        /// <summary>
        /// Only index 0 is filled; it holds the "Välj alla" checkbox.
        /// </summary>
        CheckBox[] cbFilter = new CheckBox[10];

        public WindowLista(int söktyp)
        {
            // The Print object gets a back reference to this window, and G points at its
            // collection, so the events it prints land in the list.
            printListFönster.lwref = this;
            this.G = printListFönster._grafik;

            this.söktyp = söktyp;
            användaremittGränssnitt = AMgränssnitt.skapaNyAM(söktyp);

            InitializeComponent();
            Title = "Sökfönster";
            this.label1.Content = "Inkommande av söktyp " + söktyp.ToString();
            // The Checked and Unchecked handlers test for the name "cbAlla" to tell the all-box
            // from a CA box.
            SkapaCheckBoxFilter("Välj alla", "cbAlla", 0);
            initCommand();
            initGridViewColumns();

        }
        
        void Hämta()
        {
            this.label1.Content = "Inkommande av söktyp " + söktyp.ToString();
            // A finished stack batch replaces the screen. The screen is cleared, the whole stack
            // is drained, the view is scrolled to the last row, and the flag is reset so the batch
            // is shown only once.
            if (användaremittGränssnitt.stackFärdig)
            {
                printListFönster.PrintClearScreen();
                while (användaremittGränssnitt.AntalStack() > 0)
                {
                    Händelse enhändelse = FönsterResurser.OmvandlaPaket2tillLarm(användaremittGränssnitt.HämtaStack());
                    printListFönster.PrintHändelseLista(enhändelse);
                    if (användaremittGränssnitt.AntalStack() == 0)
                    {
                        this.ListaHoppatillSista();
                    }
                }
                this.CA_LäggtillTabort();
                användaremittGränssnitt.stackFärdig = false;
            }

            // New live events may come from CAs not yet in the combo box, so their checkboxes are
            // added before the events are printed.
            if (användaremittGränssnitt.AntalLive() > 0)
            {
                CA_LäggtillTabort();   // Vid livelogghistorik rubb och rör i CAfilter
            }

            while (användaremittGränssnitt.AntalLive() > 0)
            {
                //  Läs av köerna och komplettera screenbilden
                Händelse enhändelse = FönsterResurser.OmvandlaPaket2tillLarm(användaremittGränssnitt.HämtaLive());
                printListFönster.PrintHändelse(enhändelse, 2);
            }
        }

        internal void ListaHoppatillSista()
        {
            listView1.Items.MoveCurrentToLast();
            listView1.ScrollIntoView(listView1.Items.CurrentItem);
        }

        void TimerTick()
        {
            this.Hämta();
        }

        void SkapaDispatcherTimer()
        {
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

            // DispatcherTimer ticks on the UI thread, so Hämta can touch controls directly every
            // 250 ms.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            dispatcherTimer.Start();
        }

        void CA_LäggtillTabort()
        {
            // Adds a checkbox for each CA the interface reports with finnsCA == 1; none is removed
            // here. An existing box is kept because SkapaCheckBoxCA finds it again.
            for (int ca = 0; ca < 256; ca++)
            {
                if (användaremittGränssnitt.finnsCA(ca) == 1)
                {
                    SkapaCheckBoxCA("CA " + ca.ToString(), "cb" + ca.ToString(), ca);
                }
            }
        }

        void SkapaCheckBoxFilter(string titel, string cbnamn, int i)
        {
            bool finns = false;

            // The match is by reference. Before creation cbFilter[i] is null and matches no item;
            // afterwards it matches its own item, so a second call adds nothing.
            for (int index = 0; index < comboBoxCA.Items.Count; index++)
            {

                if (((ComboBoxItem)comboBoxCA.Items.GetItemAt(index)).Content == cbFilter[i])
                {
                    finns = true;
                }
            }

            if (!finns)
            {

                this.cbFilter[i] = new CheckBox();
                Thickness margin = new Thickness(1, 2, 4, 2);
                this.cbFilter[i].Margin = margin;
                this.cbFilter[i].Content = titel;
                this.cbFilter[i].Name = cbnamn;
                // IsChecked is set before the handlers are attached, so creating a box does not
                // fire newCAchbx_Checked.
                this.cbFilter[i].IsChecked = true;
                this.cbFilter[i].Checked += new System.Windows.RoutedEventHandler(this.newCAchbx_Checked);
                this.cbFilter[i].Unchecked += new System.Windows.RoutedEventHandler(this.newCAchbx_Unchecked);

                ComboBoxItem combonyitem = new System.Windows.Controls.ComboBoxItem();
                
                combonyitem.Content = this.cbFilter[i];
                combonyitem.Selected += new System.Windows.RoutedEventHandler(ComboBoxItem_Selected_CA);
                combonyitem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ComboBoxItem_PreviewMouseLeftButtonDown);
                this.comboBoxCA.Items.Add(combonyitem);
            }

        }

        void SkapaCheckBoxCA(string titel, string cbnamn, int i)
        {
            bool finns = false;

            for (int index = 0; index < comboBoxCA.Items.Count; index++)
            {

                if (((ComboBoxItem)comboBoxCA.Items.GetItemAt(index)).Content == cbCA[i])
                {
                    finns = true;
                }
            }

            if (!finns)
            {

                this.cbCA[i] = new CheckBox();
                Thickness margin = new Thickness(1, 2, 4, 2);
                this.cbCA[i].Margin = margin;
                this.cbCA[i].Content = titel;
                this.cbCA[i].Name = cbnamn;
                this.cbCA[i].IsChecked = true;
                this.cbCA[i].Checked += new System.Windows.RoutedEventHandler(this.newCAchbx_Checked);
                this.cbCA[i].Unchecked += new System.Windows.RoutedEventHandler(this.newCAchbx_Unchecked);
                this.cbCA[i].Click += new System.Windows.RoutedEventHandler(this.newCAchbx_Click);

                ComboBoxItem combonyitem = new System.Windows.Controls.ComboBoxItem();

                combonyitem.Content = this.cbCA[i];
                combonyitem.Selected += new System.Windows.RoutedEventHandler(ComboBoxItem_Selected_CA);
                combonyitem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ComboBoxItem_PreviewMouseLeftButtonDown);
                this.comboBoxCA.Items.Add(combonyitem);
            }

        }
        /// <summary>
        /// The command is static, so every list window shares it; each window binds it to its own
        /// handlers and to Ctrl+D.
        /// </summary>
        public static RoutedCommand cmdDebug = new RoutedCommand();

        public void initCommand()
        {
            CommandBinding cmdBinding = new CommandBinding(cmdDebug, cmdDebugExecuted, cmdDebugCanExecute);
            this.CommandBindings.Add(cmdBinding);

            KeyGesture CtrlD = new KeyGesture(Key.D, ModifierKeys.Control);
            InputBinding myIpbinding = new InputBinding(cmdDebug, CtrlD);
            this.InputBindings.Add(myIpbinding);

        }

        private void cmdDebugCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            // The command is always executable, so Ctrl+D works at any time.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cmdDebugExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // debugrubriker records whether the two columns are in the grid now, so each press
            // adds or removes them as a pair.
            if (debugrubriker == false)
            {
                myGridView.Columns.Add(gvcDebughex);
                myGridView.Columns.Add(gvcDebug);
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


        public void initGridViewColumns()
        {
            // The bindings use the Händelse property names debughex and debug, so renaming those
            // properties leaves the columns blank.
            this.gvcDebughex.DisplayMemberBinding = new Binding("debughex");
            this.gvcDebughex.Header = "Debug HEX";
            this.gvcDebughex.Width = 1000;

            this.gvcDebug.DisplayMemberBinding = new Binding("debug");
            this.gvcDebug.Header = "Debug";
            this.gvcDebug.Width = 600;

        }



        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SkapaDispatcherTimer();
        }
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.TimerTick();
            // Makes WPF ask every command's CanExecute again after each tick.
            CommandManager.InvalidateRequerySuggested();
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // Clears the back reference, stops the ticks so Hämta no longer runs, and closes the
            // interface instance.
            printListFönster.lwref = null;
            dispatcherTimer.Stop();
            användaremittGränssnitt.stängAM();
        }

        void newComboItem_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void newCAchbx_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ComboBoxItem_Selected_CA(object sender, System.Windows.RoutedEventArgs e)
        {

        }
        private void ComboBoxItem_Selected_Alla(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selectors pass type codes 1, 2 and 4 on to the interface; the label shows the
            // new code on the next tick.
            this.söktyp = 1;
            användaremittGränssnitt.caVäljTyp(söktyp);
        }

        private void ComboBoxItem_Selected_Larm(object sender, System.Windows.RoutedEventArgs e)
        {
            this.söktyp = 2;
            användaremittGränssnitt.caVäljTyp(söktyp);
        }

        private void ComboBoxItem_Selected_Onödiga(object sender, System.Windows.RoutedEventArgs e)
        {
            this.söktyp = 4;
            användaremittGränssnitt.caVäljTyp(söktyp);
        }



        void btnTöm_Click(object sender, RoutedEventArgs e)
        {
            this.printListFönster.PrintClearScreen();
        }

        void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsInitialized)
            {
                return;
            }
        }

        private void ComboBoxItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void ComboBoxCA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        private void ComboBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ComboBoxItem cbi = (ComboBoxItem)sender;
            CheckBox cb=(CheckBox)cbi.Content;           
            
            // Acts only when the click lands on the item but not on the checkbox itself; a click
            // on the box toggles it through the Checked and Unchecked handlers. For the all-item
            // it just checks the box, and newCAchbx_Checked then selects every CA.
            if (!cb.IsMouseOver)
            {
                if (cb == this.cbFilter[0])
                {
                    cb.IsChecked = true;
                }
                else
                {

                    for (int ca = 0; ca < 256; ca++)
                    {

                        if (cb == this.cbCA[ca])
                        {
                            // Unchecking "Välj alla" fires caVäljIngen, and the loop unchecks
                            // every box. Checking this CA's box then fires caVäljEnTill(ca, 1)
                            // before caVäljBaraEn(ca). For example, clicking beside CA 5 leaves
                            // only CA 5 checked.
                            cbFilter[0].IsChecked = false;

                            for (int index = 0; index < comboBoxCA.Items.Count; index++)
                            {
                                ((CheckBox)(((ComboBoxItem)comboBoxCA.Items.GetItemAt(index))).Content).IsChecked = false;
                            }
                            cbCA[ca].IsChecked = true;
                            användaremittGränssnitt.caVäljBaraEn(ca);
                        }
                    }
                }
                

            }

        }



        private void newCAchbx_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox chbx = (CheckBox)sender;
            

            // The all-box calls caVäljAlla once and then checks every item. Each CA box that was
            // unchecked fires this handler again and adds its CA with caVäljEnTill.
            if (chbx.Name == "cbAlla")
            {
                this.användaremittGränssnitt.caVäljAlla();
                for (int index = 0; index < comboBoxCA.Items.Count; index++)
                {
                    ((CheckBox)(((ComboBoxItem)comboBoxCA.Items.GetItemAt(index))).Content).IsChecked = true;
                }
            }
            else
            {

                // CA boxes are found by reference in cbCA, and the matching index is the CA
                // number.
                for (int ca = 0; ca < 256; ca++)
                {
                    if (chbx == this.cbCA[ca])
                    {
                        användaremittGränssnitt.caVäljEnTill(ca, 1);
                    }
                }


            }


        }


        private void newCAchbx_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox chbx = (CheckBox)sender;

            // Works like the checked case in reverse: caVäljIngen, then every box is unchecked,
            // and each CA box that was checked reports its CA with caVäljBortEn(ca, 0).
            if (chbx.Name == "cbAlla")
            {
                this.användaremittGränssnitt.caVäljIngen();
                for (int index = 0; index < comboBoxCA.Items.Count; index++)
                {
                    ((CheckBox)(((ComboBoxItem)comboBoxCA.Items.GetItemAt(index))).Content).IsChecked = false;
                }

            }
            else
            {

                for (int ca = 0; ca < 256; ca++)
                {

                    if (chbx == this.cbCA[ca])
                    {
                        användaremittGränssnitt.caVäljBortEn(ca, 0);
                    }
                }

                

            }
        }
    }
}
