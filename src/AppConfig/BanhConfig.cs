/*
 * Shared static state: two VIP minimums starting at zero, and empty gold-value and fee lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AppConfig
{
public class BanhConfig{
	
	public static int vipminsafe = 0;
	public static int vipmin = 0;
	public static List<long> ListValueGold = new List<long> ();
	public static List<int> ListFee = new List<int> ();
}
}
