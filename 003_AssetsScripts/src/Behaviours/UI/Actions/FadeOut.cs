using UnityEngine;
using Assets.Scripts.Other.Attributes;
using UnityEngine.UI;

namespace Assets.Scripts.Behaviours.UI.Actions{
	/// <summary>
	/// Fades a gui object out of view, used on damage indicators.
	/// </summary>
	[MonoDoc("Fades a gui object out of view, used on damage indicators.")]
	public class FadeOut: MonoBehaviour{
		public AnimationCurve curve;		
		private float fadeTimer;
		private Image texture;
		
		public float intensityMultiplier = 1.0f;
		
		public FadeOut(){
			
		}
		
		/// <summary>
		/// Start this instance. 
		/// 
		/// Resets the fade timer and looks up the image if it is not set yet.
		/// </summary>
		public void Start(){
			fadeTimer = 0;
			// An Image assigned before Start is kept. Otherwise the one on this object is used.
			if(texture == null){
				texture = GetComponent<Image>();
			}
		}
		
		/// <summary>
		/// FadeOut Object. 
		/// 
		/// Updates this instance, using an animation curve to determine he alpha over time.
		/// </summary>
		public void Update(){
			fadeTimer += Time.deltaTime;
			
			Color col = texture.color;
			// This reads the alpha set last frame, so the object disables one frame after the
			// curve reaches zero.
			if(col.a <= 0){
				gameObject.SetActive(false);
			}
			
			// Alpha is the curve value times the multiplier. For example, a curve value of 0.5
			// with multiplier 2 gives 1.
			col.a = curve.Evaluate(fadeTimer) * intensityMultiplier;
			
			texture.color = col;
		}
		
		public void resetTransparancy(){
			// The curve restarts from time 0.
			fadeTimer = 0;
			
			Color col = texture.color;
			col.a = 255f;
			texture.color = col;
		}
	}
}
