/*
 * Gives typed access to the parts of a UI object. Each part is looked up in the BehaviourBinder on
 * the same GameObject by a key equal to the property name. Every read repeats the lookup and casts
 * with as, so an entry of another type comes back as null. Most parts come as a RectTransform,
 * CanvasRenderer and one visible component (Image or Text), and a few add a Button, Scrollbar or
 * layout group.
 */
using RENRINO.Unity.Component;
using UnityEngine;
using UnityEngine.UI;

namespace RENRINO.Unity.AutoGenerate
{
    public class WinTopBehaviour : MonoBehaviour
    {
        private BehaviourBinder mBinder;

        /// <summary>
        /// GetComponent runs on first access, and later reads reuse the stored binder.
        /// </summary>
        protected BehaviourBinder Binder => mBinder ?? (mBinder = GetComponent<BehaviourBinder>());

        /// <summary>
        /// HeadIcon is the only part here with a Button, next to its Image.
        /// </summary>
        public RectTransform Transform_HeadIcon => Binder["Transform_HeadIcon"] as RectTransform;

        public CanvasRenderer CanvasRenderer_HeadIcon => Binder["CanvasRenderer_HeadIcon"] as CanvasRenderer;

        public Image Image_HeadIcon => Binder["Image_HeadIcon"] as Image;

        public Button Button_HeadIcon => Binder["Button_HeadIcon"] as Button;

        /// <summary>
        /// Name and Level each carry a Text.
        /// </summary>
        public RectTransform Transform_Name => Binder["Transform_Name"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Name => Binder["CanvasRenderer_Name"] as CanvasRenderer;

        public Text Text_Name => Binder["Text_Name"] as Text;

        public RectTransform Transform_Level => Binder["Transform_Level"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Level => Binder["CanvasRenderer_Level"] as CanvasRenderer;

        public Text Text_Level => Binder["Text_Level"] as Text;

        /// <summary>
        /// ExpProgress has both an Image and a Scrollbar. The Scrollbar's key is spelled
        /// "ScrollBar_ExpProgress" and must match the binder entry character for character.
        /// </summary>
        public RectTransform Transform_ExpProgress => Binder["Transform_ExpProgress"] as RectTransform;

        public CanvasRenderer CanvasRenderer_ExpProgress => Binder["CanvasRenderer_ExpProgress"] as CanvasRenderer;

        public Image Image_ExpProgress => Binder["Image_ExpProgress"] as Image;

        public Scrollbar ScrollBar_ExpProgress => Binder["ScrollBar_ExpProgress"] as Scrollbar;

        /// <summary>
        /// GoldCount and Gold2Count are separate parts, each with its own Text.
        /// </summary>
        public RectTransform Transform_GoldCount => Binder["Transform_GoldCount"] as RectTransform;

        public CanvasRenderer CanvasRenderer_GoldCount => Binder["CanvasRenderer_GoldCount"] as CanvasRenderer;

        public Text Text_GoldCount => Binder["Text_GoldCount"] as Text;

        public RectTransform Transform_Gold2Count => Binder["Transform_Gold2Count"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Gold2Count => Binder["CanvasRenderer_Gold2Count"] as CanvasRenderer;

        public Text Text_Gold2Count => Binder["Text_Gold2Count"] as Text;

        /// <summary>
        /// Energy shows a Text, while EnergyProgress uses an Image.
        /// </summary>
        public RectTransform Transform_Energy => Binder["Transform_Energy"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Energy => Binder["CanvasRenderer_Energy"] as CanvasRenderer;

        public Text Text_Energy => Binder["Text_Energy"] as Text;

        public RectTransform Transform_EnergyProgress => Binder["Transform_EnergyProgress"] as RectTransform;

        public CanvasRenderer CanvasRenderer_EnergyProgress => Binder["CanvasRenderer_EnergyProgress"] as CanvasRenderer;

        public Image Image_EnergyProgress => Binder["Image_EnergyProgress"] as Image;

        /// <summary>
        /// Attack, Defense, Hp, Power and Wight repeat the same three-entry shape with a Text.
        /// </summary>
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

        public RectTransform Transform_Wight => Binder["Transform_Wight"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Wight => Binder["CanvasRenderer_Wight"] as CanvasRenderer;

        public Text Text_Wight => Binder["Text_Wight"] as Text;

        /// <summary>
        /// TipLayout has a VerticalLayoutGroup and no CanvasRenderer entry.
        /// </summary>
        public RectTransform Transform_TipLayout => Binder["Transform_TipLayout"] as RectTransform;

        public VerticalLayoutGroup VerticalLayoutGroup_TipLayout => Binder["VerticalLayoutGroup_TipLayout"] as VerticalLayoutGroup;

        /// <summary>
        /// Temp is a plain Text part with the usual three entries.
        /// </summary>
        public RectTransform Transform_Temp => Binder["Transform_Temp"] as RectTransform;

        public CanvasRenderer CanvasRenderer_Temp => Binder["CanvasRenderer_Temp"] as CanvasRenderer;

        public Text Text_Temp => Binder["Text_Temp"] as Text;
    }
}
