using UnityEngine;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.Behaviours.UI{
	
	/// <summary>
	/// Preforms an action once when the scene starts
	/// </summary>
	[NearObsolete("System will be replaced by uGUI")]
	public class ActionOnPlay : MonoBehaviour { 
		
		public ButtonAction[] actions;
		
		void Start () {
			// Each assigned action is performed once when this component starts.
			actions.ForEach (a => a.Preform ());
		}
	}
}
