/*
 * A power-up with a stack count: Activate spends one use and applies its effect to the game, and
 * removing empty stacks is left to the caller.
 */
using System;

public class Item
{
	public ItemType type;
	public Element element;
	public int count = 1;
	
	public void Activate(DragonHead head)
	{
		// The count drops before the switch, so a use is spent even when an unknown type throws.
		count--;
		switch (type)
		{
		case ItemType.MultiBonus:
			// Combo level rises by the value listed for the current MultiBonus upgrade level, and
			// combo points restart from zero.
			Scoring.Instance.ComboLevel += (int)ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.MultiBonus][Upgrades.UpgradeLevels[UpgradeType.MultiBonus]].value;
			Scoring.Instance.ComboPoints = 0;
			break;
		case ItemType.MilfHunter:
			Upgrades.ActivateMilfHunter(head);
			break;
		case ItemType.SlowMotion:
			head.SlowMotion();
			break;
		case ItemType.Invincible:
			Upgrades.ActivateInvincible();
			break;
		case ItemType.MotherReset:
			Upgrades.ActivateMotherReset(head);
			break;
		case ItemType.LaserShot:
			Upgrades.ActivateLaserShot();
			break;
		case ItemType.ClearScreen:
			SoundManager.Instance.PlayGlobalSound((int)ScoringSound.ClearScreen);
			Upgrades.ActivateClearScreen(head, element);
			break;
		case ItemType.MotherDrop:
			head.itemSlotsController.GetComponent<Guard>().Lifes++;
			break;
		default:
			throw new NotImplementedException();
		}
	}
}
