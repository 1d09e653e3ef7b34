// Stand-in for UnityEngine.UI's layout components (engine not available here): they lay nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutController { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController, ILayoutController { }
}
