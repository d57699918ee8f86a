/*
 * Challenge to hit a number of eggs of one randomly chosen element. The timer starts on the first
 * matching hit, and GetString shows how many eggs are still needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeHitEggsColor : Challenge {
	int numEggs;
	int eggsHit = 0;
	Element element;
	List<Element> possibleElements;
	
	public ChallengeHitEggsColor(int level, Dictionary<Element, int> possibleElements) : base(level) {
		this.possibleElements = new List<Element>();
		foreach(Element e in possibleElements.Keys) {
			this.possibleElements.Add(e);
		}
		// Init already ran from the base constructor while possibleElements was still null, so no
		// element was picked then. This second run picks an element and rebuilds both texts with
		// it.
		Init();
	}
	
	public override bool Check () {
		return eggsHit >= numEggs;
	}

	public override void Update (QuestUpdateInfo info) {
		if(info.egg != null && info.egg.element == element) {
			eggsHit++;
			
			if(!timer.IsRunning)
				timer.Run();
		}
	}

	public override string GetString ()
	{
		return description
			.Replace("<numEggs>", (numEggs-eggsHit).ToString())
			.Replace("<element>", element.ToString());
	}

	protected override void Init ()
	{
		type = ChallengeType.HitEggsColor;
		numEggs = 2+level;
		time = 8+2*level;
		if(possibleElements!=null)
			element = possibleElements[Random.Range(0, possibleElements.Count)];
		description = GameDictionary.GetKey(DictKey.HitEggsColorChallenge).Replace("<element>", GetElementName(element));
		name = description.Replace("<numEggs>", numEggs.ToString());
		
		points = 250 + level*50;
	}
}
