/*
 * Holds one received binary packet and turns it into readable Swedish log text or a hex dump. The
 * constructor copies the bytes into a buffer padded with 100 zero bytes and stamps the local time.
 * Decode walks a variable-length header to reach the event code byte, then picks a label and field
 * decoders from that code. The header is three leading bytes, an area ending at the first 0x02
 * among the 16 bytes after index 3, a length byte, a two-byte field and an optional block that
 * starts with 0x5B and holds six bytes plus one more. getHändelseTyp repeats the same header walk
 * but only returns the code, and only for packets whose first byte is 0x01, 0x81 or 0x82. The de*
 * helpers each read one or two bytes at a given offset in inP and return a text fragment; Decode
 * is the only method that writes kvitteringskod.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading; // create thread
using System.Media;
using System.Threading.Tasks; //Required for task


namespace IPLogg01 {
/// <summary>
/// One instance per received packet. Apart from the constructor, only Decode writes any field
/// (kvitteringskod); every other method only reads inP.
/// </summary>
public class Paket2
        {
            /// <summary>
            /// Packet bytes copied from the caller, followed by 100 zero bytes; every decoder
            /// indexes into this array with absolute offsets.
            /// </summary>
            public  byte[] inP;
            /// <summary>
            /// Local time when the object was built, not a time carried inside the packet; Tid
            /// formats this value, while deDatumTid reads the packet's own timestamp bytes.
            /// </summary>
            public  DateTime skapades;
            /// <summary>
            /// Set to 0 by the constructor; no method in this class reads or changes it.
            /// </summary>
            public  uint postNummer;
            /// <summary>
            /// Six bytes copied by Decode from just after a 0x5B marker; it keeps its initial
            /// contents when the packet has no such marker or Decode is never called.
            /// </summary>
            public byte[] kvitteringskod = new byte[6];

            /// <summary>
            /// Only the first inL bytes of inputP are copied, so a larger receive buffer can be
            /// passed along with the count actually received; Array.Copy throws if inL is negative
            /// or larger than inputP.Length.
            /// </summary>
            public  Paket2(byte[] inputP, int inL) {
                // The 100 extra bytes stay zero, so fixed-offset reads up to 99 bytes past inL
                // return 0 instead of throwing; reads further out still throw
                // IndexOutOfRangeException.
                inP = new byte[inL + 100];
                Array.Copy(inputP, inP, inL);
                skapades = DateTime.Now;
                postNummer = 0;
            }
            /// <summary>
            /// Bytes 1 and 2 form a big-endian 16-bit length: 0x01 and 0x2C give 1*256 + 44 = 300.
            /// DecodeHex computes the same value as its byte count.
            /// </summary>
            public  int GetLängd() {
                return (inP[1]) * 256 + inP[2];
            }
            // tids formatering
            public  string Tid() {
                // The H specifier gives the 24-hour hour without a leading zero, so nine o'clock
                // prints as 9:05:07, while minutes and seconds always get two digits.
                return (skapades.ToString("yyyy-MM-dd H:mm:ss"));
            }
            /// <summary>
            /// Appends the raw decimal value of byte j, e.g. 0x0C gives " Användare:12".
            /// </summary>
            public  string deAnv(int j) {
                string s= " Användare:" + inP[j];
                return (s);
            }
            
            
            /// <summary>
            /// Returns the same fixed text for every j; the byte at j is not read.
            /// </summary>
            public  string deOmr0(int j) {
                string s = " Omr:xx";
                return (s);
            }
            
            /// <summary>
            /// Same as deOmr0: fixed text, argument not read.
            /// </summary>
            public string deOmr1(int j)
            {
                string s = " Omr:xx";
                return (s);
            }

            //konstruera sträng med byte nr
            public string deByte(int j) {
                // Lists the 1-based positions of the set bits in byte j, lowest bit first, each
                // followed by a space. For 0x05, bit 0 adds "1 " and bit 2 adds "3 ", giving " [1
                // 3  ]"; 0x00 gives " [ ]".
                int i, k;
                string s = " [";
                k = 1;
                byte x = 1;
                for (i = 1; i < 9; i++) {
                    if ((inP[j] & x) != 0) {
                        s += k.ToString() + " ";
                    }
                    x = (byte)(x << 1);
                    k++;
                }
                s = s + " ]";
                return (s);
            }
            
            //konstruera sträng med texten
            public string deText(int j,int l)
        {
                // konvertera	obs nollterminerad					
                Encoding utf8 = Encoding.UTF8;
                string s = "";
                // Decodes only when j + l is less than inP.Length; otherwise a warning goes to the
                // console and the empty string is returned. GetString turns zero bytes into U+0000
                // characters rather than stopping at them, so zero padding inside the range ends
                // up in the text.
                if((l+j)<inP.Length) s = utf8.GetString(inP, j, l);
                if((l+j)>=inP.Length) System.Console.WriteLine("!!!!!! fel deText index utanför paket !!!!!!");
                return (s);
            }
            
            // konstruera strängmed talet
            public string deNum(int i) {
                // Plain decimal, 0 to 255, no padding.
                string s = inP[i].ToString();
                return (s);
            }
            public string deNum00(int i) {
                // Pads 0 to 9 to two digits, e.g. 7 gives "07"; values of 100 or more come out
                // with three digits.
                if (inP[i] < 10)
                    return ("0" + inP[i].ToString());
                else
                    return (inP[i].ToString());
            }
            /// <summary>
            /// Each of the low four bits adds one word with a trailing space; bits 4 to 7 are
            /// ignored, so 0x09 gives "Sabotage Batterifel " and 0x00 gives an empty string.
            /// </summary>
            public string deTLarm(int i) {
                string s = "";
                if ((inP[i] & 0x01) != 0)
                    s += "Sabotage ";
                if ((inP[i] & 0x02) != 0)
                    s += "Spänning ";
                if ((inP[i] & 0x04) != 0)
                    s += "Nätfel ";
                if ((inP[i] & 0x08) != 0)
                    s += "Batterifel ";
                return (s);
            }
            public string deMPUC(int i) {
                string s = "";
                // Bit 0 decides between the two words, and the two tests are complementary, so
                // exactly one word is always returned.
                if ((inP[i] & 0x01) != 0)
                    s += "ManöverPanel ";
                if ((inP[i] & 0x01) == 0)
                    s += "UnderCentral ";
                return (s);
            }
            /// <summary>
            /// Line is 1, plus 2 for bit 5, plus 1 for bit 4 (range 1 to 4); unit is 1 plus the low
            /// nibble (1 to 16); bits 6 and 7 are ignored. For 0x23, bit 5 gives n = 3 and low
            /// nibble 3 gives m = 4: "Linje=3 Enhet=4:".
            /// </summary>
            public string deLE(int i) {
                string s = "";
                int n = 1;
                int m = 1;
                if ((inP[i] & 0x20) != 0)
                {
                    n += 2;
                }
                if ((inP[i] & 0x10) != 0)
                {
                    n += 1;
                }
                s = s + "Linje=" + n.ToString() + " ";
                m = 1;
                if ((inP[i] & 0x08) != 0)
                {
                    m += 8;
                }
                if ((inP[i] & 0x04) != 0)
                {
                    m += 4;
                }
                if ((inP[i] & 0x02) != 0)
                {
                    m += 2;
                }
                if ((inP[i] & 0x01) != 0)
                {
                    m += 1;
                }
                s = s + "Enhet=" + m.ToString() + ":";
                return (s);
            }
            /// <summary>
            /// Same bit layout and arithmetic as deLE, with the unit labelled UC=; Decode uses it
            /// for codes 0x0D and 0x0E.
            /// </summary>
            public string deLUC(int i)
            {
                string s = "";
                int n = 1;
                int m = 1;
                if ((inP[i] & 0x20) != 0)
                {
                    n += 2;
                }
                if ((inP[i] & 0x10) != 0)
                {
                    n += 1;
                }
                s = s + "Linje=" + n.ToString() + " ";
                m = 1;
                if ((inP[i] & 0x08) != 0)
                {
                    m += 8;
                }
                if ((inP[i] & 0x04) != 0)
                {
                    m += 4;
                }
                if ((inP[i] & 0x02) != 0)
                {
                    m += 2;
                }
                if ((inP[i] & 0x01) != 0)
                {
                    m += 1;
                }
                s = s + "UC=" + m.ToString() + ":";
                return (s);
            }

            /// <summary>
            /// This uses the same bit layout as deLUC, but labels the low nibble MP.
            /// </summary>
            public string deLMP(int i)
            {
                string s = "";
                int n = 1;
                int m = 1;
                if ((inP[i] & 0x20) != 0)
                {
                    n += 2;
                }
                if ((inP[i] & 0x10) != 0)
                {
                    n += 1;
                }
                s = s + "Linje=" + n.ToString() + " ";
                m = 1;
                if ((inP[i] & 0x08) != 0)
                {
                    m += 8;
                }
                if ((inP[i] & 0x04) != 0)
                {
                    m += 4;
                }
                if ((inP[i] & 0x02) != 0)
                {
                    m += 2;
                }
                if ((inP[i] & 0x01) != 0)
                {
                    m += 1;
                }
                s = s + "MP=" + m.ToString() + ":";
                return (s);
            }
            
            /// <summary>
            /// Bit 7 picks one of two layouts for the same byte; the two checks are complementary,
            /// so exactly one branch runs.
            /// </summary>
            public string deLarm(int i) {
                string s = "";
                int n, m;
                // Sab layout: same as deLUC, line from bits 5 and 4, unit from the low nibble; bit
                // 6 is ignored here.
                if ((inP[i] & 0x80) != 0) {
                    s += "Sab :";
                    n = 1;
                    if ((inP[i] & 0x20) != 0) {
                        n += 2;
                    }
                    if ((inP[i] & 0x10) != 0) {
                        n += 1;
                    }
                    s = s + "Linje=" + n.ToString() + " ";

                    m = 1;
                    if ((inP[i] & 0x08) != 0) {
                        m += 8;
                    }
                    if ((inP[i] & 0x04) != 0) {
                        m += 4;
                    }
                    if ((inP[i] & 0x02) != 0) {
                        m += 2;
                    }
                    if ((inP[i] & 0x01) != 0) {
                        m += 1;
                    }
                    s = s + "UC=" + m.ToString() + ":";
                }
                // Larm layout shifts both fields up one bit: line from bits 6 and 5, unit from
                // bits 4 to 1, leaving bit 0 free. For 0x45 (bits 6, 2 and 0 set) this gives n =
                // 3, m = 3 and "Larm :Linje=3 UC=3 GrundAdr :".
                if ((inP[i] & 0x80) == 0) {
                    s += "Larm :";
                    n = 1;
                    if ((inP[i] & 0x40) != 0) {
                        n += 2;
                    }
                    if ((inP[i] & 0x20) != 0) {
                        n += 1;
                    }
                    if ((inP[i] & 0x80) == 0) {
                        s = s + "Linje=" + n.ToString() + " ";
                    }

                    m = 1;
                    if ((inP[i] & 0x10) != 0) {
                        m += 8;
                    }
                    if ((inP[i] & 0x08) != 0) {
                        m += 4;
                    }
                    if ((inP[i] & 0x04) != 0) {
                        m += 2;
                    }
                    if ((inP[i] & 0x02) != 0) {
                        m += 1;
                    }
                    s = s + "UC=" + m.ToString() + " ";
                    // Bits 0 and 1 each add a tag independently, so both can appear; bit 1 was
                    // also counted as 1 in the unit number above.
                    if ((inP[i] & 0x01) != 0) {
                        s += "GrundAdr :";
                    }
                    if ((inP[i] & 0x02) != 0) {
                        s += "TillAdr :";
                    }
                }
                return (s);
            }
            // i,här se pu0226.pdf sidan 78
            public string deSektion(int i) {
                // Builds a compact section code from two bytes: an address byte at i, read the
                // same way as in deLarm, and an input mask at i + 1. The result is S or L, then a
                // UC= prefix for L only, the line digit, the unit as two digits, the set input
                // positions, and optional T and G flags.
                int n, m, tillFördröjd, gårFördröjd;
                string s = "";
                tillFördröjd = 0;
                gårFördröjd = 0;
//  sträng T för tillFördröjd
 //  sträng G för gårFördröjd
                n = 1;
                m = 1;
                // Sab layout: same bits as deLarm's Sab branch; no delay flags are set in this
                // branch.
                if ((inP[i] & 0x80) != 0) {
                    s += "S";
                    if ((inP[i] & 0x20) != 0) {
                        n += 2;
                    }
                    if ((inP[i] & 0x10) != 0) {
                        n += 1;
                    }
                    if ((inP[i] & 0x08) != 0) {
                        m += 8;
                    }
                    if ((inP[i] & 0x04) != 0) {
                        m += 4;
                    }
                    if ((inP[i] & 0x02) != 0) {
                        m += 2;
                    }
                    if ((inP[i] & 0x01) != 0) {
                        m += 1;
                    }
                }
                // Larm layout: same shifted bits as deLarm's Larm branch, with bits 0 and 1 also
                // read as the two delay flags.
                if ((inP[i] & 0x80) == 0) {
                    s += "L";
                    if ((inP[i] & 0x40) != 0) {
                        n += 2;
                    }
                    if ((inP[i] & 0x20) != 0) {
                        n += 1;
                    }
                    if ((inP[i] & 0x10) != 0) {
                        m += 8;
                    }
                    if ((inP[i] & 0x08) != 0) {
                        m += 4;
                    }
                    if ((inP[i] & 0x04) != 0) {
                        m += 2;
                    }
                    if ((inP[i] & 0x02) != 0) {
                        m += 1;
                    }
                    s = s + "UC=" + m.ToString() + " ";
                    if ((inP[i] & 0x01) != 0) {
                        gårFördröjd = 1;
                    }
                    // Bit 1 serves both as the lowest bit of m above and as the tillFördröjd flag.
                    if ((inP[i] & 0x02) != 0) {
                        tillFördröjd = 1;
                    }
               }
                if (tillFördröjd == 1) {
                    n += 4;
                }
                s += n.ToString();
                // The unit is zero-padded to two digits: 1 to 16 prints as 01 to 16.
                if (m < 10) {
                    s = s + "0" + m.ToString();
                }
                if (m >= 10) {
                    s +=m.ToString();
                }
 		        int o=1;
                byte q = 1;
                // Appends the 1-based positions of the set bits of byte i + 1, lowest bit first,
                // with no separator; i + 1 is read in both layouts.
                for (int p = 1; p < 9; p++) {
                    if ((inP[i + 1] & q) != 0) {
                        s +=o.ToString();
                    }
                    q = (byte)(q << 1);
                    o++;
                }
                // Example: bytes 0x45, 0x03 take the L branch with n = 3 and m = 3; bit 0 sets
                // gårFördröjd and bit 1 is clear, so the result is "LUC=3 30312G".
                if (tillFördröjd == 1) {
                    s += "T";
                }
                if (gårFördröjd == 1) {
                    s += "G";
                }
                return (s);
            }
            
            
            
            
            /// <summary>
            /// Shows the raw code in brackets and, for some of the ranges in the table below, a
            /// category label followed by the code again.
            /// </summary>
            public string deÖverföringsfel(int i) {
//			                     0=           Ok	
/*			                     1= FASTTELE_UTANBEK	- 1-8
			                     2= FASTTELE_UPTARLARM	
			                     3= FASTTELE_EJSVARADELS 
			                     4= FASTTELE_EJSVARABEG	
			                     5= FASTTELE_EJANSLBEG	
			                     6= FASTTELE_EJANSLDELS	
			                     7= FASTTELE_INGENSIGNAL	
			                     8= FASTTELE_BRUSIGNAL	
			                     9= SIAFASTTELE_EJBEKRÄFT	- 9-10	
			                    10= SIAFASTTELE_EJANSLUTEN	
			                    11= GSM_SAKNASINI	
			                    12= GSM_SAKNAStarSVAR
			                    13= GSM_SAKNAStarKEY
			                    14= GSM_SAKNAStarsSVAR
			                    15= GSM_SAKNAStarsnKEY	
			                    16= {CSD_KORTKOPPLAD}	
			                    17= GSM_UNKNWN		- 17-25
			                    18= GSM_BUSY
			                    19= GSM_NOAN
			                    20= GSM_BLACKLIST
			                    21= GSM_FTNUM
			                    22= GSM_NORESP
			                    23= GSM_DENIED
			                    24= GSM_NOCAR
			                    25= GSM_WRCAR	
			                    26= SIAGSM_EJBEKRÄFT 	- 26-27	
			                    27= SIAGSM_EJANSLUTEN	
			                    28= GSM_TELE_BNEJA	
			                    29= GSM_TELE_SNRKNTRD	
			                    30= GSM_TELE_EJSVAR	
			                    31= GSM_TELE_UPTAR	
			                    32= GSM_TELE_USLUTAT	
			                    33= IP_AVSTERV		- 33-34	
			                    34= IP_IDNOK	
 */			
            	string s = "";
            	    	
        		s= s+ "[" + inP[i] + "]";
            	 
	            
	             // The ranges are disjoint, so at most one label is added; codes 0, 11 to 16, 28
	             // to 32 and above 34 get only the bracketed number. For 19 the result is "[19]tel
	             // gsm id:19". The non-short-circuit & evaluates both comparisons but gives the
	             // same result as &&.
	             if(inP[i]>= 1 & inP[i]<= 8)
	            {  
	             s = s +  "FastTele id:"+ inP[i];
	            }
	             
              if(inP[i]>= 9 & inP[i]<=10)
	            { 	s = s +  "Sia fasttele id:"+ inP[i];
	            }
	             
              if(inP[i]>=17 & inP[i]<=25)
	            { 	s = s +  "tel gsm id:"+ inP[i];
	            }
	             
              if(inP[i]>=26 & inP[i]<=27)
	            { 	s = s +  "Sia gsm id:"+ inP[i];
	            }
	             
              if(inP[i]>=33 & inP[i]<=34)
	            { 	s = s +  "IP id:"+ inP[i];
	            }
                return (s);
           }
            
            /// <summary>
            /// Reads six bytes in reverse order: j fills the last field of the output and j + 5 the
            /// two year digits after "20", so the output runs from j + 5 down to j.
            /// </summary>
            public string deDatumTid(int j) {
                string s;
                // Every field goes through deNum00, so a byte of 5 prints as 05; a byte of 100 or
                // more prints three digits and lengthens the string.
                s = "20" + deNum00(j+5) + "-" + deNum00(j+4) + "-" + deNum00(j+3) + " " + deNum00(j+2) + ":" + deNum00(j+1) + ":" + deNum00(j);
                return (s);
            }

            // hämta event typ för skall användas i hbr log 
            public int getHändelseTyp() {
                // Walks the same header as Decode to the event code byte and returns it as an int;
                // unlike Decode it does not copy the marker block into kvitteringskod.
                int j = 0;
                int i, k;
                bool ok;
                ok = true;
                // Only first bytes 0x01, 0x81 and 0x82 are accepted; any other packet returns 0,
                // the same value as an accepted packet whose code byte is 0.
                if (inP[0] == 0x01) ok = false;
                if (inP[0] == 0x81) ok = false;
                if (inP[0] == 0x82) ok = false;
                if (ok == true) return (0);
                j++;
                i = inP[1];
                i = inP[2];
                j += 2;
                // hämta mac addressen
                k = 0;
                // Scans indices 4 to 19 from the top down, overwriting k on each match, so k ends
                // as the offset of the lowest-index 0x02 byte, or 0 if there is none.
                for (i = 16; i > 0; i--) {
                    if (inP[j + i] == 0x02) k = i;
                }
                // addera till pekaren
                j +=  k + 1;
                // After the jump, j sits on the byte after the 0x02 (or at index 4 if none was
                // found); this skips that byte, then the two-byte field that Decode reads with
                // BitConverter.
                j++;
                j += 2;
                 // An optional block starting with 0x5B is skipped as marker, six bytes and one
                 // more byte, matching Decode. Example: 0x02 at index 5 gives k = 2, j = 6, then
                 // 9; if inP[9] is 0x5B, the code is read at index 17.
                 if (inP[j] == 0x5B) {
                    j++;
                    j += 6;
                    j++;
                }

                return (inP[j]);
            }
            // hämta och konvertera data
            // använder längdbyten i paket 0
            // i,	time och datum
            //		index på mac adressen
            //		antal mac byten
            //		hämta kommandokod
            //		konvertera event in till text
            public string Decode() {
                // Unlike getHändelseTyp, Decode does not check the first byte, so every packet is
                // walked with the same header layout. The result is the packet timestamp, "H="
                // with the decimal code, then the event label and any fields, all read at fixed
                // offsets from the code byte j.
                string s = "";
                int j = 0;
                int i, k;
                i = inP[j];
                j++;
                i = inP[1];
                i = inP[2];
                j += 2;
                // hämta mac addressen
                k = 0;
                // Same top-down search as in getHändelseTyp: k becomes the offset of the
                // lowest-index 0x02 among indices 4 to 19, or 0.
                for (i = 16; i > 0; i--) {
                    if (inP[j + i] == 0x02) k = i;
                }
                // addera till pekaren
                j +=  k + 1;
                i = inP[j];	// längd på addressen
                j++;
                // hämta tid och datum
                i = System.BitConverter.ToInt16(inP, j);
                // The two bytes after the length byte are read with BitConverter in machine byte
                // order and then skipped.
                j += 2;
                // With the 0x5B marker present, the next six bytes go into kvitteringskod and one
                // more byte is skipped, so j ends on the event code; without it, kvitteringskod is
                // left as it was.
                if (inP[j] == 0x5B) {
                    j++;
                    for (i = 0; i <= 5; i++)
                    {
                        this.kvitteringskod[i] = this.inP[j + i];
                    }
                    j += 6;
                    j++;
                }
                // The timestamp is the six bytes right after the code byte, so it starts at j + 1,
                // while the event fields read below start at j + 7.
                s = s + deDatumTid(j+1) + " ";
                s = s + "H=" + inP[j] + " ";

                // Each code below is tested with its own if; the branches only read inP and never
                // move j, so at most one matches.
                i = inP[j];			// läs koden

                // switch without break is not allowed in C#, instead use if else
                if (inP[j] == 0x01) {
                    s += "Tillkoppling :"; //0x01;
                    s += deAnv(j + 7);
                    s += deOmr0(j + 8);
                   
                }
                if(inP[j]== 0x02)
                {
                    s += "Frånkoppling :";//0x02:
                    s += deAnv(j + 7);
                    s += deOmr0(j + 8);
                   
                }
                // Codes 0x03 and 0x04 decode the byte at j + 8 twice, once as a section code and
                // once in the deLarm form, and read the mask at j + 9 both inside deSektion and
                // through deByte.
                if(inP[j]== 0x03)
                {
                    s += "Automatiskt bortkopplad sektion UC :"; //0x03:
                    s += deSektion(j + 8);
                    s += deLarm(j + 8);
                    s += "ingång :" + deByte(j + 9);
                    s += deText(j + 16, 16);
                    
                }
                if(inP[j]==0x04)
                {         
                    s += "Larm UC :"; //0x04: 
                    s += deSektion(j + 8);
                    s += deLarm(j + 8);
                    s=s + "ingång :" + deByte(j + 9);
                    // Code 0x04 takes 8 text bytes from j + 16, where 0x03 takes 16.
                    s += deText(j + 16, 8);
                    s += deOmr1(j + 32);
                   
                }
                if(inP[j]==0x05)
                {          
                    s += "Ny anv :"; //0x05:
                     // The new number is at j + 12 and its creator at j + 7.
                     s = s + "nytt nummer:" + inP[(j + 12)] + " skapad av:" + inP[j + 7];
                  
                }
                // Here the user byte is at j + 7 and the section code at j + 14, so deSektion also
                // reads j + 15 as the input mask; the text still starts at j + 16.
                if(inP[j]==0x06)
                {
                    s += "Manuell bortkoppling av sektion :"; //0x06: 
                    s=s+"Användare:" + inP[(j+7)] + " ";//anv
                    s += deSektion(j + 14);
                    s += deText(j + 16, 16);
                    s += deOmr1(j + 32);
                   
                }
                if(inP[j]==0x07)
                {
                    s += "Manuell tillkoppling av sektion :"; //0x07:
                    s=s+"Användare:" + inP[(j+7)] + " ";// anv
                    s += deSektion(j + 14);
                    s += deOmr1(j + 32);
                   
                }
                if(inP[j]==0x08)
                {
                    s += "Tillkoppling med ingång :"; //0x08: 
                    s=s+"Ingång:" + inP[(j+7)] + " ";
                    s += deOmr1(j + 8);
                   
                }
                if(inP[j]==0x09)
                {
                    s += "Frånkoppling med ingång :"; //0x09:
                    s=s+"Ingång:" + inP[(j+7)] + " ";
                    s += deOmr1(j + 8);
                  
                }
                if(inP[j]==0x0A)
                {
                    s += "Tillkoppling med klocka :"; //0x0a:
                    s=s+"Klocka:" + inP[(j+7)] + " ";
                    s += deOmr0(j + 8);
                   
                }
                if(inP[j]==0x0B)
                {
                    s += "Frånkoppling med klocka :"; //0x0b:
                    s=s+"Klocka:" + inP[(j+7)] + " ";
                    s += deOmr0(j + 8);
                    
                }
                if(inP[j]==0x0C)
                {
                    s += "Fördröjd tillkoppling :"; //0x0c: 
                    s += deOmr1(j + 8);
                   
                }				
                // UC communication faults use the deLUC layout and MP faults use the deLMP layout,
                // both on the byte at j + 8.
                if(inP[j]==0x0D)
                {
                    s += "Kommunikationsfel UC :"; //0x0d:
                    s += deLUC(j + 8);
                 
                }
                if(inP[j]==0x0E)
                {
                    s += "Kommunikationsfel UC Återställd :"; //0x0e:
                    s += deLUC(j + 8);
                }
                if(inP[j]==0x0F)
                {       
                    s += "Kommunikationsfel MP :"; //0x0f: 
                    s += deLMP(j + 8);
                }
                if(inP[j]==0x10)
                {                              
                    s += "Kommunikationsfel MP Återställd :"; //0x10: 
                    s += deLMP(j + 8);
                }
                // Technical alarms read three consecutive bytes: the address at j + 8, the fault
                // flags at j + 9 and the selector bit at j + 10.
                if(inP[j]==0x11)
                {
                    s += "Tekniskt larm :"; //0x11: 
                    s += deLE(j + 8);
                    s += deTLarm(j + 9);
                    s += deMPUC(j + 10);
                }			
                if(inP[j]==0x12)
                {
                    s += "Tekniskt larm Återställd :"; //0x12:
                    s += deLE(j + 8);
                    s += deTLarm(j + 9);
                    s += deMPUC(j + 10);
                }			
                if(inP[j]==0x13)
                {
                    s += "Systemstart :"; //0x13:
                }				
                if(inP[j]==0x14)
                {
                    s += "Sommar/Vintertid :";// 0x14:
                }				
                if(inP[j]==0x15)
                {
                     s += "Programmering Lokal :"; //0x15:
                }			
                if(inP[j]==0x16)
                {
                    s += "Programmering fjärr :"; // 0x16:
                }			
                // Date and time here go through deNum, so unlike deDatumTid nothing is
                // zero-padded; the fields again run from j + 13 down to j + 8.
                if(inP[j]==0x17)
                {
                    s += "Tidsinställning :";// 0x17:
                     s += deAnv(j + 7);
                     s = s + "ÅMD=" + deNum(j + 13) + "-" + deNum(j + 12) + "-" + deNum(j + 11);
                     s = s + "Tid=" + deNum(j + 10) + ":" + deNum(j + 9) + "-" + deNum(j + 8) + " ";
                     
                }				
                // Both 0x18 and 0x19 pass the byte at j + 7 to deÖverföringsfel.
                if(inP[j]==0x18)
                {
                    s += "Lyckad larmöverföring :"; // 0x18: // 0-18 se fel tabell.  
                    s += deÖverföringsfel(j + 7);
                    
                }				
                if(inP[j]==0x19)
                {
                    s += "Misslyckad larmöverföring :"; //0x19: // 0-19 se fel tabell.  
                    s += deÖverföringsfel(j + 7);
                    
                }				
                if(inP[j]==0x1A)
                {
                    s += "Köpt tid till Klocka :"; // 0x1a:
                    s +=deAnv(j + 7);
                    s += deNum(j + 8);
                }				
                if(inP[j] == 0x1B)
                {
                             s += "Köpa tid :" ;// 0x1b:
                     s += deAnv(j + 7);
                     s += deOmr0(j + 8);
                }				
                if(inP[j] == 0x1C)
                {
                              s += "Felaktig kod :";// 0x1c:
                }				
                if(inP[j] == 0x1D)
                {
                             s += "Ingen linjekontakt multicom adr1 :";// 0x1d:
                }				
                if(inP[j] == 0x1E)
                {
                             s += "Linjekontakt multicom adr1 :";// 0x1e:
                }				
                if(inP[j]== 0x1F) {
                              s += "Ingen linjekontakt multicom adr2 :";// part 1f
                }					
                if(inP[j] == 0x20){
                              s += "Linjekontakt multicom adr2 :";// part 20
                }					// inte i KD
                if(inP[j] == 0x21) {
                              s += "Ingen kontakt multicomenhet :";// part 21
                }					// inte i KD
                if(inP[j] == 0x22) {
                              s += "Kontakt multicomenhet :";// part 22
                }
                if(inP[j] == 0x23){
                    s += "Programmering har utförts :";// 0x23:
                }
                if(inP[j] == 0x24) {
                    s += "Kalender ändrad :";// 0x24:
                    s += deAnv(j + 7);
                }	
                if(inP[j] == 0x25){
                    s += "Test :";// 0x25:
                }
                if(inP[j]== 0x27){
                    s += "Linjefel FEL :";//0x27:
                    s += deNum(j + 7);
                }
                if(inP[j]==0x28){
                    s += "linjefel OK :";//0x28:
                    s += deNum(j + 7);
                }
                if(inP[j] == 0x29){
                   s += "Start av utskrift :";// 0x29:
                }					// inte i KD
                // Codes 0x2B, 0x2C, 0x2E and 0x2F, and 0x32 to 0x39 below, use deSektion at j + 8
                // and 16 text bytes from j + 16; of these, only 0x36 to 0x39 also add the user
                // byte at j + 7.
                if(inP[j] == 0x2B){
                    s += "Automatisk bortkopplad sektion MP :"; // 0x2b:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    s += deOmr0(j + 32);
                }
                if(inP[j]==0x2C){
                    s += "Larm MP :";//0x2c:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    s += deOmr0(j + 32);
                }
                if(inP[j] == 0x2D){
                    s += "Data uppdaterat (Ny data till RAM) :";// 0x2d:
                }					// inte i KD
                if(inP[j] == 0x2E){
                   s += "Manuell bortkoppling av sektion MP :";// 0x2e:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    s += deOmr1(j + 32);
                }
                if(inP[j]==0x2F){
                    s += "Manuell tillkoppling av sektion MP :";// 0x2f:
                    
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    s += deOmr1(j + 32);
                }
                if(inP[j] == 0x32) {
                   s += "Larm kvitterat UC från PC :";// 0x32:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                }
                if(inP[j] == 0x33){
                    s += "Larm kvitterat MP från PC :";//0x33:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                }
                if(inP[j] == 0x34){
                              s += "Sab kvitterat UC från PC :";// 0x34:
                    
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                }
                if(inP[j] == 0x35) {
                    
                    s += "Sab kvitterat MP från PC :";// 0x35:
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                }
                if(inP[j] == 0x36) {
                    s += "Larm kvitterat UC från användare :";// 0x36:
                    s += deAnv(j + 7);
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    
                }
                if(inP[j] == 0x37) {
                    
                    s += "Larm kvitterat MP från användare :";// 0x37:
                    s += deAnv(j + 7);
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    
                    
                }
                if(inP[j] == 0x38) {
                              s += "Sab kvitterat UC från användare :";// 0x38:
                    
                    s += deAnv(j + 7);
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                }
                if(inP[j] == 0x39) {
                    s += "Sab kvitterat MP från användare :"; // 0x39:
                    s += deAnv(j + 7);
                    s += deSektion(j + 8);
                    s += deText(j + 16, 16);
                    
                }
                if(inP[j] == 0x3C){
                    s += "Länk från :";// 0x3c:
                    s += deOmr0(j + 8);
                }
                if(inP[j]==0x3D){
                    s += "Länk till :";// 0x3d:
                    s += deOmr0(j + 8);
                }
                // Line and UC are printed raw from j + 9 and j + 8, without the 1-based bit
                // arithmetic of deLUC.
                if(inP[j] == 0x3E){
                    s += "PS-fel :";//0x3e:
                    
                    s += "Linje=";
                    s += deNum(j + 9);
                    s += " UC=";
                    s += deNum(j + 8);
                }
                if(inP[j] == 0x40) {
                    
                    s += "Tekniskt Larm :";// 0x40:
                    s += deTLarm(j + 8);
                }
                if(inP[j] == 0x41) {
                    s += "Tekniskt Larm Återställning :";// 0x41:
                    s += deTLarm(j + 8);
                    
                    
                }
                if(inP[j] == 0x42){ 
                    s += "MP stopp :";// 0x42:
                }
                // The removed user is read at j + 12 and the remover at j + 7, both through deAnv.
                if(inP[j]== 0x43) {
                    s += "Användare raderad :";
                    s += deAnv(j + 12);
                    s += " raderadAV :";
                    s += deAnv(j + 7);
                    
                }
                // 0xFF adds a label only, with no data fields.
                if(inP[j] == 0xFF){
                    s += " 255:HeartBeat :"; // 0xff:
                }
                
                
                // Codes with no branch, such as 0x26, 0x2A, 0x30, 0x31, 0x3A, 0x3B, 0x3F and 0x44
                // to 0xFE, return just the timestamp and the H= part.
                return (s);
            }

            // hämta och konvertera data, hex värden
            public string DecodeHex() {
                // Renders bytes as lowercase hex pairs, each followed by a space, starting at
                // index 0 so the header bytes are included.
                string s = "";
                int i = 0;
                byte j = 0;
            // The count is the big-endian length at bytes 1 and 2; a value above inP.Length (inL +
            // 100) makes the loop throw IndexOutOfRangeException.
            int k = inP[1] * 256 + inP[2];
            for (i = 0; i < k; i++) {
                    j = (byte)(inP[i] >> 4);
                    // For nibbles above 9, adding 0x37 + 0x20 = 0x57 maps 10 to 'a' (0x61);
                    // smaller nibbles add 0x30, so 0 maps to '0'. A byte of 0xAB therefore gives
                    // "ab ".
                    s += (char)(j > 9 ? j + 0x37 + 0x20 : j + 0x30);
                    j = (byte)(inP[i] & 0x0f);
                    s += (char)(j > 9 ? j + 0x37 + 0x20 : j + 0x30);
                    s += " ";
                }
                return(s);
            }
        }
}
