/*
 * Holds global settings in static fields; kö.Tick reads visaHeartBeat to decide whether packets
 * with event code 255 reach the window queue.
 */
namespace IPLogg01
{
	public class xFörmedlingen
	{
        public  Print hanteraref = new Print();
		
		public xFörmedlingen()
		{
		}
	}

    public class KundSpecifikation
    {

        public static bool knappStatusUppdatering = true;
        public static bool visaStatusUppdatering = true;
        public static bool visaHeartBeat = false; 

        public static string hemmaKatalog= @"C:/GarviBex";

        public static string ägare = "[BETA]";
        public static bool fullskärm = false;
        public static bool fullskärmLicens = true;

        public static byte[] fullskärmOmr =new byte[8];

    }
}
