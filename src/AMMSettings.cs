using UnityEngine;

/// <summary>
/// Per project global settings
/// </summary>
public class AMMSettings 
{
    /// <summary>
    /// Version of the ad plugin; a const is fixed at compile time.
    /// </summary>
    public const string VERSION_NUMBER = "1.6";
}
