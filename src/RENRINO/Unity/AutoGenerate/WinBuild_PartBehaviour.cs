/*
 * Gives typed access to the parts of a UI object. Each part is fetched from the BehaviourBinder on
 * the same GameObject by a string key equal to the property name. Every property does a fresh
 * lookup on each read and casts with as, so an entry of another type yields null instead of
 * throwing. Callers that read a part often can keep the result themselves.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate
{
    public class WinBuild_PartBehaviour : MonoBehaviour
    {
        private BehaviourBinder mBinder;

        /// <summary>
        /// GetComponent runs on first use, and the result is kept for later reads.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        /// <summary>
        /// The Icon part's RectTransform, CanvasRenderer and Image are three separate binder
        /// entries.
        /// </summary>
        public RectTransform Transform_Icon => Binder["Transform_Icon"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Icon => Binder["CanvasRenderer_Icon"] as CanvasRenderer;

        public Image Image_Icon => Binder["Image_Icon"] as Image;

        /// <summary>
        /// EnergyIcon and EnergyCount follow the same pattern, except that EnergyCount holds a Text
        /// and an Outline in place of an Image.
        /// </summary>
        public RectTransform Transform_EnergyIcon => Binder["Transform_EnergyIcon"] as RectTransform;

        public CanvasRenderer CanvasRenderer_EnergyIcon => Binder["CanvasRenderer_EnergyIcon"] as CanvasRenderer;

        public Image Image_EnergyIcon => Binder["Image_EnergyIcon"] as Image;

        public RectTransform Transform_EnergyCount => Binder["Transform_EnergyCount"] as RectTransform;

        public CanvasRenderer CanvasRenderer_EnergyCount => Binder["CanvasRenderer_EnergyCount"] as CanvasRenderer;

        public Text Text_EnergyCount => Binder["Text_EnergyCount"] as Text;

        public Outline Outline_EnergyCount => Binder["Outline_EnergyCount"] as Outline;

        /// <summary>
        /// Count holds a Text alongside its RectTransform and CanvasRenderer.
        /// </summary>
        public RectTransform Transform_Count => Binder["Transform_Count"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Count => Binder["CanvasRenderer_Count"] as CanvasRenderer;

        public Text Text_Count => Binder["Text_Count"] as Text;

        /// <summary>
        /// WaitAddContainer, and further down DontAddContainer, have only a RectTransform entry.
        /// </summary>
        public RectTransform Transform_WaitAddContainer => Binder["Transform_WaitAddContainer"] as RectTransform;

        public RectTransform Transform_Item => Binder["Transform_Item"] as RectTransform;

        /// <summary>
        /// Item also exposes its ItemBehaviour, HorizontalLayoutGroup and ContentSizeFitter, each
        /// under its own key.
        /// </summary>
        public ItemBehaviour ItemBehaviour_Item => Binder["ItemBehaviour_Item"] as ItemBehaviour;

        public HorizontalLayoutGroup HorizontalLayoutGroup_Item => Binder["HorizontalLayoutGroup_Item"] as HorizontalLayoutGroup;

        public ContentSizeFitter ContentSizeFitter_Item => Binder["ContentSizeFitter_Item"] as ContentSizeFitter;

        public RectTransform Transform_Add => Binder["Transform_Add"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Add => Binder["CanvasRenderer_Add"] as CanvasRenderer;

        public Image Image_Add => Binder["Image_Add"] as Image;

        /// <summary>
        /// Add, and later Help, expose a Button besides the Image.
        /// </summary>
        public Button Button_Add => Binder["Button_Add"] as Button;

        public RectTransform Transform_DontAddContainer => Binder["Transform_DontAddContainer"] as RectTransform;

        /// <summary>
        /// Name holds a Text, like Count.
        /// </summary>
        public RectTransform Transform_Name => Binder["Transform_Name"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Name => Binder["CanvasRenderer_Name"] as CanvasRenderer;

        public Text Text_Name => Binder["Text_Name"] as Text;

        public RectTransform Transform_DrapNode => Binder["Transform_DrapNode"] as RectTransform;

        public CanvasRenderer CanvasRenderer_DrapNode => Binder["CanvasRenderer_DrapNode"] as CanvasRenderer;

        public Image Image_DrapNode => Binder["Image_DrapNode"] as Image;

        /// <summary>
        /// DrapNode adds a Drag entry; the key is the literal "Drag_DrapNode" and must match the
        /// binder exactly.
        /// </summary>
        public Drag Drag_DrapNode => Binder["Drag_DrapNode"] as Drag;

        public RectTransform Transform_Help => Binder["Transform_Help"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Help => Binder["CanvasRenderer_Help"] as CanvasRenderer;

        public Image Image_Help => Binder["Image_Help"] as Image;

        public Button Button_Help => Binder["Button_Help"] as Button;
    }
}
