/*
 * Toggles between two state objects, showing states[0] when Status is false and states[1] when it
 * is true. The states array needs at least two entries.
 */
using UnityEngine;

public class XMenuToggle : XMenuButton
{
    public GameObject[] states;
    bool status;

    [UserDefinedProperty]
    public bool Status
    {
        get { return status; }
        set
        {
            if (status != value)
            {
                status = value;
                states[0].SetActiveRecursively(!status);
                states[1].SetActiveRecursively(status);
            }
        }
    }

    /// <summary>
    /// Shows the state object that matches the status.
    /// </summary>
    public void Init()
    {
        states[0].SetActiveRecursively(!status);
        states[1].SetActiveRecursively(status);
    }
}
