/*
 * Parses one command line into a call on EngineHost or into reflection over the scene's scripts.
 * wait, tap and key run frames, and tap and key add one frame of touch or key input. enter and hit
 * deliver physics contacts, and pause and resume send OnApplicationPause. move sets positions
 * directly, call invokes a script method, and show prints state. Names in call and show are looked
 * up first as a type, then as an object name. Only call and show can return text; the other
 * commands return null, and an unknown first word returns a message.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The example's commands: frames, touches, keys, button presses and animation events, physics
/// contacts, pauses, and what a player would see.
/// </summary>
public static class Commands
{
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>Runs one command line and returns what it shows, if anything.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces do not shift the arguments, and a blank
        // line gives no words and returns null.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        switch (words[0])
        {
            case "wait":
                // EngineHost.Run rounds to whole 1/30 s frames: "wait 0.5" gives 0.5 × 30 = 15
                // frames.
                EngineHost.Run(Number(words[1]));
                return null;
            case "tap":
                EngineHost.Tap();
                return null;
            case "key":
                EngineHost.Key(Enum.Parse<KeyCode>(words[1]));
                return null;
            case "call":
                return Call(words[1], words.Length > 2 ? words[2] : null);
            case "enter":
                EngineHost.Enter(Object(words[1]), Object(words[2]));
                return null;
            case "hit":
                EngineHost.Hit(Object(words[1]), Object(words[2]));
                return null;
            case "move":
                GameObject moved = Object(words[1]);
                // The position set here is a world position, and z is kept from the object.
                moved.transform.position = new Vector3(Number(words[2]), Number(words[3]), moved.transform.position.z);
                // A velocity is set only when both vx and vy are given (six words); the object
                // must have a Rigidbody2D.
                if (words.Length > 5) moved.GetComponent<Rigidbody2D>().velocity = new Vector2(Number(words[4]), Number(words[5]));
                return null;
            case "pause":
                EngineHost.Pause(true);
                return null;
            case "resume":
                EngineHost.Pause(false);
                return null;
            case "show":
                // A bare "show" lists the names of all objects active in the hierarchy, in
                // creation order.
                if (words.Length == 1) return string.Join(" ", EngineHost.ActiveObjects().Select(g => g.name));
                // A dot means Type.member and goes to Show; otherwise the object's own ToString is
                // returned.
                return words[1].Contains('.') ? Show(words[1]) : Object(words[1]).ToString();
        }
        return "unknown command: " + line;
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Object(string name)
    {
        return EngineHost.Find(name) ?? throw new ArgumentException("no object " + name);
    }

    static Type FindType(string name)
    {
        // The game's assembly is searched before the engine's, and the first type whose simple
        // name matches wins; null if none matches.
        return new[] { typeof(GameManager).Assembly, typeof(EngineHost).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);
    }

    /// <summary>The scene's component of that type, or else the object of that name.</summary>
    static object Target(string name)
    {
        Type type = FindType(name);
        // When no type has that name, the word is taken as an object name, and Object throws if
        // that object does not exist either.
        return type != null ? EngineHost.FindComponent(type) : Object(name);
    }

    /// <summary>A button press or an animation event: the public method of that name, with its argument.</summary>
    static string Call(string what, string argument)
    {
        string[] parts = what.Split('.');
        object target = Target(parts[0]);
        // Only public methods are considered, and the one chosen takes zero parameters, or one
        // when an argument word was given; First throws when none fits.
        MethodInfo method = target.GetType().GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
        // With no argument, Invoke gets null args, which suits the zero-parameter method chosen
        // above.
        object[] args = argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        try
        {
            object result = method.Invoke(target, args);
            // A method returning IEnumerator does nothing by being invoked, so its enumerator is
            // started as a coroutine on the target; this cast assumes the target is a
            // MonoBehaviour.
            if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
            // Only bool results are shown, as "True" or "False"; any other result gives null.
            return result is bool ? result.ToString() : null;
        }
        catch (TargetInvocationException e)
        {
            // Only exceptions thrown inside the invoked method are caught and recorded in
            // EngineHost.errors, so the run continues; lookup and conversion errors still
            // propagate.
            EngineHost.Report(e.InnerException);
            return null;
        }
    }

    static object Convert(string word, Type type)
    {
        // Enums are parsed by member name and booleans as "true" or "false" in any case; anything
        // else goes through ChangeType with invariant culture.
        if (type.IsEnum) return Enum.Parse(type, word);
        if (type == typeof(bool)) return bool.Parse(word);
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>A field or property of the scene's component of that type, or a static one of that class.</summary>
    static string Show(string what)
    {
        string[] parts = what.Split('.');
        Type type = FindType(parts[0]);
        object target = EngineHost.FindComponent(type);
        // Members includes private and static members; if several members share the name, the
        // first one returned is used.
        MemberInfo member = type.GetMember(parts[1], Members).First();
        // For a static member the target is ignored; an instance member needs the scene to hold a
        // component of that type.
        object value = member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        // Collections other than strings are joined, e.g. an int[] {1, 2} shows as "1, 2".
        if (value is IEnumerable list && !(value is string))
            return string.Join(", ", list.Cast<object>());
        // Concatenating with "" turns a null value into an empty string.
        return value + "";
    }
}
