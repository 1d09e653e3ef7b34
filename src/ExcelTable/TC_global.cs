/*
 * Static expression-bodied properties hold fixed gameplay tuning numbers for targeting, ranges,
 * spawning and movement; each read returns the same constant.
 */
namespace ExcelTable
 {
     public class TC_global
     {
         //普通攻击寻找目标时间
         public static float findAttackTargetTime_s => 0.2f;
         
         //舰船的雷达范围
         public static float RadarRange => 5000;

         //战斗范围
         public static float battleRange => 3500;
         
         //开始进攻范围
         public static float attackRange => 3000;

         /// <summary>
         /// Stop-move distance for enemy battleships; at 1700 it lies well inside the 3000 attack
         /// range.
         /// </summary>
         public static float battleshipEnemyStopMoveRange => 1700;

         //船生成时间
         public static float spawnBattleshipEnemyTime_s => 5;
         /// <summary>
         /// Spawn interval for other enemies, ten times as frequent as the 5-second battleship
         /// interval.
         /// </summary>
         public static float spawnOtherEnemyTime_s => 0.5F;


         //遇见战斗对战的速度
         public static float battleshipMoveSpeedMultiple => 100;
     }
 }
