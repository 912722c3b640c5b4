/*
 * Boots the game, then passes each line of standard input to Device.Run until input ends, a quit
 * command arrives or the game asks to quit. Unknown objects and malformed numbers are printed, and
 * reading goes on.
 */
using System;
using UnityEngine;

namespace StarlaneHost
{
    /// <summary>Starts the game at Title and reads the player's commands, one a line, from standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var device = Device.Boot();
            Console.WriteLine("Title loaded. Commands: screen [object], tap <button>, hold <object>, release <object>, touch <object> <dx> <dy>, key <name>, wait <seconds>, pause, quit");
            string line;
            // QuitRequested is checked before each read, so a quit caused by the last command ends
            // the loop without waiting for more input.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try { if (!device.Run(line)) break; }
                catch (ArgumentException e) { Console.WriteLine(e.Message); }
                catch (FormatException e) { Console.WriteLine(e.Message); }
            }
            if (Engine.QuitRequested) Console.WriteLine("Application quit.");
            return 0;
        }
    }
}
