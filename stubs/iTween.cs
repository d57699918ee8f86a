// Stand-in for the tweening library the scripts call: each tween is a component on its target
// that moves, colors or punches it a little every Update until its time is up.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		/// <summary>
		/// Only easeOutElastic is defined here, while iTween's EaseType has many curves; a string
		/// naming any other ease leaves hasEase false in this stub.
		/// </summary>
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	static List<iTween> tweens = new List<iTween>();

	string type;
	float time;
	bool hasEase;
	EaseType easeType;
	LoopType loopType = LoopType.none;
	float elapsed;
	bool started;
	bool stopped;

	// MoveTo
	bool moveXOnly;
	Vector3 startPosition;
	Vector3 endPosition;
	// ColorTo
	Color startColor;
	Color endColor;
	// PunchScale
	Vector3 originalScale;
	Vector3 punchAmount;

	string onComplete;
	GameObject onCompleteTarget;
	object onCompleteParams;
	string onUpdate;
	GameObject onUpdateTarget;

	#region Calls

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Create(target, "MoveTo", args);
		object x = Get(args, "x");
		if (Get(args, "position") is Vector3)
		{
			tween.endPosition = (Vector3)Get(args, "position");
		}
		else if (x != null)
		{
			tween.moveXOnly = true;
			tween.endPosition = new Vector3(Convert.ToSingle(x), 0, 0);
		}
		else
		{
			tween.endPosition = target.transform.position;
		}
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		iTween tween = Create(target, "ColorTo", args);
		object color = Get(args, "color");
		tween.endColor = color is Color ? (Color)color : Color.white;
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		// A punch on top of a running punch starts from the same rest scale, so repeated punches
		// never leave the object grown.
		Vector3 original = target.transform.localScale;
		foreach (iTween running in Running(target, "PunchScale"))
		{
			original = running.originalScale;
			running.Halt();
		}

		iTween tween = Create(target, "PunchScale", Hash("time", time));
		tween.originalScale = original;
		tween.punchAmount = amount;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Running(target, null))
		{
			tween.Halt();
		}
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in Running(target, type))
		{
			tween.Halt();
		}
	}

	#endregion

	#region Setup

	static iTween Create(GameObject target, string type, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		// Only time, easetype, looptype and the callback keys are read; keys iTween also takes,
		// such as delay or speed, are ignored in this stub.
		tween.time = Get(args, "time") != null ? Convert.ToSingle(Get(args, "time")) : 1f;

		object ease = Get(args, "easetype");
		if (ease is EaseType)
		{
			tween.easeType = (EaseType)ease;
			tween.hasEase = true;
		}
		else if (ease is string)
		{
			tween.hasEase = TryParse((string)ease, out tween.easeType);
		}

		object loop = Get(args, "looptype");
		if (loop is LoopType)
		{
			tween.loopType = (LoopType)loop;
		}
		else if (loop is string)
		{
			TryParse((string)loop, out tween.loopType);
		}

		tween.onComplete = Get(args, "oncomplete") as string;
		tween.onCompleteTarget = Get(args, "oncompletetarget") as GameObject;
		if (tween.onCompleteTarget == null)
		{
			tween.onCompleteTarget = target;
		}
		tween.onCompleteParams = Get(args, "oncompleteparams");
		tween.onUpdate = Get(args, "onupdate") as string;
		tween.onUpdateTarget = Get(args, "onupdatetarget") as GameObject;
		if (tween.onUpdateTarget == null)
		{
			tween.onUpdateTarget = target;
		}

		tweens.Add(tween);
		return tween;
	}

	static object Get(Hashtable args, string key)
	{
		foreach (DictionaryEntry entry in args)
		{
			string name = entry.Key as string;
			if (name != null && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
			{
				return entry.Value;
			}
		}
		return null;
	}

	static bool TryParse<T>(string name, out T value)
	{
		foreach (T member in Enum.GetValues(typeof(T)))
		{
			if (string.Equals(member.ToString(), name, StringComparison.OrdinalIgnoreCase))
			{
				value = member;
				return true;
			}
		}
		value = default(T);
		return false;
	}

	static List<iTween> Running(GameObject target, string type)
	{
		tweens.RemoveAll(t => t == null || t.stopped);
		List<iTween> found = new List<iTween>();
		if (target == null)
		{
			return found;
		}
		foreach (iTween tween in tweens)
		{
			if (tween.gameObject == target
				&& (type == null || string.Equals(tween.type, type, StringComparison.OrdinalIgnoreCase)))
			{
				found.Add(tween);
			}
		}
		return found;
	}

	void Halt()
	{
		stopped = true;
		tweens.Remove(this);
		Destroy(this);
	}

	#endregion

	#region Running

	void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!started)
		{
			Begin();
			started = true;
		}

		elapsed += Time.deltaTime;
		// The small allowance keeps summed frame times (1.9999998 for 2) from costing a frame.
		float t = time > 0 ? (elapsed + 0.0001f) / time : 1f;
		bool done = false;
		if (time <= 0 || loopType == LoopType.none)
		{
			done = t >= 1f;
			t = Mathf.Min(t, 1f);
		}
		else if (loopType == LoopType.loop)
		{
			t = t % 1f;
		}
		else
		{
			// 0 to 1 and back again, forever.
			t = t % 2f;
			if (t > 1f)
			{
				t = 2f - t;
			}
		}

		Apply(t);

		if (onUpdate != null && onUpdateTarget != null)
		{
			onUpdateTarget.SendMessage(onUpdate, null, SendMessageOptions.DontRequireReceiver);
		}
		if (done && !stopped)
		{
			Halt();
			if (onComplete != null && onCompleteTarget != null)
			{
				onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Begin()
	{
		startPosition = transform.position;
		if (renderer != null)
		{
			startColor = renderer.material.color;
		}
	}

	void Apply(float t)
	{
		if (type == "MoveTo")
		{
			float e = Ease(t);
			Vector3 position = transform.position;
			if (moveXOnly)
			{
				position.x = startPosition.x + (endPosition.x - startPosition.x) * e;
			}
			else
			{
				position = startPosition + (endPosition - startPosition) * e;
			}
			transform.position = position;
		}
		else if (type == "ColorTo")
		{
			// Without a renderer the tween still runs its time, it just has nothing to color.
			if (renderer != null)
			{
				renderer.material.color = Color.Lerp(startColor, endColor, Ease(t));
			}
		}
		else if (type == "PunchScale")
		{
			transform.localScale = t >= 1f ? originalScale : originalScale + punchAmount * Punch(t);
		}
	}

	#endregion

	#region Curves

	float Ease(float t)
	{
		// With no ease given this stub uses a cosine ease-in-out, where iTween defaults to
		// easeOutExpo.
		if (!hasEase)
		{
			// No ease given: start and end gently.
			return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
		}
		switch (easeType)
		{
			case EaseType.easeOutElastic:
				// Overshoots the end and settles on it with a shrinking wobble.
				if (t <= 0f)
				{
					return 0f;
				}
				if (t >= 1f)
				{
					return 1f;
				}
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
		}
		return t;
	}

	// Out to the full amount in the first fifth of the time, then a dying wobble back to rest.
	static float Punch(float t)
	{
		if (t < 0.2f)
		{
			return (float)Math.Sin(t / 0.2f * Math.PI / 2);
		}
		float u = (t - 0.2f) / 0.8f;
		return (1f - u) * (float)Math.Cos(u * Math.PI * 3);
	}

	#endregion
}
