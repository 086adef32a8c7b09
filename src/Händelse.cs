/*
 * Holds one event as display strings plus a few extra fields; the list window binds its grid
 * columns to these property names, such as debughex and debug.
 */
namespace IPLogg01
{
    public class Händelse
    {

        /// <summary>
        /// No constructor here sets it, so it stays null unless assigned directly.
        /// </summary>
        public Paket2 p2ref;
        public string tid { get; set; }
        public string canrkvittens { get; set; }
        public string sektionsnr { get; set; }
        public string händelsetyp { get; set; }
        public string händelsetext { get; set; }
        public string caip { get; set; }
        public string paketräknare { get; set; }
        public string debughex { get; set; }
        public string ipdatumipport { get; set; }
        public string debug { get; set; }
        public uint postnr { get; set; }
        public string ca { get; set; }
        public int färg { get; set; } //bakgrundsfärg på den rad som eventuellt skrivs i fönstret.

        public string port { get; set; }
        public string datum { get; set; }//Datum:2011-11-09 09:57

        public string ipnr { get; set; }

        /// <summary>
        /// Sets the eleven given values; p2ref, postnr, ca, port, datum and ipnr keep their
        /// defaults until assigned.
        /// </summary>
        public Händelse(string tid, string canrkvittens, string sektionsnr, string händelsetyp, string händelsetext, string caip, string paketräknare, string debughex, string ipdatumipport, string debug, int färg)
        {
            this.tid = tid;
            this.canrkvittens = canrkvittens;
            this.sektionsnr = sektionsnr;
            this.händelsetyp = händelsetyp;
            this.händelsetext = händelsetext;
            this.caip = caip;
            this.paketräknare = paketräknare;
            this.debughex = debughex;
            this.ipdatumipport = ipdatumipport;
            this.debug = debug;
            this.färg = färg;
        }

        /// <summary>
        /// Copies the same eleven values as the other constructor; p2ref, postnr, ca, port, datum
        /// and ipnr are not copied and stay at their defaults.
        /// </summary>
        public Händelse(Händelse l )
        {

            this.tid = l.tid;
            this.canrkvittens = l.canrkvittens;
            this.sektionsnr = l.sektionsnr;
            this.händelsetyp = l.händelsetyp;
            this.händelsetext = l.händelsetext;
            this.caip = l.caip;
            this.paketräknare = l.paketräknare;
            this.debughex = l.debughex;
            this.ipdatumipport = l.ipdatumipport;
            this.debug = l.debug;
            this.färg = l.färg;
        }

        /// <summary>
        /// Leaves every string null and the numeric fields zero.
        /// </summary>
        public Händelse()
        {
            
        }



        
    }
}
