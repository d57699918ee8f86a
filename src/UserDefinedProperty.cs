using System;

using UnityEngine;

/// <summary>
/// Notifies the XConsole that this property can be accessed
/// from the console.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class UserDefinedProperty : System.Attribute
{}
