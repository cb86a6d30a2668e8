using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the player: engine and stand-ins reset, PlayerPrefs
/// empty, the output captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "gears-island-tests", "PlayerPrefs.json");
    static readonly (FieldInfo, object)[] AdIds = typeof(StaticAdsString).GetFields().Select(f => (f, f.GetValue(null))).ToArray();
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Output);
        Engine.PrefsPath = Prefs;
        Directory.CreateDirectory(Path.GetDirectoryName(Prefs));
        File.Delete(Prefs);
        Launch();
    }

    /// <summary>
    /// A new start of the game on the same device: what PlayerPrefs saved stays.
    /// </summary>
    protected void Launch()
    {
        Engine.Reset();
        foreach (var (field, value) in AdIds)
        {
            field.SetValue(null, value);
        }
        Program.Start();
    }

    /// <summary>
    /// Runs player commands and returns what they printed.
    /// </summary>
    protected string Run(params string[] commands)
    {
        int from = Output.GetStringBuilder().Length;
        foreach (var command in commands)
        {
            Program.Run(command);
        }
        return Output.ToString().Substring(from);
    }

    /// <summary>
    /// Writes a level file, numbered above the fifty shipped ones, and opens it in Main as a level
    /// button does. Rows are five digits each, row 0 first.
    /// </summary>
    protected void Play(string rows, int moves = 3, int rotation = 1, int timer = 60, int level = 91)
    {
        string folder = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels")).FullName;
        File.WriteAllText(Path.Combine(folder, "Level" + level + ".txt"),
            "MOVES " + moves + "\nROTATION " + rotation + "\nTIMER " + timer + "\n"
            + string.Join("\n", rows.Split(' ').Select(row => string.Join(" ", row.ToCharArray()))) + "\n");
        if (SceneManager.GetActiveScene().name == "Loading")
        {
            Run("wait 2.1");
        }
        GameManager.Instance.LevelNo = level;
        SceneManager.LoadScene("Main");
        Run("wait 0.04");
    }

    /// <summary>
    /// The direction of the piece on a cell such as "1_2".
    /// </summary>
    protected static int Dir(string cell)
    {
        return LevelCreator.Instance.GetBlock(cell[0] - '0', cell[2] - '0').child.direction;
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
