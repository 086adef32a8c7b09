/*
 * Listens on one TCP port on all interfaces in a background thread and hands each accepted client
 * to a new OneConnection thread. The port constructor starts a separate instance on that thread,
 * so the constructed object itself holds no listener. Polling Pending every 50 ms lets the loop
 * notice kö.KörTrådar turning false and stop the listener.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace IPLogg01
{
  class PortConnection
  {
    TcpListener listener;
    public int port;
    //------------------------------------------
    public PortConnection()
    {


    }
    //------------------------------------------
    public PortConnection(int p)
    {


      Console.Write("PortConnection port["+p.ToString()+"]");
      PortConnection x = new PortConnection();
      x.port = p;
      Thread tP = new Thread(x.hanteraPort);
      tP.Start();
      Thread.Sleep(100);

    }
    //------------------------------------------
    public void hanteraPort()
    {

      listener = new TcpListener(IPAddress.Any, port);
      listener.Start();
      Console.WriteLine("Waiting for connection... ");

      while (kö.KörTrådar)
      {
        while (!listener.Pending() && kö.KörTrådar)
        {
          Thread.Sleep(50);
        }
        if (!kö.KörTrådar) break;
        //Starta OneConnection
        Console.Write("Found.. ");
        {
          OneConnection o = new OneConnection();
          o.treadListener = listener;
          // Accept runs only after Pending has reported a waiting client, so it returns at once
          // and the loop can keep checking for shutdown.
          o.client = o.treadListener.AcceptTcpClient();
          Thread tC = new Thread(o.hantera);
          tC.Start();
        }

      }
      listener.Stop();
      Console.WriteLine("Stänger LysnnarTråd");

    }
  }
}
