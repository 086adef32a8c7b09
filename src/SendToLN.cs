using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace IPLogg01
{
  class SendToLN
  {
    /// <summary>
    /// Sends one fixed 8-byte frame on a new connection: 6 bytes followed by a 16-bit additive
    /// checksum, high byte first. Example: 2+22+8+117+48+49 = 246 gives bytes 0x00, 0xF6.
    /// </summary>
    public static void send(string ip, int port)
      {
        TcpClient tc;
        Byte[] lsvarBuffer = new Byte[100];
        try
        {
          tc = new TcpClient(ip, port);
        }
        catch (SocketException)
        {
          Console.WriteLine("!!!! Ingen kontakt med " + ip + ":" + port.ToString());
          return;
        }
        NetworkStream ns = tc.GetStream();
        lsvarBuffer[0] = 2;
        lsvarBuffer[1] = 22;
        lsvarBuffer[2] = 8;
        lsvarBuffer[3] = 117;
        lsvarBuffer[4] = 48;
        lsvarBuffer[5] = 49;
        byte nr;
        uint crc = 0;
        // 2 Beräkna och lägg till CRC (MSB först)
        for (nr = 0; nr < 6; nr++)
        {
          crc = crc + lsvarBuffer[nr];
        }
        lsvarBuffer[7] = (byte)(crc & 0xFF);
        lsvarBuffer[6] = (byte)((crc >> 8) & 0xFF);

        try
        {
          ns.Write(lsvarBuffer,0, 8);
        }
        catch (IOException)
        {
          Console.WriteLine("!!!! Avbruten kontakt med " + ip + ":" + port.ToString());
        }
        // Logs the first 13 buffer bytes, although only 8 are sent.
        for (int i = 0; i < 13; i++)
        {
          Console.Write("c[" + i.ToString() + "]" + lsvarBuffer[i].ToString() + " ");
        }
        Console.WriteLine();

        //Fastnar om man läser för fort efter writeavslutade
        //Backar inte av var man stannar
        //Det kan bero på att detta läser innan server hunnit kvittera. Tillförlitlighet uppnås!
        Thread.Sleep(100);


        ns.Flush();
        Thread.Sleep(100);
        ns.Close();
        tc.Close();
      }
    /// <summary>
    /// Overwrites the last two of the l bytes with the sum of bytes 0..l-3, high byte first. b
    /// needs at least 13 bytes for the log loop.
    /// </summary>
    private static void sendBytes(string ip, int port, byte[] b, int l)
    {
      TcpClient tc;
      try
      {
        tc = new TcpClient(ip, port);
      }
      catch (SocketException)
      {
        Console.WriteLine("!!!! Ingen kontakt med " + ip + ":" + port.ToString());
        return;
      }
      NetworkStream ns = tc.GetStream();
      byte nr;
      uint crc = 0;
      // 2 Beräkna och lägg till CRC (MSB först)
      for (nr = 0; nr < l-2; nr++)
      {
        crc = crc + b[nr];
      }
      b[l-1] = (byte)(crc & 0xFF);
      b[l-2] = (byte)((crc >> 8) & 0xFF);

      try
      {
        ns.Write(b, 0, l);
      }
      catch (IOException)
      {
        Console.WriteLine("!!!! Avbruten kontakt med " + ip + ":" + port.ToString());
      }
      for (int i = 0; i < 13; i++)
      {
        Console.Write("c[" + i.ToString() + "]" + b[i].ToString() + " ");
      }
      Console.WriteLine();

      //Fastnar om man läser för fort efter writeavslutade
      //Backar inte av var man stannar
      //Det kan bero på att detta läser innan server hunnit kvittera. Tillförlitlighet uppnås!
      Thread.Sleep(100);


      ns.Flush();
      Thread.Sleep(100);
      ns.Close();
      tc.Close();
    }
    public static void sendFrågaTF(string ip, int port)
    {
      // Frame length 6: four bytes plus checksum. Example: 2+22+6+119 = 149 gives 0x00, 0x95.
      byte[] b = new byte[100];
      //bfTrinn 2(02), längd 22(16), 6, FrågaTF (77)
      b[0] = 2;
      b[1] = 22;
      b[2] = 6;
      b[3] = 119;
      sendBytes(ip, port, b, 6);
    }
    public static void sendFrågaLarm(string ip, int port)
    {
      byte[] b = new byte[100];
      //bfTrinn 2(02), längd 22(16), 6, FrågaLarm (78)
      b[0] = 2;
      b[1] = 22;
      b[2] = 6;
      b[3] = 120;
      sendBytes(ip, port, b, 6);
    }
    public static void sendFrågaOkvitterade(string ip, int port)
    {
      byte[] b = new byte[100];
      //bfTrinn 2(02), längd 22(16), 6, Fråga okvitterade (80)
      b[0] = 2;
      b[1] = 22;
      b[2] = 6;
      b[3] = 128;
      sendBytes(ip, port, b, 6);
    }
    public static void sendFrånkoppla1(string ip, int port)
    {
      byte[] b = new byte[100];
      //bfTrinn 2(02), längd 22(16), 8, Frånkoppla(75), Alla CA ('0'), Alla grupp1 ('1')
      b[0] = 2;
      b[1] = 22;
      b[2] = 8;
      b[3] = 117;
      b[4] = 48;
      b[5] = 49;
      sendBytes(ip, port, b, 8);
    }
  }
}
