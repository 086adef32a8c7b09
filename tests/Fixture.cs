using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IPLogg01;
using Xunit;

namespace IPLogg01.Tests
{
    /// <summary>
    /// Starts the program once, as MainWindow does: setting files in a fresh home folder, then
    /// InPaket.init(). A loopback listener stands in for the forward.txt installation.
    /// </summary>
    public class ProgramFixture
    {
        public const string NyckelA = "nyckelA-12345678";
        public const string NyckelB = "nyckelB-12345678";
        public static string Hem;
        public static ConcurrentQueue<byte[]> Forwardat = new ConcurrentQueue<byte[]>();

        public ProgramFixture()
        {
            Hem = Path.Combine(Path.GetTempPath(), "IPLogg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Hem);
            var mottagare = new TcpListener(IPAddress.Loopback, 0);
            mottagare.Start();
            new Thread(() => TaEmotForward(mottagare)) { IsBackground = true }.Start();

            Skriv("config.txt", "visaHeartBeat");
            Skriv("fullskarm.txt", "Helskärm", "2", "10", "3");
            Skriv("forward.txt", "1", "127.0.0.1", ((IPEndPoint)mottagare.LocalEndpoint).Port.ToString(), "-");
            Skriv("getServer.txt", "2", NyckelA, "allaCA", NyckelB, "filter", "ABC123");
            Skriv("getClient.txt", "1", "127.0.0.1", "8090", NyckelA);
            Skriv("licens.txt", "Testägare", "12345");
            File.WriteAllBytes(Path.Combine(Hem, "paket.data"),
                Paket(1, 21, 4, tel: 1).Concat(Paket(1, 21, 1, tel: 2)).Concat(Paket(1, 21, 4, tel: 3).Take(20)).ToArray());

            KundSpecifikation.hemmaKatalog = Hem;
            InPaket.init();
        }

        static void Skriv(string fil, params string[] rader) =>
            File.WriteAllLines(Path.Combine(Hem, fil), rader);

        /// <summary>The forward.txt end: 0x81, the packet from index 1, 0x04, answered with 0x06.</summary>
        static void TaEmotForward(TcpListener mottagare)
        {
            while (true)
            {
                using var c = mottagare.AcceptTcpClient();
                var s = c.GetStream();
                byte[] huvud = Läs(s, 3);
                int längd = huvud[1] * 256 + huvud[2];
                byte[] ram = huvud.Concat(Läs(s, längd - 3 + 1)).ToArray();
                s.WriteByte(6);
                Forwardat.Enqueue(ram);
            }
        }

        public static byte[] Läs(Stream s, int antal)
        {
            var b = new byte[antal];
            for (int n = 0; n < antal;)
            {
                int r = s.Read(b, n, antal - n);
                if (r <= 0) throw new EndOfStreamException();
                n += r;
            }
            return b;
        }

        /// <summary>
        /// A packet as a CA sends it: type, length, IP "10.1.2.3", 0x02, CA, telegram, an optional
        /// acknowledgement code, then the event at i with date 2024-03-02 14:30:05, padded to 70
        /// bytes after i. Event 4 gets section 0x12, input 0x05, text "Kontor  " and area 10.
        /// </summary>
        public static byte[] Paket(byte typ, int ca, byte händelse, Action<byte[], int> fält = null, string kod = null, int tel = 7)
        {
            var p = new List<byte> { typ, 0, 0 };
            p.AddRange(Encoding.ASCII.GetBytes("10.1.2.3"));
            p.AddRange(new byte[] { 2, (byte)ca, (byte)(tel >> 8), (byte)tel });
            if (kod != null)
            {
                p.Add(0x5B);
                p.AddRange(Encoding.ASCII.GetBytes(kod));
                p.Add(0x5D);
            }
            int i = p.Count;
            p.Add(händelse);
            p.AddRange(new byte[] { 5, 30, 14, 2, 3, 24 });
            p.AddRange(new byte[63]);
            byte[] b = p.ToArray();
            b[1] = (byte)(b.Length >> 8);
            b[2] = (byte)b.Length;
            if (händelse == 4)
            {
                b[i + 8] = 0x12;
                b[i + 9] = 0x05;
                Encoding.ASCII.GetBytes("Kontor  ").CopyTo(b, i + 16);
                b[i + 33] = 0x02;
            }
            fält?.Invoke(b, i);
            return b;
        }

        /// <summary>Sends the packets and 0x04 on one connection; returns the answer byte, or -1.</summary>
        public static int Skicka(int port, params byte[][] paket)
        {
            using var c = new TcpClient("127.0.0.1", port);
            var s = c.GetStream();
            foreach (var p in paket) s.Write(p, 0, p.Length);
            s.WriteByte(4);
            s.ReadTimeout = 15000;
            try { return s.ReadByte(); } catch (IOException) { return -1; }
        }

        /// <summary>A getClient's opening on 8090: 0xC0, the 16-byte greeting (zeros), then the key.</summary>
        public static NetworkStream HämtaMed(TcpClient c, string nyckel)
        {
            var s = c.GetStream();
            s.WriteByte(0xC0);
            Assert.Equal(new byte[16], Läs(s, 16));
            s.Write(Encoding.ASCII.GetBytes(nyckel), 0, 16);
            return s;
        }

        /// <summary>Drains the view's live queue into rows until one fulfils 'tills' or 15 s pass.</summary>
        internal static List<Händelse> Live(AMgränssnitt am, Func<Händelse, bool> tills, List<Händelse> rader = null)
        {
            rader ??= new List<Händelse>();
            var slut = DateTime.Now.AddSeconds(15);
            while (!rader.Any(tills) && DateTime.Now < slut)
            {
                while (am.AntalLive() > 0) rader.Add(FönsterResurser.OmvandlaPaket2tillLarm(am.HämtaLive()));
                Thread.Sleep(50);
            }
            return rader;
        }

        public static bool CA(Händelse h, int ca) => h.ca.Trim() == ca.ToString();

        public static void Vänta(Func<bool> villkor)
        {
            var slut = DateTime.Now.AddSeconds(15);
            while (!villkor() && DateTime.Now < slut) Thread.Sleep(50);
            Assert.True(villkor());
        }

        /// <summary>A view created as a window creates it, once its history fill is done.</summary>
        internal static AMgränssnitt NyVy(AMgränssnitt am)
        {
            Vänta(() => am.stackFärdig);
            while (am.AntalStack() > 0) am.HämtaStack();
            return am;
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
