/*
 * Drives the game without a screen. Main builds the first scene, then hands each line of standard
 * input to Run until input ends or the game asks to quit. Run turns a line into one action on the
 * running scene. A wait runs frames; a key, click, drag or panel change is followed by the frame
 * that lets the game react. Look only reads state and runs no frame.
 */
using System;
using System.Globalization;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: starts the Loading scene, then runs one command a line from
/// standard input until its end or until the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // QuitRequested is checked before each read, so a quit raised by the last command stops
        // the loop without reading another line. ReadLine gives null at end of input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Start()
    {
        AdsConfigServer.Start();
        Scenes.Register();
        // Load builds the scene at once from the builders Register recorded, so Register has to
        // run first. A name with no builder throws KeyNotFoundException.
        Engine.Load("Loading");
    }

    /// <summary>
    /// wait S, key escape, click OBJECT METHOD, drag R_C R_C, open PANEL, close PANEL or look. A
    /// key, a click, an open or a close takes one frame, a drag one frame for each touch event.
    /// </summary>
    public static void Run(string line)
    {
        // RemoveEmptyEntries keeps runs of spaces from making empty words. A blank line gives no
        // words and returns before anything is echoed.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line.Trim());
        if (words[0] == "wait" && words.Length == 2)
        {
            // Invariant culture reads "0.5" alike under every locale. Engine.Run rounds to whole
            // 0.02 s frames, so "wait 1" runs 50 frames and "wait 0.5" runs 25. A word that is not
            // a number throws FormatException, which neither Run nor Main catches.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "key" && words.Length == 2 && words[1] == "escape")
        {
            // PressKey makes Escape read as down only in the next frame, and Frame runs that frame
            // at once, so Input.GetKeyDown sees it exactly once.
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
        }
        else if (words[0] == "click" && words.Length == 3)
        {
            // Find returns only objects active in the hierarchy, so a button on a hidden panel is
            // reported as missing.
            var target = GameObject.Find(words[1]);
            if (target == null)
            {
                Console.WriteLine("no active object " + words[1]);
                return;
            }
            // SendMessage calls the named method, with no argument, on every component that has
            // it. The frame after it runs what the handler queued, such as a scene load, which
            // lands at that frame's end.
            target.SendMessage(words[2]);
            Engine.Frame();
        }
        else if (words[0] == "drag" && words.Length == 3)
        {
            EasyTouch.Drag(Cell(words[1]), Cell(words[2]));
        }
        else if ((words[0] == "open" || words[0] == "close") && words.Length == 2)
        {
            // A button wired in the scene straight to SetActive on one of its panels.
            var panel = Scenes.Panels.FirstOrDefault(p => p && p.name == words[1]);
            // The search covers hidden panels, which GameObject.Find would miss. The p && test
            // passes over panels destroyed by an earlier scene load.
            if (panel == null)
            {
                Console.WriteLine("no panel " + words[1] + " in " + SceneManager.GetActiveScene().name);
                return;
            }
            panel.SetActive(words[0] == "open");
            Engine.Frame();
        }
        else if (words[0] == "look")
        {
            Look();
        }
        else
        {
            Console.WriteLine("commands: wait S | key escape | click OBJECT METHOD | drag R_C R_C | open PANEL | close PANEL | look");
        }
    }

    /// <summary>
    /// Reads "4_2" as row 4, column 2 from the first and third characters, which must be single
    /// digits; the middle one is not checked. Scenes.Cell turns it into (0.9, 0, -1.8).
    /// </summary>
    static Vector3 Cell(string name)
    {
        return Scenes.Cell(name[0] - '0', name[2] - '0');
    }

    static void Look()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("panels: " + string.Join(", ", Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name)));
        // Labels under a level button are left out because the levels line below sums those
        // buttons up; a Text with no parent is kept.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.transform.parent == null || !t.transform.parent.GetComponent<LevelData>()))
        {
            Console.WriteLine("text " + text.name + ": " + text.text);
        }
        foreach (var scroll in UnityEngine.Object.FindObjectsOfType<ScrollSnapRect>())
        {
            Console.WriteLine(scroll.name + " page: " + scroll.page);
        }
        if (SoundManager.This)
        {
            Console.WriteLine("music: " + (SoundManager.This.Music.mute ? "muted" : "playing")
                + ", water wheel: " + (SoundManager.This.WaterWheel.mute ? "muted" : "playing"));
        }
        // Only the level-complete dialog has star1 set in the scenes built here. A star counts
        // when its color equals white exactly.
        foreach (var dialog in UnityEngine.Object.FindObjectsOfType<DialogManager>().Where(d => d.star1 != null))
        {
            var stars = new[] { dialog.star1, dialog.star2, dialog.star3 };
            Console.WriteLine(dialog.name + " stars: " + stars.Count(s => s.color == Color.white));
        }
        // The buttons come in creation order, Level1 to Level50, and only while the level screen
        // is active.
        var levels = UnityEngine.Object.FindObjectsOfType<LevelData>();
        if (levels.Length > 0)
        {
            // Open levels show their stars; a run of locked levels reads "3-50:locked".
            string line = "levels:";
            for (int i = 0; i < levels.Length; i++)
            {
                bool locked = levels[i].Lock.activeSelf;
                // A locked level after a locked one was already folded into the run before it.
                if (locked && i > 0 && levels[i - 1].Lock.activeSelf)
                {
                    continue;
                }
                int last = i;
                // With 1 and 2 open and the rest locked, i = 2 runs to last = 49 and writes "
                // 3-50:locked". A lone locked level writes just " 7:locked".
                while (locked && last + 1 < levels.Length && levels[last + 1].Lock.activeSelf)
                {
                    last++;
                }
                line += " " + levels[i].LevelNo + (last > i ? "-" + levels[last].LevelNo : "") + ":"
                    + (locked ? "locked" : levels[i].Img_Stars.Count(s => s.sprite == levels[i].FilledStar) + "*");
            }
            Console.WriteLine(line);
        }
        var creator = UnityEngine.Object.FindObjectsOfType<LevelCreator>().FirstOrDefault();
        if (creator != null)
        {
            // A star effect reads grey only while its sprite is the BlankStar object itself.
            Console.WriteLine("timer: " + creator.Loader.fillAmount.ToString("F2", CultureInfo.InvariantCulture)
                + " stars: " + string.Join(" ", creator.StarEffects.Select(s => s.GetComponent<Image>().sprite == creator.BlankStar ? "grey" : "lit")));
            for (int row = 0; row < 5; row++)
            {
                Console.WriteLine("  " + string.Join(" ", Enumerable.Range(0, 5).Select(col => Piece(creator.GetBlock(row, col).child))));
            }
        }
    }

    static string Piece(ShapeBlock piece)
    {
        if (piece == null)
        {
            return " .  ";
        }
        // codes is indexed by shapeType's numeric value, so its order has to follow the ShapeType
        // enum. A value of 8 or more throws IndexOutOfRangeException.
        string[] codes = { "SW", "SP", "DV", "DH", "TL", "TR", "BL", "BR" };
        // Only direction's sign is shown, so every cell, like the empty " .  ", is four characters
        // and the board's columns line up.
        return codes[(int)piece.shapeType] + (piece.direction > 0 ? "+1" : piece.direction < 0 ? "-1" : " 0");
    }
}
