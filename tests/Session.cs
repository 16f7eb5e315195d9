/*
 * Runs the Player in this process, as the start command does, on a new data folder, and keeps
 * what it prints. The engine is one static world, so tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Session : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        public readonly string Data;

        public Session(params string[] args) : this(NewFolder(), args, 0) { }

        /// <summary>The game's static fields as a new process has them, restored at every start.</summary>
        private static readonly (System.Reflection.FieldInfo, object)[] freshStatics = typeof(PalacePets.Management.GameManager).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null)))
            .ToArray();

        private Session(string data, string[] args, int unused)
        {
            foreach (var (field, value) in freshStatics) field.SetValue(null, value);
            Data = data;
            EngineHost.Out = output;
            Player.Program.Start(new[] { "--data", Data, "--quiet" }.Concat(args).ToArray());
        }

        /// <summary>A session on an existing data folder (a second start of the app).</summary>
        public static Session At(string data, params string[] args) { return new Session(data, args, 0); }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "palacepets-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Everything printed so far.</summary>
        public string Output { get { return output.ToString(); } }

        /// <summary>Runs commands and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            int from = output.GetStringBuilder().Length;
            foreach (string c in commands) Player.Commands.Do(c);
            return output.ToString().Substring(from);
        }

        public T Find<T>(string path) where T : Component
        {
            return Player.Commands.Find(path, true).GetComponent<T>();
        }

        public void Dispose()
        {
            Player.Commands.Quit();
            EngineHost.Reset();
            EngineHost.Out = Console.Out;
        }
    }
}
