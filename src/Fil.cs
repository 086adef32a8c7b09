/*
 * Moves packet records between the shared queues and a disk file: a thread started by
 * startaFilSkrivTråd appends packets taken from klister.tillFil to filnamn, and LäsAlla reads the
 * file back into klister.tillMitt. Both need the static klister and filnamn set first.
 */
using System;
using System.IO;
using System.Threading;

namespace IPLogg01
{
	class Fil
	{

		public static kö klister;

        public static string filnamn = null;
		
		
		public Fil()
		{
			
		}
		
		public void SkrivTråd()
		{
			while(kö.KörTrådar)
			{
				if(klister.tillFil.Antal>0)
				{
					// The file is opened in append mode for each batch and closed after it, so it
					// is not held open between the one-second polls.
					FileStream TempF = new FileStream(filnamn, FileMode.Append);

					while(klister.tillFil.Antal>0)
					{
						// Läs would block on an empty queue, but it is reached only after Antal
						// showed an element.
						Paket2 pack=klister.tillFil.Läs();
                        TempF.Write(pack.inP, 0, pack.GetLängd());
										
					}
                    TempF.Flush();
                    TempF.Close();
				}
				
				
				Thread.Sleep(1000);
			}
			Console.WriteLine("Stänger Filtråd");
        }

        public static void startaFilSkrivTråd()
        {
            Fil fil= new Fil();
            Thread skrivtråd;
            skrivtråd = new Thread(new ThreadStart(fil.SkrivTråd));
            skrivtråd.Start();
            Console.WriteLine("Startar Filtråd");
        }

        public static void LäsAlla()
        {
            FileStream paketFil = new FileStream(filnamn, FileMode.OpenOrCreate);

            Byte[] buffer = new Byte[256];
            int temp;
            int nr = 0;

            // Each record is one byte, then a two-byte big-endian length that counts every byte
            // including these three, then the rest. For example, bytes 01 00 10 give 0*256+16 =
            // 16, so 13 more bytes fill buffer[3..15].
            while (paketFil.Length != paketFil.Position)
            {
                paketFil.Read(buffer, 0, 1);
                temp = paketFil.Read(buffer, 1, 2);
                if (temp < 2)
                {
                    break;
                }
                int längd = buffer[1] * 256 + buffer[2];
                // Only lengths 3 to 256 fit the buffer. A bad length or a short read ends the
                // whole load instead of skipping that record.
                if (längd > 1000 || längd < 3 || längd > buffer.Length)
                {
                    break;
                }
                else
                {
                    int rlängd = längd-3;
                    int plats = 3;
                    while (rlängd > 0)
                    {
                        temp = paketFil.Read(buffer, plats, rlängd);
                        if (temp <= 0)
                        {
                            break;
                        }
                        plats += temp;
                        rlängd -= temp;
                    }
                    if (rlängd > 0)
                    {
                        break;
                    }

                    Paket2 refpaket = new Paket2(buffer, längd);
                    klister.tillMitt.Skriv(refpaket);
                    nr++;
                }
            }
            
            paketFil.Close();
            System.Console.WriteLine("Antal poster=" + nr);
        }

    }
}
