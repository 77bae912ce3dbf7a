using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A launch of the game under the example host, as a player starts it: the host, the game and the stand-ins are
// loaded into a context of their own, so each launch starts with fresh static state, like a new process.
public sealed class Launch : IDisposable
{
    private readonly AssemblyLoadContext _context;
    private readonly object _host;
    private readonly StringWriter _output = new StringWriter();
    private readonly TextWriter _console;

    public Launch(string prefs, string scene = "MainMenu", int seed = 1)
    {
        _console = Console.Out;
        // Output is caught before the host is made, so lines printed while it starts also reach
        // Output. Dispose puts the old writer back.
        Console.SetOut(_output);
        _context = new Isolated();
        // The seed is set before the host is created and started, so the game's first random
        // numbers already follow it.
        Type("Stubs", "UnityEngine.Random").GetProperty("seed").SetValue(null, seed);
        var hostType = Type("Example", "Host");
        _host = Activator.CreateInstance(hostType, prefs);
        hostType.GetMethod("Start").Invoke(_host, new object[] { scene });
    }

    // A fresh PlayerPrefs file, optionally with saved values ("Ruby\t500" lines).
    public static string Prefs(params string[] lines)
    {
        // Each call gets a new name, so one launch's saved values reach another only when the same
        // path is passed again.
        var path = Path.Combine(Path.GetTempPath(), "caveescape-" + Guid.NewGuid().ToString("N") + ".prefs");
        File.WriteAllLines(path, lines);
        return path;
    }

    // Runs host commands; returns their answers.
    public string Run(params string[] commands)
    {
        var answers = new StringWriter();
        foreach (var command in commands)
        {
            // WriteLine ends each answer with a line break, and a null answer gives an empty line.
            answers.WriteLine(_host.GetType().GetMethod("Execute").Invoke(_host, new object[] { command }));
        }
        return answers.ToString();
    }

    // Everything printed so far (answers, Debug.Log lines, analytics events).
    public string Output
    {
        get { return _output.ToString(); }
    }

    // Runs a static test method inside this launch, where it sees this launch's game (Player.Instance, GameUI...).
    public void Inside(Action method)
    {
        var info = method.Method;
        // The test assembly is loaded again into this context, so the method sees this launch's
        // static state rather than the default context's.
        var tests = _context.LoadFromAssemblyName(info.DeclaringType.Assembly.GetName());
        var inner = tests.GetType(info.DeclaringType.FullName, true).GetMethod(info.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            inner.Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            // This rethrows the inner exception with its own stack, so the test reports the real
            // failure instead of the reflection wrapper.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    public Type Type(string assembly, string name)
    {
        return _context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true);
    }

    public object Get(string assembly, string type, string property)
    {
        return Type(assembly, type).GetProperty(property).GetValue(null);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        // Unload needs a collectible context, which is why Isolated passes true to its base.
        _context.Unload();
    }

    private sealed class Isolated : AssemblyLoadContext
    {
        public Isolated() : base(true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            // Only these four assemblies load here. For the rest, null falls back to the default
            // context, so framework and xunit types stay shared with the caller.
            return name.Name != "Example" && name.Name != "Stubs" && name.Name != "Assembly-CSharp" && name.Name != "Tests" ? null : LoadFromAssemblyPath(path);
        }
    }
}
