/*
 * Pairs one building table row with its free and in-use part counts, shown as free over total.
 */
using ExcelTable;

public class BattleshipPart
{
    public TD_building Building { get; set; }

    public int FreeCount { get; set; }
    public int UseCount { get; set; }

    public string CountStr => $"{FreeCount}/{FreeCount + UseCount}";
    public bool IsWaitAdd => FreeCount == 0;
}
