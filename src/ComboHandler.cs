/*
 * Finds the longest run of consecutive shots that share an element and returns it as a Combination
 * holding the element, the run length and those shots. Combination orders by element first, then
 * by length.
 */
using System;
using System.Collections.Generic;

public class ComboHandler
{
	/// <summary>
	/// returns a combo with element and the number times the element repeats
	/// </summary>
	public static Combination CheckCombinations(List<IShot> shots)
	{
		List<IShot> runShots = new List<IShot>();
		
		Combination combo = null;
		Element element = Element.Standard;
		// A run counts its first shot as 1, so the count begins at 1 before any shot is read.
		int runLength = 1;
		
		for (int i = 0; i < shots.Count; i++)
		{
			if (element == Element.Standard)
			{
				// A Standard bolt starts no run, so the run starts over with this bolt.
				runShots.Clear();
				element = shots[i].Element;
				runShots.Add(shots[i]);
			}
			else if (shots[i].Element == element)
			{
				runLength++;
				runShots.Add(shots[i]);
			}
			else if (shots[i].Element != element)
			{
				// With a strict "<", an earlier run wins a tie: Fire, Fire, Ice, Ice gives the
				// Fire run of 2.
				if (combo == null || combo.number < runLength)
				{
					combo = new Combination(element, runLength, runShots);
				}
				
				// A new list is created instead of clearing the old one, because the saved combo
				// still holds the old list.
				runShots = new List<IShot>();
				
				element = shots[i].Element;
				runLength = 1;
				runShots.Add(shots[i]);
			}
		}
		
		// The last run is only compared after the loop. For Ice, Ice, Fire, Fire, Fire, the Ice
		// run of 2 is saved at index 2 and the Fire run of 3 wins here. An empty input gives
		// Standard with number 1 and no shots.
		if (combo == null || combo.number < runLength)
		{
			combo = new Combination(element, runLength, runShots);
		}

		return combo;
	}
}

public class Combination : IComparable
{
	public List<IShot> shots;
	public Element     element;
	public int         number;
	
	public Combination(Element element, int number, List<IShot> shots)
	{
		this.element = element;
		this.number  = number;
		this.shots   = shots;
	}
	
	/// <summary>
	/// Two combos are equal when element and number both match; with the same element they order by
	/// number, otherwise by the element enum's order.
	/// </summary>
	public int CompareTo(object obj)
	{
		Combination other = obj as Combination;
		
		if (other.element == this.element && other.number == this.number)
		{
			return 0;
		}
		
		if (other.element == this.element)
		{
			return this.number.CompareTo(other.number);
		}
		
		return this.element.CompareTo(other.element);
	}
}
