/*
 * Exposes the settings window's UI parts as typed properties: a close button, two toggles, and a
 * privacy policy text that is also a button. Each property reads the BehaviourBinder on the same
 * GameObject by key and casts with as, giving null on a type mismatch.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate{
	/// <summary>
	/// 设置
	/// </summary>
	public class WinSettingBehaviour : MonoBehaviour
	{
		private BehaviourBinder mBinder;

		/// <summary>
		/// Finds the binder once with GetComponent and reuses the stored one.
		/// </summary>
		protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

		public RectTransform Transform_Close => Binder["Transform_Close"] as RectTransform;
		public Button Button_Close => Binder["Button_Close"] as Button;
		public CanvasRenderer CanvasRenderer_Close => Binder["CanvasRenderer_Close"] as CanvasRenderer;
		public Image Image_Close => Binder["Image_Close"] as Image;
		public RectTransform Transform_BGMToggle => Binder["Transform_BGMToggle"] as RectTransform;
		public Toggle Toggle_BGMToggle => Binder["Toggle_BGMToggle"] as Toggle;
		public RectTransform Transform_EffectToggle => Binder["Transform_EffectToggle"] as RectTransform;
		public Toggle Toggle_EffectToggle => Binder["Toggle_EffectToggle"] as Toggle;
		public RectTransform Transform_PrivacyPolicy => Binder["Transform_PrivacyPolicy"] as RectTransform;
		public CanvasRenderer CanvasRenderer_PrivacyPolicy => Binder["CanvasRenderer_PrivacyPolicy"] as CanvasRenderer;
		public Text Text_PrivacyPolicy => Binder["Text_PrivacyPolicy"] as Text;
		public Button Button_PrivacyPolicy => Binder["Button_PrivacyPolicy"] as Button;
	}
}
