/*
 * Maps a GuardType to a BabySkin: Easter gives Bunny, and any other value is parsed by name, which
 * throws ArgumentException when BabySkin has no member with that name.
 */
using System;

public static class GuardTypeExtensions
{
	public static BabySkin ToBabySkin(this GuardType gt)
	{
		if (gt == GuardType.Easter)
		{
			return BabySkin.Bunny;
		}
		else
		{
			return (BabySkin)Enum.Parse(typeof(BabySkin), gt.ToString());
		}
	}
}
