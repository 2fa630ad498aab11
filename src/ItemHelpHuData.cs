/*
 * Holds three long values, Bet, Score and Money, which start at zero.
 */
using UnityEngine;

public class ItemHelpHuData
{

    public ItemHelpHuData()
    {
    }

    public long Bet { get; set; }
    public long Score { get; set; }
    public long Money { get; set; }
}
