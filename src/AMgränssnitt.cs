using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;       //contract/error
using Microsoft.Win32.SafeHandles;
using System.Windows.Controls;
using System.Windows;

namespace IPLogg01
{
    /// <summary>
    /// Each instance has its own stack and live queue and its own CA selection. AMmängd holds all
    /// open instances, and mainAM is the one the main window polls.
    /// </summary>
    class AMgränssnitt
    {
        public static AMgränssnitt mainAM;
        public static HashSet<AMgränssnitt> AMmängd = new HashSet<AMgränssnitt>();
        /// <summary>
        /// This array is shared by all instances, while caAktiv is per instance. Both are indexed
        /// 0–255, and any other CA number throws IndexOutOfRangeException.
        /// </summary>
        public static int[] caFinns = new int[256];           // kolla vilka CA som finns i simuleringsmiljön

        /// <summary>
        /// Only the constructors set this false. Once FillStack sets it, nothing in this class
        /// resets it.
        /// </summary>
        public bool stackFärdig;
        public bool nyFörfrågning;
        public int typ;
        public int ca;

        private enStack<Paket2> st = new enStack<Paket2>();     /*[Flyttat] flyttat från statisk till lokal pga behov av max antal paket per am */
        private enKö<Paket2> k = new enKö<Paket2>();          /*[Flyttat] flyttat från statisk till lokal pga behov av max antal paket per am */
        public int[] caAktiv = new int[256];              //Alla CA definieras (bra startpunkt för simuleringsmiljön om inget annat anges blir det alla anges )


        //---- rutiner för simiuleringsmiljön iom ca:erna 

        public AMgränssnitt(int inTyp)                  //Utan CA-argument betyder att alla väljs
        {
            ca = 1;
            typ = inTyp;
            stackFärdig = false;
            nyFörfrågning = true;
            caVäljAlla();
        }

        public AMgränssnitt(int inTyp, int inca)         //Endast en CA läses upp
        {
            ca = inca;
            typ = inTyp;
            stackFärdig = false;
            nyFörfrågning = true;
            caVäljBaraEn(inca);
        }

        public static AMgränssnitt skapaNyAM(int intyp)
        {
            AMgränssnitt tmp = new AMgränssnitt(intyp);
            lock (AMmängd) AMmängd.Add(tmp);
            return tmp;
        }

        public static AMgränssnitt skapaNyAM(int intyp, int inca)
        {
            AMgränssnitt tmp = new AMgränssnitt(intyp, inca);
            lock (AMmängd) AMmängd.Add(tmp);
            return tmp;
        }



        public int finnsCA(int canr)                  
        {
            return caFinns[canr];
        }

        /// <summary>
        /// Every selection change sets nyFörfrågning, including this one and the caVälj methods
        /// below.
        /// </summary>
        public void caVäljTyp(int inTyp)  // 1:alla 2:händelser 3:simulator
        {
            typ = inTyp;
            nyFörfrågning = true;
        }

        public void caVäljAlla()                 
        {
            for (int i = 0; i < 256; i++)
            {
                caAktiv[i] = 1;
            }
            nyFörfrågning = true;
        }
        /// <summary>
        /// With 999, or any number outside 0–255, every entry stays 0, the same result as
        /// caVäljIngen.
        /// </summary>
        public void caVäljBaraEn(int inca)
        {
            for (int i = 0; i < 256; i++)
            {
                caAktiv[i] = 0;
                if (inca != 999)
                {
                    if (i == inca) caAktiv[i] = 1;
                    if (i != inca) caAktiv[i] = 0;
                }
            }
            nyFörfrågning = true;
        }
        public void caVäljIngen()
        {
            for (int i = 0; i < 256; i++)
            {
                caAktiv[i] = 0;
            }
            nyFörfrågning = true;
        }
        public void caVäljEnTill(int ca, int aktiv)
        {
            caAktiv[ca] = 1;                           // Valt ska markeras som 1 i tabellen
            nyFörfrågning = true;
        }
        public void caVäljBortEn(int ca, int aktiv)
        {
            caAktiv[ca] = 0;                          //Ej aktiv  ska markeras som 0 i tabellen
            nyFörfrågning = true;
        }

        /// <summary>
        /// This only removes the instance from AMmängd. Its stack and queue keep any packets they
        /// still hold.
        /// </summary>
        public void stängAM()
        {
            lock (AMmängd) AMmängd.Remove(this);
        }

        public void FillStack()
        {
            stackFärdig = true;
        }

        public Int32 AntalStack()
        {
            return st.Antal;
        }

        public Paket2 HämtaStack()
        {
            return st.Läs();
        }

        public void SkrivStack(Paket2 pak)
        {
            st.Skriv(pak);
        }


        public Paket2 HämtaLive()
        {
            return k.Läs();
        }

        public void SkrivLive(Paket2 pak)
        {
            k.Skriv(pak);
        }

        public Int32 AntalLive()
        {
            return k.Antal;
        }

        public void click(uint postnr)
        {

        }

        public void UIevent(uint postnr, Int32 etyp)
        {
        }

    }
}
