using System;
using System.IO;
using UnityEngine;
using Xunit;

// GlobalInputs and the stand-in's scene are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with the example's scene, and gives only what the player and the physics would.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Program.BuildScene(false);
    }

    /// <summary>Runs the example's commands; none may print, as only an unknown command or an error does.</summary>
    protected static void Run(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands) Program.Execute(command);
        Assert.Equal("", output.ToString());
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static WheelCollider Wheel(string name) => Get<WheelCollider>(name);
}
