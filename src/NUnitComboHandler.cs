/*
 * NUnit test that feeds short sequences of elements to ComboHandler.CheckCombinations and checks
 * the returned Combination against an expected element and count. The three cases are Ice, Ice,
 * Fire, Ice, Fire, which expects Ice with 2; Fire three times, then Ice, then Fire, which expects
 * Fire with 3; and Ice three times, then Fire twice, which expects Ice with 3. AShot is the
 * minimal IShot used to build the input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using NUnit.Framework;

[TestFixture]
public class NUnitComboHandler
{

	[Test]
	public void CheckCombinations ()
	{
		List<IShot> shots = new List<IShot>();
		IShot shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);

		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		
		// Only Ice, Ice at the start is expected to count, even though Ice appears three times in
		// total.
		Combination combo = ComboHandler.CheckCombinations(shots);
		
		Combination compareTo = new Combination(Element.Ice, 2, null);
		Assert.AreEqual(0, combo.CompareTo(compareTo), "combo.number " + combo.number);
		
		shots.Clear();
		
		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);

		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		// The three Fire shots at the start give 3. The later Fire does not add to that count.
		combo = ComboHandler.CheckCombinations(shots);
		
		compareTo = new Combination(Element.Fire, 3, null);
		Assert.AreEqual(0, combo.CompareTo(compareTo), "combo.number " + combo.number);
		
		
		shots.Clear();
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Ice;		
		shots.Add(shot);
		
		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);

		shot = new AShot();
		shot.Element = Element.Fire;		
		shots.Add(shot);
		
		combo = ComboHandler.CheckCombinations(shots);
		
		compareTo = new Combination(Element.Ice, 3, null);
		// Besides the CompareTo check, this case checks the element directly and that the first
		// shot kept in the combination is Ice.
		Assert.AreEqual(0, combo.CompareTo(compareTo), "combo.number " + combo.number);
		Assert.AreEqual(0, combo.element.CompareTo(Element.Ice), "combo.element: " + combo.element);
		Assert.AreEqual(0, combo.shots[0].Element.CompareTo(Element.Ice), "shots[0].element: " + combo.shots[0].Element);
	}
}

/// <summary>
/// Test-only IShot that carries just an element.
/// </summary>
class AShot : IShot
{
	public Element Element { get; set; }
}
