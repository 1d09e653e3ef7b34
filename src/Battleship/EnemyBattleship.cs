/*
 * Builds an enemy ship whose table row is picked round-robin: a static counter steps through ids 1
 * to N, where N is the enemy table's length, cached on first use. The row's JSON supplies the grid
 * data passed to the base class. LoadView loads the enemy prefab, places it at the kinematic world
 * pose and binds it with SetView, and UnloadView reverses this. SetSpawnPosition and
 * SetArriveTarget set the kinematic start pose and the arrive behaviour's target and radii.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using UnityEngine;
using ExcelTable;
using Newtonsoft.Json;
using System.Collections.Generic;
using RENRINO.SteeringBehaviour.Behaviour;
using RENRINO.SteeringBehaviour.Behaviour.Extend;
using RENRINO.SteeringBehaviour.Interface;

namespace Battleship
{
    public class EnemyBattleship : Battleship
    {
        private const string EMENY_BATTLESHIP_PREFAB_URL = "BattleshipOfEnemy";
        /// <summary>
        /// Shared by all instances; it holds the last id handed out, 0 before the first.
        /// </summary>
        private static int demo_id = 0;
        /// <summary>
        /// Cached table length; 0 means it has not been read yet.
        /// </summary>
        private static int demo_count;

        /// <summary>
        /// 表ID
        /// </summary>
        public int TId
        {
            get { return tdEnemy.id; }
        }

        /// <summary>
        /// 敌人战舰表
        /// </summary>
        public TD_battleshipEnemy tdEnemy;

        private Arrive KinematicArriveBehaviour { get; } = new Arrive();

        private LookFront KinematicLookFrontBehaviour { get; } = new LookFront();

        #region 生命周期
        public EnemyBattleship() : base()
        {
            KinematicArriveBehaviour.Character = Kinematic;
            KinematicLookFrontBehaviour.Character = Kinematic;

            if(0 == demo_count)
            {
                demo_count = TD_battleshipEnemy.AllData().Length;
            }

            // Example with 3 rows: successive ships get ids 1, 2, 3, then 1 again, since (3 % 3) +
            // 1 = 1; the row is then looked up by that id.
            demo_id = (demo_id % demo_count) + 1;
            tdEnemy = TD_battleshipEnemy.Data(demo_id);

            // Grid data comes from deserializing the chosen row's battleshipJson.
            InitBattleshipGridData(GetBattleshipGridDataDic());
        }

        public async Promise LoadView(Transform parent)
        {
            GameObject root = await FrameWork.LoadMgr.LoadGameObject(EMENY_BATTLESHIP_PREFAB_URL);

            // Position and rotation are then set in world space, so the parent's transform does
            // not shift the ship away from its kinematic pose.
            root.transform.SetParent(parent);
            root.transform.localScale = Vector3.one;
            root.transform.position = WorldPosition;
            root.transform.rotation = WorldRotation;

            EnemyBattleshipView view = root.GetComponent<EnemyBattleshipView>();
            SetView(view);
        }
        #endregion

        #region 数据
        private Dictionary<int, BattleshipGridData> GetBattleshipGridDataDic()
        {
            return JsonConvert.DeserializeObject<Dictionary<int, BattleshipGridData>>(tdEnemy.battleshipJson);
        }
        #endregion

        #region 资源加载
        public void UnloadView()
        {
            // 卸载资源
            if (null != View?.GameObject)
            {
                FrameWork.LoadMgr.UnloadGameObject(View.GameObject);
            }

            // 置空
            SetView(null);
        }
        #endregion

        #region 位置相关
        /// <summary>
        /// 设置生成位置
        /// </summary>
        /// <param name="worldCenterPosition"></param>
        /// <param name="range"></param>
        public void SetSpawnPosition(Vector3 worldCenterPosition, float range)
        {
            // Each offset is independently plus or minus range, so the spawn lands on one corner
            // of a square around the centre, never inside it. The second offset goes into the y
            // component and the centre's z is copied unchanged. Example: centre (10, 5, 0) and
            // range 3 give (7 or 13, 2 or 8, 0).
            var factorX = UnityEngine.Random.value > 0.5 ? 1 : -1;
            var factorZ = UnityEngine.Random.value > 0.5 ? 1 : -1;
            var x = factorX * range;
            var z = factorZ * range;
            Kinematic.Position = new System.Numerics.Vector3(worldCenterPosition.x + x, worldCenterPosition.y + z, worldCenterPosition.z);
            // Unity's int overload excludes the upper bound, so this is a whole number from 0 to
            // 359.
            Kinematic.Rotation = UnityEngine.Random.Range(0, 360);
        }

        public void SetArriveTarget(IKinematicGet kinematicGet)
        {
            KinematicArriveBehaviour.Target = kinematicGet;
            // The ship stops within battleshipEnemyStopMoveRange of the target and starts slowing
            // inside battleRange.
            KinematicArriveBehaviour.TargetRadius = TC_global.battleshipEnemyStopMoveRange;
            KinematicArriveBehaviour.SlowRadius = TC_global.battleRange;
        }
        #endregion
    }
}
