/*
 * Reads Application.internetReachability and maps it, through a dictionary built on first use, to
 * a handler that raises the wifi info. The info is true only for local area network reachability.
 * Ready is raised after the handler, and prepare runs one check while testWifi can repeat it.
 */
using System;
using ARM.abstracts;
using ARM.abstracts.internet;
using UnityEngine;
using System.Collections.Generic;
namespace ARM.device.internet{
	public class InternetInfo : InternetInfoAbstract
	{

		
		NetworkReachability wifiReachability; // network connection
		
		private Dictionary<NetworkReachability, Action> _wifiReachabilityDictionary;
		
		/// <summary>
		/// Built on first read and reused afterward.
		/// </summary>
		public Dictionary<NetworkReachability, Action> wifiReachabilityDictionary {
			get{
				if( _wifiReachabilityDictionary != null )
					return _wifiReachabilityDictionary;
				
				this._wifiReachabilityDictionary = new Dictionary<NetworkReachability, Action>(){
					{ NetworkReachability.NotReachable,                 NotReachable },
					{ NetworkReachability.ReachableViaCarrierDataNetwork, ReachableViaCarrierDataNetwork },
					{ NetworkReachability.ReachableViaLocalAreaNetwork,   ReachableViaLocalAreaNetwork }
				};
				return _wifiReachabilityDictionary;
			}
		}



		override public void prepare(){
			testWifi ();
		}

		override public void testWifi ()
		{
			
			wifiReachability = Application.internetReachability;
			
			
			this.onConnectionHandler( wifiReachability );
			
		}
		
		public void onConnectionHandler ( NetworkReachability wifiReachability )
		{				
			// A value missing from the dictionary skips RaiseWifiInfo, but ready is still raised.
			if( wifiReachabilityDictionary.ContainsKey( wifiReachability ) ){
				wifiReachabilityDictionary[wifiReachability]();
			}
			RaiseComponentIsReady ();
		}
		public void NotReachable()
		{
			
			RaiseWifiInfo(false);
			
		}
		
		/// <summary>
		/// Carrier data reachability counts as no wifi.
		/// </summary>
		public void ReachableViaCarrierDataNetwork()
		{
			RaiseWifiInfo(false);
		}
		
		public void ReachableViaLocalAreaNetwork()
		{

			RaiseWifiInfo(true);
		}
		
	}
}
