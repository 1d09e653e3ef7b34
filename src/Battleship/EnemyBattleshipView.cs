/*
 * Creates the cell views for an enemy ship's ground grids when a ship is bound, and destroys them
 * when it is unbound.
 */
using System.Linq;

namespace Battleship
{ 
    public class EnemyBattleshipView : BattleshipView
    {
        public override IBattleshipBattle Battleship 
        { 
            get { return mBattleship; }
            set
            {
                // On unbinding, the views of the ship bound so far are destroyed, so that ship
                // must be an EnemyBattleship.
                if (null == value)
                {
                    DestroyBattleshipGridView((mBattleship as EnemyBattleship).GroundGridList.ToList());
                    mBattleship = value;
                    return;
                }

                mBattleship = value;
                // ToList passes the view builder its own copy of the ground grid list.
                CreateBattleshipGridView((mBattleship as EnemyBattleship).GroundGridList.ToList());
            }
        }
    }
}
