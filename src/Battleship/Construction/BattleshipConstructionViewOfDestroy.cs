/*
 * Shows or hides a destruction marker, and on each Show gives its image a sprite and a z-axis
 * quarter-turn, both taken through Util.Random.Range.
 */
using RENRINO.Core.Util;
using UnityEngine;
using UnityEngine.UI;


namespace Battleship.Construction
{
    public class BattleshipConstructionViewOfDestroy : MonoBehaviour
    {
        [SerializeField]
        private Image destroyImg;
        [SerializeField]
        private Sprite[] destroySprites;

        /// <summary>
        /// The z-axis turns of 0, 90, 180 and 270 degrees, built once and shared by every instance.
        /// </summary>
        private static Quaternion[] sRandomQuaternions = new Quaternion[]
        {
            Quaternion.AngleAxis(0, Vector3.forward),
            Quaternion.AngleAxis(90, Vector3.forward),
            Quaternion.AngleAxis(180, Vector3.forward),
            Quaternion.AngleAxis(270, Vector3.forward),
        };
        public void Show()
        {
            destroyImg.sprite = Util.Random.Range(destroySprites);
            destroyImg.transform.localRotation = Util.Random.Range(sRandomQuaternions);
            // The object is activated only after the sprite and rotation are set, so it first
            // appears already changed.
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
