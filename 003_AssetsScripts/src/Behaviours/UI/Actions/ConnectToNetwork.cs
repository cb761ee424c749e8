/*
 * One button both connects and cancels. The first press parses the port and connects to the typed
 * address, and a second press cancels. The result arrives later as a NetworkConnect event, which
 * either starts the loading transition or shows the error and resets the button. The connecting
 * flag is the state that both the press and the event paths share.
 */
using UnityEngine;
using Assets.Scripts.Behaviours.UI.Framework;
using TNet;
using Assets.Scripts.Other.Network.Events;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	[RequireComponent(typeof(TNAutoJoin))]
	[RequireComponent(typeof(Button))]
	public class ConnectToNetwork : ButtonAction, EventListener<NetworkConnect> {
		
		public Text message;
		public TextField ipText;
		public TextField portText;
		public GameObject loadingObject;
		
		private Button button;
		
		private bool connecting;
		
		void Start () {
			button = GetComponent<Button>();
			EventManager.RegisterListener<NetworkConnect>(this);
		}
		
		/// <summary>
		/// Sets up a request for the IP and port listed in the text objects,
		/// which fires a NetworkConnect Event upon completion.
		/// </summary>
		public override void Preform () {
			if (!connecting) {
				string ipStr = ipText.text;
				int port;
				// A port that is not a number stops here without setting connecting, so the next
				// press tries to connect again.
				if (!int.TryParse(portText.text, out port)) {
					message.text = "Invalid port";
					return;
				}
				TNManager.Connect(ipStr, port);
				message.text = "Connecting...";
				button.text = "Cancel";
				connecting = true; //needed since we set button to cancel
			} else {
				TNManager.Disconnect();
				message.text = "Cancelled";
				button.text = "Connect";
				connecting = false;
			}
		}
		
		public void HandleEvent(NetworkConnect evt) {
			if (evt.Success) {
				message.text = "Loading...";
				EventManager.Trigger(new ScreenTransition(TransitionValue.TRANSITION, true));
				//load thes scene
				loadingObject.SetActive(true);
			} else {
				// On failure the flag is cleared, so the next press connects instead of
				// cancelling.
				message.text = evt.Message;
				button.text = "Connect";
				connecting = false;
			}
		}
	}
}
