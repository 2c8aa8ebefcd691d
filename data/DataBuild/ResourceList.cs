/*
 * Parses resources.txt into the entries, a name-to-bundle map, the bundle list, the first-pack set
 * and the BGM ids. Load reads line by line, cuts off comments, splits on spaces and tabs, and
 * rejects a bad line with its file and line number. Bundles keep the order in which they are first
 * mentioned, and Builder writes and lists them in that order. After every line has been read, Load
 * rejects any CardPic pack named as a first-pack bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DataBuild
{
    /// <summary>
    /// data/resources.txt: one resource per line, "NAME BUNDLE [TYPE]": the name RMS.LoadEx is asked
    /// for, the AstName of the bundle (or CardPic pack) it lives in, and the Unity class of the asset
    /// (GameObject when left out; Texture2D, AnimationClip, AudioClip). Directives:
    ///   @first B1 B2 ...   bundles the app ships in StreamingAssets (read before the downloads);
    ///   @bgm N ...         BGM ids whose BGM%03d.mp3 the code plays by a fixed id.
    /// '#' starts a comment.
    /// </summary>
    public class ResourceList
    {
        public class Entry
        {
            public string Name;
            public string Bundle;
            public string Type;
        }

        /// <summary>The asset classes a blank bundle can say it holds.</summary>
        public static readonly string[] TYPES = { "GameObject", "Texture2D", "AnimationClip", "AudioClip" };

        /// <summary>
        /// Entries in file order; names are unique across all bundles.
        /// </summary>
        public readonly List<Entry> Entries = new List<Entry>();
        public readonly List<string> Bundles = new List<string>();
        public readonly HashSet<string> FirstPack = new HashSet<string>();
        /// <summary>
        /// May hold duplicates; Builder removes them when it merges these with the story ids.
        /// </summary>
        public readonly List<int> BgmIds = new List<int>();
        /// <summary>
        /// Name to bundle, filled together with Entries; it is what Has and BundleOf answer from.
        /// </summary>
        private readonly Dictionary<string, string> mByName = new Dictionary<string, string>();

        public int Count
        {
            get { return Entries.Count; }
        }

        public bool Has(string name)
        {
            return mByName.ContainsKey(name);
        }

        public string BundleOf(string name)
        {
            string b;
            return mByName.TryGetValue(name, out b) ? b : null;
        }

        public IEnumerable<string> NamesIn(string bundle)
        {
            // A lazy filter that scans every entry each time it is enumerated.
            return Entries.Where(e => e.Bundle == bundle).Select(e => e.Name);
        }

        public IEnumerable<Entry> EntriesIn(string bundle)
        {
            return Entries.Where(e => e.Bundle == bundle);
        }

        public static ResourceList Load(string path)
        {
            ResourceList r = new ResourceList();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                // A # anywhere cuts the rest of the line, so names cannot contain #.
                int hash = line.IndexOf('#');
                if (hash >= 0)
                    line = line.Substring(0, hash);
                string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                    continue;
                // Line numbers in messages count from 1.
                string where = "resources.txt:" + (i + 1);
                if (f[0] == "@first")
                {
                    foreach (string b in f.Skip(1))
                    {
                        r.FirstPack.Add(b);
                        r.AddBundle(b);
                    }
                }
                else if (f[0] == "@bgm")
                {
                    foreach (string n in f.Skip(1))
                    {
                        int id;
                        // Ids must parse as non-negative ints; 0 is allowed.
                        if (!int.TryParse(n, out id) || id < 0)
                            throw new DataException(where + ": bad BGM id " + n);
                        r.BgmIds.Add(id);
                    }
                }
                else
                {
                    // A resource line has exactly two or three fields; the type defaults to
                    // GameObject.
                    if (f.Length != 2 && f.Length != 3)
                        throw new DataException(where + ": expected \"NAME BUNDLE [TYPE]\"");
                    string type = f.Length == 3 ? f[2] : "GameObject";
                    if (Array.IndexOf(TYPES, type) < 0)
                        throw new DataException(where + ": unknown type " + type + " (" + string.Join(", ", TYPES) + ")");
                    // Names are unique across all bundles, not just within one, so a name alone
                    // identifies its bundle.
                    if (r.mByName.ContainsKey(f[0]))
                        throw new DataException(where + ": " + f[0] + " is listed twice");
                    // Both fields become parts of file names in the output, so characters invalid
                    // in a file name are refused.
                    if (f[1].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || f[0].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                        throw new DataException(where + ": bad name");
                    r.mByName[f[0]] = f[1];
                    r.Entries.Add(new Entry { Name = f[0], Bundle = f[1], Type = type });
                    r.AddBundle(f[1]);
                }
            }
            // Checked after the loop because @first may come before the resource lines that name
            // the bundle.
            foreach (string b in r.FirstPack)
            {
                if (RMSGlobal.ChkIsCardPic(b))
                    throw new DataException("resources.txt: a CardPic pack cannot be a first-pack bundle: " + b);
            }
            return r;
        }

        private void AddBundle(string b)
        {
            // List.Contains keeps first-mention order at the cost of a linear search.
            if (!Bundles.Contains(b))
                Bundles.Add(b);
        }
    }
}
