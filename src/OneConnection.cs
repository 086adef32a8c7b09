/*
 * Serves one accepted TCP connection on its own thread. It reads framed packets by polling with
 * timeouts and writes each one to tillKö.frånOneConnection. A first byte of 192 switches to
 * serving mode: the peer gets 16 bytes and must send back a 16-byte id. The queued packets of the
 * getServer found for that id are then sent, followed by 0x04. Otherwise packets begin with 0x01,
 * 0x81 or 0x82 and give a big-endian total length in bytes 1–2; a lone 0x04 ends the session with
 * a 0x06 reply.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace IPLogg01
{
    class OneConnection
    {
      public TcpListener treadListener;
      /// <summary>
      /// Count of open connections, raised on entry and lowered on each exit; it is used only in
      /// log lines.
      /// </summary>
      static int connections = 0;
      /// <summary>
      /// Static queue that every connection writes its packets into; it must be set before hantera
      /// runs.
      /// </summary>
      public static kö tillKö;
      public TcpClient client;
      /// <summary>
      /// Milliseconds of waiting counted by the sleeps, reset whenever bytes arrive.
      /// </summary>
      int timeOut;

      public void hantera()
      {

        Boolean kvitterad = false;
        const int BUFFER_SIZE = 1024;
        // Lengths above 1000 are rejected below, so an accepted packet always fits in these 1024
        // bytes.
        byte[] buffer = new byte[BUFFER_SIZE];
        byte[] svar = new byte[10];
        int bytesRead = 0;
        int f;
        int pl;
        Boolean kör = true;

        connections++;
        Console.Write("Connected!["+connections.ToString()+"]           #############################################");
        Console.WriteLine(" on " +
            ((IPEndPoint)client.Client.RemoteEndPoint).Address
            + "on port number " + ((IPEndPoint)client.Client.RemoteEndPoint).Port.ToString());


        NetworkStream clientStream = client.GetStream();

        timeOut = 0;

        try
        {
          // kör never changes, so the loop runs until a 0x04 sets kvitterad, unless a timeout or
          // error leaves it through last.
          while ((client.Connected || !clientStream.DataAvailable || kör) && !kvitterad)
          {
            //GET-SERVER Special
            if (buffer[0] == 192)
            {
              // buffer[0] starts at 0, so this branch is reached only after the first-byte read at
              // the end of a round returns 192.
              byte[] getSAES = new Byte[16];
              byte[] getSID = new Byte[16];

              clientStream.Write(getSAES, 0, 16);
              clientStream.Flush();

              f = 16;
              pl = 0;
              timeOut = 0;
              int fakta = 0;
              // Reads exactly 16 id bytes, polling every 10 ms; the timeout resets on each byte
              // and gives up after just over 2 s of silence.
              while (f > 0)
              {
                if (clientStream.DataAvailable)
                {
                  fakta = clientStream.Read(getSID, pl, f);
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
                  Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! GetServer Timeout["+connections.ToString()+"]");
                  clientStream.Close();
                  client.Close();
                  connections--;
                  return;
                }
              }
              // Without a matching getServer the connection is closed with no reply.
              getServer gs = getServer.findGetServer(getSAES, getSID);
              if (gs == null)
              {
                clientStream.Close();
                client.Close();
                connections--;
                Console.WriteLine("End OneConnection [" + connections.ToString() + "]         =========getServer ogiltigt id" + timeOut.ToString());
                return;
              }

              while (gs.skickaEnHändelse(clientStream) > 0) ;
              // After the getServer queue is emptied one packet at a time, a single 0x04 marks the
              // end. The peer is expected to answer 0x06 within about 3 s.
              byte[] skickaJu = new byte[1];
              skickaJu[0] = 4;
              clientStream.Write(skickaJu, 0, 1);
              Console.WriteLine("getServer:skickar kvittering0x04");
              while (!clientStream.DataAvailable)
              {
                Thread.Sleep(10);
                timeOut = timeOut + 10;
                if (timeOut > 3000)
                {
                  Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Getserver:fick inget 0x06 från getClient ");
                  goto last;
                }
              }
              bytesRead = clientStream.Read(buffer, 0, 1);
              // Any other answer is just not logged; the connection closes either way.
              if (buffer[0] == 6)
                Console.WriteLine("getServer:getClient har kvitterat");



              clientStream.Close();
              client.Close();
              connections--;
              Console.WriteLine("End OneConnection [" + connections.ToString() + "]=========getServer" + timeOut.ToString());
              Console.WriteLine();
              return;
            }

            //Paketet har börjat komma stegvis
            if ((buffer[0] != 0x01) && (buffer[0] != 0x81) && (buffer[0] != 0x82)) goto efterPaket;

            // Only 0x01, 0x81 and 0x82 start a packet; any other byte skips to efterPaket.
            while (!clientStream.DataAvailable)
            {
              Thread.Sleep(10);
              timeOut = timeOut + 10;
              if (timeOut > 10000)
              {
                Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! stopp1");
                goto last;
              }
            }
            // Bytes 1 and 2 are read one at a time, each waiting up to 10 s.
            bytesRead = clientStream.Read(buffer, 1, 1 );
            timeOut = 0;
            while (!clientStream.DataAvailable)
            {
              Thread.Sleep(10);
              timeOut = timeOut + 10;
              if (timeOut > 10000)
              {
                Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! stopp2");
                goto last;
              }
            }
            bytesRead = clientStream.Read(buffer, 2, 1);
            timeOut = 0;
            // The length counts the whole packet, including the three header bytes. Example: bytes
            // 0x01 0x2C give 300, leaving 297 bytes to read into buffer[3..299].
            int längd = buffer[1] * 256 + buffer[2];
            Console.WriteLine(" Längd:" + längd.ToString());
            if (längd > 1000)
            {
              Console.WriteLine("!!! Paket slängt längd="+längd.ToString());
              timeOut++;
              goto last;
            }
            f = längd - 3;
            pl = 3;
            // f counts the bytes still missing and pl where the next chunk lands, so partial reads
            // add up to exactly längd bytes.
            while (f > 0)
            {
              if (clientStream.DataAvailable)
              {
                bytesRead = clientStream.Read(buffer, pl, f);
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
              if (timeOut > 10000)
              {
                Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Timeout");
                goto last;
              }
            }

            //Paketet är mottaget
            Console.WriteLine("********************************************************");
            Paket2 pk = new Paket2(buffer, längd);
            Console.WriteLine(pk.Decode());
            tillKö.frånOneConnection.Skriv(pk);
            Console.WriteLine(pk.DecodeHex());
            Console.WriteLine("********************************************************");

            // Clearing the first byte stops the same header from being parsed again in a round
            // where no new byte arrives.
            buffer[0] = 0;

          // Each round reads at most one new first byte without blocking. timeOut grows by 5 per
          // round and resets only when a packet's bytes arrive, so about 10 s without a packet
          // ends the session.
          efterPaket:
            if (bytesRead == 0)
            {
              Thread.Sleep(5);
            }
            timeOut = timeOut + 5;

            if (clientStream.DataAvailable)
            {
              bytesRead = clientStream.Read(buffer, 0, 1);
            }
            else
            {
              bytesRead = 0;
            }
          // A 0x04 in first-byte position ends the session: 0x06 is sent, followed by a 100 ms
          // pause before closing.
          if (buffer[0] == 4)
          {

            svar[0] = 6;
            clientStream.Write(svar, 0, 1);
            clientStream.Flush();
            Thread.Sleep(100);
            kvitterad = true;
            Console.WriteLine(" Kvitterad");
          }


          if (timeOut > 10000)
          {
            Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! TimeOut");
            goto last;
          }

          if (client.Connected)
          {
            Console.Write("@");
          }
          else
          {
            Console.Write("$");
          }


          }

          Console.Write("ok");
        }
        catch (IOException)
        {
          Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Avbruten["+connections.ToString()+"]");
        }

        // Every exit except those in the getServer branch ends here, closing the stream and client
        // and lowering the count once.
        last:
        clientStream.Flush();
        clientStream.Close();
        client.Close();
        connections--;
        Console.WriteLine("End OneConnection ["+ connections.ToString()+"]         ============================================"+timeOut.ToString());
        Console.WriteLine();
      }

    }
}
