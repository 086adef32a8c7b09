/*
 * Polls a remote getServer every 10 s from its own thread to fetch the packets queued there. Each
 * round connects, sends 0xc0, waits for 16 bytes and then sends the 16-byte id. It then reads
 * packets that begin with 0x82 and carry a big-endian total length, until the peer sends 0x04,
 * which is answered with 0x06. Received packets go to kö.GlobalKlisterKö.frånOneConnection, the
 * same queue that incoming connections use.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace IPLogg01
{
  class getClient
  {
    /// <summary>
    /// Registry of running clients; each adds itself in the constructor and removes itself when its
    /// thread ends.
    /// </summary>
    public static HashSet<getClient> ipHashSet = new HashSet<getClient>();


    string tillIP;
    int tillPort;
    byte[] IDbytes;


    public getClient(string tIP, int tPort, byte[] id16)
    {
      // With an id shorter than 16 bytes the object is neither registered nor started.
      if (id16.Length < 16) return;
      // Copies the id, so later changes to the caller's array do not change what is sent.
      IDbytes = new byte[16];
      for (int i = 0; i < 16; i++)
      {
        IDbytes[i] = id16[i];
      }

      ipHashSet.Add(this);

      tillIP = tIP;
      tillPort = tPort;
      Thread gfT = new Thread(getClientTråd);
      gfT.Start();

    }
    //------------------------------------------------------------------------
    public void remove()
    {
      ipHashSet.Remove(this);
    }
    //------------------------------------------------------------------------
    public void getClientTråd()
    {

      Console.WriteLine("getClient startad... ");
      while (kö.KörTrådar)
      {

        // Rounds are skipped while allowOneConection is false, but the 10 s wait still runs.
        if (kö.allowOneConection)
        {
          kopplaUppOchHämta();
        }

        Thread.Sleep(10000);
        
      }
      remove();
    }
    //------------------------------------------------------------------------
    public int kopplaUppOchHämta()
    {
      // Returns -1 when the connection fails and -2 when the 16 bytes do not arrive within about 2
      // s. Every other path, including later timeouts and IO errors, returns 1.
      TcpClient tc;
      byte[] b1 = new byte[1];
      byte[] b16 = new byte[16];
      try
      {
        tc = new TcpClient(tillIP, tillPort);
        Console.WriteLine("++++ getClient kontakt med " + tillIP + ":" + tillPort.ToString());
      }
      catch (SocketException)
      {
        Console.WriteLine("!!!! Ingen getClient kontakt med " + tillIP + ":" + tillPort.ToString());
        return -1;
      }
      NetworkStream ns = tc.GetStream();

      try
      {
        //skicka 0xc0
        b1[0] = 0xc0;
        ns.Write(b1, 0, 1);
        ns.Flush();

        // Collects exactly 16 bytes before the id goes out, resetting the timeout on each byte
        // received.
        int f = 16;
        int pl = 0;
        int timeOut = 0;
        int fakta = 0;
        while (f > 0)
        {
          if (ns.DataAvailable)
          {
            fakta = ns.Read(b16, pl, f);
          }
          else
          {
            fakta = 0;
          }
          if (fakta > 0) timeOut = 0;
          pl = pl + fakta;
          f = f - fakta;
          if (fakta == 0)
          {
            Thread.Sleep(10);
          }
          timeOut = timeOut + 10;
          if (timeOut > 2000)
          {
            Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! GetClient Timeout ingen AES");
            ns.Close();
            tc.Close();
            return -2;
          }
        }
        ns.Write(IDbytes, 0, 16);
        ns.Flush();
        byte[] recvBuffer = new byte[1024];

        while (!ns.DataAvailable)
        {
          Thread.Sleep(10);
          timeOut = timeOut + 10;
          if (timeOut > 3000)
          {
            Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! getClient får inte första byten första händelsen");
            goto last;
          }
        }
        int bytesRead = ns.Read(recvBuffer, 0, 1);
        timeOut = 0;

        // Handles the byte in recvBuffer[0]: 0x04 ends with the 0x06 reply, any byte other than
        // 0x82 ends without a reply, and 0x82 starts a packet.
        while (timeOut < 5000)
        {
          if (recvBuffer[0] == 4)
          {
            b1[0] = 6;
            ns.Write(b1, 0, 1);
            ns.Flush();
            Console.WriteLine("getClient kvitterar");
            break;
          }
          if (recvBuffer[0] != 0x82) break;


          if (recvBuffer[0] == 0x82)
          {
            //kör outlesning
            f = 2;
            // Fills bytes 1 and 2, the length, which counts every byte from the 0x82 on.
            pl = 1;
            while (f > 0)
            {
              if (ns.DataAvailable)
              {
                bytesRead = ns.Read(recvBuffer, pl, f);
              }
              else
              {
                bytesRead = 0;
              }
              if (bytesRead > 0) timeOut = 0;
              pl = pl + bytesRead;
              f = f - bytesRead;
              if (bytesRead == 0)
              {
                Thread.Sleep(10);
              }
              timeOut = timeOut + 10;
              if (timeOut > 2000)
              {
                Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! GetClient Timeout första byte i paket");
                goto last;
              }
            }
            int längd = recvBuffer[1] * 256 + recvBuffer[2];
            Console.WriteLine(" GetClientLängd:" + längd.ToString());
            // Packets over 1000 bytes would not fit the 1024-byte buffer; the session ends without
            // an acknowledgement.
            if (längd > 1000)
            {
              Console.WriteLine("!!! GetClient paket slängt längd=" + längd.ToString());
              goto last;
            }

            f = längd - 3;
            pl = 3;
            while (f > 0)
            {
              if (ns.DataAvailable)
              {
                bytesRead = ns.Read(recvBuffer, pl, f);
              }
              else
              {
                bytesRead = 0;
              }
              if (bytesRead > 0) timeOut = 0;
              pl = pl + bytesRead;
              f = f - bytesRead;
              if (bytesRead == 0)
              {

                Thread.Sleep(10);

              }
              timeOut = timeOut + 10;
              if (timeOut > 2000)
              {
                Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! GetClient Timeout pakethämtning");
                goto last;
              }
            }

            //Paketet är mottaget
            Console.WriteLine("********************************************************getClient");
            Paket2 pk = new Paket2(recvBuffer, längd);
            Console.WriteLine(pk.Decode());
            kö.GlobalKlisterKö.frånOneConnection.Skriv(pk);
            Console.WriteLine(pk.DecodeHex());
            Console.WriteLine("********************************************************/getClient");

          }

          // Then waits up to 2 s for the first byte of the next packet or for the closing 0x04.
          while (!ns.DataAvailable)
          {
            Thread.Sleep(10);
            timeOut = timeOut + 10;
            if (timeOut > 2000)
            {
              Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! getClient får inte första byten i händelsepaket");
              goto last;
            }
          }
          bytesRead = ns.Read(recvBuffer, 0, 1);
          timeOut = 0;

        }
      }
      catch (IOException)
      {
        Console.WriteLine("!!!! getClient avbruten med " + tillIP + ":" + tillPort.ToString());
      }


    // Every path after a successful connect ends here, except the -2 timeout.
    last:
      Thread.Sleep(10);
      ns.Close();
      tc.Close();
      Console.WriteLine("GetClient avslutad");
      return 1;
    }
  }
}
