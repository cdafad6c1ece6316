using System;
using System.IO;
using Xunit;

// The tests share commcell.ini and the logs beside it, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppMgrCppSharp.Tests
{
    /// <summary>The stand-in's files in Base, beside the test assembly.</summary>
    static class StandIn
    {
        public static string Path(string name) => System.IO.Path.Combine(AppContext.BaseDirectory, name);

        /// <summary>Writes a commcell.ini of the test's own and empties the logs.</summary>
        public static void Write(string ini)
        {
            File.WriteAllText(Path("commcell.ini"), ini);
            File.Delete(Path("requests.log"));
            File.Delete(Path("events.log"));
        }

        public static string Ini() => File.ReadAllText(Path("commcell.ini"));

        public static string Log(string name) => File.Exists(Path(name)) ? File.ReadAllText(Path(name)) : "";
    }
}
