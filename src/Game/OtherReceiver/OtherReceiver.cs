/*
 * A wandering target that Init sets up with random hit points, scale and starting rotation drawn
 * from a table row. It moves in a straight line at the row's speed until its run time reaches the
 * row's life time. Position, rotation and scale are kept apart from the view, so Update works
 * before the view loads, and LoadView applies the current state when the view arrives. Hit points
 * at or below zero mark it destroyed. Destroy forces that and hides the view, while UnloadView
 * releases the view.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using ExcelTable;
using UnityEngine;

namespace Game.OtherReceiver
{
    public class OtherReceiver : IOtherReceiver, IReceiver
    {
        TD_otherEnemy TdEnemy {get; set; }

        private const string OTHER_RECEIVER_PREFAB_URL = "OtherReceiver";
        /// <summary>
        /// Shared counter; each constructed receiver takes the next value, starting at 1.
        /// </summary>
        private static int sId;
        public int Id { get; }
        public int Tid => TdEnemy.id;
        public bool IsDestroy => Hp <= 0;
        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }
        private Vector3 Direction { get; set; }
        private float Scale { get; set; }
        private float Hp { get; set; }
        /// <summary>
        /// Uses &gt;=, so a row with lifeTime 0 is over as soon as the receiver exists.
        /// </summary>
        public bool IsLifeOver => RunTimer >= TdEnemy.lifeTime;

        private float RunTimer { get; set; }
        private OtherReceiverView View { get; set; }

        /// <summary>
        /// Values match rotationType in the table row; any other value gives the identity rotation
        /// and no spin.
        /// </summary>
        private enum EnumRotationType {
            eMoveDirection = 1,
            eRandomDirection = 2,
            eRotating = 3
        }


        public OtherReceiver() {
            Id = ++sId;
        }

        public async Promise LoadView(Transform parent) {
            if (null != View) {
                UnloadView();
            }
            GameObject prefab = await FrameWork.LoadMgr.LoadGameObject(OTHER_RECEIVER_PREFAB_URL);
            // IsDestroy is checked after the await because the receiver may have been destroyed
            // while loading; in that case the prefab is unloaded instead.
            if (!IsDestroy) {
                prefab.transform.SetParent(parent);
                prefab.SetActive(true);
                View = prefab.GetComponent<OtherReceiverView>();
                View.UpdateImage(TdEnemy);
                SetPosition(Position);
                SetRotation(Rotation);
                SetScale(Scale);
            }
            else {
                FrameWork.LoadMgr.UnloadGameObject(prefab);
            }
        }

        public void UnloadView() {
            if (null == View) return;
            FrameWork.LoadMgr.UnloadGameObject(View.gameObject);
            View = null;
        }


        public void Init(TD_otherEnemy tdEnemy, Vector3 position, Vector3 direction) {
            TdEnemy   = tdEnemy;
            Hp        = Random.Range(tdEnemy.minHp, tdEnemy.maxHp);
            // Init resets every per-life value, including RunTimer, so an instance that is
            // initialised again starts fresh.
            RunTimer  = 0;
            Position  = position;
            Direction = direction;
            Scale     = Random.Range(tdEnemy.minScale, tdEnemy.maxScale);
            // Computed last because GetInitQuaternion reads Direction, which is set just above.
            Rotation  = GetInitQuaternion();
        }

        public void Update(float dt) {
            RunTimer += dt;
            Position += Direction * TdEnemy.moveSpeed * dt;
            Rotation = GetRotatingQuaternion(dt);
            SetPosition(Position);
            SetRotation(Rotation);

        }

        private void SetPosition(Vector3 position) {
            if(null !=View)View.transform.position = position;
        }

        private void SetRotation(Quaternion rotation) {
            if (null != View) View.transform.rotation = rotation;
        }

        private void SetScale(float scale) {
            if (null != View) View.transform.localScale = new Vector3(scale, scale, scale);
        }

        private Quaternion GetInitQuaternion() {
            if (TdEnemy.rotationType == (int)EnumRotationType.eMoveDirection) {
                // Turns the object's up axis toward its travel direction.
                return Quaternion.FromToRotation(Vector3.up, Direction);
            }
            if (TdEnemy.rotationType == (int)EnumRotationType.eRandomDirection) {
                return Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
            }
            return Quaternion.identity;
        }
        
        private Quaternion GetRotatingQuaternion(float dt) {
            if (TdEnemy.rotationType == (int)EnumRotationType.eRotating) {
                // Adds 50 degrees per second around z, reading the current angle back each frame;
                // for example, dt 0.02 adds 1 degree.
                return Quaternion.AngleAxis(Rotation.eulerAngles.z+dt*50, Vector3.forward);
            }
            return Rotation;
        }

        public void Damage(float damage) {
            Hp -= damage;
        }

        public void Destroy() {
            // Setting Hp to 0 makes IsDestroy true, so a pending LoadView discards its prefab and
            // FindClosestReceiver skips this receiver.
            Hp = 0;
            View?.gameObject.SetActive(false);
        }
    }
}
