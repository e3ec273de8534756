// The host's commands: the player's devices (head, mouse, keys, buttons) and the screen (show).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Hosting;

public static class Commands
{
    public static void Execute(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); break;
            case "look": Look(Number(words[1]), Number(words[2])); break;
            case "mouse": Engine.SetKey(KeyCode.Mouse0, words[1] == "down"); break;
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
            case "button": Engine.PressButton(line.Trim().Substring(6).Trim().Trim('"')); break;
            case "show": Console.Write(View.Describe()); break;
            case "quit": Application.Quit(); break;
            case "focus": Engine.SetFocus(words[1] == "on"); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Turns the head (the main camera) as the headset would: yaw right, pitch up, in degrees.</summary>
    public static void Look(float yaw, float pitch)
    {
        Camera head = Camera.main;
        if (head != null) head.transform.localRotation = Quaternion.Euler(-pitch, yaw, 0f);
    }
}
