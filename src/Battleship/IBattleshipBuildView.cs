/*
 * Contract for a view that shows a battleship in battle, and also holds an editable battleship and
 * switches between battle and build modes.
 */
using Battleship;
using Battleship.Property;
namespace Battleship
{
    public interface IBattleshipBuildView : IBattleshipBattleView
    {
        IBattleshipBuild Battleship { get; set; }
        public void EnterBattleModel();
        public void EnterBuildMode();
    }
}
