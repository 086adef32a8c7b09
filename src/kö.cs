/*
 * Routes packets between threads through blocking queues. startaKöTråd runs Tick on a thread.
 * While KörTrådar and allowOneConection are true, it drains frånOneConnection, decodes each packet
 * with PaketTolk, and passes it to tillFil, tillMitt, ipForward or getServer by event code and
 * first byte. enKö and enStack wrap a Queue and a Stack with a monitor, so Läs blocks until Skriv
 * adds an element. Clearing KörTrådar ends this loop and the file writer loop.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace IPLogg01
{
	class kö
	{
		public static kö GlobalKlisterKö;
        public enKö<Paket2> tillFil = new enKö<Paket2>();
        public enKö<Paket2> frånOneConnection = new enKö<Paket2>();
        public enKö<Paket2> tillMitt = new enKö<Paket2>();
        /// <summary>
        /// Like KörTrådar it is static, so all kö instances share it, and constructing a new kö
        /// resets both.
        /// </summary>
        public static bool allowOneConection;
        
		public static bool KörTrådar;
		
		
		
		public kö()
		{
            allowOneConection = false;					
			KörTrådar = true;
		}

		public void Tick()
		{
			Console.Write("KöTråd igång");
			int köcounter = 0;
			
			while(KörTrådar)
			{
		
				// While this is false, packets stay in frånOneConnection and the loop only sleeps
				// 500 ms.
				if(allowOneConection)
				{
					while(frånOneConnection.Antal  != 0)
						
					{
						
						Paket2 onecoderade = frånOneConnection.Läs();
						PaketTolk temp = new PaketTolk(onecoderade);

                        temp.Decode();

                        // Packets with event code 255 are never written to file; they reach
                        // tillMitt only when KundSpecifikation.visaHeartBeat is true.
                        if (temp.händelseInt != 255)    // Skriv till logg endast "rimliga" händelser ut !=255
                        {
                            tillFil.Skriv(onecoderade);
                        }

                        if (temp.händelseInt != 255)    // Skriv till fönster högerklicka fönster endast "rimliga" händelser ut !=255
                        {
                            tillMitt.Skriv(onecoderade);
                        }

                        if (KundSpecifikation.visaHeartBeat == true && temp.händelseInt == 255)    // Skriv till fönster högerklicka fönster endast heartBeatändelser ut 
                        {
                            tillMitt.Skriv(onecoderade);
                        }

						köcounter++;
                        // The same Paket2 reference can go into several queues and consumers: a
                        // first byte of 0x01 sends it to both ipForward and getServer, 0x81 only
                        // to getServer.
                        if (onecoderade.inP[0] == 0x01)   // elSäkerhets IPpaket
                        {
							ipForward.AddPacket(onecoderade);
						}

                        if (onecoderade.inP[0] == 0x01)   // elSäkerhets IPpaket
                        {
                            getServer.AddPacket(onecoderade);
                        }

                        if (onecoderade.inP[0] == 0x81)   // elSäkerhets IPpaket
                        {
                            getServer.AddPacket(onecoderade);
                        }


					}
					
					Thread.Sleep(100);
				}

    
				
				Thread.Sleep(500);

			}
			Console.WriteLine("Stänger köTråd");
		}

		
		public static void startaKöTråd(kö treadkö)
		{
			Thread treadkörning;
			treadkörning = new Thread(new ThreadStart(treadkö.Tick));
            treadkörning.Start();
            Console.WriteLine("Startar Kötråd");
		}
		
		
	}
	
	/// <summary>
	/// Blocking queue for c#. 
	/// </summary>
	class enKö<T>
	{
		Queue<T> q = new Queue<T>();

        public int Antal
        {
            // Reads the count without taking the lock.
            get { return q.Count; }
        }

		public void Skriv(T element)
		{
			lock (this)
			{
				q.Enqueue(element);
				// Pulse wakes one thread waiting in Läs; Läs waits in a loop, so it checks the
				// count again after waking.
				Monitor.Pulse(this);
			}
		}

		public T Läs()
		{
			lock (this)
			{
				while (q.Count==0)
					Monitor.Wait(this);
				
                return q.Dequeue();
			}
		}
		
	}
	
    /// <summary>
    /// Uses the same blocking pattern as enKö, but returns the newest element first.
    /// </summary>
    class enStack<T>
    {

        Stack<T> q = new Stack<T>();

        public int Antal
        {
            get { return q.Count; }
        }

        public void Skriv(T element)
        {
            lock (this)
            {
                q.Push(element);

                Monitor.Pulse(this);
            }
        }

        public T Läs()
        {
            lock (this)
            {
                while (q.Count == 0)
                    Monitor.Wait(this);

                return q.Pop();
            }
        }

    }
}
