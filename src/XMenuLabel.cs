using UnityEngine;

/// <summary>
/// Label that only shows dictionary text, with no click handling.
/// </summary>
public class XMenuLabel : XMenuTextComponent {}
