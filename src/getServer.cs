/*
 * Keeps, per 16-byte id, a queue of packets that a remote getClient can fetch. AddPacket copies
 * each packet into the queue of every instance whose six-byte filter matches the packet's
 * kvitteringskod, where a filter byte of 42 matches any byte. findGetServer picks the instance for
 * an id received by OneConnection, and skickaEnHändelse sends one queued packet at a time. Every
 * use of the registry locks ipHashSet.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

namespace IPLogg01
{
  class getServer
  {
    public byte[] IDbytes;
    public byte[] kvitteringFilter = new byte[6];



    public static HashSet<getServer> ipHashSet = new HashSet<getServer>();

    enKö<Paket2> getServerKö = new enKö<Paket2>();


    public getServer(byte[] id16, string kf6)
    {
      // With a short id or filter the object stays unregistered, so findGetServer never returns
      // it.
      if (id16.Length < 16) return;
      if (kf6.Length < 6) return;
      IDbytes = new byte[16];
      for (int i = 0; i < 16; i++)
      {
        IDbytes[i] = id16[i];
      }
      kvitteringFilter = new byte[6];
      for (int i = 0; i < 6; i++)
      {
        // Each char is cast to byte, keeping only its low 8 bits.
        kvitteringFilter[i] = (byte)(kf6[i]);
        
      }
        lock (ipHashSet) ipHashSet.Add(this);

    }

    //------------------------------------------------------------------------
    public static void AddPacket(Paket2 pk2)
    {
      lock (ipHashSet)
      {
        foreach (getServer x in ipHashSet)
        {
          bool matchar = true;
          for (int i = 0; i <= 5; i++)
          {
            if ((x.kvitteringFilter[i] != 42) && (x.kvitteringFilter[i] != pk2.kvitteringskod[i]))
            {
              matchar = false;
            }
          }
          if (matchar)
          {
            x.getServerKö.Skriv(pk2);
            // Caps the queue: once a write takes the count above 10000, one packet is read off and
            // discarded.
            if (x.getServerKö.Antal > 10000)
            {
              x.getServerKö.Läs();
            }
            Console.WriteLine("paket lagrat i getServer ");
          }
          if (!matchar)
          {
            Console.WriteLine("paket lagras inte i getServer ");
          }
        }
      }
    }
    //------------------------------------------------------------------------
    public static void getServerAllRemove()
    {

      lock (ipHashSet)
      {
        foreach (getServer x in new List<getServer>(ipHashSet))
        {
          ipHashSet.Remove(x);
        }
      }
    }
    //------------------------------------------------------------------------
    public static getServer findGetServer(byte[] AEShej, byte[] id16)
    {

      lock (ipHashSet)
      {
        // An instance that has queued packets wins over empty ones with the same id. Only when
        // none has packets is the first empty match returned, and the caller then sends just the
        // closing 0x04.
        foreach (getServer x in ipHashSet)
        {
          if (x.getServerKö.Antal > 0)
          {
            bool matchat = true;
            for (int i = 0; i < 16; i++)
            {
              if (id16[i] != x.IDbytes[i]) matchat = false;
            }
            if (matchat)
            {
              return x;
            }
          }
        }
        //Non charging getserver
        foreach (getServer x in ipHashSet)
        {
          bool matchat = true;
          for (int i = 0; i < 16; i++)
          {
            if (id16[i] != x.IDbytes[i]) matchat = false;
          }
          if (matchat)
          {
            return x;
          }
        }
        return null;
      }
    }
    //------------------------------------------------------------------------
    public int skickaEnHändelse(NetworkStream ns)
    {
      // Returning 0 on an empty queue ends the caller's sending loop; a sent packet returns 1.
      if (getServerKö.Antal == 0) return 0;

      Paket2 pk = getServerKö.Läs();
      byte[] b1 = new byte[1];
      //skicka 0x82
      b1[0] = 0x82;

      // The first byte always goes out as 0x82, followed by the stored packet from byte 1 up to
      // GetLängd.
      ns.Write(b1, 0, 1);

      //skicka rest
      ns.Write(pk.inP, 1, pk.GetLängd() - 1);
      ns.Flush();

      return 1;
    }
  }
}
