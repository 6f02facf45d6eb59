using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: does Unity's part for the scripts. It registers the scenes and prefabs, loads scene 0
/// (or 2 with "shooter") and runs the commands on standard input.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        Scenes.Register();
        Engine.LoadScene(args.Contains("shooter") ? 2 : 0);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            Console.Write(Driver.Run(line));
        }
    }
}
