/*
 * Serializable App Transport Security settings: an arbitrary-loads flag plus a list of domain
 * exceptions.
 */
using System;

namespace RenmeVia.Helpers.Systems
{
	#region iOS iPhone Info.PList JSON TransferObjects

		
	[Serializable]
	public class AppTransportSecurity
	{
		public bool allowArbitraryLoads;
		
		public string[] domainExceptions;
	}
	
	
	#endregion
}
