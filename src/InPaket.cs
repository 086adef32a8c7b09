/*
 * Runs the program's one-time startup, called from MainWindow: it makes sure the home directory
 * exists, sets the owner name from the licence files, and reads flag lines from config.txt and the
 * full-screen area list from fullskarm.txt into KundSpecifikation. It then builds the shared kö
 * and hands it to the connection, file and queue code. Only after the stored packet file has been
 * read does it set kö.allowOneConection and start the file writer, the main AMgränssnitt, the
 * listening ports, the queue thread and MGmitt, followed by any forward, getClient and getServer
 * links listed in their text files. destruktor clears kö.KörTrådar at shutdown, and HämtaPaket and
 * AntalPaket read the queue's tillMitt, so both need init to have run.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace IPLogg01
{
    class InPaket
    {
        public static kö KlisterKö;

 
        public static void init()
        {
            // Every file read or written below lives in hemmaKatalog, so the folder is created
            // first.
            if (!System.IO.Directory.Exists(KundSpecifikation.hemmaKatalog))
            {
                // Try to create the directory.
                System.IO.Directory.CreateDirectory(KundSpecifikation.hemmaKatalog);
            }

            Console.WriteLine("kollar Licensfil::");
            // When nylicens.txt exists, its first line is taken as the owner text and licens.txt
            // is rewritten with that text and its checksum, so the check below reads the pair just
            // written; nylicens.txt is left in place, so this repeats on every start.
            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/nylicens.txt"))
            {
            Console.WriteLine("Ny Licensfil skapas");
                // Opening in Append mode and closing at once creates licens.txt if it is missing;
                // the StreamWriter below then replaces its contents.
                System.IO.FileStream fst = new System.IO.FileStream(KundSpecifikation.hemmaKatalog + "/licens.txt", System.IO.FileMode.Append);
                fst.Close();
                System.IO.StreamReader sr = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/nylicens.txt");
                string tmp;
                tmp = sr.ReadLine();
                Console.WriteLine("config:"+ tmp + ":");
                sr.Close();
                Int32 i;
                UInt64 summa = 0;
                for (i = 0; i<tmp.Length; i++)
                {
                    // Each step triples the running sum (summa plus summa shifted left by one) and
                    // adds (character code + 1) × (position + 1), wrapping on overflow. For "AB":
                    // 0 + 66×1 = 66, then 66×3 + 67×2 = 332, before the bitwise complement below.
                    summa += (summa<<1) + (ulong)(tmp[i]+1)*(ulong)(i+1);
                }
                summa ^= 0xffffffffffffffff;
                Console.WriteLine("Summa :"+ summa);
                System.IO.StreamWriter fsw = new System.IO.StreamWriter(KundSpecifikation.hemmaKatalog + "/licens.txt");
                fsw.WriteLine(tmp);
                fsw.WriteLine(summa);
                fsw.Close();
            }

            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/licens.txt"))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/licens.txt");
                string tmp;
                string tmp2;
                tmp = sr.ReadLine();
                tmp2 = sr.ReadLine();
                sr.Close();
                Int32 i;
                UInt64 summa = 0;
                for (i = 0; i < tmp.Length; i++)
                {
                    // Same sum as the writing side above, so a pair written there matches here;
                    // the stored second line is compared as the decimal text of ToString.
                    summa += (summa << 1) + (ulong)((ulong)(tmp[i]) + 1) * (ulong)(i + 1);
                }
                summa ^= 0xffffffffffffffff;
                // A mismatch, including a missing second line (tmp2 null), puts a marker in ägare
                // instead of the owner text.
                if (summa.ToString() != tmp2) KundSpecifikation.ägare = "[Fel licensfil]";
                if (summa.ToString() == tmp2) KundSpecifikation.ägare = tmp;
                Console.WriteLine("Licensfil finns");
            }
            // Without licens.txt ägare gets its own marker; MainWindow appends ägare to its title
            // either way.
            if (!System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/licens.txt")) KundSpecifikation.ägare = "[Licensfil saknas]";

            // Both flags start false and are turned on only by matching lines in config.txt.
            KundSpecifikation.visaStatusUppdatering = false;             
            KundSpecifikation.knappStatusUppdatering = false;             

            // Append-and-close creates an empty config.txt if needed, so the reader below always
            // has a file to open.
            System.IO.FileStream fs = new System.IO.FileStream(KundSpecifikation.hemmaKatalog+"/config.txt", System.IO.FileMode.Append);
            fs.Close();
            System.IO.StreamReader sr2 = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/config.txt");
            string tmp1;
            while(true)
            {
                tmp1 = sr2.ReadLine();
                Console.WriteLine("config:" + tmp1 + ":");
                // ReadLine returns null at end of file, which ends the loop; a line must equal a
                // flag name exactly, and any other line is ignored.
                if (tmp1 == null) break;
                if (tmp1 == "visaStatusUppdatering") KundSpecifikation.visaStatusUppdatering = true;
                if (tmp1 == "knappStatusUppdatering") KundSpecifikation.knappStatusUppdatering = true;
                if (tmp1 == "visaHeartBeat") KundSpecifikation.visaHeartBeat = true;
            }
            sr2.Close();
            if (KundSpecifikation.visaStatusUppdatering) Console.WriteLine("config visaStatusUppdatering");
            else Console.WriteLine("config INTE visaStatusUppdatering");
            if (KundSpecifikation.knappStatusUppdatering) Console.WriteLine("config knappStatusUppdatering");
            else Console.WriteLine("config INTE knappStatusUppdatering");


            // The file's presence alone turns on full-screen mode; its contents only choose which
            // areas drive it.
            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/fullskarm.txt"))
            {
                Console.WriteLine("HelskärmsFil finns");
                KundSpecifikation.fullskärm = true;
                KundSpecifikation.fullskärmLicens = true;


                System.IO.StreamReader sr3 = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/fullskarm.txt");

                string tmp;
                Int32 i;
                Int32 j;
                Int32 x;
                Int32 nytt;
                Int32 omr;

                tmp = sr3.ReadLine();
                // The second line is the count of area numbers that follow, one per line.
                nytt = Convert.ToInt32(sr3.ReadLine());
                for (i = 0; i < 8; i++)
                {
                    KundSpecifikation.fullskärmOmr[i] = 0;
                }
                for (i = nytt; i > 0; i--)
                {
                    // Area numbers 1 to 64 map to bit (omr−1) mod 8 of byte (omr−1)/8: omr 10 is
                    // reached at j = 1 with z = 2, so fullskärmOmr[1] |= 2. Numbers outside 1–64
                    // set nothing.
                    omr = Convert.ToInt32(sr3.ReadLine());
                    x = 1;
                    for (j = 0; j < 8; j++)
                    {
                        Int32 y;
                        Int32 z = 1;
                        for (y = 1; y < 9; y++)
                        {
                            if (x == omr)
                            {
                                Console.WriteLine("Helskärm styrs av omr:" + x);
                                KundSpecifikation.fullskärmOmr[j] |= (byte)z;
                            }
                            z <<= 1;
                            x++;
                        }
                    }
                }
                sr3.Close();
            }



            // The same kö instance goes to the global pointer, the network connections and the
            // file code, and all of it is set before anything below reads it.
            KlisterKö = new kö();            //öppnar alla CA som ska lyssnas på 
            kö.GlobalKlisterKö = KlisterKö;  //globalt peka ut kön
            OneConnection.tillKö = KlisterKö;//globalt peka ut kön som nätverkstrådar lägger paket i
            Fil.klister = KlisterKö;
            Fil.filnamn = KundSpecifikation.hemmaKatalog + "/paket.data";
            Int32 iOmr;
            // The loop body runs once, for iOmr = 1.
            for (iOmr = 1; iOmr < 2; iOmr++)
            { 
            Console.WriteLine("Läser Fil");
            Fil.LäsAlla();                  //Läs ev logg fil
            }


            // Set only after Fil.LäsAlla, so packets from the stored file are queued before
            // network threads may start adding theirs.
            kö.allowOneConection = true;    //Nu tillåts samtliga nätverkströdar att starta
            Fil.startaFilSkrivTråd();
            // The one-argument constructor gives type 1 and marks all 256 CA entries active;
            // MainWindow's timer drains this instance.
            AMgränssnitt.mainAM = AMgränssnitt.skapaNyAM(1);
            Console.WriteLine("Startar Server... ");
            // The PortConnection objects are not stored; one is created per port, 8091 and 8090.
            new PortConnection(8091);       //lyssna på hujdportarna
            new PortConnection(8090);       //lyssna på hujdportarna
            Console.WriteLine("Server Startad... ");

            kö.startaKöTråd(InPaket.KlisterKö);                   //En ny tråd som tittar i kön som passet ligger i
            MGmitt.startaMitt();

            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/forward.txt"))
            {
                Console.WriteLine("forward.txt finns");
                System.IO.StreamReader sr = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/forward.txt");

                // forward.txt starts with an entry count, then three lines per entry: address,
                // port, and a third line read so the next entry starts in the right place.
                // Convert.ToInt32 turns a null line into 0, so a missing count gives no entries.
                int i2 = Convert.ToInt32(sr.ReadLine());
                for (int i = 0; i<i2; i++)
                {
                    string ip = sr.ReadLine();
                    int port1 = Convert.ToInt32(sr.ReadLine());
                    string tmp = sr.ReadLine();
                    new ipForward(ip, port1);
                }
                sr.Close();
                Console.WriteLine("forward startad... ");
            }

            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/getClient.txt"))
            {
                Console.WriteLine("getClient.txt finns");
                System.IO.StreamReader sr = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/getClient.txt");

                int i2 = Convert.ToInt32(sr.ReadLine());
                for (int i = 0; i < i2; i++)
                {
                    string ip = sr.ReadLine();
                    int port1 = Convert.ToInt32(sr.ReadLine());
                    byte[] key = new byte[16];
                    // The line is padded with a fixed 16-character suffix and the first 16
                    // characters become the key bytes: a 10-character line takes the first 6
                    // padding characters, a longer line is cut at 16, and the byte cast keeps only
                    // the low 8 bits of each character.
                    string tmp = sr.ReadLine()+"Galbevik01234567";
                    for (int j = 0; j<16;j++)
                    {
                        key[j] = (byte)tmp[j];
                    }
                    new getClient(ip, port1, key);
                }
                sr.Close();
            }

            if (System.IO.File.Exists(KundSpecifikation.hemmaKatalog + "/getServer.txt"))
            {
                Console.WriteLine("getServer.txt finns");
                System.IO.StreamReader sr = new System.IO.StreamReader(KundSpecifikation.hemmaKatalog + "/getServer.txt");

                int i2 = Convert.ToInt32(sr.ReadLine());
                for (int i = 0; i < i2; i++)
                {
                    byte[] key = new byte[16];
                    string tmp = sr.ReadLine() + "Galbevik01234567";
                    for (int j = 0; j < 16; j++)
                    {
                        key[j] = (byte)tmp[j];
                    }
                    // After the key line comes a type line: "filter" reads one more line as the
                    // filter, "allaCA" uses six asterisks, and any other type keeps the preset
                    // string.
                    String typ = sr.ReadLine();
                    string filter = "fELFEl";
                    if (typ == "filter") filter = sr.ReadLine();
                    if (typ == "allaCA") filter = "******";
                    new getServer(key, filter);
                }
                sr.Close();
            }

        }



        /// <summary>
        /// MainWindow.Window_Closed calls this and then waits 500 ms before ending the process.
        /// </summary>
        public static void destruktor()
        {
            kö.KörTrådar = false;       //Trådarna kommer i normalfallet inte gå ner så att trådarna kan stoppa sig ska börjas med att peka till denna (om till automatstopp)
        }


        /// <summary>
        /// Both readers go through kö.GlobalKlisterKö, which init sets, so they can only be used
        /// after init has run.
        /// </summary>
        public static Paket2 HämtaPaket()
        {
            return kö.GlobalKlisterKö.tillMitt.Läs();
        }

        public static int AntalPaket()
        {
            return kö.GlobalKlisterKö.tillMitt.Antal;
        }
    }
}
