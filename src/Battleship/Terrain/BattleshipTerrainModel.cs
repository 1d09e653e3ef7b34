/*
 * The terrain layer of a grid. ChangeTerrain records the terrain type and, only for ground, loads
 * the row at GameDefine.TerrainId. Any other type clears Building to null, and that null is passed
 * on to both property sets.
 */
namespace Battleship.Terrain
{
    using ExcelTable;
    using Game;


    public class BattleshipTerrainModel : Building.BattleshipBuildingModel
    {
        public EnumBattleshipGridTerrainType TerrainType { get; private set; }


        public BattleshipTerrainModel(IMapGrid mapGrid)
            :base(mapGrid)
        {
        
        }


        public void ChangeTerrain(EnumBattleshipGridTerrainType terrainType)
        {
            this.Building = terrainType == EnumBattleshipGridTerrainType.eGround ? TD_building.Data(GameDefine.TerrainId) : null;

            this.TerrainType = terrainType;
        }
    }
}
