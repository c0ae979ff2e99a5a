/*
 * Checks that resources referenced from the program's source text are built into it. SourceCode
 * climbs from the output folder to the folder holding src/RoadApp.csproj and joins the text of
 * every .cs file in src. The image test collects pack URIs and image paths from that text, adds
 * one layer picture per layer number in the catalog tables, and compares the lot with the keys of
 * RoadApp.g.resources. The help test finds each ShowHelp path and checks that the file in the
 * output starts with the compiled-help signature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace RoadApp.Tests
{
    /// <summary>
    /// Every image the screens load by pack URI, and the manual F1 opens, ship with the program.
    /// </summary>
    public class ResourceTests
    {
        private static string SourceCode()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up one folder at a time until a folder contains src/RoadApp.csproj.
            while (!File.Exists(Path.Combine(dir.FullName, "src", "RoadApp.csproj")))
                dir = dir.Parent;
            return string.Concat(Directory.GetFiles(Path.Combine(dir.FullName, "src"), "*.cs").Select(File.ReadAllText));
        }

        [Fact]
        public void PackUriImagesAreResourcesOfTheAssembly()
        {
            string code = SourceCode();
            Assembly assembly = typeof(Globals).Assembly;
            // Every pack URI must name this assembly, otherwise the image would be looked up in a
            // different one.
            foreach (Match m in Regex.Matches(code, @"pack://application:,,,/(\w+);Component/"))
                Assert.Equal(assembly.GetName().Name, m.Groups[1].Value);

            // Literal names, the car pictures of the traffic window, and layer_{idlr}.png for
            // every layer number nl that the catalog queries of DataBase.getData can return.
            List<string> paths = Regex.Matches(code, "\"(layers/[^\"{]+)\"").Select(m => m.Groups[1].Value).ToList();
            // srcImg values are bare file names, so the cars/ folder is prefixed here.
            paths.AddRange(Regex.Matches(code, "srcImg\\s*=\\s*\"([^\"]+)\"").Select(m => "cars/" + m.Groups[1].Value));
            // Layer pictures are named with an interpolated number, which the literal scan
            // excludes with [^"{], so their names come from the database instead.
            Assert.Contains("layers/layer_{", code);
            using (SQLiteConnection db = new SQLiteConnection("Data Source=" + Path.Combine(AppContext.BaseDirectory, "source.db") + "; Version=3;"))
            {
                db.Open();
                // UNION drops duplicate nl values found in both tables.
                using (SQLiteCommand command = new SQLiteCommand("SELECT nl FROM catn UNION SELECT nl FROM pack_layersm", db))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        paths.Add($"layers/layer_{reader.GetInt64(0)}.png");
                }
            }
            // Confirms that the srcImg scan found the car pictures, so an empty match set cannot
            // pass silently.
            Assert.Contains("cars/image016.jpg", paths);

            HashSet<string> keys = new HashSet<string>();
            // The assembly's WPF resources sit in the g.resources stream under lower-case keys,
            // hence the ToLowerInvariant below.
            using (ResourceReader resources = new ResourceReader(assembly.GetManifestResourceStream("RoadApp.g.resources")))
            {
                foreach (DictionaryEntry entry in resources)
                    keys.Add((string)entry.Key);
            }
            Assert.All(paths, p => Assert.Contains(p.ToLowerInvariant(), keys));
        }

        [Fact]
        public void HelpFileOpenedByF1IsCompiledChmInOutput()
        {
            // Captures the relative file name from calls of the form ShowHelp(null, "./name").
            MatchCollection helps = Regex.Matches(SourceCode(), "ShowHelp\\(null, \"\\./([^\"]+)\"\\)");
            Assert.NotEmpty(helps);
            foreach (Match m in helps)
            {
                byte[] chm = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, m.Groups[1].Value));
                // A compiled CHM help file begins with the ASCII bytes ITSF.
                Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(chm, 0, 4));
            }
        }
    }
}
