using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace IPLogg01
{
    public class Print
    {
        public MainWindow wref;                                 // referens till mainWindow OBS måste sättas i Main non startWindow!!!!!
        public WindowLista lwref;                               // referens till lista-window class OBS sätt i WindowLista non Main!
        public WindowHelskärm fswref;                           // referens till helskärmsfönstret WindowHelskärm, main non Main! !!

        /// <summary>
        /// Cap for the overview and query lists; once reached, each new row drops the oldest.
        /// </summary>
        private const int MAXRADER = 4000;                      // Max lagrade rader i _grafik

        /// <summary>
        /// Full-screen view keeps only the 10 newest rows, but shares _grafik with the other views.
        /// </summary>
        private const int HELSKÄRMRADER = 10;                   // Max lagrade rader till Helskärmsvisning

        // skärmar som denna klass hanterar
        int fönsterAlla = 1;
        /// <summary>
        /// Window codes passed as fönstertyp; any other value is ignored by PrintHändelse.
        /// </summary>
        int fönsterFörfrågan = 2;
        int fönsterHelskärm = 3;

        // print-kommandon

        public void PrintHändelse(Händelse l, int fönstertyp)
        {
            if (fönstertyp == fönsterAlla)
                _PrintHändelseMW(l);                            // all info window

            else if (fönstertyp == fönsterFörfrågan)            // lista med n senast efterfrågad IP-adress            
                _PrintHändelseLW(l);

            else if (fönstertyp == fönsterHelskärm)             // lista med alla IP-adresser, helskärm
                _PrintHändelseFSW(l);
        }

        public void PrintHändelseLista(Händelse h, int fönstertyp)
        {
            // Any window type other than full screen uses the MAXRADER cap, without scrolling to
            // the last row.
            if (fönstertyp == fönsterHelskärm)
                _PrintHändelseListaFSW(h);
            else
            {
                // The count check runs before Add, so the list never holds more than MAXRADER
                // rows.
                if (_grafik.Count >= MAXRADER)                  // om fler en xx poster i _grafik
                    _grafik.RemoveAt(0);                        // så ta bort första = äldsta raden
                _grafik.Add(h);                                 // lägg till den nya raden
            }
        }

        public void PrintHändelseLista(Händelse h)
        {
                if (_grafik.Count >= MAXRADER)                  // om fler en xx poster i _grafik
                _grafik.RemoveAt(0);                        // så ta bort första = äldsta raden
                _grafik.Add(h);                                 // lägg till den nya raden
        }

        public void PrintClearScreen()
        {
            _PrintClearScreen();
        }

        public void PrintEventListView(int index)
        {
            _DubbelklickListView(index);
        }

        public void SättaÄndring(Händelse h)
        {
            // The index is computed but not used; IndexOf returns -1 when h is not in the list.
            int i = _grafik.IndexOf(h);                         // i visar var något har förändrats
        }

        public int AntalTräffarPost(uint söktPostnr)
        {
            int ant = 0;
            // Counts every row with that record number, so duplicates of the same record are all
            // counted.
            for (int i = 0; i < _grafik.Count; i++)
            {
                if (_grafik.ElementAt(i).postnr == söktPostnr)  // jämför värdet av postnr i i:te elementet i _grafik
                    ant++;                                       
            }
            return ant;
        }


        // private klasser


        /*
         * Alla resultat/Infoskärmen
         * Kommandot PrintHändelse(Händelse inkommandeListrad) 
         * _PrintHändelse(Händelse inkommandeListrad)
         * Hanterar en ny win-rad samtidigt som att den åldsta raden, den översta, ska raderas
        */
        private void _PrintHändelseMW(Händelse inkommandeListrad)
        {
            // Remove before add so the collection stays at MAXRADER and the UI sees one removal
            // and one insertion.
            if (_grafik.Count >= MAXRADER)                      // om fler en xx poster i _grafik
                _grafik.RemoveAt(0);                            // så ta bort första = äldsta raden
            _grafik.Add(inkommandeListrad);                     // lägg till den nya raden

            // hoppa till slutet på listan
            wref.ListaHoppatillSista();                         // eller markera _grafik.Item[_grafik.Count-1]
        }

        private void _PrintHändelseLW(Händelse inkommandeListrad)
        {
            if (_grafik.Count >= MAXRADER)                      // om fler en xx poster i _grafik
                _grafik.RemoveAt(0);                            // så ta bort första = äldsta raden
            _grafik.Add(inkommandeListrad);                     // lägg till den nya raden

            // hoppa till slutet på listan
            lwref.ListaHoppatillSista();                        // eller markera _grafik.Item[_grafik.Count-1]
        }

        private void _PrintHändelseFSW(Händelse inkommandeListrad)
        {
            // If _grafik already holds more than 10 rows from another view, only one is removed
            // per call, so it shrinks slowly.
            if (_grafik.Count >= HELSKÄRMRADER)                 // om fler en xx poster i _grafik
                _grafik.RemoveAt(0);                            // så ta bort första = äldsta raden
            _grafik.Add(inkommandeListrad);                     // lägg till den nya raden

            // hoppa till slutet på listan
            fswref.ListaHoppatillSista();                       // eller markera _grafik.Item[_grafik.Count-1]
        }

        private void _PrintHändelseListaFSW(Händelse h)
        {
            if (_grafik.Count >= HELSKÄRMRADER)                 // om fler en xx poster i _grafik
                _grafik.RemoveAt(0);                            // så ta bort första = äldsta raden
            _grafik.Add(h);                                     // lägg till den nya raden
        }


        /*
         * ClearScreen
         * _PrintClearScreen()
         */
        private void _PrintClearScreen()
        {
            _grafik.Clear();
        }

        private void _DubbelklickListView(int index)
        {
            // index comes from the clicked row and must be within 0..Count-1, otherwise ElementAt
            // throws.
            Händelse h = _grafik.ElementAt(index);              // postklassen för posten som ska visas eller editeras
            AMgränssnitt.mainAM.click(h.postnr);
        }

        /// <summary>
        /// Public and observable so windows can bind to it; every view in this instance shares this
        /// one collection.
        /// </summary>
        public ObservableCollection<Händelse> _grafik = new ObservableCollection<Händelse>();
    }
    // end class Print
}
