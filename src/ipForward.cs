/*
 * Relays every packet to one fixed remote address, opening one TCP connection per packet.
 * AddPacket puts each packet into every instance's queue, and each instance's thread sends them in
 * order. A packet is sent as 0x81, then the packet's bytes after its first, then 0x04, and 0x06 is
 * expected back. A failed send is retried every 60 s until it succeeds or kö.KörTrådar turns
 * false, so an unreachable target holds back only its own queue.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace IPLogg01
{
  class ipForward
  {
    string tillIP;
    int tillPort;

    public static void startaNy(string tIP, int tPort)
    {
      new ipForward(tIP, tPort);
    }

    /// <summary>
    /// Registry of forwarders; every instance in it gets a copy of each packet.
    /// </summary>
    public static HashSet<ipForward> ipHashSet = new HashSet<ipForward>();

    enKö<Paket2> ipForwardKö = new enKö<Paket2>();


    public ipForward(string tIP, int tPort)
    {
      lock (ipHashSet) ipHashSet.Add(this);

      tillIP = tIP;
      tillPort = tPort;
      Thread gfT = new Thread(forwardTråd);
      gfT.Start();

    }
    public void remove()
    {
      lock (ipHashSet) ipHashSet.Remove(this);
    }
    //------------------------------------------------------------------------
    public static void AddPacket(Paket2 pk2)
    {
      lock (ipHashSet)
      {
        foreach (ipForward x in ipHashSet)
        {
          x.ipForwardKö.Skriv(pk2);
          // Same cap as getServer: above 10000 queued packets one is read off and discarded.
          if (x.ipForwardKö.Antal > 10000)
          {
            x.ipForwardKö.Läs();
          }
          Console.WriteLine("paket forwardat "+ x.tillIP +" "+ x.tillPort.ToString());

        }
      }
    }
    //------------------------------------------------------------------------
    public void forwardTråd()
    {



      while (kö.KörTrådar)
      {
        while (ipForwardKö.Antal > 0)
        {
          int stop = 0;
          Paket2 pk = ipForwardKö.Läs();
          // A packet counts as sent only when skickaPaket returns a positive value; at shutdown
          // the packet being retried is dropped.
          while ((kö.KörTrådar) && (stop <= 0))
          {
            stop = skickaPaket(pk);
            if (stop <= 0) Thread.Sleep(60000);
          }
          Thread.Sleep(10);
        }
        Thread.Sleep(200);
      }
      remove();
    }
    //------------------------------------------------------------------------
    int skickaPaket(Paket2 pk2)
    {
      // Returns 1 when 0x06 comes back, -1 when the connection fails, -2 when there is no answer
      // within about 2 s, -3 for any other answer and -4 on an IO error.
      TcpClient tc;
      byte[] b1 = new byte[1];
      try
      {
        tc = new TcpClient(tillIP, tillPort);
        Console.WriteLine("++++ forward kontakt med " + tillIP +":"+ tillPort.ToString());
      }
      catch (SocketException)
      {
        Console.WriteLine("!!!! Ingen forward kontakt med "+ tillIP +":"+ tillPort.ToString());
        return -1;
      }
      NetworkStream ns = tc.GetStream();

      try
      {
        //skicka 0x81
        b1[0] = 0x81;
        ns.Write(b1, 0, 1);

        //skicka rest
        ns.Write(pk2.inP, 1, pk2.GetLängd()-1);
        ns.Flush();

        //skicka 0x04
        b1[0] = 0x04;
        ns.Write(b1, 0, 1);
        ns.Flush();


        //Vänta på ACK
        int timeOut = 0;
        while (!ns.DataAvailable)
        {
          Thread.Sleep(10);
          timeOut = timeOut + 10;
          if (timeOut > 2000)
          {
            Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! forward svarar inte");
            ns.Close();
            tc.Close();
            return -2;
          }
        }
        ns.Read(b1, 0, 1);
        if (b1[0] != 6)
        {
          Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! forward kvitterar fel");
          ns.Close();
          tc.Close();
          return -3;
        }
      }
      catch (IOException)
      {
        Console.WriteLine("!!!! forward avbruten med " + tillIP + ":" + tillPort.ToString());
        ns.Close();
        tc.Close();
        return -4;
      }

      Thread.Sleep(10);
      ns.Close();
      tc.Close();
      return 1;
    }

  }
}
