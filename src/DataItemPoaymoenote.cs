/*
 * Holds one record as settable properties with no logic of its own; the empty constructor sets
 * nothing, so each property starts at its type's default, and some values appear both as strings
 * and as longs.
 */
using UnityEngine;

public class DataItemPoaymoenote
{

    public DataItemPoaymoenote()
    {
    }
    public int Type { get; set; }
    public string NameNet { get; set; }
    public string ChipOld { get; set; }
    public string ChipNew { get; set; }
    public long ChipNotFormat { get; set; }
    public string Bonus { get; set; }
    public string Cost { get; set; }
    public long CCost { get; set; }
    public string itemId { get; set; }
    public int amount { get; set; }
    public string NumberSoMoSo { get; set; }
    public string ContentSoMoSo { get; set; }
}
