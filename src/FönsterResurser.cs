/*
 * Turns received packets into display events and tracks, for each central unit (CA), which areas
 * it is connected to. OmvandlaPaket2tillLarm wraps a Paket2 in a PaketTolk and copies its
 * interpreted fields into a new Händelse, which the windows then print and colour. MGCA keeps one
 * static table of 256 entries indexed by CA number. init must fill that table before FindCA,
 * finnsCA or behandlaNy run, or they hit an empty slot. behandlaNy decodes a packet and folds its
 * connect and disconnect bits into that CA's 64-bit area mask, and printTill renders the mask as
 * 1-based area numbers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IPLogg01
{
    public class FönsterResurser
    {
        /// <summary>
        /// Omvandla Paket2 till Händelse (181214)
        /// </summary>
        /// <param name="paket"></param>
        /// <returns></returns>
        public static Händelse OmvandlaPaket2tillLarm(Paket2 paket)
        {
            Händelse grafiklarm = new Händelse();

            PaketTolk fh = new PaketTolk(paket);

            grafiklarm.postnr = paket.postNummer;

            grafiklarm.p2ref = paket;

            grafiklarm.tid = fh.datum;

            string kvitteringet = " ";
            // The marker after "CA" is a space unless the first input byte has one of three
            // specific values. The values differ, so at most one of the three tests matches.
            if (fh.inP[0] == 1)
                kvitteringet = ":";
            if (fh.inP[0] == 129)
                kvitteringet = "*";
            if (fh.inP[0] == 130)
                kvitteringet = "+";

            // Example: caNr 12, inP[0] = 129 and KvitteradText "X" give "CA* 12   X".
            grafiklarm.canrkvittens = "CA" + kvitteringet + " " + fh.caNr + "   " + fh.KvitteradText;

            grafiklarm.sektionsnr = fh.sektionsNR;

            grafiklarm.händelsetyp = fh.Händelse;

            grafiklarm.händelsetext = fh.HändelseText;

            grafiklarm.caip = fh.ipNummer;

            grafiklarm.paketräknare = fh.telegramNR;

            grafiklarm.debughex = fh.DebugHexText;

            grafiklarm.debug = paket.postNummer.ToString() + "  " + fh.debugExtraText;

            grafiklarm.ca = fh.caNr;

            /*
             * färgkod: 1 = brandlarm röd, 2 = stöld-1   3 = stöld-2
             */

            grafiklarm.färg = fh.färgKod;

            return grafiklarm;
        }
    }


    /// <summary>
    /// Denne MG har centralapparater. Varje CA som MG skapar läggs i listan.
    /// 
    /// 250318__ Listan skapas med fast längd 256 st CA. MGnr måste vara fast för att utnyttja 
    /// interpolering i xaml
    /// </summary>
    class MGCA
    {
        public int finns;
        private byte[] omr24h = new byte[8];

        /// <summary>
        /// Must run before any other static member. It fills every slot from 0 to 255 with a fresh
        /// entry marked not present, so lookups return an object instead of null.
        /// </summary>
        public static void init()
        {
            int v;
            for (v = 0; v < 256; v++)
            {
                enCA[v] = new MGCA();
                enCA[v].finns = 0;
            }
        }

        /// <summary>
        /// canr must lie in 0–255. Any other value throws IndexOutOfRangeException from the array.
        /// </summary>
        public static MGCA FindCA(int canr)
        {
            return enCA[canr];
        }

        public static int finnsCA(int canr)
        {
            return enCA[canr].finns;
        }

        public static void behandlaNy(Paket2 pak)
        {
            PaketTolk fh = new PaketTolk(pak); // enbart för canr, central
            int b;
            fh.Decode();
            MGCA q = FindCA(fh.centralCAnr);
            // Any packet naming this CA marks it present. Nothing shown here resets the flag to 0
            // except init.
            q.finns = 1;
            // Each of the 8 mask bytes is updated in three steps: bits in centralTill are set,
            // bits in centralFrån are cleared, and omr24h bits are forced back on. Clearing comes
            // after setting, so a bit in both Till and Från ends cleared. Example: omrTill 0x05,
            // Till 0x02 and Från 0x01 give 0x07 and then 0x06.
            for (b = 0; b <= 7; b++)
            {
                q.omrTill[b] |= fh.centralTill[b];
                q.omrTill[b] &= (byte)(fh.centralFrån[b] ^ 0xFF);
                q.omrTill[b] |= q.omr24h[b];
            }
        }


        /// <summary>
        /// Skapa en sträng för presentation i griden av där CA:n är inkopplad
        /// </summary>
        /// <returns></returns>
        public string printTill()
        {
            string s = " Omr:";
            int z;
            int v;
            // b is the running 1-based area number, so bit z-1 of byte v is area 8·v + z. Example:
            // omrTill[0] = 0x05 and omrTill[1] = 0x01 give " Omr:1 3 9 ", each number followed by
            // a space. An empty mask gives just " Omr:".
            int b = 1;
            for (v = 0; v < 8; v++)
            {
                int c = 0x01;
                for (z = 1; z < 9; z++)
                {
                    if ((omrTill[v] & c) != 0)
                        s = s + b.ToString() + " ";
                    c <<= 1;
                    b++;
                }
            }

            return s;
        }

        private String[] omrNamn = new String[64];

        /// <summary>
        /// The 8 bytes hold 64 areas, with the lowest bit of byte 0 as area 1.
        /// </summary>
        public byte[] omrTill = new byte[8];

        private byte[] omrUnderTill = new byte[8];

        public MGCA() { }

        private static MGCA[] enCA = new MGCA[256];
    }
}
