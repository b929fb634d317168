/*
 * Plain data record of a weapon's gold and platinum-coin costs at one level.
 */
using UnityEngine;

public class ShopWeaponInfo
{
		public string weaponId;
		public int level;
		public int costGold;
		public int costPlatinumCoin;
		public string stageId;
}
