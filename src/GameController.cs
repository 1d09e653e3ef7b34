/*
 * Runs the scene's game loop and mode switches. Awake publishes the component as Instance, creates
 * the player ship from playerView and enters battle mode. Each frame, only in battle mode, it
 * ticks the battle, battleship, bullet and little-things managers with the frame's delta time,
 * then scrolls the starry sky by the player ship's velocity change. The ship properties query the
 * battleship manager on every access, so this class keeps no copy of them.
 */
using System.Collections.Generic;
using Battleship;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project;
using Game;
using UnityEngine;

public class GameController : MonoBehaviour
{
    #region 公开对象
    public static GameController Instance { get; private set; }
    public StarrySky starrySky;
    public PlayerBattleshipView playerView;
    #endregion

    #region 战舰
    public PlayerBattleship PlayerBattleship => BattleshipMgr.Instance.GetPlayerBattleship();
    public Battleship.Battleship CloseEnemyBattleship => BattleshipMgr.Instance.GetCloseEnemyBattleship();
    public float CloseEnemyDistance => BattleshipMgr.Instance.GetCloseEnemyBattleshipDistance();
    public IEnumerable<IRadar> RadarList => BattleshipMgr.Instance.RadarList;

    #endregion

    #region 帧更新时间
    private float DeltaTime => Time.deltaTime;
    #endregion
    
    #region 战舰控制
    public float BattleCameraPositionZ { get; private set; }
    public float BattleCameraScale { get; private set; }
    public Vector3 BattleCameraScaleVector { get; private set; }
    #endregion

    private async void Awake()
    {
        // Set first, so code run by the calls below can already reach the controller through
        // Instance.
        Instance = this;

        BattleshipMgr.Instance.CreatePlayerBattleship(playerView);
        
        SwitchToBattleMode();
    }

    public void Update()
    {
        // In build mode nothing advances: no manager updates and no sky movement.
        if (!PlayerBattleship.IsBattleModel)
        {
            return;
        }
        
        BattleMgr.Instance.Update(DeltaTime);
        BattleshipMgr.Instance.Update(DeltaTime);
        BulletMgr.Instance.Update(DeltaTime);
        LittleThingsMgr.Instance.Update(DeltaTime);

        starrySky.DoMove(PlayerBattleship.DeltaVelocity);
    }

    /// <summary>
    /// In battle mode the camera Z grows with the ship's longest side and is capped at the battle
    /// maximum; otherwise it is the build maximum. Scale is Z divided by the build maximum: a ship
    /// twice the narrow length, under the cap, gives twice the build Z and a scale of 2. Build mode
    /// always gives a scale of 1.
    /// </summary>
    public void UpdateCameraPositionZ(bool isBattleMode)
    {
        if (isBattleMode)
        {
            BattleCameraPositionZ = Mathf.Min(PlayerBattleship.GetMaxLength() / GameDefine.BattleshipNarrowLength * GameDefine.BuildModelCameraMaxPositionZ,
                GameDefine.BattleModelCameraMaxPositionZ);
        }
        else
        {
            BattleCameraPositionZ = GameDefine.BuildModelCameraMaxPositionZ;
        }
        
        var scale = BattleCameraPositionZ / GameDefine.BuildModelCameraMaxPositionZ;
        BattleCameraScale = scale;
        BattleCameraScaleVector = new Vector3(scale,scale,scale);
    }
    
    #region 切换模式
    /// <summary> 切换到战斗模式 </summary>
    public void SwitchToBattleMode()
    {
        PlayerBattleship.EnterBattleMode();
        //炮弹子弹元素
        GameContainer.Instance.effectContainer.gameObject.SetActive(true);
        GameContainer.Instance.bulletContainer.gameObject.SetActive(true);
        GameContainer.Instance.enemyContainer.gameObject.SetActive(true);
    }

    /// <summary> 切换到建造模式 </summary>
    public void SwitchToBuildMode()
    {
        PlayerBattleship.EnterBuildMode();
        GameContainer.Instance.effectContainer.gameObject.SetActive(false);
        GameContainer.Instance.bulletContainer.gameObject.SetActive(false);
        GameContainer.Instance.enemyContainer.gameObject.SetActive(false);
    }
    #endregion
}
