/*
 * Gives the build window's UI parts as typed properties: a battle button, a horizontal scrolling
 * parts list, and left and right buttons. Each is read by key from a BehaviourBinder on the same
 * GameObject and cast with as, so a type mismatch yields null instead of throwing.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate
{
    /// <summary>
    /// 建造界面
    /// </summary>
    public class WinBuildBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Holds the binder after the first lookup.
        /// </summary>
        private BehaviourBinder mBinder;

        /// <summary>
        /// Fetched on first read; the ?? keeps GetComponent from running again once a binder is
        /// stored.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        public Button Button_ToBattle => Binder["Button_ToBattle"] as Button;
        public RectTransform Transform_PartsContainer => Binder["Transform_PartsContainer"] as RectTransform;
        public CanvasRenderer CanvasRenderer_PartsContainer => Binder["CanvasRenderer_PartsContainer"] as CanvasRenderer;
        public Image Image_PartsContainer => Binder["Image_PartsContainer"] as Image;
        /// <summary>
        /// This key uses the ScrollView prefix rather than the type name ScrollRect, so it must be
        /// written exactly as shown.
        /// </summary>
        public ScrollRect ScrollView_PartsContainer => Binder["ScrollView_PartsContainer"] as ScrollRect;
        public RectTransform Transform_Content => Binder["Transform_Content"] as RectTransform;
        public HorizontalLayoutGroup HorizontalLayoutGroup_Content => Binder["HorizontalLayoutGroup_Content"] as HorizontalLayoutGroup;
        public RectTransform Transform_Left => Binder["Transform_Left"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Left => Binder["CanvasRenderer_Left"] as CanvasRenderer;
        public Image Image_Left => Binder["Image_Left"] as Image;
        public Button Button_Left => Binder["Button_Left"] as Button;
        public RectTransform Transform_Right => Binder["Transform_Right"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Right => Binder["CanvasRenderer_Right"] as CanvasRenderer;
        public Image Image_Right => Binder["Image_Right"] as Image;
        public Button Button_Right => Binder["Button_Right"] as Button;
    }
}
