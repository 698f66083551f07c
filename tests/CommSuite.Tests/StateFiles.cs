using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// The stand-ins read their state files from process-wide environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommSuite.Tests {
    /// <summary>Temporary state files of the stand-ins (CommFunc, Lync client) for one test.</summary>
    public sealed class StateFiles : IDisposable {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "commsuite-" + Guid.NewGuid().ToString("N"));

        public StateFiles(params string[] commFuncLines) {
            Directory.CreateDirectory(Dir);
            File.WriteAllLines(CommFunc, commFuncLines);
            Environment.SetEnvironmentVariable("COMMFUNC_STATE", CommFunc);
            Environment.SetEnvironmentVariable("LYNC_STATE", Lync);
        }

        public string CommFunc { get { return Path.Combine(Dir, "commfunc.txt"); } }
        public string Lync { get { return Path.Combine(Dir, "lync.txt"); } }

        /// <summary>The CommFunc state as name → value.</summary>
        public Dictionary<string, string> Read() {
            var values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(CommFunc)) {
                int i = line.IndexOf('=');
                if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
            }
            return values;
        }

        /// <summary>Runs a program's own Main as its start would.</summary>
        public static void RunMain(Type program, params string[] args) {
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                   .Invoke(null, new object[] { args });
        }

        public void Dispose() {
            Environment.SetEnvironmentVariable("COMMFUNC_STATE", null);
            Environment.SetEnvironmentVariable("LYNC_STATE", null);
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>Sets the registry value by which the .NET Framework 4 check finds the runtime (Mono's registry here), and puts it back.</summary>
    public sealed class DotNet4Key : IDisposable {
        const string Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        readonly object saved;

        public DotNet4Key(int install) {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Key)) {
                saved = key.GetValue("Install");
                key.SetValue("Install", install);
            }
        }

        public void Dispose() {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Key)) {
                if (saved != null) key.SetValue("Install", saved);
                else key.DeleteValue("Install", false);
            }
        }
    }
}
