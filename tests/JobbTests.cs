/*
 * Drives the running program over loopback TCP and checks what reaches its views, the packet log,
 * the forward listener and outgoing connections. Each test builds packets with Paket, sends them
 * with Skicka and expects the answer byte 6. Handling runs on other threads, so results are polled
 * with Live or Vänta for up to 15 seconds. All tests share one ProgramFixture and its static
 * state, so one view or log can also hold other tests' packets. Each test picks out its own rows
 * by a CA number that no other test uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IPLogg01;
using Xunit;
using static IPLogg01.Tests.ProgramFixture;

namespace IPLogg01.Tests
{
    /// <summary>One test a job, through the program as InPaket.init() joins it.</summary>
    [Collection("Program")]
    public class JobbTests
    {
        [Fact]
        public void StartInställningar()
        {
            // config.txt holds only the line visaHeartBeat, so heartbeat display is expected on
            // and status updates off.
            Assert.True(KundSpecifikation.visaHeartBeat);
            Assert.False(KundSpecifikation.visaStatusUppdatering);
            Assert.True(KundSpecifikation.fullskärm);
            // The expected mask fits areas numbered from 1, eight per byte: area 3 sets 0x04 in
            // byte 0 and area 10 sets 0x02 in byte 1.
            Assert.Equal("04-02-00-00-00-00-00-00", BitConverter.ToString(KundSpecifikation.fullskärmOmr));
            // The test expects the licence lines written by the fixture to be rejected, so the
            // owner shows an error text instead of the name.
            Assert.Equal("[Fel licensfil]", KundSpecifikation.ägare);
        }

        [Fact]
        public void TarEmotPåBådaPortarna()
        {
            Assert.Equal(6, Skicka(8090, Paket(1, 12, 4)));
            Assert.Equal(6, Skicka(8091, Paket(1, 13, 4)));

            // The rows for CA 12 and CA 13 may come in either order. Passing rader to the second
            // Live keeps the rows already drained by the first.
            var rader = Live(AMgränssnitt.mainAM, h => CA(h, 13));
            var rad = Live(AMgränssnitt.mainAM, h => CA(h, 12), rader).Single(h => CA(h, 12));
            // The bytes 5, 30, 14, 2, 3, 24 that Paket writes after the event give 14:30:05 on
            // 2024-03-02, which is a Saturday (Lö).
            Assert.Equal("2024-03-02 Lö 14:30:05", rad.tid);
            // Type 1 gives the "CA:" marker, and a packet without an acknowledgement code shows
            // dashes in place of the code.
            Assert.Equal("CA:  12   ------", rad.canrkvittens);
            Assert.Equal("Larm UC : 11013 \"Kontor  \" Omr:10 ", rad.händelsetext);
            Assert.Equal(1, rad.färg);
            Assert.Contains(rader, h => CA(h, 13));

            // A CA that resets the connection right after its 0x04 gets no 0x06, but the packet stays.
            using (var c = new TcpClient("127.0.0.1", 8090))
            {
                // A linger time of 0 makes the dispose reset the connection, so the program's 0x06
                // cannot be delivered.
                c.GetStream().Write(Paket(1, 15, 4).Append((byte)4).ToArray());
                c.LingerState = new LingerOption(true, 0);
            }
            // Single checks that the packet still shows exactly once. The next send checks that
            // port 8090 still answers after the reset.
            Live(AMgränssnitt.mainAM, h => CA(h, 15)).Single(h => CA(h, 15));
            Assert.Equal(6, Skicka(8090, Paket(1, 16, 4)));
        }

        [Fact]
        public void LoggarPaketMenInteHeartBeat()
        {
            string fil = Path.Combine(Hem, "paket.data");
            // Only records appended after this length are scanned, so records left by earlier
            // tests are ignored.
            long före = new FileInfo(fil).Length;
            byte[] larm = Paket(1, 14, 4);
            Assert.Equal(6, Skicka(8090, Paket(1, 14, 255), larm));

            // Other tests' packets and relayed copies (0x82) may land in between.
            string[] Nya()
            {
                // FileShare.ReadWrite lets the file be read while the program still has it open
                // for writing.
                using var fs = new FileStream(fil, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] data = Läs(fs, (int)fs.Length);
                var poster = new System.Collections.Generic.List<string>();
                // Walks the log one record at a time, using the two-byte big-endian length at
                // offsets 1 and 2 of each record.
                for (int p = (int)före, l; p + 3 <= data.Length; p += l)
                {
                    l = data[p + 1] * 256 + data[p + 2];
                    // Offset 12 is the CA byte: type 1, length 2, IP text 8 and the 0x02 byte come
                    // first. Relayed copies (0x82) are skipped because they repeat the CA.
                    if (data[p] != 0x82 && data[p + 12] == 14) poster.Add(BitConverter.ToString(data, p, l));
                }
                return poster.ToArray();
            }
            Vänta(() => Nya().Length > 0);
            // Exactly the alarm is expected; the heartbeat (event 255) sent before it on the same
            // connection must not be logged.
            Assert.Equal(new[] { BitConverter.ToString(larm) }, Nya());
        }

        [Fact]
        public void LäserInPaketDataVidStart()
        {
            var am = AMgränssnitt.mainAM;
            Vänta(() => am.stackFärdig);
            // The fixture's paket.data holds telegrams 1 and 2 whole, then only 20 bytes of a
            // third packet. The test expects just the two whole records to be loaded.
            Assert.Equal(2, am.AntalStack());
            Paket2 första = am.HämtaStack(), andra = am.HämtaStack();
            Assert.Equal(new uint[] { 1, 2 }, new[] { första.postNummer, andra.postNummer });
            Assert.Equal(new[] { "4", "1" }, new[] { första, andra }.Select(p => new PaketTolk(p).Händelse));
            Assert.Equal(21, new PaketTolk(första).centralCAnr);

            // postFil numbers its records from 1: ändra and postFinns take the number skrivNy gives.
            var pf = new postFil();
            pf.öppna(Path.Combine(Hem, "prov.data"));
            postClass post = new postClass();
            uint ett = pf.skrivNy(post), två = pf.skrivNy(new postClass());
            Assert.True(pf.postFinns(två));
            Assert.False(pf.postFinns(två + 1));
            post.pekAllaNästa = två;
            pf.ändra(post, ett);
            // After ändra, record ett points to två, while två keeps its zero pointer.
            Assert.Equal(new uint[] { två, 0 }, new[] { ett, två }.Select(n => pf.läs(new postClass(), n).pekAllaNästa));
            pf.stäng();
        }

        [Fact]
        public void VyernasFilter()
        {
            // NyVy drains each view's history, so Live sees only the packets sent below.
            var larmVy = NyVy(AMgränssnitt.skapaNyAM(2));
            var caVy = NyVy(AMgränssnitt.skapaNyAM(1, 31));
            Assert.Equal(6, Skicka(8090, Paket(1, 30, 2), Paket(1, 30, 255), Paket(1, 30, 4), Paket(1, 31, 4)));

            var larm = Live(larmVy, h => CA(h, 31));
            // View 2 is expected to show only event 4 of CA 30, leaving out events 2 and 255.
            Assert.Equal(new[] { "4" }, larm.Where(h => CA(h, 30)).Select(h => h.händelsetyp));
            var alla = Live(AMgränssnitt.mainAM, h => CA(h, 31));
            Assert.Equal(new[] { "2", "4" }, alla.Where(h => CA(h, 30)).Select(h => h.händelsetyp));
            Assert.DoesNotContain(Live(caVy, h => CA(h, 31)), h => CA(h, 30));

            caVy.caVäljBaraEn(30);
            // nyFörfrågning is expected to turn false once the history for the newly chosen CA has
            // been filled in.
            Vänta(() => !caVy.nyFörfrågning);
            var historik = Enumerable.Range(0, caVy.AntalStack()).Select(_ => FönsterResurser.OmvandlaPaket2tillLarm(caVy.HämtaStack()));
            // The history holds only CA 30's events 2 and 4, because no other test uses CA 30 and
            // the heartbeat is not expected there.
            Assert.Equal(new[] { "2", "4" }, historik.Select(h => h.händelsetyp));

            // Windows opened one after the other, while the history of the one before is read.
            var vyer = Enumerable.Range(0, 20).Select(_ => { Thread.Sleep(5); return AMgränssnitt.skapaNyAM(1); }).ToList();
            // Every view must finish its history fill, even though the views were created 5 ms
            // apart, while the view before was still reading.
            Vänta(() => vyer.All(v => v.stackFärdig));
            vyer.ForEach(v => v.stängAM());
        }

        [Fact]
        public void HelskärmVisarSinaOmråden()
        {
            var vy = NyVy(AMgränssnitt.skapaNyAM(100));
            // Clears area 10 and sets 0x08 at i + 34, which is area 20 if areas are numbered as in
            // the fullskarm.txt mask. This area lies outside the full-screen areas 3 and 10.
            byte[] utanför = Paket(1, 40, 4, (p, i) => { p[i + 33] = 0; p[i + 34] = 0x08; });
            byte[] frånkoppling = Paket(1, 40, 2, (p, i) => { for (int k = 8; k < 16; k++) p[i + k] = 0xFF; p[i + 9] = 0xFD; });
            Assert.Equal(6, Skicka(8090, utanför, Paket(1, 40, 4), frånkoppling));

            var rader = Live(vy, h => CA(h, 40) && h.händelsetyp == "2").Where(h => CA(h, 40)).ToList();
            // The packet outside those areas is expected to be missing. The plain event 4 packet
            // and the disconnection are expected to show, in the order they were sent.
            Assert.Equal(new[] { "4", "2" }, rader.Select(h => h.händelsetyp));
            Assert.Equal("Kontor  ", new PaketTolk(rader[0].p2ref).fullskärmMessage);
            Assert.True(new PaketTolk(rader[1].p2ref).fullskärmGotReset);
        }

        [Fact]
        public void ForwardarTillForwardTxt()
        {
            // Different telegram numbers keep the two otherwise identical packets apart in the
            // forward queue.
            byte[] a = Paket(1, 50, 4, tel: 1), b = Paket(1, 50, 4, tel: 2);
            Assert.Equal(6, Skicka(8090, a, b));

            // A forwarded frame is the packet with its first byte replaced by 0x81, followed by
            // 0x04.
            bool Ram(byte[] r, byte[] p) => r[0] == 0x81 && r.Skip(1).SequenceEqual(p.Skip(1).Append((byte)4));
            // The second comes at once only if the 0x06 for the first was taken (else a retry in 60 s).
            Vänta(() => Forwardat.Any(r => Ram(r, b)));
            // Single checks that the first packet was not sent a second time.
            Assert.Single(Forwardat, r => Ram(r, a));

            // Forwarders created while the queue thread hands a packet to each of them.
            var stängd = new TcpListener(IPAddress.Loopback, 0);
            stängd.Start();
            // Stopping the listener leaves a port that refuses connections, so these forwarders
            // never connect.
            stängd.Stop();
            var nya = new Thread(() =>
            {
                // Creates 100 forwarders 1 ms apart, while the loop below keeps adding packets to
                // the queue. The test passes if no exception is thrown.
                for (int n = 0; n < 100; n++, Thread.Sleep(1)) new ipForward("127.0.0.1", ((IPEndPoint)stängd.LocalEndpoint).Port);
            });
            nya.Start();
            byte[] c = Paket(1, 51, 4);
            while (nya.IsAlive) ipForward.AddPacket(new Paket2(c, c.Length));
        }

        [Fact]
        public void GetClientHämtarFrånGetServer()
        {
            Assert.Equal(6, Skicka(8090, Paket(1, 60, 4)));
            Live(AMgränssnitt.mainAM, h => CA(h, 60));
            new getClient("127.0.0.1", 8090, Encoding.ASCII.GetBytes(NyckelA));

            // Copies fetched by the getClient carry type 0x82, which shows as the "CA+" marker.
            var rad = Live(AMgränssnitt.mainAM, h => CA(h, 60) && h.canrkvittens.StartsWith("CA+")).Last();
            Assert.Equal("CA+  60   ------", rad.canrkvittens);
            Assert.Equal(0x82, rad.p2ref.inP[0]);

            using var c = new TcpClient("127.0.0.1", 8090);
            var s = HämtaMed(c, "fel-nyckel-12345");
            s.ReadTimeout = 5000;
            // With an unknown key the server is expected to close the connection, so Read returns
            // 0 within the 5-second timeout.
            Assert.Equal(0, s.Read(new byte[1], 0, 1));

            // A getServer that resets the connection after its 0x04: the getClient comes back 10 s later.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            new getClient("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port, Encoding.ASCII.GetBytes(NyckelA));
            using (var g = server.AcceptTcpClient())
            {
                var gs = g.GetStream();
                Assert.Equal(0xC0, gs.ReadByte());
                gs.Write(new byte[16]);
                Läs(gs, 16);
                // Sends 0x04 with no packets before it, then resets the connection.
                gs.WriteByte(4);
                g.LingerState = new LingerOption(true, 0);
            }
            // The poll lasts 15,000,000 µs (15 s) and waits for the getClient to connect again.
            Assert.True(server.Server.Poll(15000000, SelectMode.SelectRead));
            server.Stop();
        }

        [Fact]
        public void SendToLNSkickarKommandon()
        {
            var lyssnare = new TcpListener(IPAddress.Loopback, 0);
            lyssnare.Start();
            int port = ((IPEndPoint)lyssnare.LocalEndpoint).Port;
            string Tag(Action<string, int> sänd)
            {
                var mottaget = Task.Run(() =>
                {
                    using var c = lyssnare.AcceptTcpClient();
                    var m = new MemoryStream();
                    c.GetStream().CopyTo(m);
                    return BitConverter.ToString(m.ToArray());
                });
                sänd("127.0.0.1", port);
                return mottaget.Result;
            }
            // In each frame the third byte equals the frame length, and the last byte is the low
            // byte of the sum of all bytes before it: 0x02+0x16+0x06+0x77+0x00 = 0x95.
            Assert.Equal("02-16-06-77-00-95", Tag(SendToLN.sendFrågaTF));
            Assert.Equal("02-16-06-78-00-96", Tag(SendToLN.sendFrågaLarm));
            Assert.Equal("02-16-08-75-30-31-00-F6", Tag(SendToLN.sendFrånkoppla1));
            Assert.Equal("02-16-08-75-30-31-00-F6", Tag(SendToLN.send));
            lyssnare.Stop();
            // Sending to the stopped listener must not throw, since the test would fail if it did.
            SendToLN.send("127.0.0.1", port);
        }
    }
}
