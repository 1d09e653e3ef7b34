/*
 * Item kinds keyed by table values 1 and 2; the default value 0 matches none.
 */
namespace ExcelTable
{
    public enum TE_item
    {
        金币 = 1,
        矿石 = 2,
    }

}
