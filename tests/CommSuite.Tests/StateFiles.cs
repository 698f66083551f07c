using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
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

    /// <summary>Sets one registry value (Mono's registry here) for a test, and puts back what was there.</summary>
    public sealed class RegistryValue : IDisposable {
        readonly RegistryKey root;
        readonly string key, name;
        readonly object saved;

        public RegistryValue(RegistryKey root, string key, string name, object value) {
            this.root = root;
            this.key = key;
            this.name = name;
            using (RegistryKey k = root.CreateSubKey(key)) {
                saved = k.GetValue(name);
                k.SetValue(name, value);
            }
        }

        /// <summary>The value by which the .NET Framework 4 check finds the runtime.</summary>
        public static RegistryValue DotNet4(int install) {
            return new RegistryValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Install", install);
        }

        public void Dispose() {
            using (RegistryKey k = root.CreateSubKey(key)) {
                if (saved != null) k.SetValue(name, saved);
                else k.DeleteValue(name, false);
            }
        }
    }
}
