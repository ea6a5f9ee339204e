// Starts the level and reads one command a line from standard input, printing a status line after each.
using UnityEngine;

Level.Start();
System.Console.WriteLine(Level.Status());
string line;
while (!Engine.quit && (line = System.Console.ReadLine()) != null)
  System.Console.WriteLine(Level.Command(line));
