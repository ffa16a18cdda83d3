/*
 * Fades an NGUI widget's alpha from mFrom to mTarget, moving a frame-rate-scaled fraction of the
 * remaining gap each frame and snapping once within 0.001. Without backforwardOnFinish, a fade
 * either loops back to mFrom or finishes by disabling itself and invoking callback, optionally
 * holding for stay seconds first and then fading out through a new Begin. With it, the value runs
 * to mTarget and back to mFrom, repeating after loopDelta when loop is set. Begin and BeginStay
 * reset this state, and alpha set before Start is cached and applied by Start.
 */
using UnityEngine;

namespace UIExt
{
	public class LerpAlpha : MonoBehaviour 
	{
		public float appearSpeed = 8.0f;
		public bool loop = false;
		public bool backforwardOnFinish = false;
		public float loopDelta = 0.0f;
		public float stay = 0.0f;  // 播放到终点后延迟播放逆向
		public bool mulMode = true;
		public float mCurrent;
		public float mTarget;
		public float mFrom;
		public Callback callback;
		
		private UIWidget mWidget ;
		private bool forward = true;
		private float _loopWaitTime=0.0f;
		
		private bool _isStay = false;
		private float _stayTime = 0.0f;
		private bool _hasDoneStay = false;      // 仅做一次stay
		/// <summary>
		/// Negative means no alpha was requested before Start, which then uses 0.
		/// </summary>
		private float _startAlpha = -1;
	
		protected void Start()
		{
			mWidget = this.GetComponent<UIWidget>();
			if(_startAlpha>=0)
			{
				SetAlpha(_startAlpha);
			}
			else
			{
				SetAlpha(0.0f);
			}
		}
		
		protected void Update()
		{
			if(!backforwardOnFinish)
			{
				if(mCurrent!=mTarget)
				{
					// At appearSpeed 8 and 60 frames per second each step covers about 0.13 of the
					// remaining gap, so the target is only approached, hence the 0.001 snap below.
					float value = Mathf.Lerp(mCurrent, mTarget, Time.deltaTime * appearSpeed);
					mCurrent = Mathf.Clamp(value, Mathf.Min(mCurrent, mTarget), Mathf.Max(mCurrent, mTarget));
					if(Mathf.Abs(mCurrent-mTarget) < 0.001f)
					{
						if(loop)
						{
							mCurrent = mTarget;
							// A loopDelta near zero restarts from mFrom at once; otherwise
							// mCurrent stays at mTarget and the equal-value branch below waits
							// loopDelta before restarting.
							if(loopDelta<0.001f)
							{
								mCurrent = mFrom;
							}
							if(mulMode)
							{
								// In mulMode the applied alpha is the square of the value, so 0.5
								// shows as 0.25.
								this.SetAlpha(mTarget*mTarget);
							}
							else
							{
								this.SetAlpha(mTarget);	
							}
							return;	
						}
						else
						{
							mCurrent = mTarget;
							if(!_hasDoneStay && stay>0)
							{
								// The first arrival with a positive stay holds at the target; the
								// equal-value branch below counts the hold.
								_isStay = true;
								_stayTime = 0;
							}
							else
							{
								enabled = false;
								if (callback != null) callback();
							}
						}
					}
					if(mulMode)
					{
						this.SetAlpha(mCurrent*mCurrent);
					}
					else
					{
						this.SetAlpha(mCurrent);		
					}
				}
				else
				{
					if(loop)
					{
						_loopWaitTime += Time.deltaTime;
						if(_loopWaitTime>=loopDelta)
						{
							_loopWaitTime = 0f;
							mCurrent = mFrom;
						if(mulMode)
						{
							this.SetAlpha(mTarget*mTarget);
						}
						else
						{
							this.SetAlpha(mTarget);	
						}
							return;	
						}
					}
					
					if(_isStay)
					{
						_stayTime += Time.deltaTime;
						if(_stayTime>=stay)
						{
							_hasDoneStay = true;
							_isStay = false;
							_stayTime = 0;
							enabled = false;
							// Begin re-enables this component as a plain fade from 1 to 0 with
							// stay cleared; callback is left in place, so it fires when the
							// fade-out ends.
							UIExt.LerpAlpha.Begin(this.gameObject, 1f, 0f, 20f, false, false);
						}
					}
				}
			}
			else
			{
				if(forward)
				{
					if(mCurrent!=mTarget)
					{
						mCurrent = Mathf.Lerp(mCurrent, mTarget, Time.deltaTime * appearSpeed);
						mCurrent = Mathf.Clamp(mCurrent, Mathf.Min(mFrom, mTarget), Mathf.Max(mFrom, mTarget));
						if(Mathf.Abs(mCurrent-mTarget) < 0.001f)
						{
							forward = false;
							mCurrent = mTarget;
						}
						if(mulMode)
						{
							this.SetAlpha(mCurrent*mCurrent);
						}
						else
						{
							this.SetAlpha(mCurrent);
						}
					}		
				}
				else
				{	
					if(mCurrent!=mFrom)
					{
						mCurrent = Mathf.Lerp(mCurrent, mFrom, Time.deltaTime * appearSpeed);
						mCurrent = Mathf.Clamp(mCurrent, Mathf.Min(mFrom, mTarget), Mathf.Max(mFrom, mTarget));
						if(Mathf.Abs(mCurrent-mFrom) < 0.001f)
						{
							mCurrent = mFrom;
							if(!loop)
							{
								forward = true;
								enabled = false;
								if (callback != null) callback();
							}
							else
							{
								// A loopDelta near zero turns forward at once; otherwise mCurrent
								// now equals mFrom and the branch below waits loopDelta.
								if(loopDelta<0.001f)
								{
									forward = true;
								}
							}
						}
						if(mulMode)
						{
							this.SetAlpha(mCurrent*mCurrent);
						}
						else
						{
							this.SetAlpha(mCurrent);
						}
					}
					else
					{
						// Reached only at mFrom while looping, since a non-looping run disables
						// itself there; forward resumes after loopDelta.
						_loopWaitTime += Time.deltaTime;
						if(_loopWaitTime>=loopDelta)
						{
							_loopWaitTime = 0f;
							forward = true;
						}
					}
				}
			}
		}

		
		public void SetAlpha(float val)
		{
			if(mWidget!=null)
			{
				var color = mWidget.color;
				color.a = val;
				mWidget.color = color;	
			}
			else
			{
				// Before Start there is no widget yet, so the value is kept for Start to apply.
				_startAlpha = val;
			}
		}

