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
            case "look": Look(Number(words[1]), Number(words[2]), words.Length > 3 ? Number(words[3]) : 0f); break;
            case "mouse": Engine.SetKey(KeyCode.Mouse0, words[1] == "down"); break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                if (words.Length > 2) Engine.SetKey(key, words[2] == "down"); else Engine.PressKey(key);
                break;
            case "button":
                string name = line.Trim().Substring(6).Trim();
                string hold = name.EndsWith(" down") ? "down" : name.EndsWith(" up") ? "up" : null;
                if (hold == null) Engine.PressButton(name.Trim('"'));
                else Engine.SetButton(name.Substring(0, name.Length - hold.Length).Trim().Trim('"'), hold == "down");
                break;
            case "gamepad": Engine.SetGamepad(words[1] == "on"); break;
            case "show": Console.Write(View.Describe()); break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Turns the head (the main camera) as the headset would: yaw right, pitch up, roll (tilt) left, in degrees.</summary>
    public static void Look(float yaw, float pitch, float roll = 0f)
    {
        Camera head = Camera.main;
        if (head != null) head.transform.localRotation = Quaternion.Euler(-pitch, yaw, roll);
    }
}
