// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, Text and the mesh effects (engine not available here): they hold state and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement { }
    public interface ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }

    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material sDefaultMaterial;

        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        /// <summary>Without an own material the shared default UI material (never null).</summary>
        public virtual Material material
        {
            get => m_Material != null ? m_Material : sDefaultMaterial ??= new Material(Shader.Find("UI/Default"));
            set => m_Material = value;
        }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>
    /// Image does not override the empty SetNativeSize here. Unity's Image sizes its rect to the
    /// sprite.
    /// </summary>
    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { }
    public class Outline : Shadow { }
    public class Mask : UIBehaviour { }
}
