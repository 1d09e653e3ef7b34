/*
 * Exposes the launch window's UI parts as typed properties: a load progress background and bar, a
 * progress text, a start button and an age tip button, with two of them also carrying an Adapter.
 * Each property reads the BehaviourBinder on the same GameObject by key and casts with as, so a
 * stored object of the wrong type gives null.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate{
    /// <summary>
    /// 启动界面
    /// </summary>
    public class WinLaunchBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Cached binder, null before the first Binder read.
        /// </summary>
        private BehaviourBinder mBinder;

        /// <summary>
        /// GetComponent runs on first access only; the result stays in mBinder for later reads.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        public RectTransform Transform_LoadProgressBg => Binder["Transform_LoadProgressBg"] as RectTransform;
        public CanvasRenderer CanvasRenderer_LoadProgressBg => Binder["CanvasRenderer_LoadProgressBg"] as CanvasRenderer;
        public Image Image_LoadProgressBg => Binder["Image_LoadProgressBg"] as Image;
        /// <summary>
        /// Adapter is a project component, fetched by key in the same way as the built-in types.
        /// </summary>
        public Adapter Adapter_LoadProgressBg => Binder["Adapter_LoadProgressBg"] as Adapter;
        public RectTransform Transform_LoadProgress => Binder["Transform_LoadProgress"] as RectTransform;
        public CanvasRenderer CanvasRenderer_LoadProgress => Binder["CanvasRenderer_LoadProgress"] as CanvasRenderer;
        public Image Image_LoadProgress => Binder["Image_LoadProgress"] as Image;
        public RectTransform Transform_LoadProgressStr => Binder["Transform_LoadProgressStr"] as RectTransform;
        public CanvasRenderer CanvasRenderer_LoadProgressStr => Binder["CanvasRenderer_LoadProgressStr"] as CanvasRenderer;
        public Text Text_LoadProgressStr => Binder["Text_LoadProgressStr"] as Text;
        public RectTransform Transform_Start => Binder["Transform_Start"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Start => Binder["CanvasRenderer_Start"] as CanvasRenderer;
        public Image Image_Start => Binder["Image_Start"] as Image;
        public Button Button_Start => Binder["Button_Start"] as Button;
        public Adapter Adapter_Start => Binder["Adapter_Start"] as Adapter;
        public RectTransform Transform_AgeTip => Binder["Transform_AgeTip"] as RectTransform;
        public CanvasRenderer CanvasRenderer_AgeTip => Binder["CanvasRenderer_AgeTip"] as CanvasRenderer;
        public Image Image_AgeTip => Binder["Image_AgeTip"] as Image;
        public Button Button_AgeTip => Binder["Button_AgeTip"] as Button;
    }
}
