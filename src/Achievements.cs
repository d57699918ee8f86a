/// <summary>
/// Assigns each achievement a fixed integer id; the ids are explicit, so declaration order does not
/// match numeric order.
/// </summary>
public enum Achievements
{
	Played2 = 1600372,
	Played5 = 1602202,
	UnlockAll = 1602212,
	UpgradeItem = 1602232,
	UpgradeAllItems = 1602262,
	BuyUpgrade = 1602242,
	BuyAllUpgrades = 1602252,
	Kill500 = 1602272,
	Frag3in1 = 1602282,
	Survive10 = 1602292,
	AllSpecialKills = 1602302,
	Multi50 = 1602312,
	Challenges50 = 1602322
}
