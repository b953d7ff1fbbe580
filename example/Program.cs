// The start: builds the app's scene (or, with "tweens", the tween samples' scene), prints its
// screen, then runs each typed command and prints the screen again, until the input ends or the
// app quits. "--remote BASE" downloads the books from BASE + "book" + id.
using System;
using UnityEngine;

int remote = Array.IndexOf(args, "--remote");
var scene = new AppScene(remote >= 0 ? args[remote + 1] : null, Array.IndexOf(args, "tweens") >= 0);
bool quit = false;
Application.quitting += () => quit = true;
Console.WriteLine(scene.Screen());
string line;
while (!quit && (line = Console.ReadLine()) != null)
    Console.WriteLine(scene.Do(line));
