/*
 * Command-line entry point: parses the options, then runs a Builder with them. Exit code 2 means
 * bad arguments and prints the usage line, 1 means the build hit a DataException, and 0 means
 * success; other exception types are not caught here. Options carries the output folder, the port
 * written into DataServerIP.txt, the lines written into ServerIP.txt and the data folder, which is
 * searched for when --data is not given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DataBuild
{
    /// <summary>
    /// The data build. Reads data/tables/*.json and data/resources.txt and writes, under the output
    /// folder:
    ///   www/Resources/ANDROID/1.1.4/  the data server's tree (Version.txt, FileListData.txt,
    ///                                 ResMagData.txt, ServerIP.txt, the .jnz tables, the bundles,
    ///                                 the CardPic packs, the mp3s);
    ///   streaming/                    the app's StreamingAssets (DataServerIP.txt, Data/ResMagData.txt,
    ///                                 the first-pack bundles unwrapped, Data/CommonStr.jnz).
    /// Usage: DataBuild [--out DIR] [--port N] [--server "no||name||ip"]... [--data DIR]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options opt;
            try
            {
                opt = Options.Parse(args);
            }
            catch (DataException e)
            {
                Console.Error.WriteLine("DataBuild: " + e.Message);
                Console.Error.WriteLine("usage: DataBuild [--out DIR] [--port N] [--server \"no||name||ip[||ip...]\"]... [--data DIR]");
                return 2;
            }

            try
            {
                Builder builder = new Builder(opt);
                builder.Run();
                return 0;
            }
            catch (DataException e)
            {
                Console.Error.WriteLine("DataBuild: " + e.Message);
                return 1;
            }
        }
    }

    public class Options
    {
        /// <summary>
        /// Relative output folders are resolved against the working folder by Builder through
        /// Path.GetFullPath.
        /// </summary>
        public string OutDir = "build";
        public int Port = 8000;
        public List<string> Servers = new List<string>();
        public string DataDir;

        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                // Next reads and advances the loop variable i, so the value it returns is skipped
                // by the for loop instead of being parsed as an option.
                string Next()
                {
                    if (i + 1 >= args.Length)
                        throw new DataException(a + " needs a value");
                    return args[++i];
                }
                switch (a)
                {
                    case "--out": o.OutDir = Next(); break;
                    case "--port":
                        // TryParse writes into o.Port even when it fails; only ports 1 to 65535
                        // are accepted.
                        if (!int.TryParse(Next(), out o.Port) || o.Port <= 0 || o.Port > 65535)
                            throw new DataException("--port needs a port number");
                        break;
                    case "--server": o.Servers.Add(Next()); break;
                    case "--data": o.DataDir = Next(); break;
                    default: throw new DataException("unknown option " + a);
                }
            }
            // The two loopback defaults apply only when no --server was given; any --server
            // replaces both.
            if (o.Servers.Count == 0)
            {
                o.Servers.Add("1||Server 1||127.0.0.1");
                o.Servers.Add("2||Server 2||127.0.0.2");
            }
            // Default and given lines both go through the same check.
            foreach (string s in o.Servers)
                CheckServerLine(s);
            if (o.DataDir == null)
                o.DataDir = FindDataDir();
            return o;
        }

        /// <summary>Loopback addresses only: every address of a run is 127.0.0.x.</summary>
        private static void CheckServerLine(string line)
        {
            string[] f = line.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 3 || !ushort.TryParse(f[0], out _))
                throw new DataException("--server needs \"no||name||ip[||ip...]\", got \"" + line + "\"");
            for (int i = 2; i < f.Length; i++)
            {
                if (!f[i].StartsWith("127.0.0.", StringComparison.Ordinal))
                    throw new DataException("server address " + f[i] + " is not a 127.0.0.x address");
            }
        }

        /// <summary>The folder holding tables/ and resources.txt: data/ under the working folder or
        /// under a parent of the program's folder.</summary>
        private static string FindDataDir()
        {
            // Tries the working folder first and then the program's folder, walking up through the
            // parents of each.
            foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                DirectoryInfo d = new DirectoryInfo(start);
                while (d != null)
                {
                    string cand = Path.Combine(d.FullName, "data");
                    // A child folder named data counts only when it holds both resources.txt and
                    // tables.
                    if (File.Exists(Path.Combine(cand, "resources.txt")) && Directory.Exists(Path.Combine(cand, "tables")))
                        return cand;
                    // A folder that is itself named data is accepted with resources.txt alone;
                    // tables is not checked in this branch.
                    if (d.Name == "data" && File.Exists(Path.Combine(d.FullName, "resources.txt")))
                        return d.FullName;
                    d = d.Parent;
                }
            }
            // Reached only when neither search finds a match up to the root.
            throw new DataException("cannot find data/ (tables/ and resources.txt); give --data DIR");
        }
    }
}
