/*
 * Exposes a part detail panel's UI parts as typed properties: a close button, a name text, an icon
 * image, and texts for attack, defense, hp, power and a description. Every property reads the
 * BehaviourBinder on the same GameObject by a string key and casts the result with as, giving null
 * when the stored object is of another type. Nothing is cached per property, so each read repeats
 * the indexer lookup.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate{
    /// <summary>
    /// 恐龙部件详情
    /// </summary>
    public class WinBuildPartDetailBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Binder cache, filled on the first use of Binder.
        /// </summary>
        private BehaviourBinder mBinder;

        /// <summary>
        /// Finds the BehaviourBinder once with GetComponent and reuses it from mBinder afterwards.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        /// <summary>
        /// The four Close entries list Button before CanvasRenderer, but their order does not
        /// matter because each one is found by its own key.
        /// </summary>
        public RectTransform Transform_Close => Binder["Transform_Close"] as RectTransform;
        public Button Button_Close => Binder["Button_Close"] as Button;
        public CanvasRenderer CanvasRenderer_Close => Binder["CanvasRenderer_Close"] as CanvasRenderer;
        public Image Image_Close => Binder["Image_Close"] as Image;
        public RectTransform Transform_Name => Binder["Transform_Name"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Name => Binder["CanvasRenderer_Name"] as CanvasRenderer;
        public Text Text_Name => Binder["Text_Name"] as Text;
        public RectTransform Transform_Icon => Binder["Transform_Icon"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Icon => Binder["CanvasRenderer_Icon"] as CanvasRenderer;
        public Image Image_Icon => Binder["Image_Icon"] as Image;
        public RectTransform Transform_Attack => Binder["Transform_Attack"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Attack => Binder["CanvasRenderer_Attack"] as CanvasRenderer;
        public Text Text_Attack => Binder["Text_Attack"] as Text;
        public RectTransform Transform_Defense => Binder["Transform_Defense"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Defense => Binder["CanvasRenderer_Defense"] as CanvasRenderer;
        public Text Text_Defense => Binder["Text_Defense"] as Text;
        public RectTransform Transform_Hp => Binder["Transform_Hp"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Hp => Binder["CanvasRenderer_Hp"] as CanvasRenderer;
        public Text Text_Hp => Binder["Text_Hp"] as Text;
        public RectTransform Transform_Power => Binder["Transform_Power"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Power => Binder["CanvasRenderer_Power"] as CanvasRenderer;
        public Text Text_Power => Binder["Text_Power"] as Text;
        public RectTransform Transform_Des => Binder["Transform_Des"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Des => Binder["CanvasRenderer_Des"] as CanvasRenderer;
        public Text Text_Des => Binder["Text_Des"] as Text;
    }
}
