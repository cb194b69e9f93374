using System;
using System.Linq;
using System.Net.NetworkInformation;


namespace Braranex.SDK.SystemInformations
{
	/// <summary>
	/// Fornisce servizi relativi alle informazioni sulla macchina in esecuzione
	/// </summary>
	public static class Machine
	{
		/// <summary>
		/// Restituisce il 'Mac Address' di una macchina
		/// </summary>
		/// <returns>Mac address</returns>
		public static String GetMACAddress()
		{
			// Lista delle interfacce di rete
			var nIfaces = NetworkInterface.GetAllNetworkInterfaces();

			// Measn Mac address
			string macAddress = String.Empty;

			// Cicla le interfacce, prima quelle attive che non sono tunnel
			foreach (var niface in nIfaces.OrderBy(n => n.OperationalStatus != OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Tunnel))
			{
				// Se il mac address è già stato recuperato salta al
				// successivo ciclo
				if (macAddress != String.Empty) { continue; }

				// Takes the first active, non-tunnel interface in enumeration order, else the first
				// other one. An interface with an empty address lets the search move on to the next one.
				macAddress = niface.GetPhysicalAddress().ToString();
			}

			return macAddress;
		}
	}
}
