/*
 * Holds the player ship's total and current stats as floats for the UI, with progress ratios.
 */
using System;

public class BattleshipVisibleProperty
{
    public float TotalEnergy { get; set; }
    public float TotalHp { get; set; }

    public float CurEnergy { get; set; }
    public float CurPower { get; set; }
    public float CurWight { get; set; }
    public float CurAttack { get; set; }
    public float CurDefense { get; set; }
    public float CurHp { get; set; }

    /// <summary>
    /// Math.Max keeps the divisor at least 1, so TotalEnergy 0 gives CurEnergy / 1.
    /// </summary>
    public float EnergyProgress => CurEnergy / Math.Max(TotalEnergy, 1f);
    public string EnergyProgressStr => $"{CurEnergy}/{TotalEnergy}";

    public float HpProgress => CurHp / TotalHp;
}
