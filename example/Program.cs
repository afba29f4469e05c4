// The start: plays the level from standard input, one line a run of steps, and prints what a screen
// would show until the input ends or the game quits.
using System;
using UnityEngine;

Level theLevel = Level.Build();
string theLine;
while ((theLine = Console.ReadLine()) != null && theLevel.Run(theLine, Console.Out)) {
}
Console.WriteLine(FormattableString.Invariant($"{Time.time,5:0.0}s {(Application.hasQuit ? "quit" : "end of input")}"));
