using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It loads the main menu, then reads commands, one a line,
/// until the input ends or the game quits, and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame(Commands.FrameTime);
        Console.WriteLine(Screen.Render());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Commands.Run(line, () => quit);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
            if (!quit)
            {
                Console.WriteLine(Screen.Render());
            }
        }
        if (!quit)
        {
            PlayerPrefs.Save();
        }
    }
}
