/*
 * Checks the rules that the jobs rest on: acknowledgement codes and the getServer filter, type
 * markers, event texts and colours, and the dropping of a packet whose length field is too long.
 * Packets either go through the shared running program or straight through Paket2 and PaketTolk.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using IPLogg01;
using Xunit;
using static IPLogg01.Tests.ProgramFixture;

namespace IPLogg01.Tests
{
    /// <summary>The rules and error paths the jobs rest on.</summary>
    [Collection("Program")]
    public class RegelTests
    {
        static Paket2 P2(byte[] b) => new Paket2(b, b.Length);

        [Fact]
        public void KvitteringskodVisasSparasOchFiltrerarGetServer()
        {
            // Paket writes each code between 0x5B and 0x5D, right after the telegram number.
            byte[] abc = Paket(1, 61, 4, kod: "ABC123", tel: 1), xyz = Paket(1, 61, 4, kod: "XYZ999", tel: 2);
            Assert.Equal(6, Skicka(8090, abc, xyz));
            var rader = Live(AMgränssnitt.mainAM, h => h.canrkvittens == "CA:  61   XYZ999");
            Assert.Contains(rader, h => h.canrkvittens == "CA:  61   ABC123" && h.händelsetext.StartsWith("Larm UC : 11013"));
            Paket2 p = P2(abc);
            p.Decode();
            // Decode is expected to return the code without its brackets.
            Assert.Equal("ABC123", Encoding.ASCII.GetString(p.kvitteringskod));

            // A getClient's exchange with key B, whose getServer.txt filter line is ABC123.
            using var c = new TcpClient("127.0.0.1", 8090);
            // Key B's filter line in getServer.txt is ABC123, so the packet with the code XYZ999
            // must not be handed out.
            var s = HämtaMed(c, NyckelB);
            var hämtat = new List<byte[]>();
            // Reads frames of type 0x82 until some other byte arrives, rebuilding each frame from
            // its length field.
            for (byte[] typ = Läs(s, 1); typ[0] == 0x82; typ = Läs(s, 1))
            {
                byte[] längd = Läs(s, 2);
                hämtat.Add(typ.Concat(längd).Concat(Läs(s, längd[0] * 256 + längd[1] - 3)).ToArray());
            }
            s.WriteByte(6);
            Assert.Equal(new[] { new byte[] { 0x82 }.Concat(abc.Skip(1)).ToArray() }, hämtat);
        }

        [Fact]
        public void TypmarkörOchHändelsetyp()
        {
            string Markör(byte typ) => FönsterResurser.OmvandlaPaket2tillLarm(P2(Paket(typ, 62, 4))).canrkvittens.Substring(0, 3);
            // Type 1 shows "CA:", 0x81 "CA*", 0x82 "CA+" and 0 "CA ".
            Assert.Equal(new[] { "CA:", "CA*", "CA+", "CA " }, new byte[] { 1, 0x81, 0x82, 0 }.Select(Markör));

            Assert.Equal(4, P2(Paket(1, 62, 4)).getHändelseTyp());
            // The event is still found when a bracketed code comes before it. Type 5 gives event
            // 0.
            Assert.Equal(4, P2(Paket(0x81, 62, 4, kod: "ABC123")).getHändelseTyp());
            Assert.Equal(0, P2(Paket(5, 62, 4)).getHändelseTyp());
        }

        [Fact]
        public void HändelsekoderGerTextOchFärg()
        {
            (string, int) Tolka(byte h)
            {
                var t = new PaketTolk(P2(Paket(1, 63, h)));
                // Keeps the text before the first colon, so that only the event name is compared.
                return (t.HändelseText.Split(':')[0], t.färgKod);
            }
            Assert.Equal(("Tillkoppling ", 3), Tolka(1));
            Assert.Equal(("Frånkoppling ", 4), Tolka(2));
            Assert.Equal(("Larm UC ", 1), Tolka(4));
            Assert.Equal(("Systemstart ", 10), Tolka(19));
            Assert.Equal(("Larm kvitterat UC från användare ", 2), Tolka(54));
            // An unknown event code shows as its own number and gets colour 11.
            Assert.Equal((" 255", 11), Tolka(255));

            // New user (0x05): the new number is at i + 12, its creator at i + 7.
            Assert.Contains("nytt nummer:9 skapad av:3", P2(Paket(1, 63, 5, (p, i) => { p[i + 7] = 3; p[i + 12] = 9; })).Decode());
        }

        [Fact]
        public void FörLångtPaketSlängs()
        {
            byte[] lång = Paket(1, 70, 4);
            // Sets the length field to 0x04B0 (1200), far more than the 85 bytes actually sent.
            // The program is expected to drop the packet without answering 0x06.
            lång[1] = 0x04;
            lång[2] = 0xB0;
            Assert.Equal(-1, Skicka(8090, lång));
            Assert.Equal(6, Skicka(8090, Paket(1, 71, 4)));
            // Port 8090 must still serve the next connection, and CA 70 must never show.
            Assert.DoesNotContain(Live(AMgränssnitt.mainAM, h => CA(h, 71)), h => CA(h, 70));
        }
    }
}
