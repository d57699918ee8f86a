/*
 * Sets an XSprite's UVs from one shared table merged from three menu and shop atlas CSVs, keyed by
 * the name of a MenuAssetName value.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuAsset : MonoBehaviour {

  private static readonly string textAssetPath = "TextAssets/Menu_Atlas";

  public MenuAssetName assetName;

	private static Dictionary<string, Rect> uvs;
	public static Dictionary<string, Rect> Uvs {
		get {
			if (uvs == null) {
				ParseUVs();
			}
			return uvs;
		}
	}

	public void UpdateUVs() {
		// The enum value's name must match an Asset entry exactly, or the lookup throws.
		GetComponent<XSprite>().SetUvCoordinates(Uvs[assetName.ToString()]);
	}

	private static void ParseUVs() {
		uvs = new Dictionary<string, Rect>();
		CsvReader<MenuAtlasRow> reader = new CsvReader<MenuAtlasRow>(textAssetPath, ",", true);
		foreach (MenuAtlasRow uv in reader.Table) {
			uvs.Add(uv.Asset, uv.Uvs);
		}
		reader = new CsvReader<MenuAtlasRow>(textAssetPath + "_2", ",", true);
		foreach (MenuAtlasRow uv in reader.Table) {
			uvs.Add(uv.Asset, uv.Uvs);
		}
		// Replacing Menu with Shop loads TextAssets/Shop_Atlas; a name repeated across the three
		// files makes Add throw.
		reader = new CsvReader<MenuAtlasRow>(textAssetPath.Replace("Menu", "Shop"), ",", true);
		foreach (MenuAtlasRow uv in reader.Table) {
			uvs.Add(uv.Asset, uv.Uvs);
		}
	}

}


/// <summary>
/// One CSV row; Asset is the key under which the row's Uvs from AtlasRow are stored.
/// </summary>
public class MenuAtlasRow : AtlasRow {
  public string Asset;
}
