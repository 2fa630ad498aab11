/*
 * Plain data holder for one player at a table. It has no methods and only public properties and
 * fields. Card and result data are arrays, and cardsHa is jagged, with one inner array per group.
 */
using UnityEngine;
using System.Collections.Generic;


public class DataPlayer
{
    public int id { get; set; }
    public string displayName { get; set; }
    public long moneyGold { get; set; }
    public long moneyChip { get; set; }
    public int vip { get; set; }
    public string avatarID { get; set; }
    public string fId { get; set; }
    public bool isReady { get; set; }
    public bool isMaster { get; set; }
    public long tienBiTru { get; set; }
    public int[] cards { get; set; }
    public string[] CuaThang { get; set; }
    public string[] TienThang { get; set; }
    public int[] cardsDanh { get; set; }
    public int[][] cardsHa { get; set; }
    public bool IsBinhLung { get; set; }
    public int MauBinh { get; set; }
    /// <summary>
    /// Starts as an empty list and is never null. The array properties stay null until something
    /// assigns them.
    /// </summary>
    public List<PlayerWinMauBinh> playerWinMB = new List<PlayerWinMauBinh>();
    /// <summary>
    /// Defaults to false. It is a plain field, like playerWinMB, not a property.
    /// </summary>
    public bool isXepXong = false;
    public int[] HeSoChi { get; set; }
    public int[] BonusChi { get; set; }
    public bool IsDanhSapCaLang { get; set; }
    public int winType { get; set; }
    public int currAG { get; set; }
    public bool chuaUpBai { get; set; }
    public int[] arrWin { get; set; }
}
