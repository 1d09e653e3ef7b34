/*
 * Gives typed access to the parts of a UI object. Each part is looked up in the BehaviourBinder on
 * the same GameObject by a key equal to the property name. Every read repeats the lookup, and the
 * as cast returns null for an entry of another type.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate
{
    public class WinTop_TipBehaviour : MonoBehaviour
    {
        private BehaviourBinder mBinder;

        /// <summary>
        /// The binder is fetched once and kept for later reads.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        /// <summary>
        /// Layout holds a HorizontalLayoutGroup and has no CanvasRenderer entry.
        /// </summary>
        public RectTransform Transform_Layout => Binder["Transform_Layout"] as RectTransform;

        public HorizontalLayoutGroup HorizontalLayoutGroup_Layout => Binder["HorizontalLayoutGroup_Layout"] as HorizontalLayoutGroup;

        public RectTransform Transform_Icon => Binder["Transform_Icon"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Icon => Binder["CanvasRenderer_Icon"] as CanvasRenderer;

        public Image Image_Icon => Binder["Image_Icon"] as Image;

        /// <summary>
        /// Msg carries a Text, while Icon, Red and Green each carry an Image.
        /// </summary>
        public RectTransform Transform_Msg => Binder["Transform_Msg"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Msg => Binder["CanvasRenderer_Msg"] as CanvasRenderer;

        public Text Text_Msg => Binder["Text_Msg"] as Text;

        /// <summary>
        /// Red and Green are separate parts with the same three-entry shape.
        /// </summary>
        public RectTransform Transform_Red => Binder["Transform_Red"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Red => Binder["CanvasRenderer_Red"] as CanvasRenderer;

        public Image Image_Red => Binder["Image_Red"] as Image;

        public RectTransform Transform_Green => Binder["Transform_Green"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Green => Binder["CanvasRenderer_Green"] as CanvasRenderer;

        public Image Image_Green => Binder["Image_Green"] as Image;
    }
}
