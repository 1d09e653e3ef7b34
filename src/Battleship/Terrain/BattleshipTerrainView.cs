/*
 * Shows the border images of a terrain cell from a flag mask.
 */
namespace Battleship.Terrain
{
    using UnityEngine;
    using UnityEngine.UI;


    public class BattleshipTerrainView : MonoBehaviour
    {
        #region Refer

        [SerializeField]
        private Image top;

        [SerializeField]
        private Image bottom;

        [SerializeField]
        private Image left;

        [SerializeField]
        private Image right;
        #endregion Refer


        /// <summary>
        /// Each edge image is shown only when its own bit is set. For example, eTop|eLeft shows the
        /// top and left images and hides the bottom and right ones. A mask with no edge bits hides
        /// all four.
        /// </summary>
        public void UpdateMask(EnumBattleshipGridTerrainMask mask) {
            this.top.gameObject.SetActive((mask & EnumBattleshipGridTerrainMask.eTop) == EnumBattleshipGridTerrainMask.eTop);
            this.bottom.gameObject.SetActive((mask & EnumBattleshipGridTerrainMask.eBottom) == EnumBattleshipGridTerrainMask.eBottom);
            this.left.gameObject.SetActive((mask & EnumBattleshipGridTerrainMask.eLeft) == EnumBattleshipGridTerrainMask.eLeft);
            this.right.gameObject.SetActive((mask & EnumBattleshipGridTerrainMask.eRight) == EnumBattleshipGridTerrainMask.eRight);
        }
    }
}
