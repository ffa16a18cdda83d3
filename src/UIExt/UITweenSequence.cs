/*
 * Plays a list of child tweens one after another. Update begins the first child when the index is
 * -1. Once the current child reports IsFinish, it stops that child and begins the next. Children
 * run on their own Update while enabled, and a child that is itself a sequence also gets a direct
 * Update call here. Past the last child, or after OnDisable, the sequence counts as finished: it
 * then stops or, when looping, reports onFinish and starts over.
 */
using UnityEngine;

namespace UIExt
{
    /**
     * UITweenSequence 顺序播放器
     */
    public class UITweenSequence : UITweenBase
    {
        public UITweenBase[] _tweens;
        private int _currIndex = -1;
        private bool _isFinish;

        public override void Start()
        {
            base.Start();
            // Calls OnEnable again now that _isRunning is true, because the enable before Start
            // skipped resetting the children and the index.
            this.OnEnable();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                if (this._tweens != null)
                {
                    for (int i = 0; i < this._tweens.Length; i++)
                    {
                        // Every child is disabled, so only the child the sequence begins will
                        // play.
                        this._tweens[i].enabled = false;
                    }
                }
                this._currIndex = -1;
                this._isFinish = false;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (this._tweens != null)
            {
                for (int i = 0; i < this._tweens.Length; i++)
                {
                    this._tweens[i].enabled = false;
                }
            }
            this._currIndex = -1;
            this._isFinish = true;
        }

        public override void Begin()
        {
            this._isFinish = false;
            this._currIndex = -1;
            base.Begin();
        }

        /// <summary>
        /// Only the children are sent to their end; the sequence's own index is left unchanged.
        /// </summary>
        public override void GoToEnd()
        {
            if (this._tweens != null)
            {
                for (int i = 0; i < this._tweens.Length; i++)
                {
                    this._tweens[i].GoToEnd();
                }
            }
        }

        public override bool IsFinish()
        {
            if (this._isFinish)
            {
                return true;
            }
            // _tweens must not be null here. An empty array finishes the sequence on its first
            // Update.
            if (this._currIndex >= this._tweens.Length)
            {
                return true;
            }
            return false;
        }

        public override void Update()
        {
            if(UITweenBase._pause)
            {
                return;
            }

            if (this._currIndex == -1)
            {
                this._currIndex = 0;
                if (this._currIndex < this._tweens.Length)
                {
                    this._tweens[this._currIndex].Begin();
                }
            }

            if (this._currIndex < this._tweens.Length)
            {
                // A child counts as done once its elapsed time reaches its duration. Its own
                // Update has usually stopped it already; Stop here makes sure it is disabled.
                if (this._tweens[this._currIndex].IsFinish())
                {
                    this._tweens[this._currIndex].Stop();
                    this._currIndex++;
                    if (this._currIndex < this._tweens.Length)
                    {
                        this._tweens[this._currIndex].Begin();
                    }
                }
                else
                {
                    if (this._currIndex < this._tweens.Length)
                    {
                        UITweenSequence nested = this._tweens[this._currIndex] as UITweenSequence;
                        if (nested != null)
                        {
                            nested.Update();
                        }
                    }
                }
            }

            if (this.IsFinish())
            {
                if (!this._loop)
                {
                    Stop();

                    if(onFinish != null)
                    {
                        onFinish(this);
                    }
                }
                else
                {
                    // Unlike UITweenBase, a looping sequence calls onFinish after every pass,
                    // before Begin restarts it.
                    if (onFinish != null)
                    {
                        onFinish(this);
                    }
                    Begin();
                }
            }
        }
    }
}
