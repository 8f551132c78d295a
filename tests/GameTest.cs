using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test body runs as a fresh launch of the app: a new load of the game, the stand-ins and the
/// example, so no static state of another test is left; only the test's data folder is kept
/// between the launches of one test. It drives the scene that the example builds with the
/// example's commands, and fails if any script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    protected string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    class FreshLoad : AssemblyLoadContext
    {
        public FreshLoad() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            bool own = name.Name == "Game" || name.Name == "Stubs" || name.Name == "Example";
            return own ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    /// <summary>Runs the body in a new load of the program; it may use this test's members but no locals.</summary>
    protected void Fresh(Action body)
    {
        var load = new FreshLoad();
        try
        {
            Assembly tests = load.LoadFromAssemblyPath(GetType().Assembly.Location);
            object target;
            if (body.Target == this)
            {
                target = Activator.CreateInstance(tests.GetType(GetType().FullName));
                target.GetType().GetField("dataFolder", All).SetValue(target, dataFolder);
            }
            else
            {
                target = tests.GetType(body.Method.DeclaringType.FullName).GetField("<>9", All).GetValue(null);
            }
            target.GetType().GetMethod(body.Method.Name, All).Invoke(target, null);
            Assert.Empty((System.Collections.IList)tests.GetType(typeof(GameTest).FullName).GetMethod("Errors", All).Invoke(null, null));
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            load.Unload();
        }
    }

    static System.Collections.IList Errors() { return EngineHost.errors.Select(e => e.ToString()).ToList(); }

    /// <summary>Starts the app on this test's data folder.</summary>
    protected void Launch()
    {
        UnityEngine.Random.InitState(7);
        GameScene.Launch(dataFolder);
    }

    /// <summary>Runs example commands, one a line; returns what the last one showed.</summary>
    protected static string Run(string commands)
    {
        string shown = null;
        foreach (string line in commands.Split('\n'))
            shown = Commands.Run(line.Trim());
        return shown;
    }

    /// <summary>A perfect kick: the ball passes the judge line, reaches the perfect zone and the player taps.</summary>
    protected const string PerfectKick = "enter Judge Ball\nenter Perfect Ball\ntap";

    /// <summary>Launches, waits for the intro, passes the tutorial and starts a game.</summary>
    protected void StartPlaying()
    {
        Launch();
        Run("wait 4\ncall TouchManager.StartGame\ncall PopupManager.ClosePopup\ncall TouchManager.StartGame");
    }

    /// <summary>Stores the bundled costume table with these coins and this costume worn, before a launch.</summary>
    protected void StoreCostumes(int coins, int worn = 0)
    {
        Directory.CreateDirectory(dataFolder);
        string bundled = Path.Combine(AppContext.BaseDirectory, "Resources", "DataStorage", "CostumeData.txt");
        File.WriteAllLines(TablePath("CostumeData"), File.ReadAllLines(bundled).Select(line =>
        {
            string[] fields = line.Split('\t');
            if (fields[0] == "0") fields[2] = coins.ToString();
            if (fields[0] == "2" && worn != 0) fields[2] = "False";
            if (fields[0] == (worn + 2).ToString()) fields[2] = "True";
            return string.Join("\t", fields);
        }));
    }

    protected static T Scene<T>() where T : Component { return (T)EngineHost.FindComponent(typeof(T)); }
    protected static GameObject Find(string name) { return EngineHost.Find(name); }
    protected static string Label(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }
    protected static System.Collections.Generic.List<string> Triggers(string name) { return Find(name).GetComponent<Animator>().triggers; }
    protected string TablePath(string name) { return Path.Combine(dataFolder, "PD" + name + ".pdd"); }

    protected static object Field(object target, string name) { return target.GetType().GetField(name, All).GetValue(target); }
    protected static void SetField(object target, string name, object value) { target.GetType().GetField(name, All).SetValue(target, value); }

    protected static object Invoke(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        return type.GetMethod(name, All).Invoke(target is Type ? null : target, args);
    }

    public void Dispose()
    {
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }
}
