/*
 * Turns one raw event packet into readable text and a set of public result fields. The constructor
 * copies the byte array and creation time from a Paket2 and runs Decode at once. Decode walks a
 * header made of the sender address text up to a byte of value 2, the central number, a 16-bit
 * telegram number and an optional six-character acknowledgement tag. It then branches on the
 * event-code byte to the de* helpers, each of which renders one payload field found at a given
 * offset. Several helpers also write sektionsNR as a side effect, and Decode fills the area
 * bitmaps centralTill, centralFrån and central24h and raises the fullskärm flags when areas
 * overlap KundSpecifikation.fullskärmOmr. Offsets are never checked against the array length, so a
 * packet shorter than an offset a helper reads makes the array access throw.
 */
using System;
using System.Text;
using System.Net.Sockets;

namespace IPLogg01
{
    /// <summary>
    /// Each instance decodes one packet during construction, and callers read the public fields
    /// afterwards; Decode and the helpers share these fields as their output, so a later helper
    /// call can overwrite what an earlier one wrote.
    /// </summary>
    class PaketTolk
    {

        /// <summary>
        /// Raw packet bytes: bytes 1 and 2 hold the big-endian length used by DecodeHex, and the
        /// header that Decode parses starts at index 3.
        /// </summary>
        public byte[] inP;
        /// <summary>
        /// Creation time taken from the Paket2; it feeds nätDatum and Tid, not the event time
        /// inside the packet.
        /// </summary>
        DateTime skapades;
        /// <summary>
        /// Event time rendered by deDatumTid from the six bytes after the event code; the Info
        /// events (codes 130 and up that are handled) clear it because their payload starts right
        /// after the code.
        /// </summary>
        public string datum;
        /// <summary>
        /// Central number right-aligned to width three, e.g. 7 gives "  7" and 42 gives " 42".
        /// </summary>
        public string caNr;
        /// <summary>
        /// Six characters read after a 0x5B marker byte, or "------" when the marker is absent.
        /// </summary>
        public string KvitteradText;
        /// <summary>
        /// Filled by appending the header characters that come before the first byte of value 2.
        /// </summary>
        public string ipNummer;
        public string Händelse;
        public string HändelseText;
        public string DebugHexText;
        /// <summary>
        /// Decimal form of the 16-bit big-endian number that follows the central number.
        /// </summary>
        public string telegramNR;
        public string nätPort;
        public string nätDatum;
        public string nätNr;
        /// <summary>
        /// Category number chosen per event code; it stays at the constructor's 0 for codes that
        /// set none, and several Info codes switch it to 9 when their list comes out empty.
        /// </summary>
        public int färgKod;
        /// <summary>
        /// Same event-code byte as Händelse, kept as an int.
        /// </summary>
        public int händelseInt;
        /// <summary>
        /// Section identifier written as a side effect by deTLarm3B, deSektion3 and the deSektion*
        /// helpers; Decode starts it at " ----", and some events replace it with "----" when the
        /// input byte is zero.
        /// </summary>
        public string sektionsNR;
        /// <summary>
        /// Extra diagnostic text; Decode starts it empty, appends event-specific details, and
        /// finally adds the printTill text for this central.
        /// </summary>
        public string debugExtraText;
        public int centralCAnr;
        public bool centralNy24h;
        /// <summary>
        /// Set when an event that switches areas off touches an area that
        /// KundSpecifikation.fullskärmOmr selects.
        /// </summary>
        public bool fullskärmGotReset;
        /// <summary>
        /// Set, together with fullskärmMessage, when an alarm event reports an area that
        /// fullskärmOmr selects.
        /// </summary>
        public bool fullskärmGotMessage;
        public string fullskärmMessage;
        /// <summary>
        /// One bit per area 1..64 (bit 0 of byte 0 is area 1, bit 7 of byte 7 is area 64), stored
        /// so that a set bit marks an area the packet listed; switch-on events fill it from the
        /// inverted bitmap they carry.
        /// </summary>
        public byte[] centralTill = new byte[8];
        public byte[] centralFrån = new byte[8];
        /// <summary>
        /// Filled only by event 154, copied unchanged from the packet.
        /// </summary>
        public byte[] central24h = new byte[8];

        /// <summary>
        /// inP and skapades must be assigned before Decode runs, because Decode reads both; färgKod
        /// is zeroed first since Decode only assigns it for some event codes.
        /// </summary>
        public PaketTolk(Paket2 p)
        {
            this.inP = p.inP;
            this.skapades = p.skapades;
            färgKod = 0;
            Decode();
        }

        /// <summary>
        /// Reads 8 bytes from offset j as a 64-area bitmap and returns true at the first area whose
        /// bit is set in both the packet and KundSpecifikation.fullskärmOmr; with no overlap the
        /// result is false, because start is only ever assigned false.
        /// </summary>
        private bool fullskärmAktivtOmråde1(int j)
        {
            bool start = false;
            int i, bitNum, k, m;
            byte[] område = new byte[8];
            for (k = 0; k < 8; k++)
            {
                område[k] = inP[j + k];
            }
            // When byte 6 is 255 and byte 7 is 0, byte 7 is treated as 255, so areas 57-64 count
            // as set; deOmr1 then lists them and deOmr0 leaves them out.
            if ((område[6] == 255) && (område[7] == 0)) område[7] = 255;
            i = 1;
            for (k = 0; k < 8; k++)
            {
                m = 1;
                for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((område[k] & m) != 0 && (KundSpecifikation.fullskärmOmr[k] & m) != 0) return (true);
                    if ((område[k] & m) != 0 && (KundSpecifikation.fullskärmOmr[k] & m) == 0) start = false;
                    m = m << 1;
                    i++;
                }
            }
            return (start);
        }

