/*
 * Unity view for one ship. Assigning a ship loads one grid prefab instance for each of its map
 * tiles and binds each instance to its tile; detaching or reassigning clears the tile views and
 * unloads those instances. Position and Rotation setters ignore the value they receive and copy
 * the ship's world pose instead.
 */
#region

using System.Collections.Generic;
using RENRINO.SteeringBehaviour.Interface;
using RENRINO.Unity.FrameWork;
using UnityEngine;

#endregion

namespace Battleship
{
[DefaultExecutionOrder(0)]
    public class BattleshipView : MonoBehaviour, IBattleshipBattleView
    {
        protected const string BATTLESHIP_GRID_PREFAB_URL = "Grid";

        public GameObject terrainGridContainer;
        public GameObject constructionGridContainer;
        public GameObject gridContainer;

        protected IBattleshipBattle mBattleship;
        /// <summary>
        /// Starts empty so an unload before any load has nothing to release.
        /// </summary>
        private GameObject[] gridGoArray = System.Array.Empty<GameObject>();
        protected RectTransform RectTransform => transform as RectTransform;
        public GameObject GameObject => gameObject;

        public virtual IBattleshipBattle Battleship
        {
            get => mBattleship;
            set
            {
                if (value == null)
                {
                    // On detach, the tile views of the ship being dropped are cleared before the
                    // reference is set to null.
                    DestroyBattleshipGridView(mBattleship.MapGridList);
                    mBattleship = value;
                }
                else
                {
                    // A previous ship's instances are released before the new ship's are loaded.
                    if (mBattleship != null)
                    {
                        DestroyBattleshipGridView(mBattleship.MapGridList);
                    }
                    mBattleship = value;
                    CreateBattleshipGridView(mBattleship.MapGridList);
                }
            }
        }

        protected void Awake()
        {
            // Sizes the rect to the configured map size on both axes.
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Game.GameDefine.MapSize.x);
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Game.GameDefine.MapSize.y);
        }

        protected async void CreateBattleshipGridView(List<BattleshipGrid> mapGridList)
        {
            // Captured before the await so a ship change during loading can be detected.
            var battleship = mBattleship;
            var goArray = await FrameWork.LoadMgr.LoadGameObject(BATTLESHIP_GRID_PREFAB_URL, mapGridList.Count);
            // Detached or given another ship while loading: these objects go back unused.
            if (mBattleship != battleship)
            {
                FrameWork.LoadMgr.UnloadGameObject(true, goArray);
                return;
            }
            gridGoArray = goArray;
            // Instance i is bound to tile i of the same list that set the load count.
            for (var i = 0; i < gridGoArray.Length; i++)
            {
                var go = gridGoArray[i];
                go.transform.SetParent(gridContainer.transform, false);
                go.transform.localScale = Vector3.one;
                var grid = mapGridList[i];
                var view = go.GetComponent<BattleshipGridView>();
                view.SetContainer(terrainGridContainer, constructionGridContainer);
                grid.View = view;
            }
        }


        protected void DestroyBattleshipGridView(List<BattleshipGrid> mapGridList)
        {
            for (var i = 0; i < mapGridList.Count; i++)
            {
                // Tile views are cleared before their objects are unloaded; the array is then
                // emptied so a later unload does not release them again.
                mapGridList[i].View = null;
            }

            FrameWork.LoadMgr.UnloadGameObject(true, gridGoArray);
            gridGoArray = System.Array.Empty<GameObject>();
        }

        #region Unit

        public System.Numerics.Vector3 Position
        {
            // Ignores the assigned value and copies the ship's WorldPosition, which Update sets.
            set => transform.position = Battleship.WorldPosition;
        }

        public float Rotation
        {
            set => transform.rotation = Battleship.WorldRotation;
        }

        /// <summary>
        /// Stored only; no code here reads these values.
        /// </summary>
        public System.Numerics.Vector3 Velocity { get; set; }
        public float AngularVelocity { get; set; }

        #endregion
    }
}
