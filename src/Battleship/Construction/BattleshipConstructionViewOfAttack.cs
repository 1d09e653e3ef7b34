/*
 * Sits on the construction's peak. It eases the weapon toward a requested rotation and switches
 * the ready-attack effect object on or off.
 */
namespace Battleship.Construction
{
    using Game;
    using UnityEngine;


    public class BattleshipConstructionViewOfAttack : MonoBehaviour
    {
        #region Refer

        [SerializeField]
        private GameObject readyAttackEffect;

        #endregion Refer


        /// <summary>
        /// Runs each time the peak becomes active, for example when Refresh reactivates it, so the
        /// ready effect always starts hidden.
        /// </summary>
        private void OnEnable()
        {
            if (this.readyAttackEffect)
                this.readyAttackEffect.gameObject.SetActive(false);
        }

        public void RotationWeapon(Quaternion rotation) {
            // Each call closes 30% of the remaining gap, so the speed depends on how often it is
            // called. For example, a 100 degree gap shrinks to about 70 degrees after one call.
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, 0.3f);
        }

        public void PlayEffectOfReadyAttack() {
            if (this.readyAttackEffect)
                this.readyAttackEffect.gameObject.SetActive(true);
        }

        public void StopEffectOfReadyAttack() {
            if (this.readyAttackEffect)
                this.readyAttackEffect.gameObject.SetActive(false);
        }

        public void PlayEffectOfAttack() {

        }
    }
}
