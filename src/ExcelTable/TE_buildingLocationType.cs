/*
 * Building placement constraints, numbered from 1, so the default value 0 matches no member.
 */
namespace ExcelTable
{
    public enum TE_buildingLocationType
    {
        eNotLimit = 1,
        eEmptyPlace = 2,
        eEdge = 3,
        ePeripheral = 4,
        eBottomEdge = 5,
    }

}
