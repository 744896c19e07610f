/*
 * Base for the tests. Its constructor sends Console output to the test's own writer and reloads
 * the scene, and its helpers read texts, visibility and rows by path. Tests run one at a time
 * because the engine and PlayerPrefs are static.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the start's scene afresh and drives it with the start's own commands.
public abstract class GameTest
{
    protected StringWriter output = new StringWriter();
    protected static string Today = DateTime.Today.ToString("yyyy-MM-dd");

    protected GameTest()
    {
        Console.SetOut(output);
        Program.Load();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    protected static bool Shown(string path) => GameObject.Find(path).activeInHierarchy;
    protected static string Msg => Text("Canvas/tip/msg");
    protected static string Tip => Text("Canvas/tip/tip");
    /// <summary>
    /// Skip(1) leaves out the first child, which for the grids set up in Load is the hidden
    /// template row.
    /// </summary>
    protected static Transform[] Rows(string grid) => GameObject.Find(grid).transform.Cast<Transform>().Skip(1).ToArray();
}
