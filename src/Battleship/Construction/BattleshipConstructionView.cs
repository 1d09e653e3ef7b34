/*
 * A Unity component that shows one construction's visuals. Awake looks up the attack and destroy
 * sub-views on the peak and destroy containers, then calls Refresh to show the normal state.
 * Attack calls are forwarded to the attack sub-view. PlayEffectOfDestroy is the reverse of
 * Refresh: it hides the base, the peak and the optional effects and shows the destroy view, while
 * Refresh shows them again and hides the destroy view.
 */
namespace Battleship.Construction
{
    using Game;
    using UnityEngine;
    using UnityEngine.UI;


    public class BattleshipConstructionView : MonoBehaviour
    {
        /// <summary>
        /// bottomEffect and topEffect are optional and null-checked. The base, peak and destroy
        /// containers and smokeEffect are used without checks, so they must be assigned.
        /// </summary>
        [SerializeField]
        private GameObject bottomEffect;

        [SerializeField]
        private GameObject baseContainer;

        [SerializeField]
        private Image baseImg;

        [SerializeField]
        private Animator baseAin;

        [SerializeField]
        private GameObject peakContainer;

        [SerializeField]
        private Image peakImg;

        [SerializeField]
        private Animator peakAni;

        [SerializeField]
        private GameObject destroyContainer;

        [SerializeField]
        private ParticleSystem smokeEffect;

        [SerializeField]
        private GameObject buildEffectContainer;

        [SerializeField]
        private GameObject topEffect;


        private BattleshipConstructionViewOfAttack AttackView { get; set; }
        private BattleshipConstructionViewOfDestroy DestroyView { get; set; }

        public int BuildingId { get; set; }

        /// <summary>
        /// The sub-view lookups must come before Refresh, because Refresh calls DestroyView.Hide.
        /// </summary>
        public void Awake()
        {
            this.AttackView = this.peakContainer.GetComponent<BattleshipConstructionViewOfAttack>();
            this.DestroyView = this.destroyContainer.GetComponent<BattleshipConstructionViewOfDestroy>();

            this.Refresh();
        }

        public void Refresh()
        {
            if (null != this.bottomEffect) {
                this.bottomEffect.SetActive(true);
            }

            if (null != this.topEffect) {
                this.topEffect.SetActive(true);
            }

			this.baseContainer.SetActive(true);
            this.peakContainer.SetActive(true);
            this.DestroyView.Hide();
        }

        public void RotationWeapon(Quaternion rotation) {
            this.AttackView?.RotationWeapon(rotation);
        }

        public void PlayEffectOfReadyAttack() {
            this.AttackView?.PlayEffectOfReadyAttack();
        }

        public void StopEffectOfReadyAttack() {
            this.AttackView?.StopEffectOfReadyAttack();
        }

        public void PlayEffectOfAttack() {
            this.AttackView?.PlayEffectOfAttack();
        }

        public void PlayEffectOfDamage() {
            // The smoke's world rotation is set before each play, so its forward axis points world
            // up however the construction is turned.
            this.smokeEffect.transform.rotation = Quaternion.LookRotation(Vector3.up);
            this.smokeEffect.Play();
        }

        public void PlayEffectOfDestroy() {
            if (null != this.bottomEffect) {
                this.bottomEffect.SetActive(false);
            }

            if (null != this.topEffect) {
                this.topEffect.SetActive(false);
            }

			this.baseContainer.SetActive(false);
            this.peakContainer.SetActive(false);
            this.DestroyView.Show();
        }

        /// <summary>
        /// Uses Unity's object-to-bool check, so an unassigned or destroyed container is skipped.
        /// </summary>
        public void SetBuildEffectActive(bool isActive)
        {
            if (this.buildEffectContainer)
                this.buildEffectContainer.gameObject.SetActive(isActive);
        }
    }
}
