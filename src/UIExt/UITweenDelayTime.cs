using UnityEngine;

namespace UIExt
{
    /**
     * UITweenDelayTime 延时播放器
     */
    public class UITweenDelayTime : UITweenBase
    {
        public override void Update()
        {
            if(UITweenBase._pause)
            {
                return;
            }

            // Uses raw deltaTime without the 1/30 cap in the base Update, so the delay follows
            // real time.
            this._elapsed += Time.deltaTime;
            if(this.IsFinish())
            {
                if(!this._loop)
                {
                    // Stop comes before onFinish, as in UITweenBase, so the callback sees the
                    // tween already disabled.
                    Stop();

                    if(onFinish != null)
                    {
                        onFinish(this);
                    }
                }
                else
                {
                    Begin();
                }
            }
        }
    }
}
