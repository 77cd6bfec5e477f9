/*
 * Each input line is echoed after "> " and dispatched on its first word. open and hide switch the
 * object Find resolves on or off, while level, click and show go to MapScene. wait runs engine
 * frames, and an empty or unknown line prints the command list.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: builds the map scene, then reads commands from standard input, one a line.
MapScene.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.Length > 0 ? words[0] : "")
    {
        case "open":
        case "hide":
            var target = MapScene.Find(words[1]);
            if (target)
            {
                target.SetActive(words[0] == "open");
            }
            else
            {
                Console.WriteLine("No object " + words[1]);
            }
            break;
        case "level":
            MapScene.Level(int.Parse(words[1]), int.Parse(words[2]));
            break;
        case "click":
            MapScene.Click(words[1]);
            break;
        case "wait":
            // The invariant culture makes "0.5" mean half a second in any locale; Advance turns
            // that into 25 frames of 0.02 seconds.
            Engine.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
            break;
        case "show":
            MapScene.Show(words.Length > 1 ? words[1] : null);
            break;
        default:
            Console.WriteLine("Commands: open NAME, hide NAME, level N STARS, click PATH, wait SECONDS, show [NAME]");
            break;
    }
}
