/*
 * Drives time-based UI tweens. Update adds the frame time to _elapsed and turns it into a progress
 * value from 0 to 1. It reshapes that value through the easing chain in _tweenTypes and hands the
 * result to Step, which derived classes override to move, fade or scale a target. When IsFinish
 * reports the end, a tween that does not loop is stopped (disabled) before onFinish runs, while a
 * looping one rewinds. The component's enabled flag is the run switch: Begin enables it, Stop
 * disables it, and Unity calls Update only while it is enabled. The static _pause flag freezes
 * every tween at once.
 */
using UnityEngine;

namespace UIExt
{
    /**
	 * UITweenBase
	 */
    public class UITweenBase : MonoBehaviour
    {
        //是否暂停所有tween
        public static bool _pause = false;
        //动画正常播放结束后的回调
        public CallFuncTween onFinish = null;
        //动画播放时间
        protected float _elapsed = 0;
        //tween是否被激活
        protected bool _isRunning = false;
        //用于区别不同播放流程的tween
        public int Tag = -1;
        //从动画开始到正式结束，动画是否循环播放
        public bool _loop = false;
        //是否重置tween播放时间，用于tween打断时，在重新播放这个tween动画决定是否从头播放
        private bool _resetTime = true;
        //设置tween目标
        public GameObject _tweenTarget = null;
        //曲线图类型，用于调节tween动画移动的播放曲线
        public TweenType[] _tweenTypes;
        //用于曲线曲率，只在特定曲线下有用
        public float _easeRate;
        //elastic类型曲线，使动画以缓动模式在初始和结束点附近伸展的比例
        public float _elasticPeriod = 0.3f;
        //tween播放总时间
        public float _duration;
        /// <summary>
        /// When false, Begin, Restart and OnEnable keep _elapsed, so an interrupted tween resumes
        /// where it was. After Stop, though, _elapsed equals _duration, so resuming without a reset
        /// ends on the next Update.
        /// </summary>
        public bool ResetTime
        {
            get
            {
                return this._resetTime;
            }
            set
            {
                this._resetTime = value;
            }
        }

        /// <summary>
        /// Changing the duration mid-run rescales progress at once, because Update divides _elapsed
        /// by the current value.
        /// </summary>
        public float Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        /// <summary>
        /// Setting this jumps the tween. The next Update adds the frame time and clamps progress,
        /// so a value at or past _duration finishes the tween.
        /// </summary>
        public float Elapsed
        {
            get
            {
                return this._elapsed;
            }
            set
            {
                this._elapsed = value;
            }
        }

        /// <summary>
        /// Step in derived classes writes to this object. Start sets it to this GameObject when it
        /// is left null.
        /// </summary>
        public GameObject Target
        {
            get
            {
                return this._tweenTarget;
            }
            set
            {
                this._tweenTarget = value;
            }
        }

        //当动画结束后，需要重新播放时调用
        public virtual void Restart()
        {
            // A tween that is still enabled only rewinds (when _resetTime is set) and keeps
            // running. A disabled tween is enabled again through Begin.
            if (this._resetTime)
            {
                _elapsed = 0;
            }
            if (!this.enabled)
            {
                this.Begin();
            }
        }



        /**
        * 派生类用逻辑内容覆盖该方法
        */
        public virtual void Start()
        {
            // _isRunning marks that Start has run. Unity calls OnEnable before the first Start, so
            // derived OnEnable methods check this flag to skip their reset on that first enable
            // and to redo it on later ones.
            this._isRunning = true;
            this._elapsed = 0;
            if (this._tweenTarget == null)
            {
                this._tweenTarget = this.gameObject;
            }
        }

        /**
        * 派生类用逻辑内容覆盖该方法
        */
        protected virtual void OnEnable()
        {
            // Re-enabling the component by hand also rewinds the tween, unless ResetTime is false.
            if (this._resetTime)
            {
                this._elapsed = 0;
            }
        }

        /**
        * 派生类用逻辑内容覆盖该方法
        */
        protected virtual void OnDisable()
        {
        }

        /**
        * 激活该tween组件的update，开始播放动画
        */
        public virtual void Begin()
        {
            // Enabling the component lets Unity call Update each frame, and that is what plays the
            // tween.
            this.enabled = true;
            if (this._resetTime)
            {
                this._elapsed = 0;
            }
        }

        /**
        * 停止tween组件的update，将直接使该tween组件失去动画效果
        */
        public virtual void Stop()
        {
            // Setting _elapsed to _duration keeps IsFinish true after stopping, and
            // UITweenSequence relies on this to move on from a stopped child. The target keeps its
            // current state, because Step is not called with the end value.
            this.enabled = false;
            this._elapsed = this._duration;
        }

