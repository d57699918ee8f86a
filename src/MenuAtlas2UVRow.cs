/*
 * CSV row for the second menu atlas; Asset names the region whose Uvs it carries.
 */
using UnityEngine;

public class MenuAtlas2UVRow : AtlasRow {
  public string Asset;
}
