/*
 * Plays a frame-by-frame animation on a UISprite by swapping its spriteName through a list of
 * atlas sprite names. Start fills that list from the sprite's atlas, filtered by _prefix and
 * sorted. Update then adds up frame time and moves one frame per due tick through NextFrame and
 * GotoFrame. IsEnd decides whether to loop or stop. _currentFrame also works as state: -1 means
 * not started, and the next running Update calls Play to begin again. onAnimationEvent reports
 * Play, FrameChange, LoopFinish and Finish as they happen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UIExt
{
    /*
	[sprite animation]
	*/
    public class SpriteAnimation : MonoBehaviour
    {
        /// <summary>
        /// 播放时间
        /// </summary>
        public float Duration
        {
            // Each frame without a custom time lasts 1/_rate seconds. Each entry in _frameTimes
            // adds its own time and removes one default frame from the count. Example: 10 frames
            // at rate 30 with one frame set to 0.5 give 9/30 + 0.5 = 0.8 seconds.
            get
            {
                int defaultFrames = this.FrameCount;
                if (this._frameTimes == null)
                {
                    return 1f / this._rate * defaultFrames;
                }
                float customTime = 0f;
                foreach (float current in this._frameTimes.Values)
                {
                    customTime += current;
                    defaultFrames--;
                }

                return 1f / this._rate * defaultFrames + customTime;
            }
        }


        /// <summary>
        /// 动画帧数
        /// </summary>
        public int FrameCount
        {
            get
            {
                // FrameCount is 0 until Start has read the atlas, and it stays 0 when no sprite
                // name matches _prefix.
                return this._spriteNames.Count;
            }
        }

        /// <summary>
        /// 当前动画帧数
        /// </summary>
        public int CurrentFrame
        {
            get
            {
                return this._currentFrame;
            }
        }

        /// <summary>
        /// 倒序播放动画
        /// </summary>
        public bool Reverse
        {
            get
            {
                return this._reverse;
            }
            set
            {
                this._reverse = value;
            }
        }


        /// <summary>
        /// 动画事件
        /// </summary>
        /// <param name="anim">动画对象</param>
        /// <param name="evt">动画状态</param>
        public delegate void OnAnimationEvent(SpriteAnimation anim, SpriteAnimation.AnimationEvent evt);

        /// <summary>
        /// 动画状态
        /// </summary>
        public enum AnimationEvent
        {
            Play,
            Pause,
            Resume,
            FrameChange,
            LoopFinish,
            Finish
        }

        /// <summary>
        /// 动画图片的帧率
        /// </summary>
        public int _rate = 30;
        /// <summary>
        /// 是否像素对齐
        /// </summary>
        public bool _snapPixel = true;
        /// <summary>
        /// 是否反序播放
        /// </summary>
        public bool _reverse = false;
        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool _loop = false;
        /// <summary>
        /// 动画帧名称前缀
        /// </summary>
        public string _prefix = string.Empty;
        /// <summary>
        /// 动画sprite对象
        /// </summary>
        public UISprite _sprite = null;
        /// <summary>
        /// 播放时间
        /// </summary>
        private float _timeSinceLastFrame = 0f;
        /// <summary>
        /// sprite名字
        /// </summary>
        private List<string> _spriteNames = new List<string>();
        /// <summary>
        /// 是否播放
        /// </summary>
        private bool _running = true;
        /// <summary>
        /// 当前播放帧数
        /// </summary>
        private int _currentFrame = -1;
        /// <summary>
        /// 动画状态的回调
        /// </summary>
        public SpriteAnimation.OnAnimationEvent onAnimationEvent;
        /// <summary>
        /// 存放每帧间隔时间倒字典
        /// </summary>
        private Dictionary<int, float> _frameTimes;

        /// <summary>
        /// 获取sprite组件与动画帧图片名称列表
        /// </summary>
        private void Start()
        {
            // When no sprite was assigned, this falls back to a UISprite on the same GameObject.
            if (this._sprite == null)
            {
                this._sprite = base.GetComponent<UISprite>();

            }
            // This fills the list only while it is empty. Without a sprite or an atlas the list
            // stays empty, and frames can only be shown once it holds at least one name.
            if (this._spriteNames.Count == 0 && this._sprite != null && this._sprite.atlas != null)
            {
                List<UISpriteData> spriteList = this._sprite.atlas.spriteList;
                for (int i = 0; i < spriteList.Count; i++)
                {
                    UISpriteData spriteData = spriteList[i];
                    // An empty _prefix takes every sprite in the atlas. Otherwise a name must
                    // begin with the prefix: "run" keeps "run_01" but not "walk_01".
                    if (string.IsNullOrEmpty(this._prefix) || spriteData.name.StartsWith(this._prefix))
                    {
                        this._spriteNames.Add(spriteData.name);
                    }
                }
                // String order sets the playback order, so "run_10" comes before "run_2". Numbered
                // names need digits of equal width to play in numeric order.
                this._spriteNames.Sort();
            }
        }

        /// <summary>
        /// 设置动画帧间隔时间
        /// </summary>
        /// <param name="frame">动画帧下标</param>
        /// <param name="time">间隔时间</param>
        public void SetFrameTime(int frame, float time)
        {
            // The dictionary is created on first use. While it is null, every frame lasts 1/_rate.
            if (this._frameTimes == null)
            {
                this._frameTimes = new Dictionary<int, float>();
            }
            // A later call for the same frame replaces its earlier time.
            if (this._frameTimes.ContainsKey(frame))
            {
                this._frameTimes[frame] = time;
            }
            else
            {
                this._frameTimes.Add(frame, time);
            }
        }

        /// <summary>
        /// 获取动画帧间隔时间
        /// </summary>
        /// <param name="frame">动画帧下标</param>
        /// <returns>间隔时间</returns>
        private float GetFrameTime(int frame)
        {
            // Example: at _rate 30, a frame without its own time lasts about 0.0333 s, and a frame
            // set to 0.2 lasts six times as long.
            if (this._frameTimes == null)
            {
                return 1f / this._rate;
            }
            if (this._frameTimes.ContainsKey(frame))
            {
                return this._frameTimes[frame];
            }
            return 1f / this._rate;
        }

        /// <summary>
        /// 动画播放的update
        /// </summary>
        private void Update()
        {
            // Nothing happens without a sprite, or while the animation is paused or stopped.
            if (this._sprite != null && this._running)
            {
                // -1 means not started, either a fresh component or one after Stop. Play then
                // shows the first frame and fires Play instead of advancing.
                if (this._currentFrame == -1)
                {
                    this.Play();
                }
                else
                {
                    this._timeSinceLastFrame += Time.deltaTime;
                    float frameTime = this.GetFrameTime(this._currentFrame);
                    if (this._timeSinceLastFrame >= frameTime)
                    {
                        // Subtracting the frame time keeps the leftover, so timing does not drift.
                        // At rate 30, a 0.05 s tick advances one frame and carries about 0.0167 s.
                        // At most one frame advances per Update, even when several are due.
                        this._timeSinceLastFrame -= frameTime;
                        // IsEnd is checked only after the current frame's time is used up. The
                        // last frame therefore shows for its full time before the animation loops
                        // or finishes.
                        if (this.IsEnd())
                        {
                            if (this._loop)
                            {
                                if (this.onAnimationEvent != null)
                                {
                                    this.onAnimationEvent(this, SpriteAnimation.AnimationEvent.LoopFinish);
                                }
                                // After LoopFinish is reported, NextFrame wraps to the first
                                // frame, or to the last one when reversed.
                                this.NextFrame();
                            }
                            else
                            {
                                if (this.onAnimationEvent != null)
                                {
                                    this.onAnimationEvent(this, SpriteAnimation.AnimationEvent.Finish);
                                }
                                // Finish is reported before Stop, so the callback still sees the
                                // last frame index and IsRunning true. Stop then resets the index
                                // to -1, and the sprite keeps the last image.
                                this.Stop();
                            }
                        }
                        else
                        {
                            this.NextFrame();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        public void Play()
        {
            // Play also restarts an animation that is already playing. The Play event fires only
            // when _currentFrame is -1; otherwise GotoFrame reports FrameChange.
            this._running = true;
            if (this._reverse)
            {
                // Reversed playback starts at the last frame. It needs at least one sprite name in
                // the list.
                this.GotoFrame(this.FrameCount - 1, true);
            }
            else
            {
                this.GotoFrame(0, true);
            }
        }

        /// <summary>
        /// 停止播放动画
        /// </summary>
        public void Stop()
        {
            // The sprite keeps its current image. Because _currentFrame is back at -1, a later
            // Resume, or the next running Update, restarts from the first frame through Play.
            this._running = false;
            this._currentFrame = -1;
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            // Unlike Stop, Pause keeps the frame index, so Resume continues from the same frame
            // and the same leftover time.
            this._running = false;
        }

        /// <summary>
        /// 继续播放
        /// </summary>
        public void Resume()
        {
            this._running = true;
        }

        /// <summary>
        /// 是否正在播放动画
        /// </summary>
        /// <returns>是否正在播放动画</returns>
        public bool IsRunning()
        {
            return this._running;
        }

        /// <summary>
        /// 跳转到下一帧
        /// </summary>
        /// <param name="frame">下一帧下标</param>
        /// <param name="resetTime">是否重置时间</param>
        public void GotoFrame(int frame, bool resetTime)
        {
            // frame must be a valid index into the name list. The event fires before the sprite
            // name changes, so a handler sees the new CurrentFrame but still the old image.
            if (this._sprite != null)
            {
                if (this._currentFrame == -1)
                {
                    this._currentFrame = frame;
                    if (this.onAnimationEvent != null)
                    {
                        this.onAnimationEvent(this, SpriteAnimation.AnimationEvent.Play);
                    }
                }
                else
                {
                    this._currentFrame = frame;
                    if (this.onAnimationEvent != null)
                    {
                        this.onAnimationEvent(this, SpriteAnimation.AnimationEvent.FrameChange);
                    }
                }
                this._sprite.spriteName = this._spriteNames[this._currentFrame];
                // Play passes true so timing starts fresh. NextFrame passes false so the leftover
                // time from Update carries into the new frame.
                if (resetTime)
                {
                    this._timeSinceLastFrame = 0f;
                }
                // With _snapPixel set, MakePixelPerfect runs after every swap, once for each frame
                // shown.
                if (this._snapPixel)
                {
                    this._sprite.MakePixelPerfect();
                }
            }
        }

        /// <summary>
        /// 跳转下一帧逻辑
        /// </summary>
        private void NextFrame()
        {
            // Frames wrap around: reverse playback goes from 0 to FrameCount - 1, and forward
            // playback goes from the last frame to 0. For example, with 8 frames forward, frame 7
            // is followed by frame 0.
            if (this._reverse)
            {
                this._currentFrame--;
                if (this._currentFrame < 0)
                {
                    this._currentFrame = this.FrameCount - 1;
                }
            }
            else
            {
                this._currentFrame++;
                if (this._currentFrame >= this.FrameCount)
                {
                    this._currentFrame = 0;
                }
            }
            // The index is never -1 here while frames exist, so GotoFrame reports FrameChange
            // rather than Play.
            this.GotoFrame(this._currentFrame, false);
        }

        /// <summary>
        /// 是否本段动画播放结束
        /// </summary>
        /// <returns>是否本段动画播放结束</returns>
        private bool IsEnd()
        {
            // Reverse playback ends at frame 0 and forward playback at FrameCount - 1. With a
            // single frame both conditions hold at once, so every tick counts as the end.
            if (this._reverse)
            {
                if (this._currentFrame <= 0)
                {
                    return true;
                }
            }
            else if (this._currentFrame >= this.FrameCount - 1)
            {
                return true;
            }
            return false;
        }
    }
}
