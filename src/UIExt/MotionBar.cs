/*
 * Animated bar: Red shows the current value, White the part just lost and Green the part about to
 * be gained. SetMotionValue clamps the new value to 0..Max; a drop moves Red at once and lets
 * White shrink down to it, while a rise shows Green at the new value and grows Red up to it.
 * Update moves by _fchange per frame and writes each fraction of Max into the UIProgressBar on
 * each sprite, hiding White and Green when idle.
 */
using UnityEngine;

namespace UIExt
{
	public class MotionBar : MonoBehaviour
	{
		public UISprite Bg; //前景白色外框
		public UISprite White; //白色血槽
		public UISprite Red; //红色血槽
		public UISprite Green; //绿色或红色血槽

		public float _iValue = 0.0f; //记录当前数量
		public float _iChangedValue = 0.0f; //变长或变短的血槽值
		public int _iState = 0; //0无状态  1变短中  2变长中
		public int _iFadeState = 0;//0无状态  1开始渐变  2渐变完毕
		public float _iMax = 100f; //血槽的最大值
		public float _fchange = 0.5f; //血槽每帧改变的量
		
		public float Max{
			get{
				return _iMax;
			}
			set{
				_iMax = value;
				// A full-range change therefore takes 50 frames; reassigning Value clamps it to
				// the new Max.
				_fchange = _iMax/50;
				Value = _iValue;
			}
		}
		
		public float Value{
			get{
				return _iValue;	
			}
			set{
				if(value<0){
					_iValue = 0;
				}else if(value>Max){
					_iValue = Max;
				}else{
					_iValue = value;
				}
			}
		}

		public void SetMotionValue (float value)
		{
			if (value < 0) {
				value = 0;
			} else if (value > Max) {
				value = Max;
			}
			if (value < _iValue) {	//血槽变短
				White.alpha = 1;
				Green.alpha = 0;
				_iChangedValue = _iValue; //此时变短血槽为原数量
				Value = value; //显示数量为变短后的值
				_iState = 1; //变短状态
			} else if (value > _iValue) { //血槽变长
				Green.alpha = 1;
				White.alpha = 0;
				_iChangedValue = value; //此时变长血槽为改变后的值
				_iState = 2; //变长状态
			}
		}

		public virtual void Start ()
		{
			Green.alpha = 0;
			White.alpha = 0;
		}


		public virtual void Update ()
		{
			if (_iState == 1) { //血槽变短状态
				// With a step of 2, a drop from 80 to 50 reaches 50 after 15 frames.
				_iChangedValue -= _fchange;
				if (_iChangedValue <= Value) {
					_iChangedValue = Value;
					_iState = 0;
				}
			} else if (_iState == 2) { //血槽变长状态
				Value += _fchange;
				if (Value >= _iChangedValue) {
					Value = _iChangedValue;
					_iState = 0;
				}
			} else {
				Green.alpha = 0;
				White.alpha = 0;
			}

			float redValue = Value / Max;
			float whiteOrGreenValue = _iChangedValue / Max;

			var redUIProgressBar = Red.GetComponent<UIProgressBar>();
			redUIProgressBar.value = redValue;
			var whiteUIProgressBar = White.GetComponent<UIProgressBar>();
			whiteUIProgressBar.value = whiteOrGreenValue;
			var greenUIProgressBar = Green.GetComponent<UIProgressBar>();
			greenUIProgressBar.value =  whiteOrGreenValue;
		}

	}
}
