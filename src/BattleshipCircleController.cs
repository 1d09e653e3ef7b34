/*
 * Shows alert circles at the player ship and the closest enemy ship in battle mode, and hides them
 * in build mode, driven by game events. Awake hides both circles. OnEnable subscribes to the two
 * mode events and OnDisable calls Off with this component. Update repositions the circles every
 * frame, whether they are shown or not.
 */
using Battleship;
using RENRINO.Unity.FrameWork;
using Game;
using UnityEngine;

public class BattleshipCircleController : MonoBehaviour
{
    public BattleshipCircle playerBattleshipCircle;
    public BattleshipCircle enemyBattleshipCircle;
    private void Awake()
    {
        playerBattleshipCircle.gameObject.SetActive(false);
        enemyBattleshipCircle.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        FrameWork.EventMgr.On(EnumGameEvent.eEnterBattleMode, OnEnterBattleMode);
        FrameWork.EventMgr.On(EnumGameEvent.eEnterBuildMode, OnEnterBuildMode);
    }

    private void OnDisable()
    {
        FrameWork.EventMgr.Off(this);
    }

    private void Update()
    {
        UpdatePosition();
    }

    // 进入战斗模式
    void OnEnterBattleMode()
    {
        playerBattleshipCircle.gameObject.SetActive(true);
        enemyBattleshipCircle.gameObject.SetActive(true);
        // Moves the circles at once, so they don't show for a frame at their old positions.
        UpdatePosition();
    }
    
    // 进入建造模式
    void OnEnterBuildMode()
    {
        playerBattleshipCircle.gameObject.SetActive(false);
        enemyBattleshipCircle.gameObject.SetActive(false);
    }

    #region 更新位置
    void UpdatePosition()
    {
        var playerBattleship = BattleshipMgr.Instance.GetPlayerBattleship();
        // Both circles sit at their ship's world position.
        playerBattleshipCircle.transform.position = playerBattleship.WorldPosition;
        var enemyBattleship = BattleshipMgr.Instance.GetCloseEnemyBattleship();
        // With no close enemy, the enemy circle keeps its last position.
        if (enemyBattleship != null)
        {
            enemyBattleshipCircle.transform.position = enemyBattleship.WorldPosition;
        }
    }
    #endregion
}
