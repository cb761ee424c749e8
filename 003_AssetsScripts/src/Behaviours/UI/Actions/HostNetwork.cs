using UnityEngine;
using TNet;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	[RequireComponent(typeof(TNAutoJoin))]
	[RequireComponent(typeof(Button))]
	public class HostNetwork : ButtonAction {
		
		public TextField portText;
		
		private bool connecting;
		
		//NOTE: This should be enough above 5129 to break collisions if we have been pinged multiple times
		public int broadcastPort = 15526;
		
		//Starts a server on the given port and connects to it
		public override void Preform () {
			// Non-numeric text throws FormatException here. The port two above this one is passed
			// as the second port, so 5127 also takes 5129.
			int port = int.Parse (portText.text);
			
			//Start the host and join
			TNServerInstance.Start(port, port + 2, null, broadcastPort);
			//localhost can vary, so connect using the local address
			TNManager.Connect(Tools.localAddress.ToString(), port);
		}
	}
}
