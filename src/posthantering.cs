using System;
using System.IO;

namespace IPLogg01
{
    /// <summary>
    /// One record in the event file: 128 data bytes, a length byte and three pairs of record-number
    /// links for arrival, alphabetical and alarm order.
    /// </summary>
    class postClass
    {
        public byte postTyp;            // som inkommande Typ, normalt 0
        public byte[] postData;         // data, kodad eller klarspråk beroende på postTyp
        public byte postDataLängd;      // antal byte fylld med data
        public uint postNummer;         // postens nr i databasen

        // länkar
        public uint pekAllaNästa;       // post i inkommelseordning, pekare till nästa
        public uint pekAllaFöre;        // post i inkommelseordning, pekare till före
        public uint pekCANästa;         // post i alfabetisk ordning, pekaren till nästa (används vid behov, sparas i databas)
        public uint pekCAFöre;          // post i alfabetisk ordning, pekaren till föreg (används vid behov, sparas i databas)
        public uint pekLarmNästa;       // post i Larmordning, pekaren till nästa       (används vid behov, sparas i databas)
        public uint pekLarmFöre;        // post i Larmordning, pekaren till föreg        (används vid behov, sparas i databas)

        // Default-konstruktor
        public postClass()
        {
            postNummer = 0;
            // Always 128 bytes, because skriv writes the whole array and the file layout assumes
            // exactly 128 data bytes per record.
            postData = new byte[128];
            postDataLängd = 0;
            pekAllaNästa = 0;
            pekAllaFöre = 0;
            pekCANästa = 0;
            pekCAFöre = 0;
            pekLarmFöre = 0;
            pekLarmNästa = 0;
        }

        // Konstruktor, som konverterar en Paket-klass till postmatchande PostClass
        public postClass(Paket2 p)
        {
            postNummer = 0;
            postData = new byte[128];
            postDataLängd = 0;
            pekAllaNästa = 0;
            pekAllaFöre = 0;
            pekCANästa = 0;
            pekCAFöre = 0;
            pekLarmFöre = 0;
            pekLarmNästa = 0;
            postTyp = 0;                    // method may be call for other purposes. normally normal event
            // Input longer than 128 bytes is cut to 128, and postDataLängd holds the packet's length
            // within those 128 bytes.
            int i = p.inP.Length;
            if (i > 128) i = 128;
            Array.Copy(p.inP, postData, i);
            postDataLängd = (byte)Math.Min(p.GetLängd(), i);
        }

        // konverterings-funktion från PostClass till Pakaet2 class
        // obs för att ta över all data måste "Längd" i PaketData vara korrekt
        public Paket2 convert()
        {
            return new Paket2(postData, postDataLängd);
        }
    }

    /*
     * postFil: innehåller metoder att hantera en datafil för IPLogg
     */
    class postFil
    {
        /// <summary>
        /// 128 data bytes + 1 length byte + 6 links of 4 bytes = 153; every position in the file is
        /// a multiple of this.
        /// </summary>
        private const int PAKETLÄNGD = 153;    // postClass lagras som element med längden 128 + 1 + 4*6  = 153
        string filNamn;                         // namnet på filen som används med postFil
        FileStream fs = null;                   // binärfilen med listan
  
        // Definitionen av default konstruktorn
        public postFil()
        {
        }

        // Öppnar/skapar post-fil för läsning av alla loggar
        public void öppna(string fn)
        {
            filNamn = fn;
            // FileMode.Create truncates an existing file, so each öppna starts with an empty log.
            fs = new FileStream(filNamn, FileMode.Create);
            Console.WriteLine("Öppnar fil");
        }

        public void stäng()
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        // Hämta element/post som pekaren anger
        public postClass läs(postClass post, uint pek)
        {
            // Record numbers are 1-based and 0 is read as record 1; record n starts at (n - 1) *
            // 153, so record 3 starts at byte 306.
            if (pek == 0) pek = 1;
            fs.Position = (pek - 1) * PAKETLÄNGD;

            BinaryReader br = new BinaryReader(fs);

            post.postNummer = pek;
            post.postData = br.ReadBytes(128);
            // The stored length byte is skipped and the length is always set to 120 here,
            // regardless of what was written.
            post.postDataLängd = 120;
            br.ReadByte();          // dummy avläsning
            post.pekAllaNästa = br.ReadUInt32();
            post.pekAllaFöre = br.ReadUInt32();
            post.pekCANästa = br.ReadUInt32();
            post.pekCAFöre = br.ReadUInt32();
            post.pekLarmNästa = br.ReadUInt32();
            post.pekLarmFöre = br.ReadUInt32();

            return post;
        }

        public void ändra(postClass post, uint pek)
        {
            // Record numbers are 1-based as in läs and skrivNy, so record pek starts at (pek - 1) * 153.
            fs.Position = (pek - 1) * PAKETLÄNGD;
            skriv(post);
        }

        // Hämtar postens plats för skrivning av ny post sist i filen
        public uint getNextPostnr()
        {
            fs.Position = fs.Length;        // är positon på slutet av filen
            // Returns the count of whole records, which is the number of the last record, not the
            // next one; it also leaves the stream at the end.
            return (uint)(fs.Length / PAKETLÄNGD);
        }

        // Skriv ny post på slutet av listan returnerar postnr
        public uint skrivNy(postClass post)
        {
            fs.Position = fs.Length;       // och positionerar på slutet av filen
            // With 2 records (306 bytes) the new record gets number 3, matching the 1-based
            // numbering used by läs.
            uint nextPost = (uint)(fs.Length / PAKETLÄNGD) + 1;
            skriv(post);
            post.postNummer = nextPost;
            return nextPost;
        }

        public bool postFinns(uint postnr)
        {
            // With 1-based numbering the last record's number equals the record count.
            if (postnr > (uint)(fs.Length / PAKETLÄNGD))
                return false;
            else
                return true; 
        }

        // Private
        // Skriv element/post av de data som kommer in ska skrivas med ny post med länkar före och efter alla och city
        private void skriv(postClass post)
        {
            // Field order here must match the read order in läs; the writer is not disposed so the
            // shared stream stays open.
            BinaryWriter bw = new BinaryWriter(fs);

            bw.Write(post.postData);
            bw.Write(post.postDataLängd);
            bw.Write(post.pekAllaNästa);
            bw.Write(post.pekAllaFöre);
            bw.Write(post.pekCANästa);
            bw.Write(post.pekCAFöre);
            bw.Write(post.pekLarmNästa);
            bw.Write(post.pekLarmFöre);
            fs.Flush();
        }
    }
}
