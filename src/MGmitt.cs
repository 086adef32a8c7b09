/*
 * Stores each packet taken from a global queue as a record in a post file, links it into two
 * chains, and passes packets on to the registered views. startaMitt creates the single instance,
 * initialises MGCA and opens the file. It then drains packets already queued and starts a thread
 * running Tick. A record joins the "all" chain when its event type is not 255, and the alarm chain
 * when its type is 4, 54 or 28; the instance fields hold the tail of each chain. Tick answers new
 * view requests by scanning the file backwards, then stores fresh queue packets and pushes each
 * accepted one live to the views.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace IPLogg01
{
  //---------------------------------------------------------------------------
  class MGmitt
  {
    /// <summary>
    /// The single instance created by startaMitt; both the start-up drain and the Tick thread use
    /// its chain tails.
    /// </summary>
    public static MGmitt mittMain;
    //Sedan senaste körning
    public uint pekAllaLast;
    public uint pekCALast;
    /// <summary>
    /// Post number of the newest record in the chain of event types 4, 54 and 28, with 0 again
    /// meaning empty.
    /// </summary>
    public uint pekLarmLast;

    /// <summary>
    /// One post file shared by every instance; LäsInEnFrånKö writes to it and Tick reads from it.
    /// </summary>
    private static postFil pf = new postFil();

    public static void startaMitt()
    {
      mittMain = new MGmitt();

      MGCA.init();
      pf.öppna(KundSpecifikation.hemmaKatalog + "/postFil.data");
      // Both tails restart at 0 on every start, so the first record stored after start-up gets 0
      // as its backward pointer.
      mittMain.pekAllaLast = 0;
      mittMain.pekLarmLast = 0;
      Thread.Sleep(100);
      // Packets already queued at start-up are stored here before the thread runs, so they reach
      // the file but are never pushed live to views.
      while (kö.GlobalKlisterKö.tillMitt.Antal > 0)
      {
        mittMain.LäsInEnFrånKö();
      }
      Console.WriteLine("Sista post" + mittMain.pekLarmLast.ToString());

      //Starta mittTråden
      Thread t = new Thread(mittMain.Tick);
      t.Start();
      Console.WriteLine("Startar Mitttråd");
    }
    //------------------------------------------------------------
    private uint LäsInEnFrånKö()
    {
      // Takes one packet off the queue and returns the post number that skrivNy gave its record;
      // callers check Antal first, so the queue is not empty here.
      uint sp;
      Paket2 pk = kö.GlobalKlisterKö.tillMitt.Läs();
      //CA detektion
      MGCA.behandlaNy(pk);
      // Rebuilds the whole 256-entry caFinns table after every packet, so views see a CA as soon
      // as MGCA.behandlaNy has recorded it.
      for (int caNr = 0; caNr < 256; caNr++)
      {
        AMgränssnitt.caFinns[caNr] = MGCA.finnsCA(caNr);
      }

      //Ska postfilen innehålla denna post ?
      bool storSkrivning = false;
      bool summeraPekLarm = false;
      int he = pk.getHändelseTyp();
      // Every type except 255 joins the "all" chain, and 4, 54 and 28 also join the alarm chain,
      // so one record can sit in both.
      if (he != 255)
      {
        storSkrivning = true;
      }
      if (he == 4) summeraPekLarm = true;
      if (he == 54) summeraPekLarm = true;
      if (he == 28) summeraPekLarm = true;

      postClass px1 = new postClass(pk);
      postClass px2 = new postClass();
      // The backward pointer is set before the write, so the new record is stored already pointing
      // at the old tail.
      if (storSkrivning) px1.pekAllaFöre = pekAllaLast;
      if (summeraPekLarm) px1.pekLarmFöre = pekLarmLast;

      // The returned post number becomes the forward pointer of the old tail below.
      sp = pf.skrivNy(px1);

      if (storSkrivning)
      {
        // Reads the old tail, sets its forward pointer and rewrites it in place, skipping the
        // rewrite when the tail is 0. Example: tail 17, new record 18; record 17 gets pekAllaNästa
        // 18 and pekAllaLast becomes 18.
        pf.läs(px2, pekAllaLast);
        px2.pekAllaNästa = sp;
        if (pekAllaLast != 0) pf.ändra(px2, pekAllaLast);
        pekAllaLast = sp;
      }
      if (summeraPekLarm)
      {
        // Same step for the alarm chain; px2 is reused because läs overwrites it.
        pf.läs(px2, pekLarmLast);
        px2.pekLarmNästa = sp;
        if (pekLarmLast != 0) pf.ändra(px2, pekLarmLast);
        pekLarmLast = sp;
      }
      return sp;
    }
    //--------------------------------------------------------------
    public void Tick()
    {
      // Runs until kö.KörTrådar turns false; each round serves history requests, then live
      // packets, then sleeps 100 ms.
      Console.Write("MittTråd igång");
      while (kö.KörTrådar)
      {
        #region
        List<AMgränssnitt> vyer;
        // The views are copied under the AMmängd lock, so the set can change while the loops below
        // run without holding it.
        lock (AMgränssnitt.AMmängd) vyer = new List<AMgränssnitt>(AMgränssnitt.AMmängd);
        foreach (AMgränssnitt am in vyer)
        {
          if (am.nyFörfrågning)
          {
            int antal = 0;
            // Walks post numbers downward, newest first, starting at getNextPostnr. It stops at
            // post 0 or after 4000 accepted packets; rejected records do not count toward the
            // limit.
            for (uint pos = pf.getNextPostnr(); pos != 0 & antal < 4000; pos--)
            {

              bool lägg = false;
              postClass pc = new postClass();
              pc = pf.läs(pc, pos);
              Paket2 pp2 = pc.convert();
              PaketTolk pt = new PaketTolk(pp2);
              // Decode supplies centralCAnr and the full-screen flags that the filter below uses.
              pt.Decode();
              //CA aktiv?
              if (am.caAktiv[pt.centralCAnr] == 1)
              {
                //LVU
                if (am.typ == 4 && am.caAktiv[pt.centralCAnr] == 1)
                {
                  // Type 4 views take everything when visaStatusUppdatering is set, else only
                  // event types below 112. 0xFF is then dropped unless visaHeartBeat is set. The
                  // checks run in order, so a later one overrides an earlier one.
                  if (KundSpecifikation.visaStatusUppdatering)
                  {
                    lägg = true;
                  }
                  if (!KundSpecifikation.visaStatusUppdatering && pp2.getHändelseTyp() < 112)
                  {
                    lägg = true;
                  }
                  //Heartbeat
                  if (!KundSpecifikation.visaHeartBeat && pp2.getHändelseTyp() == 0xFF)
                  {
                    lägg = false;
                  }
                }
                //7200
                if (am.typ == 1 && am.caAktiv[pt.centralCAnr] == 1)
                {
                  // Type 1 views take only event types below 112, so 0xFF is never taken.
                  if (pp2.getHändelseTyp() < 112)
                  {
                    lägg = true;
                  }
                  if (pp2.getHändelseTyp() == 0xFF)
                  {
                    lägg = false;
                  }
                }
                //Bevakning
                if (am.typ == 2 && am.caAktiv[pt.centralCAnr] == 1)
                {
                  // Type 2 views take only event types 4, 54 and 56.
                  if (pp2.getHändelseTyp() == 4)
                  {
                    lägg = true;
                  }
                  if (pp2.getHändelseTyp() == 54)
                  {
                    lägg = true;
                  }
                  if (pp2.getHändelseTyp() == 56)
                  {
                    lägg = true;
                  }
                  if (pp2.getHändelseTyp() == 0xFF)
                  {
                    lägg = false;
                  }
                }
                //Fullskarm
                if (am.typ == 100 && am.caAktiv[pt.centralCAnr] == 1)
                {
                  // Type 100 views take any packet whose decoding set the message or reset flag.
                  if (pt.fullskärmGotMessage) lägg = true;
                  if (pt.fullskärmGotReset) lägg = true;

                }

                //Filtrering bort HändelseTyp 00
                if (pp2.getHändelseTyp() == 0x00)
                {
                  // Event type 0 is dropped for every view type after the per-type checks. Views
                  // whose caAktiv entry for the packet's CA is not 1, or whose typ matches none of
                  // the checks, take nothing.
                  lägg = false;
                }
              }
              if (lägg)
              {
                // Tags the packet with the record it came from before it goes onto the view's
                // stack.
                pp2.postNummer = pos;
                am.SkrivStack(pp2);
                antal++;
              }
            }
            // The flags change only after the whole scan, so the view gets the stack as one
            // finished set.
            am.nyFörfrågning = false;
            am.stackFärdig = true;
          }
        }
        #endregion

        #region
        //Sortera in från Kö
        while (kö.GlobalKlisterKö.tillMitt.Antal > 0)
        {
          uint sp;
          // Each queued packet is stored first and then read back by its post number, so live
          // views get the same converted form as the history scan.
          sp = LäsInEnFrånKö();
          postClass pc = new postClass();
          pc = pf.läs(pc, sp);

          //Skriv till AMs
          foreach (AMgränssnitt am in vyer)
          {
            bool lägg = false;
            Paket2 pp2 = pc.convert();
            PaketTolk pt = new PaketTolk(pp2);
            pt.Decode();
            //CA aktiv?
            if (am.caAktiv[pt.centralCAnr] == 1)
            {
              //LVU
              if (am.typ == 4 && am.caAktiv[pt.centralCAnr] == 1)
              {
                if (KundSpecifikation.visaStatusUppdatering)
                {
                  lägg = true;
                }
                if (!KundSpecifikation.visaStatusUppdatering && pp2.getHändelseTyp() < 112)
                {
                  lägg = true;
                }
                //Heartbeat
                if (!KundSpecifikation.visaHeartBeat && pp2.getHändelseTyp() == 0xFF)
                {
                  lägg = false;
                }
              }
              //7200
              if (am.typ == 1 && am.caAktiv[pt.centralCAnr] == 1)
              {
                if (pp2.getHändelseTyp() < 112)
                {
                  lägg = true;
                }
                if (pp2.getHändelseTyp() == 0xFF)
                {
                  lägg = false;
                }
              }
              //Bevakning
              if (am.typ == 2 && am.caAktiv[pt.centralCAnr] == 1)
              {
                if (pp2.getHändelseTyp() == 4)
                {
                  lägg = true;
                }
                if (pp2.getHändelseTyp() == 54)
                {
                  lägg = true;
                }
                if (pp2.getHändelseTyp() == 56)
                {
                  lägg = true;
                }
                if (pp2.getHändelseTyp() == 0xFF)
                {
                  lägg = false;
                }
              }
              //Fullskarm
              if (am.typ == 100 && am.caAktiv[pt.centralCAnr] == 1)
              {
                if (pt.fullskärmGotMessage) lägg = true;
                if (pt.fullskärmGotReset) lägg = true;
              }

              //Filtrering bort HändelseTyp 00
              if (pp2.getHändelseTyp() == 0x00)
              {
                lägg = false;
              }
            }


            if (lägg)
            {
              pp2.postNummer = sp;
              // Accepted live packets go to SkrivLive, not to the history stack.
              am.SkrivLive(pp2);
            }
          }
        }
        #endregion

        Thread.Sleep(100);
      }
      Console.WriteLine("Stänger MittTråd");
    }
  }
}
