using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the player afresh, from empty prefs, and keeps what it prints.
public abstract class PlayerTest
{
    protected readonly StringWriter Output = new StringWriter();

    protected PlayerTest()
    {
        Console.SetOut(Output);
        Game.Start(null);
    }

    protected static void Run(params string[] commands) => Array.ForEach(commands, Game.Command);

    // An object of the loaded scene, shown or not.
    protected static GameObject Item(string name) => Engine.objects.First(o => o.name == name);

    protected static string TextOf(string name) => Item(name).GetComponentInChildren<Text>().text;

    protected int Count(string printed) => Output.ToString().Split(printed).Length - 1;
}
