/*
 * Exposes the battle window's UI parts as typed properties, each looked up by a string key in the
 * BehaviourBinder on the same GameObject and cast with as. The binder is fetched once and kept,
 * but every property calls the binder indexer again on each read, so a caller that uses a part
 * often can hold on to the result. A key whose stored object has another type gives null rather
 * than an exception, so each key string and property type must match what the binder holds.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate
{
    public class WinBattleBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Cached binder; stays null until Binder is first read.
        /// </summary>
        private BehaviourBinder mBinder;

        /// <summary>
        /// Looks up the BehaviourBinder with GetComponent on first use and stores it in mBinder, so
        /// later reads skip the search.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        /// <summary>
        /// Each property name joins the component type and the UI element name, and the key string
        /// repeats that name exactly.
        /// </summary>
        public RectTransform Transform_Rocker => Binder["Transform_Rocker"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Rocker => Binder["CanvasRenderer_Rocker"] as CanvasRenderer;
        public Image Image_Rocker => Binder["Image_Rocker"] as Image;
        public Rocker Rocker_Rocker => Binder["Rocker_Rocker"] as Rocker;
        public RectTransform Transform_Map => Binder["Transform_Map"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Map => Binder["CanvasRenderer_Map"] as CanvasRenderer;
        public Image Image_Map => Binder["Image_Map"] as Image;
        public Mask Mask_Map => Binder["Mask_Map"] as Mask;
        public RectTransform Transform_player => Binder["Transform_player"] as RectTransform;
        public CanvasRenderer CanvasRenderer_player => Binder["CanvasRenderer_player"] as CanvasRenderer;
        public Image Image_player => Binder["Image_player"] as Image;
        public RectTransform Transform_enemy1 => Binder["Transform_enemy1"] as RectTransform;
        public CanvasRenderer CanvasRenderer_enemy1 => Binder["CanvasRenderer_enemy1"] as CanvasRenderer;
        public Image Image_enemy1 => Binder["Image_enemy1"] as Image;
        public Mask Mask_enemy1 => Binder["Mask_enemy1"] as Mask;
        public RectTransform Transform_enemy2 => Binder["Transform_enemy2"] as RectTransform;
        public CanvasRenderer CanvasRenderer_enemy2 => Binder["CanvasRenderer_enemy2"] as CanvasRenderer;
        public Image Image_enemy2 => Binder["Image_enemy2"] as Image;
        public RectTransform Transform_ToBuild => Binder["Transform_ToBuild"] as RectTransform;
        public CanvasRenderer CanvasRenderer_ToBuild => Binder["CanvasRenderer_ToBuild"] as CanvasRenderer;
        public Image Image_ToBuild => Binder["Image_ToBuild"] as Image;
        public Button Button_ToBuild => Binder["Button_ToBuild"] as Button;
        public RectTransform Transform_Arrow => Binder["Transform_Arrow"] as RectTransform;
        public Arrow Arrow_Arrow => Binder["Arrow_Arrow"] as Arrow;
        public RectTransform Transform_Distance => Binder["Transform_Distance"] as RectTransform;
        public CanvasRenderer CanvasRenderer_Distance => Binder["CanvasRenderer_Distance"] as CanvasRenderer;
        public Text Text_Distance => Binder["Text_Distance"] as Text;
    }
}