        /// <summary>
        /// Counterpart of fullskärmAktivtOmråde1 for active-low bitmaps: returns true at the first
        /// area whose bit is clear in the packet but set in fullskärmOmr, otherwise false.
        /// </summary>
        private bool fullskärmAktivtOmråde0(int j)
        {
            bool start = false; 

            int i, bitNum, k, m;
            byte[] område = new byte[8];
            for (k = 0; k < 8; k++)
            {
                område[k] = inP[j + k];
            }
            if ((område[6] == 255) && (område[7] == 0)) område[7] = 255;
            i = 1;
            for (k = 0; k < 8; k++)
            {
                m = 1;
                for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((område[k] & m) == 0 && (KundSpecifikation.fullskärmOmr[k] & m) != 0) return (true);
                    if ((område[k] & m) == 0 && (KundSpecifikation.fullskärmOmr[k] & m) == 0) start = false;
                    m = m << 1;
                    i++;
                }
            }
            return (start);
        }

        /// <summary>
        /// Formats the packet's creation time with the hour not zero-padded, e.g. 9:07:03.
        /// </summary>
        public string Tid()
        {
            return (skapades.ToString("yyyy-MM-dd H:mm:ss"));
        }

        public string deAnv(int j)
        {
            // The user number is printed as the plain decimal byte value.
            return (" Användare:" + inP[j] + " " );
        }

        /// <summary>
        /// Decodes the area bitmap the same way as deOmr0, listing the cleared bits, but under a "
        /// Länk:" prefix.
        /// </summary>
        public string deLänk0(int j)
        {
            string text = " Länk:";
            int i, bitNum, k, m;
            byte[] område = new byte[8];
            for (k = 0; k < 8; k++)
            {
                område[k] = inP[j + k];
            }
            if ((område[6] == 255) && (område[7] == 0)) område[7] = 255;
            i = 1;
            for (k = 0; k < 8; k++)
            {
                m = 1;
                for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((område[k] & m) == 0) text = text + i.ToString() + " ";
                    m = m << 1;
                    i++;
                }
            }
            return (text);
        }

        /// <summary>
        /// Lists the areas whose bit is clear, numbered 1..64 from bit 0 of byte 0 upward. For
        /// example, a first byte of 0xFA has bits 0 and 2 clear, so the text begins " Omr:1 3 ",
        /// and the remaining bytes add their own cleared bits.
        /// </summary>
        public string deOmr0(int j)
        {
            string text = " Omr:";
            int i, bitNum, k, m;
            byte[] område = new byte[8];
            for (k = 0; k < 8; k++)
            {
                område[k] = inP[j + k];
            }
            if ((område[6] == 255) && (område[7] == 0)) område[7] = 255;
            i = 1;
            for (k = 0; k < 8; k++)
            {
                m = 1;
                for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((område[k] & m) == 0) text = text + i.ToString() + " ";
                    m = m << 1;
                    i++;
                }
            }
            return (text);
        }

        /// <summary>
        /// Active-high variant of deOmr0: lists the areas whose bit is set, so a first byte of 0x05
        /// gives " Omr:1 3 " followed by the areas from the other bytes.
        /// </summary>
        public string deOmr1(int j)
        {
            string text = " Omr:";
            int i, bitNum, k, m;
            byte[] område = new byte[8];
            for (k = 0; k < 8; k++)
            {
                område[k] = inP[j + k];
            }
            if ((område[6] == 255) && (område[7] == 0)) område[7] = 255;
            i = 1;
            for (k = 0; k < 8; k++)
            {
                m = 1;
                for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((område[k] & m) != 0) text = text + i.ToString() + " ";
                    m = m << 1;
                    i++;
                }
            }
            return (text);
        }

        /// <summary>
        /// Lists the numbers 1..8 of the set bits in one byte, e.g. 0x05 gives " [1 3  ]"; a zero
        /// byte gives " [ ]".
        /// </summary>
        public string deByte(int j)
        {
            string text = " [" ;
            int i = 1;
            int bitNum;
            int l = 1;
            for (bitNum = 1; bitNum < 9;bitNum++) 
            {
                if ((inP[j] & l) != 0) text = text + i.ToString() + " ";
                l = l << 1;
                i++;
            }
            return (text + " ]");
        }

        /// <summary>
        /// Copies up to l bytes as characters inside double quotes, stopping at the first byte
        /// below 32 or equal to 255; each byte becomes the character with the same code value.
        /// </summary>
        public string deText(int j, int l)
        {
            string text = "\"";
            for (int i = j; i < j + l; i++)
            {
                if (inP[i] < 32 || inP[i] > 254) break;
                text = text + ((char)inP[i]).ToString();
            }
            return (text + "\"");
        }

        /// <summary>
        /// Same stopping rule as deText but without quotes; Decode uses it for fullskärmMessage.
        /// </summary>
        public string deTextUtanFnutt(int j, int l)
        {
            string text = "";
            for (int i = j; i < j + l; i++)
            {
                if (inP[i] < 32 || inP[i] > 254) break;
                text = text + ((char)inP[i]).ToString();
            }
            return (text);
        }

        /// <summary>
        /// Unlike deText this skips, rather than stops at, bytes outside 32..127, so text after a
        /// control byte is still kept.
        /// </summary>
        public string deTextAlla(int j, int l)
        {
            string text = "\"";
            for (int i = j; i < j + l; i++)
            {
                bool skriv = true;
                if (inP[i] < 32) skriv = false;
                if (inP[i] > 127) skriv = false;
                if (skriv) text = text + ((char)inP[i]).ToString();
            }
            return (text + "\"");
        }

        public string deNum(int i)
        {
            return (inP[i].ToString() );
        }

        /// <summary>
        /// Two-digit zero padding for the date and time fields, e.g. 7 gives "07" and 12 gives
        /// "12".
        /// </summary>
        public string deNum00(int i)
        {
            if (inP[i] < 10) return ("0"+inP[i].ToString());
            return (inP[i].ToString());
        }

        /// <summary>
        /// Builds a flag list from the byte after i; bit values 1, 2, 4, 8, 32 and 64 each add a
        /// word, and bit value 16 adds none.
        /// </summary>
        public string deTLarm(int i)
        {
            string tl = "";
            if ((inP[i + 1] & 1) != 0) tl = tl + "Sabotage ";
            if ((inP[i + 1] & 2) != 0) tl = tl + "Spänning ";
            if ((inP[i + 1] & 4) != 0) tl = tl + "Nätfel ";
            if ((inP[i + 1] & 8) != 0) tl = tl + "Batterifel ";
            if ((inP[i + 1] & 32) != 0) tl = tl + "PSfel ";
            if ((inP[i + 1] & 64) != 0) tl = tl + "Nyinkoppling ";
            return (tl);
        }

        public string deTLarm3B(int i)
        {
            string tl = "";
            sektionsNR = "";
            int l = 1;
            if ((inP[i]&0x20) != 0) l = l + 2;
            if ((inP[i]&0x10) != 0) l = l + 1;
            int j = 1;
            if ((inP[i]&0x08) != 0) j = j + 8;
            if ((inP[i]&0x04) != 0) j = j + 4;
            if ((inP[i] & 0x02) != 0) j = j + 2;
            if ((inP[i] & 0x01) != 0) j = j + 1;
            int k = 0;
            // The first character of sektionsNR marks sabotage: "S" when bit value 1 is set,
            // otherwise a space.
            if ((inP[i + 1] & 1) != 0) sektionsNR += "S"; else sektionsNR += " ";
            // Each flag found overwrites k, so k ends up as the number of the highest set flag;
            // flags 0x05 give "Sabotage Nätfel" and k = 3.
            if ((inP[i+1]&1) != 0) { tl = tl + "Sabotage "; k = 1; }
            if ((inP[i+1]&2) != 0) { tl = tl + "Spänning/säkring "; k = 2; }
            if ((inP[i+1]&4) != 0) { tl = tl + "Nätfel"; k=3 ;  }
            if ((inP[i+1]&8) != 0) { tl = tl + "Batterifel kort "; k=4;}
            if ((inP[i+1]&16) != 0) { tl = tl + "Batterifel belastning ";k=5;}
            if ((inP[i+1]&32) != 0) {tl = tl + "Likriktare/PSfel ";k=6;}
            if ((inP[i+1]&64) != 0) { tl = tl + "Nyinkoppling "; k=7;}
            if (((inP[i+2]&1) == 0)&&(l==1)&&(j==1)) tl = tl+"Centralapparat ";
            if ((inP[i+2]&1) == 0) { if ((l != 1)||(j != 1)) tl = tl + "UnderCentral Linje" + l + " UC" + j; }
            // Non-panel units are shifted by 40 and panel units by 60 in sektionsNR, so the two
            // kinds never share a number.
            if ((inP[i + 2] & 1) == 0) j = j + 40;
            if ((inP[i+2]&1) == 1) { tl = tl + "ManöverPanel Linje" + l + " MP" + j; j = j + 60; }

            sektionsNR = sektionsNR + l.ToString() + j.ToString() + k.ToString();
            return (tl);
        }

        /// <summary>
        /// Bit 0 selects the name: set gives ManöverPanel and clear gives UnderCentral.
        /// </summary>
        public string deMPUC(int i)
        {
            string tl = "";
            if ((inP[i] & 1) != 0) tl = tl + "ManöverPanel ";
            if ((inP[i] & 1) == 0) tl = tl + "UnderCentral ";
            return (tl);
        }

        /// <summary>
        /// Line from bits 5-4 and unit from bits 3-0, each plus 1, so 0x25 gives "Linje=3
        /// Enhet=6:".
        /// </summary>
        public string deLE(int i)
        {
            string text = "";
            int l = 1;
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            text = text + "Linje=" + l.ToString()+" ";
            int k = 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "Enhet=" + k.ToString()+":";
            return (text);
        }

        public string deLUC(int i)
        {
            int l, k;
            string text = "";
            l = 1;
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            text = text + "Linje=" + l.ToString() + " ";
            k = 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "UC=" + k.ToString() + ":";
            if ((l == 1) && (k == 1)) text = "Centralapparat:";
            return (text);
        }
        /// <summary>
        /// Like deLUC but the line comes from bits 7-6; bits 5-4 are ignored. For example, 0x45
        /// gives "Linje=2 UC=6:".
        /// </summary>
        public string de67LUC(int i)
        {
            int l, k;
            string text = "";
            l = 1;
            if ((inP[i] & 128) != 0) l = l + 2;
            if ((inP[i] & 64) != 0) l = l + 1;
            text = text + "Linje=" + l.ToString() + " ";
            k = 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "UC=" + k.ToString() + ":";
            if ((l == 1) && (k == 1)) text = "Centralapparat:";
            return (text);
        }

        /// <summary>
        /// Same layout as deLE with an "MP=" label and no central-apparatus case.
        /// </summary>
        public string deLMP(int i)
        {
            string text = "";
            int l = 1;
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            text = text + "Linje=" + l.ToString()+" ";
            int k = 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "MP=" + k.ToString()+":";
            return (text);
        }

        /// <summary>
        /// Line from bits 7-6 as in de67LUC, panel number from bits 3-0.
        /// </summary>
        public string de67LMP(int i)
        {
            string text = "";
            int l = 1;
            if ((inP[i] & 128) != 0) l = l + 2;
            if ((inP[i] & 64) != 0) l = l + 1;
            text = text + "Linje=" + l.ToString() + " ";
            int k = 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "MP=" + k.ToString()+":";
            return (text);
        }

        /// <summary>
        /// Bit 7 picks the layout. When it is set (sabotage), the line is in bits 5-4 and the unit
        /// in bits 3-0. When it is clear (alarm), everything moves up one bit: the line is in bits
        /// 6-5, the unit in bits 4-1, and bit 0 is a flag.
        /// </summary>
        public string deLarm(int i)
        {
            int l, k;
            string text = "";
            if ((inP[i] & 128) != 0)
            {
                text = text + "Sab :";
                l = 1;
                if ((inP[i] & 32) != 0) l = l + 2;
                if ((inP[i] & 16) != 0) l = l + 1;
                text = text + "Linje=" + l.ToString() + " ";
                k = 1;
                if ((inP[i] & 8) != 0) k = k + 8;
                if ((inP[i] & 4) != 0) k = k + 4;
                if ((inP[i] & 2) != 0) k = k + 2;
                if ((inP[i] & 1) != 0) k = k + 1;
                text = text + "UC=" + k.ToString() + ":";
                if ((l == 1) && (k == 1)) text = "Sab :Centralapparat:";
            }
            if ((inP[i] & 128) == 0)
            {
                text = text + "Larm :";
                l = 1;
                if ((inP[i] & 64) != 0) l = l + 2;
                if ((inP[i] & 32) != 0) l = l + 1;
                if ((inP[i] & 128) == 0) text = text + "Linje=" + l.ToString() + " ";
                k = 1;
                if ((inP[i] & 16) != 0) k = k + 8;
                if ((inP[i] & 8) != 0) k = k + 4;
                if ((inP[i] & 4) != 0) k = k + 2;
                if ((inP[i] & 2) != 0) k = k + 1;
                text = text + "UC=" + k.ToString() + " ";
                if ((l == 1) && (k == 1)) text = "Larm :Centralapparat ";
                // Bit 0 adds the GrundAdr suffix; bit 1 adds TillAdr, and it also counts as 1 in
                // the UC number above.
                if ((inP[i] & 1) != 0) text += "GrundAdr :";
                if ((inP[i] & 2) != 0) text += "TillAdr :";
            }
            return (text);
        }

        /// <summary>
        /// Decodes three bytes. Bit 0 of byte i marks a panel. Byte i+1 holds sabotage (bit 7), a
        /// line offset (bit 6), the line (bits 5-4) and the unit (bits 3-0). Byte i+2 holds the
        /// input. For example, bytes 0x01, 0x12, 0x04 give "Larm:Manöverpanel linje 2 MP3 ingång3 "
        /// and sektionsNR " 2233".
        /// </summary>
        public string deSektion3(int i)
        {
            int t, l, k, j, s, d;
            string text = "";
            string text2 = "";
            t = 0;
            if ((inP[i] & 1) == 1) t = 1;
            s = 0;
            if ((inP[i+1] & 128) != 0) s = 1;
            j = 0;
            if ((inP[i+1] & 64) != 0) j = 1;
            l = 1;
            if ((inP[i + 1] & 32) != 0) l = l + 2;
            if ((inP[i + 1] & 16) != 0) l = l + 1;
            k = 1;
            if ((inP[i + 1] & 8) != 0) k = k + 8;
            if ((inP[i + 1] & 4) != 0) k = k + 4;
            if ((inP[i + 1] & 2) != 0) k = k + 2;
            if ((inP[i + 1] & 1) != 0) k = k + 1;
            d = 0;
            // The checks run from bit 7 down to bit 0 and each hit overwrites d, so the lowest set
            // bit decides the input number; a zero byte leaves input 0.
            if ((inP[i + 2] & 128) != 0) d = 8;
            if ((inP[i + 2] & 64) != 0) d = 7;
            if ((inP[i + 2] & 32) != 0) d = 6;
            if ((inP[i + 2] & 16) != 0) d = 5;
            if ((inP[i + 2] & 8) != 0) d = 4;
            if ((inP[i + 2] & 4) != 0) d = 3;
            if ((inP[i + 2] & 2) != 0) d = 2;
            if ((inP[i + 2] & 1) != 0) d = 1;
            if (s == 0) text += "Larm:"; else text += "Sabotage:";
            if (t == 1) text = text + "Manöverpanel linje " + l + " MP" + k + " ingång" + d + " ";
            if ((t == 0)&&(l == 1)&&(k == 1)) text = text + "Centralapparat ingång" + d + " ";
            if (t == 0) { if ((l != 1) || (k != 1)) text = text + "UnderCentral " + l + " UC" + k + " ingång" + d + " "; }
            if (s == 0) text2 += " "; else text2 += "S";
            // The bit-6 offset only changes the line in sektionsNR, after the text has already
            // used the plain line.
            if (j == 1) l = l + 4;
            text2 = text2 + l;
            // Panel units are moved up by 20 in sektionsNR only, so MP3 becomes 23; the text above
            // keeps the unpadded number.
            if (t == 1) k += 20;
            if (k < 10) text2 = text2 + "0" + k;
            if (k >= 10) text2 = text2 + k;
            text2 = text2 + d;
            sektionsNR = text2;
        return (text);
        }

        /// <summary>
        /// Panel section: line from bits 5-4, panel number 21..36 from bits 3-0 (starting at 21),
        /// sabotage from bit 7, then the numbers of the set bits of byte i+1 as digits. For
        /// example, bytes 0x82, 0x09 give "S12314".
        /// </summary>
        public string deSektionMP(int i)
        {
            int l = 1;
            int k = 21;
            int s = 0;
            string text = "";
            if ((inP[i] & 128) != 0) s = 1;
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            if (s == 1) text += "S"; else text += " ";
            text = text + l;
            if (k < 10) text = text + "0" + k;
            if (k >= 10) text = text + k;
            int j = 1;
            int bitNum;
            int bit = 1;
            for (bitNum = 1; bitNum < 9; bitNum++)
            {
                if ((inP[i+1] & bit) != 0) text = text + j;
                bit = bit << 1;
                j++;
            }
            // A zero input byte adds "-", so the identifier never ends right after the panel
            // number.
            if (inP[i + 1] == 0) text = text + "-";
            sektionsNR = text;
            return (text);
        }

        /// <summary>
        /// Same encoding as deSektionMP, but always prefixed "S" and bit 7 is not read.
        /// </summary>
        public string deSektionMPSab(int i)
        {
            int l = 1;
            int k = 21;
            string text = "";
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "S";
            text = text + l;
            if (k < 10) text = text + "0" + k;
            if (k >= 10) text = text + k;
            int j = 1;
            int bitNum;
            int bit = 1;
            for (bitNum = 1; bitNum < 9; bitNum++)
            {
                if ((inP[i + 1] & bit) != 0) text = text + j;
                bit = bit << 1;
                j++;
            }
            if (inP[i + 1] == 0) text = text + "-";
            sektionsNR = text;
            return (text);
        }

        public string deSektionUC(int i)
        {
            int l, k, m;
            int s = 0;
            string text2 = "";
            m = 0;
            l = 1;
            k = 1;
            if ((inP[i] & 128) != 0)
            { 
                s = 1;
                if ((inP[i] & 32) != 0) l = l + 2;
                if ((inP[i] & 16) != 0) l = l + 1;
                if ((inP[i] & 8) != 0) k = k + 8;
                if ((inP[i] & 4) != 0) k = k + 4;
                if ((inP[i] & 2) != 0) k = k + 2;
                if ((inP[i] & 1) != 0) k = k + 1;
            }
            if ((inP[i] & 128) == 0)
            {
                if ((inP[i] & 64) != 0) l = l + 2;
                if ((inP[i] & 32) != 0) l = l + 1;
                if ((inP[i] & 16) != 0) k = k + 8;
                if ((inP[i] & 8) != 0) k = k + 4;
                if ((inP[i] & 4) != 0) k = k + 2;
                if ((inP[i] & 2) != 0) k = k + 1;
                if ((inP[i] & 1) == 0) m = 0;
                if ((inP[i] & 1) != 0) m = 1;
            }
            if (s == 1) text2 += "S"; else text2 += " ";

            if (m == 1) l += 4;
            text2 = text2 + l;
            // Units 1-9 get a leading zero so the unit always takes two characters before the
            // input digits.
            if (k < 10) text2 = text2 + "0" + k;
            if (k >= 10) text2 = text2 + k;
            int bit = 1;
            int j = 1;
            int bitNum;
            for (bitNum = 1; bitNum < 9; bitNum++)
            {
                if ((inP[i + 1] & bit) != 0) text2 = text2 + j;
                bit = bit << 1;
                j++;
            }
            if (inP[i + 1] == 0) text2 = text2 +"-";
            sektionsNR = text2;
            return (text2);
        }

        /// <summary>
        /// Sabotage form of deSektionUC: always "S", line from bits 5-4, unit from bits 3-0, then
        /// the input digits or "-"; the returned value and sektionsNR are the same string.
        /// </summary>
        public string deSektionUCsab(int i)
        {
            int l, k;
            string text = "";
            string text2 = "";
            l = 1;
            k = 1;
            if ((inP[i] & 32) != 0) l = l + 2;
            if ((inP[i] & 16) != 0) l = l + 1;
            if ((inP[i] & 8) != 0) k = k + 8;
            if ((inP[i] & 4) != 0) k = k + 4;
            if ((inP[i] & 2) != 0) k = k + 2;
            if ((inP[i] & 1) != 0) k = k + 1;
            text = text + "Linje=" + l + " SEKTION=" + k;
            text2 = text2 + "S";
            text2 = text2 +l;
            if (k < 10) text2 = text2 + "0" + k;
            if (k >= 10) text2 = text2 + k;
            int bit = 1;
            int j = 1;
            int bitNum;
            for (bitNum = 1; bitNum < 9; bitNum++)
            {
                if ((inP[i + 1] & bit) != 0) text2 = text2 + j;
                bit = bit << 1;
                j++;
            }
            if (inP[i + 1] == 0) text2 = text2 + "-";
            sektionsNR = text2;
            return (text2);
        }

        /// <summary>
        /// Maps a transmission channel byte to a label, falling back to "[n]" for values outside
        /// every range; the ranges do not overlap, so at most one replaces the fallback.
        /// </summary>
        public string deÖverföringsfel(int i)
        {
            string text = "";
            text = text + "[" + inP[i] + "]";
            if ((inP[i] >= 1) && (inP[i] <= 8)) text = "Övrigasystem PSTN nr:" + inP[i];
            if ((inP[i] >= 9) && (inP[i] <= 10)) text = "SIA PSTN:" + (inP[i] - 8);
            if ((inP[i] >= 17) && (inP[i] <= 25)) text = "GSM tel nr:" + (inP[i] - 16);
            if ((inP[i] >= 26) && (inP[i] <= 27)) text = "SIA GSM  nr:" + (inP[i] - 25);
            if ((inP[i] >= 33) && (inP[i] <= 34)) text = "IP-SIA nr:" + (inP[i] - 32);
            if ((inP[i] >= 81) && (inP[i] <= 81)) text = "IP id:" + (inP[i] - 80);
            return (text);
        }

        /// <summary>
        /// Range table used by event 24; e.g. 12 gives "GSM tel nr:2" and 41 gives "Överordnat IP
        /// nr:1".
        /// </summary>
        public string deÖverföringsfelH24(int i)
        {
            string text = "";
            text = text + "[" + inP[i] + "]";
            if ((inP[i] >= 1) && (inP[i] <= 8)) text = "Övrigasystem PSTN nr:" + inP[i];
            if ((inP[i] >= 9) && (inP[i] <= 10)) text = "SIA PSTN:" + (inP[i] - 8);
            if ((inP[i] >= 11) && (inP[i] <= 18)) text = "GSM tel nr:" + (inP[i] - 10);
            if ((inP[i] >= 19) && (inP[i] <= 20)) text = "SIA GSM  nr:" + (inP[i] - 18);
            if ((inP[i] >= 31) && (inP[i] <= 32)) text = "IP-SIA nr:" + (inP[i] - 30);
            if ((inP[i] >= 33) && (inP[i] <= 34)) text = "IP-SIA GSM nr:" + (inP[i] - 32);
            if ((inP[i] >= 41) && (inP[i] <= 42)) text = "Överordnat IP nr:" + (inP[i] - 40);
            return (text);
        }

        /// <summary>
        /// Same ranges as deÖverföringsfelH24 but mostly without the channel number; only the 41-42
        /// range keeps it.
        /// </summary>
        public string deÖverföringsfelH25(int i)
        {
            string text = "";
            text = text + "[" + inP[i] + "]";
            if ((inP[i] >= 1) && (inP[i] <= 8)) text = "Övrigasystem PSTN";
            if ((inP[i] >= 9) && (inP[i] <= 10)) text = "SIA PSTN:";
            if ((inP[i] >= 11) && (inP[i] <= 18)) text = "GSM tel";
            if ((inP[i] >= 19) && (inP[i] <= 20)) text = "SIA GSM ";
            if ((inP[i] >= 31) && (inP[i] <= 32)) text = "IP-SIA";
            if ((inP[i] >= 33) && (inP[i] <= 34)) text = "IP-SIA GSM";
            if ((inP[i] >= 41) && (inP[i] <= 42)) text = "Överordnat IP nr:" + (inP[i] - 40);
            return (text);
        }

        /// <summary>
        /// Range table used by event 74; e.g. 47 gives "IP-Larm: pollfel(återställd) fast-IP nr:2",
        /// and 40 has a fixed text.
        /// </summary>
        public string deÖverföringsfelH74(int i)
        {
            string text = "";
            text = text + "[" + inP[i] + "]";
            if ((inP[i] >= 1) && (inP[i] <= 8)) text = "Övrigasystem PSTN nr:" + inP[i];
            if ((inP[i] >= 11) && (inP[i] <= 12)) text = "SIA PSTN nr:" + (inP[i] - 10);
            if ((inP[i] >= 21) && (inP[i] <= 28)) text = "Övrigasystem GSM nr:" + (inP[i] - 20);
            if ((inP[i] >= 31) && (inP[i] <= 32)) text = "SIA GSM nr:" + (inP[i] - 30);
            if ((inP[i] >= 40) && (inP[i] <= 40)) text = "IP-Larm: totalfel poll(återställd)";
            if ((inP[i] >= 41) && (inP[i] <= 42)) text = "IP-Larm: fast-IP nr:" + (inP[i] - 40);
            if ((inP[i] >= 46) && (inP[i] <= 47)) text = "IP-Larm: pollfel(återställd) fast-IP nr:" + (inP[i] - 45);
            if ((inP[i] >= 51) && (inP[i] <= 52)) text = "IP-Larm: GSM-IP nr:" + (inP[i] - 50);
            if ((inP[i] >= 56) && (inP[i] <= 57)) text = "IP-Larm: pollfel(återställd) GSM-IP nr:" + (inP[i] - 55);
            if ((inP[i] >= 61) && (inP[i] <= 62)) text = "Överordnat system:" + (inP[i] - 60);
            if ((inP[i] >= 63) && (inP[i] <= 64)) text = "Överordnat (GSM) system:" + (inP[i] - 62);
            if ((inP[i] >= 71) && (inP[i] <= 71)) text = "SIA SAFETEL";
            return (text);
        }

        /// <summary>
        /// Label-only table for event 75; the poll-fault entries cover only 46 and 56, so 47 and 57
        /// fall back to "[n]".
        /// </summary>
        public string deÖverföringsfelH75(int i)
        {
            string text = "";
            text = text + "[" + inP[i] + "]";
            if ((inP[i] >= 1) && (inP[i] <= 8)) text = "Övrigasystem PSTN";
            if ((inP[i] >= 11) && (inP[i] <= 12)) text = "SIA PSTN";
            if ((inP[i] >= 21) && (inP[i] <= 28)) text = "Övrigasystem GSM";
            if ((inP[i] >= 31) && (inP[i] <= 32)) text = "SIA GSM ";
            if ((inP[i] >= 40) && (inP[i] <= 40)) text = "IP-Larm: totalfel poll";
            if ((inP[i] >= 41) && (inP[i] <= 42)) text = "IP-Larm: fast-IP";
            if ((inP[i] >= 46) && (inP[i] <= 46)) text = "IP-Larm: pollfel fast-IP";
            if ((inP[i] >= 51) && (inP[i] <= 52)) text = "IP-Larm: GSM-IP";
            if ((inP[i] >= 56) && (inP[i] <= 56)) text = "IP-Larm: pollfel GSM-IP";
            if ((inP[i] >= 61) && (inP[i] <= 62)) text = "Överordnat system:" + (inP[i] - 60);
            if ((inP[i] >= 63) && (inP[i] <= 64)) text = "Överordnat (GSM) system:" + (inP[i] - 62);
            if ((inP[i] >= 71) && (inP[i] <= 71)) text = "SIA SAFETEL";
            return (text);
        }

        /// <summary>
        /// Returns the weekday with 0 for Monday. It uses a month constant, a year term reduced by
        /// the 28-year weekday repeat that holds for years 1901-2099, and s = 1 after February. For
        /// example, year 124 and month 1 give (103 % 28) + 20 = 39, then (39 + 9) % 7 = 6, so day 1
        /// gives 0. A month outside 1..12 adds nothing.
        /// </summary>
        private int deWeekday(int year,int month,int day)
        {
            int jd = 0;
            switch (month)
            {
                case 2:
                case 6: jd = 0; break;
                case 8: jd = 4; break;
                case 10: jd = 8; break; 
                case 9:case 12:  jd = 12; break; 
                case 3:case 11: jd = 16; break; 
                case 1:case 5: jd = 20; break; 
                case 4:case 7: jd = 24; break;
            }
            // deDatumTid passes 2000 plus the year byte, which becomes 100 plus that byte here, so
            // (year - 21) is never negative.
            if (year > 1900) year = year - 1900;
            int s = 0;
            if (month > 2) s = 1;
            int code = ((year - 21) % 28 + jd + s);
            return(((code + code / 4) % 7 + day) % 7);
        }

        /// <summary>
        /// Reads six bytes from j (seconds, minutes, hours, day, month, year after 2000) and writes
        /// them newest field first. For example, bytes 5, 4, 13, 1, 1, 24 give "2024-01-01 Må
        /// 13:04:05".
        /// </summary>
        public string deDatumTid(int j)
        {
            string dag = "    ";
            int d = deWeekday(2000+inP[j+5],inP[j + 4],inP[j + 3]);
            if (d == 0) dag = " Må ";
            if (d == 1) dag = " Ti ";
            if (d == 2) dag = " On ";
            if (d == 3) dag = " To ";
            if (d == 4) dag = " Fr ";
            if (d == 5) dag = " Lö ";
            if (d == 6) dag = " Sö ";
            // A zero month or day leaves the weekday blank instead of showing a computed day.
            if (inP[j + 4] == 0) dag = "    ";
            if (inP[j + 3] == 0) dag = "    ";
            return ("20"+deNum00(j+5)+"-"+deNum00(j+4)+"-"+deNum00(j+3)+dag+deNum00(j+2)+":"+deNum00(j+1)+":"+deNum00(j));
        }

        /// <summary>
        /// The byte at j is a header, and 16 bitmap bytes follow it; aktivBit 0 inverts them first,
        /// so clear bits are reported. Each reported bit adds the header plus 1, the row plus 41
        /// and the bit number, e.g. header 0, row 0, bit 3 gives "1413 "; bit 8 gets an "Ö" prefix.
        /// </summary>
        public string deSvarMP(int j, int aktivBit)
        {
            string text = "";
            int bitNum, k, l, m, rad;
            byte[] mp = new byte[16];
            if (aktivBit == 0) for (rad = 0; rad < 16;rad++) mp[rad]= (byte)(inP[j + rad + 1] ^ 0xFF);
            if (aktivBit == 1) for (rad = 0; rad < 16;rad++) mp[rad] = inP[j + rad + 1];
            k = 1; for (l = 0; l < 16; l++)
            {
               m = 1; for (bitNum = 1; bitNum < 9; bitNum++)
                {
                   if ((mp[l] & m) != 0)
                    {
                        if (bitNum == 8) text += "Ö";
                            text += (inP[j] + 1);
                        text += (l + 41);
                        text = text + bitNum + " ";
                    }

                    m = m << 1;
                    k++;
                }
            }
            return (text);
        }
        /// <summary>
        /// Same bitmap handling as deSvarMP, but the row is written as two digits counted from 1,
        /// e.g. header 1, row index 9, bit 2 gives "2102 ".
        /// </summary>
        public string deSvarUCSekt(int j, int aktivBit)
        {
            string text = "";
            int bitNum, l, k, m, rad;
            byte[] mp = new byte[16];
            if (aktivBit == 0) for (rad = 0; rad < 16; rad++) mp[rad] = (byte)(inP[j + rad + 1] ^ 0xFF);
            if (aktivBit == 1) for (rad = 0; rad < 16; rad++) mp[rad] = inP[j + rad + 1];
            k = 1; for (l = 0; l < 16; l++)
            {
                m = 1; for (bitNum = 1; bitNum < 9; bitNum++)
                {
                    if ((mp[l] & m) != 0)
                    {
                        text += (inP[j] + 1);
                        if (l + 1 < 10) text += "0";
                        text += (l + 1);
                        text = text + bitNum + " ";
                    }
                    m = m << 1;
                    k++;
                }
            }
            return (text);
        }
        /// <summary>
        /// The 16 bytes are read as 8 columns of 2 rows, with byte index col*2+rad. The first
        /// number is (header &gt;&gt; 1) + rad*4 + 1 and the second is col + (header &amp; 1)*8 +
        /// 1, padded to two digits. For example, header 3, byte 5 (col 2, rad 1), bit 4 gives "6114
        /// ".
        /// </summary>
        public string deSvarUCSektGT(int j, int aktivBit)
        {
            string text = "";
            int bitNum, h, rad, col, m;
            byte[] mp = new byte[16];
            if (aktivBit == 0) { for (rad = 0; rad < 16; rad++) mp[rad] = (byte)(inP[j + rad + 1] ^ 0xFF); }
            if (aktivBit == 1) { for (rad = 0; rad < 16; rad++) mp[rad] = inP[j + rad + 1]; }
            h = 1;
            for (col = 0; col < 8; col++)
            {
                for (rad = 0; rad < 2; rad++)
                {
                    m = 1; for (bitNum = 1; bitNum < 9; bitNum++)
                    {
                        if ((mp[col*2+rad] & m) != 0)
                        {
                            int tymon;
                            tymon = (inP[j] >> 1) + rad * 4 + 1;
                            text += tymon;
                            tymon = col + (inP[j] & 1) * 8 + 1;
                            if (tymon < 10) text= text+ "0";
                            text += tymon;
                            text = text + bitNum + " ";
                        }
                        m = m << 1;
                        h++;
                    }
                }
            }
            return (text);
        }

        /// <summary>
        /// Parses the header, then tests the event-code byte against each code in separate ifs.
        /// Only the matching block runs, because the byte holds one value. Codes with no block
        /// leave HändelseText empty apart from nothing being added. The payload starts at i+7,
        /// after the six time bytes, except for Info codes, whose data starts at i+1.
        /// </summary>
        public string Decode()
        {
            nätDatum = skapades.ToString("yyyy-MM-dd H:mm:ss");
            // nätPort and nätNr get fixed values here, and nothing read from the packet changes
            // them.
            nätPort = "x8090";
            nätNr = "127.127.127.127";
            fullskärmGotReset = false;
            fullskärmGotMessage = false;
            fullskärmMessage = "";
            // Default for events that call no section helper; any helper call below replaces it.
            sektionsNR = " ----";
            debugExtraText = "";
            int telegram;
            string str = "";
            int i, k;
            int hh;

            // The address text starts at index 3, after the byte at 0 and the two length bytes.
            i = 3;

            int maxi = 0;
            int h;
            // Scans offsets 16 down to 1 for a byte of value 2, and each hit overwrites maxi, so
            // the nearest one wins: 2s at offsets 9 and 14 give maxi 9. With none found maxi stays
            // 0, no address characters are taken and parsing continues at index 4.
            for (h = 16; h > 0; h--)
            {
                if (inP[i + h] == 2) maxi = h;
            }
            
            int j;
            for (j = 0; j < maxi; j++)
            {
                ipNummer += (char)(inP[i+j]);
            }

            // Steps past the address text and the value-2 delimiter to the central number.
            i = i + maxi + 1;

            centralCAnr = inP[i];

            i++;
            caNr = "";
            if (centralCAnr < 10) caNr += " ";
            if (centralCAnr < 100) caNr += " ";
            caNr += centralCAnr;
            // Big-endian 16-bit telegram number, e.g. bytes 0x01, 0x2C give "300".
            hh = inP[i];
            hh = hh << 8;
            hh = hh + inP[i + 1];
            i = i + 2;
            telegramNR = hh.ToString();
            KvitteradText = "------";
            if (inP[i] == 0x5B)
            {
                i++;
                KvitteradText = ((char)inP[i]).ToString() + ((char)inP[i+1]).ToString() + ((char)inP[i+2]).ToString()+ ((char)inP[i+3]).ToString() + ((char)inP[i+4]).ToString() +((char)inP[i+5]).ToString();
                i = i + 6;
                // Skips one more byte after the six tag characters, so the event code follows it.
                i++;
            }
            
            // Remembers where the event code sits, so DecodeHex can mark it and the timestamp
            // after it.
            telegram = i;
            datum = deDatumTid(i + 1);

            this.Händelse = inP[i].ToString();
            händelseInt = inP[i];
            if (inP[i] == 1)
            {
                färgKod = 3;
                str += "Tillkoppling :";
                str += deAnv(i + 7);
                str = str + " Tillkopplade" + deOmr0(i + 8);
                // The packet lists switched-on areas as cleared bits, so the complement is stored
                // to keep centralTill active-high.
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                str = str + " " + deTextAlla(i + 26, 32); 
            }
            if (inP[i] == 2)
            {
                färgKod = 4;
                str += ("Frånkoppling :");
                str += deAnv(i + 7);
                str = str + " Frånkopplade" + deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralFrån[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                // Only switch-off events (2, 9, 11 and 80) can raise fullskärmGotReset.
                if (fullskärmAktivtOmråde0(i + 8)) fullskärmGotReset = true;
              str = str + " " + deTextAlla(i + 26, 32); 
            }
            if (inP[i] == 3)
            {
                färgKod = 7;
                str += "Automatiskt bortkopplad sektion UC :";
                str += deSektionUC(i+8);
                // The raw input byte after the section byte goes to the debug text as bit numbers.
                debugExtraText += "ingång :" + deByte(i + 9);
                str = str + " " + deText(i + 16, 16);
            }
            if (inP[i] == 4)
            {
                färgKod = 1;
                str += "Larm UC :";
                str = (str+deSektionUC(i+8)+" ");
                // deLarm reads the same section byte as deSektionUC, but with its own
                // alarm/sabotage layout.
                debugExtraText = debugExtraText + deLarm(i + 8) + "ingång=" + inP[i + 9];
                str = str + deText(i + 16, 8);
                str +=  deOmr1(i+32);
                // The message takes the first 8 text bytes without quotes, so it matches the zone
                // text shown above for this event.
                if (fullskärmAktivtOmråde1(i + 32))
                {
                   fullskärmGotMessage=true;
                    fullskärmMessage= deTextUtanFnutt(i+16,8);
                }
            }
            if (inP[i] == 5)
            {
                str += "Ny anv :";
                // The new user number comes from payload offset 12 and the creating user from
                // offset 7.
                str = (str + "nytt användarnummer:" + inP[12 + i] + " skapad av användare:" + inP[7 + i]);
            }
            if (inP[i] == 6)
            {
                färgKod = 7;
                str += "Manuell bortkoppling av sektion :";
                str += deSektionUC(i + 8);
                // A zero input byte replaces the "-"-ended identifier written by deSektionUC with
                // "----", which also drops the leading space.
                if (inP[i + 9] == 0) sektionsNR = "----";
                str = str + deText(i + 16, 16);
                str = str + "Användare:" + inP[7 + i] + " ";
                str += deOmr1(i + 32);
            }
            if (inP[i] == 7)
            {
                färgKod = 8;
                str += "Manuell inkoppling av sektion :";
                str += deSektionUC(i + 8);
                if (inP[i + 9] == 0) sektionsNR = "----";
                str = str + deText(i + 16, 16);
                str = str + "Användare:" + inP[7 + i] + " ";
                str += deOmr1(i + 32);
            }
            if (inP[i] == 8)
            {
                färgKod = 3;
                // The value 100 in the first payload byte marks the higher-level system; any other
                // value is printed as the input number.
                if (inP[i + 7] != 100) str = str + ("Tillkoppling med ingång :Förbikopplare:" + inP[7 + i] + " ");
                if (inP[i + 7] == 100) str += ("Tillkoppling med Överordnatsystem ");
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
            }
            if (inP[i] == 9)
            {
                färgKod = 4;
                if (inP[i + 7] != 100) str = str + ("Frånkoppling med ingång :Förbikopplare:" + inP[7 + i] + " ");
                if (inP[i + 7] == 100) str += ("Frånkoppling med Överordnatsystem ");
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralFrån[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                if (fullskärmAktivtOmråde0(i + 8)) fullskärmGotReset = true;
            }
            if (inP[i] == 10)
            {
                färgKod = 3;
                str += "Tillkoppling med klocka :";
                str = str + ("Klocka:" + inP[i + 7] + " ");
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
            }
            if (inP[i] == 11)
            {
                färgKod = 4;
                str += "Frånkoppling med klocka :";
                str = str + ("Klocka:" + inP[i + 7] + " ");
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralFrån[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                if (fullskärmAktivtOmråde0(i + 8)) fullskärmGotReset = true;
            }
            if (inP[i] == 12)
            {
                färgKod = 3;
                str += "Fördröjd tillkoppling utförd:";
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
            }
            if (inP[i] == 13)
            {
                färgKod = 5;
                str += "Kommunikationsfel UC :";
                str += de67LUC(i + 8);
                str = str + " " + deText(i + 16, 8);
            }
            if (inP[i] == 14)
            {
                färgKod = 6;
                str += "Kommunikationsfel UC Återställd :";
                str += de67LUC(i + 8);
                str = str + " " + deText(i + 16, 8);
            }
            if (inP[i] == 15)
            {
                färgKod = 5;
                str += "Kommunikationsfel MP :";
                str = str + de67LMP(i + 8);
                str = str + " " + deText(i + 16, 8);
            }
            if (inP[i] == 16)
            {
                färgKod = 6;
                str += "Kommunikationsfel MP Återställd :";
                str = str + de67LMP(i + 8);
                str = str + " " + deText(i + 16, 8);
            }
            if (inP[i] == 17)
            {
                färgKod = 5;
                str += "Tekniskt larm :";
                str = str + deTLarm3B(i + 8);
            }
            if (inP[i] == 18)
            {
                färgKod = 6;
                str += "Tekniskt larm Återställd :";
                str = str +deTLarm3B(i + 8);
            }
            if (inP[i] == 19)
            {
                färgKod = 10;
               str += "Systemstart :";
            }
            if (inP[i] == 20) str += "Sommar/Vintertid :";
            if (inP[i] == 21) str += "Programmering Lokal :";
            if (inP[i] == 22) str += "Programmering fjärr :";
            if (inP[i] == 23)
            {
                str += "Tidsinställning :";
                str += deAnv(i + 7);
                // The new time comes from the normal timestamp at i+1, and the previous time from
                // six bytes starting at i+9.
                str = str + " från " + deDatumTid(i + 9) + " till nya tiden " + deDatumTid(i + 1);
            }
            if (inP[i] == 24)
            {
                färgKod = 9;
                str += "Överföring OK:";
                str += deÖverföringsfelH24(i + 7);
                // The raw channel byte also goes to the debug text, since the label can drop the
                // number.
                debugExtraText = debugExtraText + "[" + inP[i + 7] + "]";
            }
            if (inP[i] == 25)
            {
                str += "Överföring FEL:";
                str += deÖverföringsfelH25(i + 7);
                debugExtraText = debugExtraText + "[" + inP[i + 7] + "]";
            }
            if (inP[i] == 26)
            {
                str += "Köpt tid till Klocka :";
                str += deAnv(i + 7);
                str += deNum(i + 8);
            }
            if (inP[i] == 27)
            {
                str += "Köpa tid :";
                str += deAnv(i + 7);
                str += deOmr0(i + 8);
            }
            if (inP[i] == 28)
            {
                str += "Felaktig kod ";
                str += deText(i + 8, 7);
                // The code text starts one byte after the panel address byte that deLMP reads.
                str += deLMP(i + 7);
            }
            if (inP[i] == 29)
            {
                färgKod = 5;
                str += "Ingen linjekontakt multicom adr1 :";
            }
            if (inP[i] == 30)
            {
                färgKod = 6;
                str += "Linjekontakt multicom adr1 :";
            }
            if (inP[i] == 31)
            {
                färgKod = 5;
                str += "Ingen linjekontakt multicom adr2 :";
            }
            if (inP[i] == 32)
            {
                färgKod = 6;
                str += "Linjekontakt multicom adr2 :";
            }
            if (inP[i] == 33)
            {
                färgKod = 5;
                str += "Ingen kontakt multicomenhet :";
            }
            if (inP[i] == 34)
            {
                färgKod = 6;
                str += "Kontakt multicomenhet :";
            }
            if (inP[i] == 35)
            {
                färgKod = 10;
                str += "Programmering har utförts :";
            }
            if (inP[i] == 36)
            {
                str += "Kalender ändrad :";
                str += deAnv(i + 7);
            }
            if (inP[i] == 37)
            {
                färgKod = 3;
                str = str + ("Fördröjd tillkoppling aktiverad:");
                str += deAnv(i + 7);
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                str = str + " " + deTextAlla(i + 26, 32); 
            }
            if (inP[i] == 38)
            {
                str += "Debugkod :";
                str += deAnv(i + 7);
            }
            if (inP[i] == 39)
            {
                färgKod = 5;
                str += "Linjefel :";
                bool kodok = false;
                if (inP[i + 7] == 65) { str += "Överordnat system:1"; kodok = true; }

                if (inP[i + 7] == 66) { str = str + "Överordnat system:2"; kodok = true; }
                if (inP[i + 7] == 84) { str = str + "PSTN"; kodok = true; }
                if (inP[i + 7] == 71) { str = str + "GSM"; kodok = true; }
                if (inP[i + 7] == 76) { str = str + "lågsignal GSM"; kodok = true; }
                if (inP[i + 7] == 73) { str = str + "IP"; kodok = true; }
                if (inP[i + 7] == 83) { str = str + "SAFETEL"; kodok = true; }
                if (inP[i + 7] == 80) { str = str + "Personsökare"; kodok = true; }
                // A code that matches none of the known values is shown as its decimal number.
                if (!kodok) str += deNum(i + 7);
            }
            if (inP[i] == 40)
            {
                färgKod = 6;
                str = str + ("Linje återställd :");
                bool kodok = false;
                if (inP[i + 7] == 65) { str = str + ("Överordnat system:1"); kodok = true; }

                if (inP[i + 7] == 66) { str = str + ("Överordnat system:2"); kodok = true; }
                if (inP[i + 7] == 84) { str = str + ("PSTN"); kodok = true; }
                if (inP[i + 7] == 71) { str = str + ("GSM"); kodok = true; }
                if (inP[i + 7] == 76) { str = str + ("lågsignal GSM"); kodok = true; }
                if (inP[i + 7] == 73) { str = str + ("IP"); kodok = true; }
                if (inP[i + 7] == 83) { str = str + ("SAFETEL"); kodok = true; }
                if (inP[i + 7] == 80) { str = str + ("Personsökare"); kodok = true; }
                if (!kodok)str += deNum(i + 7);
            }
            if (inP[i] == 41)
            {
                str += ("Programmering ");
                // Byte i+7 gives the programming source and byte i+8 whether it started or ended;
                // other values add nothing.
                if (inP[i + 7] == 1) str += (":lokalprogrammering från PC");
                if (inP[i + 7] == 2) str += ("via IP");
                if (inP[i + 7] == 3) str += ("uppringt");
                if (inP[i + 8] == 1) str += (" startad");
                if (inP[i + 8] == 2) str += (" avslutad");
            }
            if (inP[i] == 43)
            {
                färgKod = 7;
                str += "Automatisk bortkopplad sektion MP :";
                str += deSektionMP(i + 8);
                str += deText(i + 16, 16);
                str += deOmr1(i + 32);
            }
            if (inP[i] == 44)
            {
                färgKod = 1;
                str += "Larm MP :";
                str += deSektionMP(i + 8);
                str += deText(i + 16, 16);
                str += deOmr1(i + 32);
                if (fullskärmAktivtOmråde1(i + 32))
                {
                    fullskärmGotMessage = true;
                    fullskärmMessage = deTextUtanFnutt(i + 16, 8);
                }
            }
            if (inP[i] == 45)
            {
                färgKod =  9;
                str += "Data uppdaterat (Ny data till RAM) :";
            }
            if (inP[i] == 46)
            {
                färgKod = 7;
                str += "Manuell bortkoppling av sektion MP :";
                str += deSektionMP(i + 8);
                str = str + deText(i + 16, 16);
                str = str + "Användare:" + inP[7 + i] + " ";
                str += deOmr1(i + 32);
            }
            if (inP[i] == 47)
            {
                färgKod = 8;
                str += "Manuell inkoppling av sektion MP :";
                str += deSektionMP(i + 8);
                str = str + deText(i + 16, 16);
                str = str + "Användare:" + inP[7 + i] + " ";
                str += deOmr1(i + 32);
            }
            if (inP[i] == 48)
            {
                färgKod = 7;
                str += "Tvångstillkoppling :";
                str = str + "Användare:" + inP[7 + i] + " ";
                str += deOmr1(i + 8);
            }
            if (inP[i] == 49)
            {
                färgKod = 6;
                str += "Tekniskt Larm manuellt kvitterad ";
                str = str + "av användare:" + inP[7 + i] + " ";
                str = str + deTLarm3B(i + 8);
            }
            if (inP[i] == 50)
            {
                färgKod = 2;
                str = str + ("Larm kvitterat UC från PC :");
                str += deSektionUC(i + 8);
            }
            if (inP[i] == 51)
            {
                färgKod = 2;
                str += "Larm kvitterat MP från PC :";
                str += deSektionMP(i + 8);
            }
            if (inP[i] == 52)
            {
                färgKod = 2;
                str += "Sab  kvitterat UC från PC :";
                str += deSektionUCsab(i + 8);
            }
            if (inP[i] == 53)
            {
                färgKod = 2;
                str += "Sab  kvitterat MP från PC :";
                str += deSektionMPSab(i + 8);
            }
            if (inP[i] == 54)
            {
                färgKod = 2;
                str += "Larm kvitterat UC från användare :";
                if (inP[i + 7] == 0)
                {
                    str += "- ";
                    debugExtraText = debugExtraText + "anv:" + deAnv(i + 7);
                }
                if (inP[i + 7] != 0) str += deAnv(i + 7);
                str += deSektionUC(i + 8);
            }
            if (inP[i] == 55)
            {
                färgKod = 2;
                str += "Larm kvitterat MP från användare :";
                if (inP[i + 7] == 0)
                {
                    str += "- ";
                    debugExtraText = debugExtraText + "anv:" + deAnv(i + 7);
                }
                if (inP[i + 7] != 0) str += deAnv(i + 7);
                str += deSektionMP(i + 8);
            }
            if (inP[i] == 56)
            {
                färgKod = 2;
                str += "Sab kvitterat UC från användare :";
                if (inP[i + 7] == 0)
                {
                    str += "- ";
                    debugExtraText = debugExtraText + "anv:" + deAnv(i + 7);
                }
                if (inP[i + 7] != 0) str += deAnv(i + 7);
                str += deSektionUCsab(i + 8);
            }
            if (inP[i] == 57)
            {
                färgKod = 2;
                str += "Sab  kvitterat MP från användare :";
                if (inP[i + 7] == 0)
                {
                    str += "- ";
                    debugExtraText = debugExtraText + "anv:" + deAnv(i + 7);
                }
                if (inP[i + 7] != 0) str += deAnv(i + 7);
                str += deSektionMPSab(i + 8);
            }
            if (inP[i] == 58)
            {
                färgKod = 8;
                str += "Inkoppling av automatiskt bortkopplad sektion :";
                if (inP[i + 7] == 100) str += ("(från överordnat) ");
                str += deSektionUC(i + 8);
                if (inP[i + 9] == 0) sektionsNR = "----";
            }
            if (inP[i] == 59)
            {
                färgKod = 8;
                str += "Inkoppling av automatiskt bortkopplad sektion MP :";
                if (inP[i + 7] == 100) str += ("(från överordnat) ");
                str += deSektionMP(i + 8);
            }
            if (inP[i] == 60)
            {
                str += "Länk från :";
                str += deLänk0(i + 8);
            }
            if (inP[i] == 61)
            {
                färgKod = 11;
                str += "Länk till :";
                str += deLänk0(i + 8);
            }
            if (inP[i] == 62)
            {
                färgKod = 5;
                str += "PS-fel :";
                str += "Linje=";
                // Line and UC are printed as the raw byte values, line from i+9 first, then UC
                // from i+8.
                str += deNum(i + 9);
                str += " UC=";
                str += deNum(i + 8);
            }
            if (inP[i] == 63)
            {
                färgKod = 3;
                str += ("Felaktig tillkoppling :");
                // Values without a case add no source text, and the area list still follows.
                if (inP[i + 7] == 1) str += ("med Manöverpanel");
                if (inP[i + 7] == 2) str += ("fördröjd tillkoppling med Manöverpanel");
                if (inP[i + 7] == 8) str += ("med förbikopplare");
                if (inP[i + 7] == 10) str += ("med kopplingsur");
                if (inP[i + 7] == 32) str += ("från överordnat");
                str = str + " " + deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
            }

            if (inP[i] == 64)
            {
                färgKod = 5;
                str += "Tekniskt Larm :";
                str += deTLarm3B(i + 8);
            }
            if (inP[i] == 65)
            {
                färgKod = 6;
                str += "Tekniskt Larm Återställning :";
                str += deTLarm3B(i + 8);
            }
            if (inP[i] == 66)
            {
                str += "MP stopp kod ";
                str += deText(i + 8, 7);
                str += deLMP(i+7);

            }
            if (inP[i] == 67)
            {
                str += "Användare raderad ";
                str += deAnv(i + 12);
                str += " raderad av ";
                str += deAnv(i + 7);
            }
            if (inP[i] == 68)
            {
                färgKod = 7;
                str += "Sabotagekontakter manuellt bortkopplade:";
            }
            if (inP[i] == 69)
            {
                färgKod = 8;
                str += "Sabotagekontakter inkopplade:";
            }
            if (inP[i] == 70)
            {
                färgKod = 5;
                str += "Kommunikationsfel lokal : ";
                if (inP[i + 7] == 77) str += ("Manöverpanel");
                if (inP[i + 7] == 85) str += ("Undercentral");
            }
            if (inP[i] == 71)
            {
                färgKod = 6;
                str += "Kommunikationsfel lokal Återställd :";
                if (inP[i + 7] == 77) str += ("Manöverpanel");
                if (inP[i + 7] == 85) str += ("Undercentral");
            }
            if (inP[i] == 73)
            {
                str = str + ("Fördröjd tillkoppling utförd:");
                str += deAnv(i + 7);
                str += deOmr0(i + 8);
                for (k = 0; k <= 7; k++) centralTill[k] = (byte)(inP[i + 8 + k] ^ 0xFF);
                str = str + " " + deTextAlla(i + 26, 32); 
            }
            if (inP[i] == 74)
            {
                färgKod = 9;
                str += "Överföring OK:";
                str += deÖverföringsfelH74(i + 7);
                debugExtraText = debugExtraText + "[" + inP[i + 7] + "]";
            }
            if (inP[i] == 75)
            {
                str += "Överföringsfel:";
                str += deÖverföringsfelH75(i + 7);
                debugExtraText = debugExtraText + "[" + inP[i + 7] + "]";
            }

            if (inP[i] == 80)
            {
                färgKod = 4;
                str += "Momentan frånkoppling av 24timmars område ";
                str += deOmr0(i + 8);
                // This event raises the reset flag but does not update centralFrån.
                if (fullskärmAktivtOmråde0(i + 8)) fullskärmGotReset = true;

            }

            if (inP[i] == 130)
            {
                färgKod = 11;

                str += "Info (Tillkopplade) :";

                // The area bitmap here follows the code directly and is active-high, which is why
                // deOmr1 is used and centralTill takes the bytes unchanged.
                str += deOmr1(i + 1);
                for (k = 0; k <= 7; k++)
                {
                    centralTill[k] = inP[i + 1 + k];
                }
                for (k = 0; k <= 7; k++)
                {
                    // centralFrån becomes the complement, so every area not listed as switched on
                    // counts as switched off.
                    centralFrån[k] = (byte)(inP[i + 1 + k] ^ 0xFF);
                }

                // Info packets carry no timestamp, so the datum computed from i+1 is discarded.
                datum = "";
            }
            if (inP[i] == 135)
            {
                färgKod = 11;
                str += "Info (OmrådeLarm) :";
                str += deOmr1(i + 1);
                datum = "";
            }
            if (inP[i] == 136)
            {
                färgKod = 11;
                str += "Info (Område Sab Tillkopplad) :";
                str += deOmr1(i + 1);
                datum = "";
            }
            if (inP[i] == 137)
            {
                färgKod = 11;
                str += "Info (Område Sab Frånkopplad) :";
                str += (deOmr1(i + 1));

                datum = "";
            }
            if (inP[i] == 154)
            {
                färgKod = 11;
                str += "Info ( 24h-område ) :";
                str += deOmr1(i + 1);
                for (k = 0; k < 8; k++)
                {
                    central24h[k] = inP[i + 1 + k];
                }
                datum = "";
            }
            if (inP[i] == 157)
            {
                färgKod = 11;
                str += "Info (Områden som används) :";
                str += deOmr1(i + 1);
                datum = "";
            }
            if (inP[i] == 131)
            {
                färgKod = 7;

                str = str + ("Info-UC (Man. bortkopplade):");

                datum = "";

                // aktivBit 0 makes deSvarUCSektGT report cleared bits; an empty result marks the
                // event with category 9.
                string svar = deSvarUCSektGT(i+1,0);
                str += svar;
                if (svar == "") färgKod=9;
            }
            if (inP[i] == 132)
            {
                str += "Info-MP (Man. bortkopplade):";
                datum = "";

                string svar = deSvarMP(i + 1, 0);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 133)
            {
                färgKod = 7;
                str += "Info-UC (Auto bortkopplade):";
                datum = "";

                string svar = deSvarUCSektGT(i + 1,0);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 134)
            {
                str += "Info-MP (Auto bortkopplade):";
                datum = "";

                string svar = deSvarMP(i + 1, 0);
                str += svar;
                if (svar == "") färgKod = 9;

            }
            if (inP[i] == 138)
            {
                str += "Info-UC (larm):";
                datum = "";
                string svar = deSvarUCSektGT(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 139)
            {
                str += "Info-MP (larm):";
                datum = "";
                string svar = deSvarMP(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 140)
            {
                str += "Info-UC (Sab):";
                datum = "";

                // Sabotage Info events use the plain row layout of deSvarUCSekt, while the other
                // UC Info events use the column/row layout.
                string svar = deSvarUCSekt(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 141)
            {
                str += "Info-MP (Sab):";
                datum = "";

                string svar = deSvarMP(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 142)
            {
                str += "Info-UC (TekFel ingång):??";
                datum = "";
            }
            if (inP[i] == 143)
            {
                str += "Info-MP (TekFel ingång):??";
                datum = "";
            }
            if (inP[i] == 144)
            {
                färgKod = 7;
                str += "Info-UC (Okvitterade):";
                datum = "";
                string svar = deSvarUCSektGT(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;

            }
            if (inP[i] == 145)
            {
                str += "Info-MP (Okvitterade):";
                datum = "";
                string svar = deSvarMP(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 146)
            {
                str += "Info-UC (Okvitterad Sab):";
                datum = "";
                string svar = deSvarUCSekt(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;

            }
            if (inP[i] == 147)
            {
                str += "Info-MP (Okvitterade Sab):";
                datum = "";
                string svar = deSvarMP(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 148)
            {
                str += "Info-UC (TekFel enhet):??";
                datum = "";
            }
            if (inP[i] == 149)
            {
                str += "Info-MP (TekFel enhet):??";
                datum = "";
            }
            if (inP[i] == 160)
            {
                färgKod = 11;
                str += "Info-CA (TekFel CA):??";
                datum = "";
            }
            if (inP[i] == 161)
            {
                färgKod = 11;
                str += "Ingång återgången:";
                str += deSektion3(i + 1);
                datum = "";
            }
            if (inP[i] == 162)
            {
                str += "UC-(förändrade)";
                datum = "";
                // The header byte becomes "<" when 0, ">" when 7 and ":" otherwise, and
                // deSvarUCSektGT then reads the same byte as its header.
                if (inP[i + 1] == 0) str += "<";
                else
                    if (inP[i + 1] == 7) str += ">";
                    else str += ":";
                string svar = deSvarUCSektGT(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }

            if (inP[i] == 163)
            {
                färgKod = 11;
                str += "MP-(förändrade): ?";
                datum = "";
                string svar = deSvarMP(i + 1, 1);
                str += svar;
                if (svar == "") färgKod = 9;
            }
            if (inP[i] == 255)
            {
                färgKod = 11;
                str += " 255:HeartBeat :";
            }

            // Runs after the dispatch so the telegram position is known.
            DebugHexText = DecodeHex(telegram);
            // Appends the text that printTill returns for the object MGCA.FindCA gives for this
            // central number, after all event-specific debug text.
            debugExtraText = debugExtraText + MGCA.FindCA(centralCAnr).printTill() + " ";
            
            HändelseText = str;
            return str;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits. An "=" goes before the event-code byte, a
        /// "-" before the first payload byte after the timestamp, and a space before every other
        /// byte; for example, 0x3C gives " 3c".
        /// </summary>
        public string DecodeHex(int telegram)
        {
            string text = ""; int i = 0;
            byte val=0;
            // The length comes from bytes 1-2 (big-endian) but is capped at the array length, so a
            // larger stated length cannot read past the end.
            int längd = Math.Min((inP[1]) * 256 + (inP[2]), inP.Length);
            for (i = 0; i < längd; i++)
            {
                if (i == telegram) { text += "="; }
                else if (i == telegram + 7) { text += "-"; }
                else  text += " ";

                val = (byte)(inP[i]>>4);
                // Nibbles 10-15 are shifted by 55 + 32 to lowercase letters, and 0-9 by 48 to
                // digits.
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();
                val =(byte)(inP[i]&0x0F);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();
            }
            return (text);
        }
        /// <summary>
        /// Hex dump of centralTill, centralFrån and the omrTill bytes of the object MGCA.FindCA
        /// returns for this central, labelled "T", "F" and "CAT", after seven leading spaces.
        /// </summary>
        public string DebugTT()
        {
            string text = "       ";
            int i = 0;
            byte val = 0;
            text += "T ";
            for (i = 0; i < 8; i++)
            {
                val = (byte)(centralTill[i] >> 4);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();
                val = (byte)(centralTill[i] & 0x0F);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();

                text += " ";
            }
            text += "F ";
            for (i = 0; i < 8; i++)
            {
                val = (byte)(centralFrån[i] >> 4);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();
                val = (byte)(centralFrån[i] & 0x0F);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();

                text += " ";
            }
            text += "CAT ";
            for (i = 0; i < 8; i++)
            {
                // The central is looked up again for each nibble; every lookup uses the same
                // centralCAnr.
                val = (byte)(MGCA.FindCA(centralCAnr).omrTill[i] >> 4);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();
                val = (byte)(MGCA.FindCA(centralCAnr).omrTill[i] & 0x0F);
                text += ((char)(((val > 9) ? val + 55 + 32 : val + 48))).ToString();

                text += " ";
            }
            return (text);
        }
    }
}
