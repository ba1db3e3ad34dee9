/*
 * Immutable holder for an LED color with on and off durations in milliseconds, all set once
 * through the constructor.
 */
using UnityEngine;

public class LedParams 
{
    public LedParams(Color32 LEDColorARGB, int offTimeInMiliseconds, int onTimetInMiliseconds)
    {
        this.LEDColorARGB        = LEDColorARGB;
        this.OffTimeInMiliseconds = offTimeInMiliseconds;
        this.OnTimetInMiliseconds = onTimetInMiliseconds;
    }

    public Color32 LEDColorARGB  { get; private set; }
    public int     OnTimetInMiliseconds  { get; private set; }
    public int     OffTimeInMiliseconds { get; private set; }
}
