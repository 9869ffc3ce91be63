/*
 * Eases float values over time in Unity. An Interpolator holds a start, a change and a duration,
 * and while a tween runs it is listed on one shared InterpolationUpdater component whose per-frame
 * Update advances it. To registers the interpolator and resets its phase. Each Update moves phase
 * from 0 toward 1 by deltaTime/time, maps it through a Transition and writes value; when phase
 * reaches 1 the value is snapped to the target, and the following frame unregisters the
 * interpolator. Set stops a tween at once. Transition turns a 0..1 phase into an eased fraction,
 * either from a built-in formula combined with an ease mode or from an AnimationCurve.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SavegameEditor
{
	public class InterpolationUpdater : MonoBehaviour
	{		
		public List<Interpolator> Interpolaters = new List<Interpolator>();
		
		void Start()
		{				
		}
		
		void Update()
		{	
			// Runs from the last index down because an Interpolator's Update can remove itself
			// from this list, and a forward loop would then skip the element after it.
			for (int i=Interpolaters.Count-1;i>=0;i--) Interpolaters[i].Update(Time.deltaTime);
		}
	}
		
	public class Interpolator
	{
		/// <summary>
		/// One GameObject shared by every Interpolator, created lazily by whichever of AddToList or
		/// RemoveFromList runs first.
		/// </summary>
		protected static GameObject InterpolationUpdater;
		
		public float value;
		/// <summary>
		/// Target minus start, so the value at phase p is start + eased(p) * change.
		/// </summary>
		protected float change;
		/// <summary>
		/// Step of the most recent Update, which nextValue uses to look one frame ahead.
		/// </summary>
		protected float lastDeltaTime;
		/// <summary>
		/// Duration in seconds; zero means idle, and Update unregisters the interpolator when it
		/// sees zero.
		/// </summary>
		protected float time;
		protected float start;
		public float phase;
		public bool running;		
		public Transition transition = Transition.LINEAR;	
		
		public Interpolator(){}
		public Interpolator(Transition transition)
		{
			this.transition = transition;
		}
		
		public float nextValue
		{
			get{				
				// Predicts the value one frame ahead, assuming the next frame lasts as long as the
				// last one.
				return GetValueIn(lastDeltaTime);
			}
		}
		
		public float GetValueIn(float ntime)
		{
			// When idle it returns the current value as is.
			if (time==0) return value;
				
			// Adds ntime as a fraction of the duration to the current phase without changing any
			// state; for example, phase 0.5, time 2 and ntime 0.5 give p 0.75.
			float p = phase + (ntime/time);
			if (p>1) p = 1;
			
			return start + ( transition.GetValue(p)*change);			
		}
		
		protected void AddToList(){
			if (InterpolationUpdater==null)
			{
				InterpolationUpdater = new GameObject("InterpolationUpdater");	
				InterpolationUpdater.AddComponent<global::SavegameEditor.InterpolationUpdater>();
			}
			
			// The Contains check stops a second To call during a tween from listing the object
			// twice, which would advance it twice per frame.
			if (!InterpolationUpdater.GetComponent<global::SavegameEditor.InterpolationUpdater>().Interpolaters.Contains(this))
			{
				InterpolationUpdater.GetComponent<global::SavegameEditor.InterpolationUpdater>().Interpolaters.Add(this);
			}
		}
		
		protected void RemoveFromList(){
			if (InterpolationUpdater==null)
			{
				InterpolationUpdater = new GameObject("InterpolationUpdater");	
				InterpolationUpdater.AddComponent<global::SavegameEditor.InterpolationUpdater>();
			}
			
			InterpolationUpdater.GetComponent<global::SavegameEditor.InterpolationUpdater>().Interpolaters.Remove(this);						
		}
		
		public void To(float from, float to, float time)
		{
			AddToList();
			
			start     = from;
			this.time = time;	
			change    = to - from;
			phase     = 0f;					
			running   = true;				
		}
		
		public void To(float to, float time)
		{
			AddToList();
			
			// Starts from the current value, so retargeting a running tween continues from where
			// it is without a jump.
			start     = this.value;
			this.time = time;
			change    = to - start;
			phase     = 0f;		
			running   = true;			
		}
		
		public void Set(float value)
		{
			RemoveFromList();
			
			this.value= value;
			this.change = 0f;
			this.phase = 0;
			this.time = 0f;						
			running = false;
		}
		
	    public void Update(float deltaTime)
	    {
			// Skips the whole step when the engine's own frame time exceeds 0.1 s, so a long hitch
			// pauses the tween instead of jumping it forward; note it checks Time.deltaTime, not
			// the parameter.
			if (Time.deltaTime>0.1f) return;
			
	        if (time != 0f)
	        {
	            // Example: with time 2 and frames of 0.5 s, phase goes 0.25, 0.5, 0.75, 1; the
	            // fourth frame snaps value and zeroes time, and the fifth takes the else branch,
	            // unregisters and clears running.
	            phase += deltaTime / time;
	            if (phase > 1f) phase = 1f;
	
	            value = start + (transition.GetValue(phase) * change);
	                       
	            if (phase == 1)
	            {
	                // Snaps to the exact target so that float rounding in the transition cannot
	                // leave the final value slightly off.
	                value = start + change;
					time = 0;
	            }	
				
				lastDeltaTime = deltaTime;
	        }
	        else
	        {
				RemoveFromList();
				
	            change = 0f;
	            phase = 0f;                                
				running = false;
	        }
	    }
	}
		
	
	
	public class Transition{
		
		public const int TYPE_LINEAR = 0;
		public const int TYPE_POW = 1;
		public const int TYPE_EXPO = 2;
		public const int TYPE_CIRC = 3;
		public const int TYPE_SINE = 4;
        public const int TYPE_BACK = 5;
        public const int TYPE_BOUNCE = 6;
        public const int TYPE_ELASTIC = 7;
        public const int TYPE_QUAD = 8;
        public const int TYPE_CUBIC = 9;
		public const int TYPE_QUART = 10;
		public const int TYPE_QUINT = 11;		

		public const int EASEIN = 0;
		public const int EASEOUT = 1;
		public const int EASEINOUT = 2;		
		
		/// <summary>
		/// Shared static presets; TYPE_LINEAR has no formula branch in GetValue, so LINEAR passes
		/// phase through unchanged.
		/// </summary>
		public static Transition LINEAR         = new Transition(TYPE_LINEAR,EASEIN);
		public static Transition POW_EASEIN     = new Transition(TYPE_POW,EASEIN);
		public static Transition POW_EASEOUT    = new Transition(TYPE_POW,EASEOUT);
		public static Transition POW_EASEINOUT  = new Transition(TYPE_POW,EASEINOUT);		
		public static Transition EXPO_EASEIN    = new Transition(TYPE_EXPO,EASEIN);
		public static Transition EXPO_EASEOUT   = new Transition(TYPE_EXPO,EASEOUT);
		public static Transition EXPO_EASEINOUT = new Transition(TYPE_EXPO,EASEINOUT);
		public static Transition CIRC_EASEIN    = new Transition(TYPE_CIRC,EASEIN);
		public static Transition CIRC_EASEOUT   = new Transition(TYPE_CIRC,EASEOUT);
		public static Transition CIRC_EASEINOUT = new Transition(TYPE_CIRC,EASEINOUT);
		public static Transition SINE_EASEIN    = new Transition(TYPE_SINE,EASEIN);
		public static Transition SINE_EASEOUT   = new Transition(TYPE_SINE,EASEOUT);
		public static Transition SINE_EASEINOUT = new Transition(TYPE_SINE,EASEINOUT);
		public static Transition BACK_EASEIN    = new Transition(TYPE_BACK,EASEIN);
		public static Transition BACK_EASEOUT   = new Transition(TYPE_BACK,EASEOUT);
		public static Transition BACK_EASEINOUT = new Transition(TYPE_BACK,EASEINOUT);
		public static Transition BOUNCE_EASEIN    = new Transition(TYPE_BOUNCE,EASEIN);
		public static Transition BOUNCE_EASEOUT   = new Transition(TYPE_BOUNCE,EASEOUT);
		public static Transition BOUNCE_EASEINOUT = new Transition(TYPE_BOUNCE,EASEINOUT);
		public static Transition ELASTIC_EASEIN    = new Transition(TYPE_ELASTIC,EASEIN);
		public static Transition ELASTIC_EASEOUT   = new Transition(TYPE_ELASTIC,EASEOUT);
		public static Transition ELASTIC_EASEINOUT = new Transition(TYPE_ELASTIC,EASEINOUT);
		public static Transition QUAD_EASEIN    = new Transition(TYPE_QUAD,EASEIN);
		public static Transition QUAD_EASEOUT   = new Transition(TYPE_QUAD,EASEOUT);
		public static Transition QUAD_EASEINOUT = new Transition(TYPE_QUAD,EASEINOUT);
		public static Transition CUBIC_EASEIN    = new Transition(TYPE_CUBIC,EASEIN);
		public static Transition CUBIC_EASEOUT   = new Transition(TYPE_CUBIC,EASEOUT);
		public static Transition CUBIC_EASEINOUT = new Transition(TYPE_CUBIC,EASEINOUT);
		public static Transition QUART_EASEIN    = new Transition(TYPE_QUART,EASEIN);
		public static Transition QUART_EASEOUT   = new Transition(TYPE_QUART,EASEOUT);
		public static Transition QUART_EASEINOUT = new Transition(TYPE_QUART,EASEINOUT);
		public static Transition QUINT_EASEIN    = new Transition(TYPE_QUINT,EASEIN);
		public static Transition QUINT_EASEOUT   = new Transition(TYPE_QUINT,EASEOUT);
		public static Transition QUINT_EASEINOUT = new Transition(TYPE_QUINT,EASEINOUT);
		
		/// <summary>
		/// Marks a transition built from an AnimationCurve; GetValue then ignores Ease and
		/// evaluates the curve directly.
		/// </summary>
		public const int TYPE_CURVE = 100;
		protected AnimationCurve Curve;
		
		public int Type;
		public int Ease;		
				
		public Transition(int type, int ease = EASEIN){
			Type = type;
			Ease = ease;
		}
		
		public Transition(AnimationCurve Curve)
		{
			this.Curve = Curve;
			Type = TYPE_CURVE;
		}
				
		public float GetValue(float phase)
		{
			if (Type == TYPE_CURVE)
			{
				return Curve.Evaluate(phase);
			}			
			
			
			
			float val = phase;						
			// Ease out and in-out reuse the ease-in formulas. Ease out evaluates the formula at
			// 1-phase and returns 1 minus the result. In-out folds each half of phase into 0..1
			// and, at the end, scales the result into the lower or upper half.
			if (Ease==EASEOUT) val = 1 - phase;
			if (Ease==EASEINOUT)
			{
				// Example with QUAD: phase 0.25 gives val 0.5, then 0.25, and returns 0.125; phase
				// 0.75 gives val 0.5, then 0.25, and returns 0.875.
				if (phase<=0.5f) val = phase * 2;
				else val = 2 * (1 - phase);
			}
			
			if (Type==TYPE_POW)
			{
				val = Mathf.Pow(val, 6);
			}
			if (Type==TYPE_EXPO)
			{
				// At val 0 this gives 2^-8, about 0.0039, rather than 0; at val 1 it gives 1.
				val = Mathf.Pow(2, 8 * (val - 1));
			}
			if (Type==TYPE_CIRC)
			{
				// Equals 1 - sqrt(1 - val²).
				val = 1 - Mathf.Sin(Mathf.Acos(val));
			}
			if (Type==TYPE_SINE)
			{
				val = 1 - Mathf.Cos( val*Mathf.PI/2f);
			}
			if (Type==TYPE_BACK)
			{
				// The result is negative for val below about 0.618 (1.618/2.618), so the value
				// pulls back before rising to 1 at val 1.
				val = Mathf.Pow(val, 2) * ((2.618f*val) - 1.618f);
			}
            if (Type == TYPE_ELASTIC)
            {
                float a = 2;                
                float p = 10f;
                // Because x is val - 1, val 1 gives 2^0 * cos 0 = 1, and earlier values oscillate
                // with an amplitude that halves for every 0.1 drop in val.
                float x = val - 1;
                val = x;
                val = Mathf.Pow(a, p * x) * Mathf.Cos(20 * val * Mathf.PI * 1 / 3);
            }
            if (Type == TYPE_QUAD)
            {
                val = Mathf.Pow(val,2);                
            }
            if (Type == TYPE_CUBIC)
            {
                val = Mathf.Pow(val, 3);
            }
            if (Type == TYPE_QUART)
            {
                val = Mathf.Pow(val, 4);
            }
            if (Type == TYPE_QUINT)
            {
                val = Mathf.Pow(val, 5);
            }
            if (Type == TYPE_BOUNCE)
			{
				// Each pass lowers the threshold (7/11, 3/11, 1/11, then 0) and halves the arc
				// height div, and the first threshold val reaches picks the arc; for val in 0..1
				// the fourth pass always breaks. Example: val 0.5 is below 7/11 but at least 3/11,
				// so ret = 0.25 - ((11 - 6 - 5.5)/4)² = 0.234375.
				float ret = 0f;
				float sub = 0f;
				float div = 1f;
		        while (true)
		        {
		            if (val >= (7 - 4 * sub) / 11)
					{
		                ret = div * div - Mathf.Pow((11 - 6 * sub - 11 * val) / 4, 2);
						break;
					}
					sub += div;            		
		            div /= 2;
		        }
				val = ret;
			}
			
			if (Ease==EASEOUT)  return 1 - val;
			if (Ease==EASEINOUT)  return phase <= 0.5f ? val / 2 : 1 - val / 2;
					
			return val;
		}
	}	
}