        /**
        * 直接将tween的目标移到动画结束地点
        */
        public virtual void GoToEnd()
        {
            // One Update draws the end state: it adds a frame's time, clamps progress to 1, calls
            // Step, then finishes or loops as usual. A disabled tween only has _elapsed moved, and
            // while _pause is set Update returns early, so nothing moves.
            this._elapsed = this._duration;
            if (this.enabled)
            {
                this.Update();
            }
        }

        /**
        * 每帧计算tween目标位置
        */
        public virtual void Update()
        {
            // The flag is static, so setting it freezes every tween of every type until it is
            // cleared.
            if (UITweenBase._pause)
            {
                return;
            }
            float delta = Time.deltaTime;
            // Each frame's advance is capped at about 1/30 s, so after a long frame the tween
            // slows down instead of jumping. For example, a 0.1 s hitch adds only 0.03333 s.
            if (delta > 0.03333f)
            {
                delta = 0.03333f;
            }
            this._elapsed += delta;
            // The 0.001 floor avoids dividing by zero when _duration is 0, which gives t = 1 on
            // the first frame. The clamp keeps t in 0..1 before easing. For example, _elapsed 0.25
            // of _duration 1 gives t = 0.25.
            float t = Mathf.Max(0f, Mathf.Min(1f, this._elapsed / Mathf.Max(this._duration, 0.001f)));
            // Easing can return values outside 0..1 (the Back and Elastic curves overshoot), and
            // Step receives them unchanged.
            t = this.GetTweenTime(t);
            this.Step(t);
            if (this.IsFinish())
            {
                // Stop runs before onFinish, so the callback sees the tween stopped and may
                // restart or begin it again.
                if (!this._loop)
                {
                    this.Stop();
                    if (this.onFinish != null)
                    {
                        this.onFinish(this);
                    }
                }
                else
                {
                    // A looping tween rewinds without calling onFinish. Any time past the end in
                    // this frame is dropped.
                    this._elapsed = 0;
                    this.Begin();
                }
            }
        }

        /**
        * 派生类用逻辑内容覆盖该方法
        * @param t 每帧时间修正值，在不同的动画方式下，播放速度是不同的
        */
        public virtual void Step(float t)
        {
        }

        /**
        * 当tween播放时间超过tween总时间时
        */
        public virtual bool IsFinish()
        {
            // Derived classes may override this. UITweenSequence does, and ends by child index
            // instead of by time.
            return this._elapsed >= this._duration;
        }

        protected float GetTweenTime(float t)
        {
            // With no types set, progress stays linear.
            if (this._tweenTypes == null || this._tweenTypes.Length == 0)
            {
                return t;
            }
            // Types apply in array order, each one feeding its output to the next. For example,
            // [EaseIn, EaseOut] with _easeRate 2 maps 0.5 to 0.25 and then back to 0.5. A None
            // entry returns at once, so any entries after it are ignored.
            for (int i = 0; i < this._tweenTypes.Length; i++)
            {
                switch (this._tweenTypes[i])
                {
                    case TweenType.None:
                        return t;
                    case TweenType.EaseIn:
                        t = this.GetEaseInTime(t);
                        continue;
                    case TweenType.EaseOut:
                        t = this.GetEaseOutTime(t);
                        continue;
                    case TweenType.EaseInOut:
                        t = this.GetEaseInOutTime(t);
                        continue;
                    case TweenType.EaseExponentialIn:
                        t = this.GetExponentialInTime(t);
                        continue;
                    case TweenType.EaseExponentialOut:
                        t = this.GetExponentialOutTime(t);
                        continue;
                    case TweenType.EaseExponentialInOut:
                        t = this.GetExponentialInOutTime(t);
                        continue;
                    case TweenType.EaseSineIn:
                        t = this.GetSineInTime(t);
                        continue;
                    case TweenType.EaseSineOut:
                        t = this.GetSineOutTime(t);
                        continue;
                    case TweenType.EaseSineInOut:
                        t = this.GetSineInOutTime(t);
                        continue;
                    case TweenType.EaseElasticIn:
                        t = this.GetElasticInTime(t);
                        continue;
                    case TweenType.EaseElasticOut:
                        t = this.GetElasticOutTime(t);
                        continue;
                    case TweenType.EaseElasticInOut:
                        t = this.GetElasticInOutTime(t);
                        continue;
                    case TweenType.EaseBounceIn:
                        t = this.GetBounceInTime(t);
                        continue;
                    case TweenType.EaseBounceOut:
                        t = this.GetBounceOutTime(t);
                        continue;
                    case TweenType.EaseBounceInOut:
                        t = this.GetBounceInOutTime(t);
                        continue;
                    case TweenType.EaseBackIn:
                        t = this.GetBackInTime(t);
                        continue;
                    case TweenType.EaseBackOut:
                        t = this.GetBackOutTime(t);
                        continue;
                    case TweenType.EaseBackInOut:
                        t = this.GetBackInOutTime(t);
                        continue;
                }
            }
            return t;
        }

