/*
 * Adds editing to the battle ship contract: drag callbacks taking an int and pointer data, adding
 * a cell by id and position or removing one by position, finding cells that can take a building
 * id, toggling a build tip on a set of cells, and a maximum length.
 */
namespace Battleship
{
    using System;
    using System.Collections.Generic;

    using UnityEngine.EventSystems;

    public interface IBattleshipBuild : IBattleshipBattle
    {
        Action<int, PointerEventData> OnBeginDrag { get; set; }
        Action<int, PointerEventData> OnDrag { get; set; }
        Action<int, PointerEventData> OnEndDrag { get; set; }

        /// <summary>
        /// Check this before calling RemoveBattleshipGrid at the same position.
        /// </summary>
        bool CanRemoveBattleshipGrid(MapGridPos pos);

        void AddBattleshipGrid(int id, MapGridPos pos);

        IEnumerable<BattleshipGrid> FindCanBuildGridsByBuildId(int buildingId);

        void ShowCanBuildTip(IEnumerable<BattleshipGrid> grids);

        void HideCanBuildTip(IEnumerable<BattleshipGrid> grids);

        void RemoveBattleshipGrid(MapGridPos pos);

        float GetMaxLength();
    }
}