		public void SetBackfordOnFinish(bool val)
		{
			backforwardOnFinish = val;
			forward = true;
			_isStay = false;
			_stayTime = 0.0f;
			_hasDoneStay = false;
		}
	
		/// <summary>
		/// Adds the component if missing, starts from `from` with stay cleared and the phase reset
		/// to forward.
		/// </summary>
		static public LerpAlpha Begin (GameObject go, float from=0f, float to=1.0f, float appearSpeed = 8f, bool loop=false, bool backforward=false)
		{
			LerpAlpha Ls = go.GetComponent<LerpAlpha>();
			if (Ls == null) Ls = go.AddComponent<LerpAlpha>();
			Ls.enabled = true;
			Ls.SetAlpha(from);
			Ls.mTarget = to;
			Ls.mFrom = from;
			Ls.mCurrent = from;
			Ls.loop = loop;
			Ls.stay = 0f;
			Ls.SetBackfordOnFinish(backforward);
			Ls.appearSpeed = appearSpeed;
			return Ls;
		}
		
		static public LerpAlpha BeginStay(GameObject go, float stay, float from = 0f , float to = 1.0f, float appearSpeed=8.0f)
		{
			LerpAlpha Ls = go.GetComponent<LerpAlpha>();
			if (Ls == null) Ls = go.AddComponent<LerpAlpha>();
			Ls.enabled = true;
			Ls.SetAlpha(from);
			Ls.mTarget = to;
			Ls.mFrom = from;
			Ls.mCurrent = from;
			Ls.loop = false;
			Ls.stay = stay;
			Ls.SetBackfordOnFinish(false);
			Ls.appearSpeed = appearSpeed;
			return Ls;
		}
	}
}
