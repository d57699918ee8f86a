/*
 * One row of the babies atlas CSV, which DragonBaby.ParseUvs groups into UV rectangles by race,
 * then size.
 */
using UnityEngine;

public class BabiesUvRow : AtlasRow
{
    public BabySkin race;
    /// <summary>
    /// Each race and size pair must be unique, or ParseUvs throws on the duplicate Dictionary.Add.
    /// </summary>
    public BabySize size;
}
