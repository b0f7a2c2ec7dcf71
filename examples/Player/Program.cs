/*
 * The console player: boots the game on the Unity stand-in, prints every log line, and takes typed
 * commands from stdin: tap PATH, hold PATH SECONDS, scroll PATH Y, wait SECONDS, look (the camera, then
 * the texts), quit. The first argument names the prefs file (default player.prefs in the current
 * directory).
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The path is made absolute now, so later changes of the current directory do not move the
        // prefs file.
        UnityHost.PrefsPath = Path.GetFullPath(args.Length > 0 ? args[0] : "player.prefs");
        UnityHost.Output = Console.WriteLine;
        UnityHost.Reset();
        UnityHost.Boot(typeof(GameController).Assembly);
        // One simulated second runs before any command is read, so work scheduled at boot can
        // happen and log first.
        UnityHost.Run(1f);
        string line;
        // ReadLine gives null at end of input, which ends the loop and reaches the Quit call after
        // it.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // The command is the text before the first space, and rest is everything after it,
            // trimmed: "hold Canvas/Button 2" gives "hold" and "Canvas/Button 2".
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "":
                    break;
                case "tap":
                    UnityHost.Tap(rest);
                    // Each action is followed by 0.2 simulated seconds so that its effects show
                    // before the next command.
                    UnityHost.Run(0.2f);
                    break;
                case "hold":
                    // The split is at the last space, so a PATH may contain spaces: "Canvas/Big
                    // Button 1.5" gives the path "Canvas/Big Button" and 1.5 seconds.
                    int last = rest.LastIndexOf(' ');
                    float seconds;
                    // With the invariant culture, the number must use "." as its decimal point
                    // whatever the machine's locale is.
                    if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Console.WriteLine("usage: hold PATH SECONDS");
                        break;
                    }
                    UnityHost.Hold(rest.Substring(0, last), seconds);
                    UnityHost.Run(0.2f);
                    break;
                case "scroll":
                    int gap = rest.LastIndexOf(' ');
                    float y;
                    if (gap < 0 || !float.TryParse(rest.Substring(gap + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        Console.WriteLine("usage: scroll PATH Y");
                        break;
                    }
                    // Only the vertical delta is typed; x is always 0.
                    UnityHost.Scroll(rest.Substring(0, gap), new Vector2(0f, y));
                    UnityHost.Run(0.2f);
                    break;
                case "wait":
                    float wait;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out wait))
                    {
                        Console.WriteLine("usage: wait SECONDS");
                        break;
                    }
                    UnityHost.Run(wait);
                    break;
                case "look":
                    Vector3 camera = Camera.main.transform.position;
                    Console.WriteLine("Main Camera = " + camera.x.ToString(CultureInfo.InvariantCulture) + ", " + camera.y.ToString(CultureInfo.InvariantCulture));
                    foreach (var text in UnityHost.Texts())
                    {
                        Console.WriteLine(text.Key + " = " + text.Value);
                    }
                    break;
                case "quit":
                    // Returns at once, so the Quit after the loop runs only when input ends.
                    UnityHost.Quit();
                    return;
                default:
                    Console.WriteLine("commands: tap PATH | hold PATH SECONDS | scroll PATH Y | wait SECONDS | look | quit");
                    break;
            }
        }
        UnityHost.Quit();
    }
}
