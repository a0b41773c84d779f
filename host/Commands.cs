using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands: `OBJECT METHOD [ARG]` presses a button (calls a handler on the named active
/// object, unless its Button is not interactable), `key KEY` presses and releases a key,
/// `wait SECONDS` runs the game at 60 frames a second, `show OBJECT` prints an object.
/// </summary>
public static class Commands
{
    public const float FrameTime = 1f / 60f;

    public static void Run(string line, Func<bool> quit = null)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime);
                for (int i = 0; i < frames && !(quit?.Invoke() ?? false); i++)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Input.Press(key);
                Engine.Frame(FrameTime);
                Input.Release(key);
                Engine.Frame(FrameTime);
                break;
            case "show":
                Console.WriteLine(Screen.Show(words[1]));
                break;
            default:
                GameObject target = GameObject.Find(words[0]);
                if (target == null)
                {
                    Console.WriteLine("no active object named " + words[0]);
                }
                else if (words.Length < 2 || !target.components.OfType<MonoBehaviour>().Any(s => s.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == words[1])))
                {
                    Console.WriteLine(words[0] + " has no handler " + (words.Length < 2 ? "" : words[1]));
                }
                else if (target.GetComponent<Button>() is Button button && !button.interactable)
                {
                    Console.WriteLine(words[0] + " is not pressable");
                }
                else
                {
                    target.SendMessage(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                }
                break;
        }
    }
}
