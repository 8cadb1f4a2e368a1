/*
 * Runs the game from a console. It boots the menu scene, prints its state, then reads commands
 * from standard input until input ends or Application.Quit raises quitting. If the first word
 * names a KeyCode, one frame runs with that key held. Otherwise the first word names a public
 * method of the current controller, which is called with the remaining words as ints and followed
 * by one frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

bool quit = false;
Application.quitting += () => quit = true;
Scenes.Boot();
Show();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Enum.TryParse also accepts numbers such as 7, so IsDefined is what sends those to the method
    // lookup instead.
    if (words.Length > 0 && Enum.TryParse(words[0], out KeyCode key) && Enum.IsDefined(key))
    {
        Engine.Frame(key);
    }
    else
    {
        var method = words.Length > 0 ? Scenes.controller.GetType().GetMethod(words[0]) : null;
        if (method == null)
        {
            Console.WriteLine("no button " + line);
            continue;
        }
        // Each extra word must parse as an int, so "updateScore 12" calls updateScore(12), while
        // any other word makes int.Parse throw.
        method.Invoke(Scenes.controller, words.Skip(1).Select(w => (object)int.Parse(w)).ToArray());
        Engine.Frame();
    }
    Show();
}

static void Show()
{
    Console.WriteLine("[" + SceneManager.GetActiveScene().name + "] timeScale " + Time.timeScale);
    foreach (var field in Scenes.SerializedFields())
    {
        switch (field.GetValue(Scenes.controller))
        {
            case Text text:
                Console.WriteLine("  " + field.Name + ": " + text.text);
                break;
            // An inactive GameObject matches no case and prints nothing.
            case GameObject gameObject when gameObject.activeSelf:
                Console.WriteLine("  " + field.Name + " shown at " + gameObject.transform.position);
                break;
            case Canvas canvas:
                Console.WriteLine("  canvas sortingOrder " + canvas.sortingOrder);
                break;
        }
    }
    if (Scenes.controller is GameController)
    {
        Console.WriteLine("  isGamePause " + GameController.isGamePause + ", bricks " + (BrickManager.instance.gameObject.activeSelf ? "shown" : "hidden"));
        Console.WriteLine("  laser ends at " + Scenes.lazerLine.GetPosition(1));
    }
}
