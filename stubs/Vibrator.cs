// Stand-in for the phone's vibrator: prints each vibration's duration.
using System;

public class Vibrator
{
    public void vibrate(long milliseconds) => Console.WriteLine("[vibrate] " + milliseconds + " ms");
}