        /// <summary>
        /// The curve is made of four parabola pieces that all use the coefficient 7.5625. The first
        /// rises from 0, and the next three bounce back to peaks of 0.75, 0.9375 and 0.984375. At
        /// time 1 the last piece gives 7.5625 × 0.0454545² + 0.984375 = 1. Example: time 0.2 gives
        /// 0.3025.
        /// </summary>
        private float BounceTime(float time)
        {
            float result;
            if (time < 0.36363637f)
            {
                result = 7.5625f * time * time;
            }
            else
            {
                if (time < 0.72727275f)
                {
                    time -= 0.54545456f;
                    result = 7.5625f * time * time + 0.75f;
                }
                else
                {
                    if (time < 0.90909094f)
                    {
                        time -= 0.8181818f;
                        result = 7.5625f * time * time + 0.9375f;
                    }
                    else
                    {
                        time -= 0.95454544f;
                        result = 7.5625f * time * time + 0.984375f;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Raises t to the power _easeRate. Rate 2 turns 0.5 into 0.25, rate 1 is linear, and rate
        /// 0 makes every t return 1.
        /// </summary>
        private float GetEaseInTime(float t)
        {
            return Mathf.Pow(t, this._easeRate);
        }
        /// <summary>
        /// Applies the inverse power: with rate 2, t = 0.25 becomes 0.5.
        /// </summary>
        private float GetEaseOutTime(float t)
        {
            return Mathf.Pow(t, 1f / this._easeRate);
        }
        /// <summary>
        /// The first half applies the in-curve to doubled t, and the second half applies its
        /// mirror. With rate 2, t = 0.25 gives 0.125 and t = 0.75 gives 0.875.
        /// </summary>
        private float GetEaseInOutTime(float t)
        {
            float doubled = t * 2f;
            if (doubled < 1f)
            {
                return 0.5f * Mathf.Pow(doubled, this._easeRate);
            }
            return 1f - 0.5f * Mathf.Pow(2f - doubled, this._easeRate);
        }
        /// <summary>
        /// Computes 2^(10(t − 1)) minus a small constant. For example, t = 0.5 gives 0.03125 −
        /// 0.001, and t = 1 gives 0.999. t = 0 is pinned to 0.
        /// </summary>
        private float GetExponentialInTime(float t)
        {
            return (t != 0f) ? (Mathf.Pow(2f, 10f * (t / 1f - 1f)) - 0.001f) : 0f;
        }
        /// <summary>
        /// Computes 1 − 2^(−10t). For example, t = 0.5 gives 0.96875, and t = 1 is pinned to
        /// exactly 1.
        /// </summary>
        private float GetExponentialOutTime(float t)
        {
            return (t != 1f) ? (-Mathf.Pow(2f, -10f * t / 1f) + 1f) : 1f;
        }
        /// <summary>
        /// Splits at t = 0.5: t = 0.25 gives about 0.0156, t = 0.5 gives exactly 0.5, and t = 0.75
        /// gives about 0.984. t = 0 gives about 0.0005, not 0.
        /// </summary>
        private float GetExponentialInOutTime(float t)
        {
            float num = t / 0.5f;
            if (num < 1f)
            {
                num = 0.5f * Mathf.Pow(2f, 10f * (num - 1f));
            }
            else
            {
                num = 0.5f * (-Mathf.Pow(2f, -10f * (num - 1f)) + 2f);
            }
            return num;
        }
        /// <summary>
        /// For example, t = 0.5 gives 1 − cos 45° ≈ 0.293.
        /// </summary>
        private float GetSineInTime(float t)
        {
            return -1f * Mathf.Cos(t * Mathf.PI * 0.5f) + 1f;
        }
        /// <summary>
        /// For example, t = 0.5 gives sin 45° ≈ 0.707.
        /// </summary>
        private float GetSineOutTime(float t)
        {
            return Mathf.Sin(t * Mathf.PI * 0.5f);
        }
        /// <summary>
        /// For example, t = 0.25 gives −0.5 × (cos 45° − 1) ≈ 0.146, and t = 0.5 gives 0.5.
        /// </summary>
        private float GetSineInOutTime(float t)
        {
            // -0.5 * (cos(pi * t) - 1): runs over 0..1 like SineIn and SineOut.
            return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
        }
        /// <summary>
        /// The endpoints pass through unchanged. Between them, a sine with period _elasticPeriod is
        /// scaled by 2^(10(t − 1)), so the swings grow toward the end and dip below 0. With period
        /// 0.3, t = 0.5 gives −0.03125 × sin(π/6) ≈ −0.0156.
        /// </summary>
        private float GetElasticInTime(float t)
        {
            float result = 0f;
            if (t != 0f && t != 1f)
            {
                float shift = this._elasticPeriod / 4f;
                t -= 1f;
                result = -Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - shift) * Mathf.PI * 2f / this._elasticPeriod);
            }
            else
            {
                result = t;
            }
            return result;
        }
        /// <summary>
        /// This mirrors the elastic-in curve, so the swings shrink after passing 1. With period
        /// 0.3, t = 0.5 gives 0.03125 × 0.5 + 1 ≈ 1.0156.
        /// </summary>
        private float GetElasticOutTime(float t)
        {
            float result = 0f;
            if (t != 0f && t != 1f)
            {
                float shift = this._elasticPeriod / 4f;
                result = Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - shift) * Mathf.PI * 2f / this._elasticPeriod) + 1f;
            }
            else
            {
                result = t;
            }
            return result;
        }
        /// <summary>
        /// A _elasticPeriod of 0 is replaced with 0.45 and written back to the field, so later
        /// calls to the other elastic curves use that value too. t is doubled and shifted, so
        /// negative values fall in the first half.
        /// </summary>
        private float GetElasticInOutTime(float t)
        {
            float result = 0f;
            if (t != 0f && t != 1f)
            {
                t *= 2f;
                if (this._elasticPeriod == 0f)
                {
                    this._elasticPeriod = 0.45000002f;
                }
                float shift = this._elasticPeriod / 4f;
                t -= 1f;
                if (t < 0f)
                {
                    result = -0.5f * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - shift) * Mathf.PI * 2f / this._elasticPeriod);
                }
                else
                {
                    result = Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - shift) * Mathf.PI * 2f / this._elasticPeriod) * 0.5f + 1f;
                }
            }
            else
            {
                result = t;
            }
            return result;
        }
        /// <summary>
        /// Mirrors BounceTime, so the bounces come at the start. For example, t = 0.8 gives 1 −
        /// 0.3025 = 0.6975.
        /// </summary>
        private float GetBounceInTime(float t)
        {
            return 1f - this.BounceTime(1f - t);
        }
        private float GetBounceOutTime(float t)
        {
            return this.BounceTime(t);
        }
        /// <summary>
        /// Each half runs the bounce on doubled time and is scaled into 0..0.5 or 0.5..1. For
        /// example, t = 0.5 gives 0.5 + 0.5 × BounceTime(0) = 0.5.
        /// </summary>
        private float GetBounceInOutTime(float t)
        {
            float result = 0f;
            if (t < 0.5f)
            {
                t *= 2f;
                result = (1f - this.BounceTime(1f - t)) * 0.5f;
            }
            else
            {
                result = this.BounceTime(t * 2f - 1f) * 0.5f + 0.5f;
            }
            return result;
        }
        /// <summary>
        /// The curve dips below 0 before rising. For example, t = 0.5 gives 0.25 × (2.70158 × 0.5 −
        /// 1.70158) ≈ −0.0877, and t = 1 gives 1.
        /// </summary>
        private float GetBackInTime(float t)
        {
            float overshoot = 1.70158f;
            return t * t * ((overshoot + 1f) * t - overshoot);
        }
        /// <summary>
        /// The curve overshoots past 1 before settling. For example, t = 0.5 gives 0.25 × (−1.35079
        /// + 1.70158) + 1 ≈ 1.0877.
        /// </summary>
        private float GetBackOutTime(float t)
        {
            float overshoot = 1.70158f;
            t -= 1f;
            return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
        }
        /// <summary>
        /// Both halves use a larger constant on doubled time. For example, t = 0.5 doubles to 1,
        /// takes the second branch, and gives (−3.5949 + 2.5949) / 2 + 1 = 0.5.
        /// </summary>
        private float GetBackInOutTime(float t)
        {
            float overshoot = 2.5949094f;
            t *= 2f;
            if (t < 1f)
            {
                return t * t * ((overshoot + 1f) * t - overshoot) / 2f;
            }
            t -= 2f;
            return t * t * ((overshoot + 1f) * t + overshoot) / 2f + 1f;
        }
    }
}
