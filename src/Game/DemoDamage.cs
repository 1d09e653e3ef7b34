/*
 * Setting isAttack in the inspector deals 1 damage once to the player battleship at gridId, then
 * clears the flag.
 */
using UnityEngine;

namespace Game
{
    public class DemoDamage : MonoBehaviour
    {
        public int  gridId;
        public bool isAttack;

        private void Update() {
            if(!isAttack) return;
            isAttack = false;
            BattleshipMgr.Instance.GetPlayerBattleship().Damage(1,gridId);
        }
    }
}
