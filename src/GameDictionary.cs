using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;


public static class GameDictionary
{	
	private static event EventHandler languageChanged;
	public static event EventHandler LanguageChanged
    {
        add
        {
            if (languageChanged == null || !languageChanged.GetInvocationList().Contains(value))
                languageChanged += value;
        }
        remove
        {
            languageChanged-=value;
        }
    }
	
	static void OnLanguageChanged()
	{
		// All active text components are refreshed before the event is raised, so handlers already
		// see translated labels.
		XMenuTextComponent[] textComponents = UnityEngine.Object.FindObjectsOfType(typeof(XMenuTextComponent)) as XMenuTextComponent[];
		foreach(XMenuTextComponent textComponent in textComponents)
		{
			textComponent.SetText();
		}
		
		EventHandler e = languageChanged;
		if(e != null)
			e(null, null);
	}
		
	/// <summary>
	/// The current language of the game
	/// </summary>
	/// <returns>Current language</returns>
	//returns the enum for the current language
	private static GameLanguages language;
	public static GameLanguages Language
	{
		get
		{
			return language;
		}
		set
		{
			if (language != value)
			{
				language = value;
				// Load runs only when the value differs; Reload reloads the current language
				// unconditionally.
				Load(language);
			}
		}
	}
	
	static Dictionary<DictKey, string> dictionary;
	
	static string textFile = "TextAssets/Locale/DYD_Localization";
	public static string File
	{
		get { return textFile; }
		set { textFile = value; }
	}
	
	/// <summary>
	/// A key line looks like "#KeyName"; a line that is "##" followed by a language name starts
	/// that language's section.
	/// </summary>
	static Regex pKey = new Regex(@"^#(?<key>[^#\n]+)");
	/// <summary>
	/// Lines holding only non-word characters count as blank and are skipped.
	/// </summary>
	static Regex pEmpty = new Regex(@"^\W*$");
	
	/// <summary>
	/// Loads the text file into a dictionary 
	/// </summary>
	/// <param name="lang">Dictionary to load from the text file</param>
	public static void Load(GameLanguages lang)
	{
		Debug.Log("Load Dictionary");
		
		language = lang;
		
		dictionary = new Dictionary<DictKey, string>();
		
		string fileAsString = (Resources.Load(textFile) as TextAsset).text;
		StringReader reader = new StringReader(fileAsString);
		
		string line;
		DictKey key = DictKey.None;
		
		while ((line = reader.ReadLine()) != null)
		{
			// Skips everything until the section header of the chosen language; without one the
			// dictionary stays empty.
			if (line == "##" + language)
			{
				break;
			}
		}
		
		while ((line = reader.ReadLine()) != null)
		{
			if (line.StartsWith("//"))
			{
				continue;
			}
			
			Match m;
			if ((m = pEmpty.Match(line)).Success)
			{
				continue;
			}
			else if ((m = pKey.Match(line)).Success)
			{			
				try
				{
					// A key not present in DictKey is skipped along with its text lines.
					key = (DictKey)Enum.Parse(typeof(DictKey), m.Groups["key"].Value);
				}
				catch(ArgumentException)
				{
					Debug.LogWarning("Key " + m.Groups["key"].Value + " doesn't exist in DictKey enum!");
					key = DictKey.None;
					continue;
				}
				
				// A key repeated within one section makes Add throw.
				dictionary.Add(key, string.Empty);
			}
			else
			{
				if (line.StartsWith("##"))
				{
					// The next language header ends this section.
					break;
				}
				
				if (dictionary.ContainsKey(key))
				{
					if (dictionary[key] != string.Empty)
					{
						// Continuation lines are joined with a newline, so a multi-line entry
						// keeps its line breaks.
						line = '\n' + line;
					}			
					dictionary[key] += line;
				}
			}
		}
		
		OnLanguageChanged();
	}
	
	/// <summary>
	/// Reloads the language file
	/// </summary>
	public static void Reload()
	{
		Load(language);
	}
	
	/// <summary>
	/// Retrieves an array of strings from the dictionary for a given
	/// key
	/// </summary>
	/// <param name="key">The key of the text to retrieve</param>
	/// <returns>Array of strings for the given key</returns>
	public static string[] GetLines(DictKey key)
	{
		if (dictionary == null)
		{
			Load(language);
		}
		// Splits on every newline character separately, so on platforms with "\r\n" an empty entry
		// appears between lines.
		return GetKey(key).Split(Environment.NewLine.ToCharArray());
	}
	
	/// <summary>
	/// Retrieves a single line for a given key
	/// </summary>
	/// <param name="key">Key of the text the line is part of</param>
	/// <param name="line">Index of the line to retrieve</param>
	/// <returns>The specified line</returns>
	public static string GetLine(DictKey key, int line)
	{
		return GetLines(key)[line];
	}
	
	/// <summary>
	/// Retrieves the text for a given key with all line breaks
	/// replaced with '\n' characters
	/// </summary>
	/// <param name="key">Key of the text</param>
	/// <returns>The text for the given key</returns>
	public static string GetText(DictKey key)
	{
		string text = string.Empty;
		string[] lines = GetKey(key).Split(Environment.NewLine.ToCharArray());
		foreach (string line in lines)
		{			
			string fixedLine = line.Replace("<br>", "\n");
			// Every line, including the last, ends in a newline, and "<br>" markers become
			// newlines too.
			text += fixedLine + '\n';
		}
		
		return text;
	}
	
	/// <summary>
	/// Retrieves the text for a given key in the
	/// dictionary as a string
	/// </summary>
	/// <param name="key">The key to search for</param>
	/// <returns>The text associated with the given key</returns>
	public static string GetKey(DictKey key)
	{
		if (dictionary == null)
		{
			Load(language);
		}
		
		if (key == DictKey.None)
		{
			return string.Empty;
		}
		
		try
		{
			// A key such as "Name_2" means line 2 of the entry "Name"; a bad index throws, not the
			// missing-translation text.
			if (key.ToString().Contains("_"))
			{
				string[] address = key.ToString().Split('_');
				return GetLine((DictKey)Enum.Parse(typeof(DictKey), address[0]), int.Parse(address[1]));
			}
			else
			{
                return dictionary[key];
			}
		}
		catch(KeyNotFoundException)
		{
			Debug.LogWarning("Couldn't find key " + key + " in " + language);
			return "MISSING TRANSLATION for " + key + " in " + language;
		}
	}
	
	/// <summary>
	/// Checks if a certain key is in the dictionary
	/// </summary>
	/// <param name="key">The key to look for in the dictionary</param>
	/// <returns>True, if the key is in the dictionary, false otherwise</returns>
	public static bool ContainsKey(DictKey key)
	{
		return dictionary.ContainsKey(key);
	}
	
	/// <summary>
	/// Checks if there are keys missing for any of the languages in DictKey 
	/// </summary>
	/// <returns>True, if all dictionaries are complete, false otherwise</returns>	
	public static bool CheckDictKeys()
	{
		bool complete = true;
		
		// Ends with the last value loaded, so the current language changes.
		foreach (GameLanguages lang in Enum.GetValues(typeof(GameLanguages)))
		{
			Load(lang);
			
			foreach (DictKey key in Enum.GetValues(typeof(DictKey)))
			{
				if (key == DictKey.None)
				{
					continue;
				}
				else if (!dictionary.ContainsKey(key))
				{
					Debug.LogWarning("Language " + lang + " is missing key " + key);
					complete = false;
				}
			}
		}
		
		return complete;
	}
}
