using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace DataBuild
{
    /// <summary>
    /// Writes both output trees. Every file the client must download is listed in FileListData.txt;
    /// the StreamingAssets tree holds only what the first screens read before the downloads, and no
    /// FileListData.txt, so a first run downloads everything.
    /// </summary>
    public class Builder
    {
        private const string VERSION = "1.1.4";
        private const byte RESMAG_XOR = 134;
        private const byte TEX_XOR = 14;

        private readonly Options mOpt;

        public Builder(Options opt)
        {
            mOpt = opt;
        }

        public void Run()
        {
            string tablesDir = Path.Combine(mOpt.DataDir, "tables");
            TableSet tables = TableSpecs.BuildAll(tablesDir);
            ResourceList res = ResourceList.Load(Path.Combine(mOpt.DataDir, "resources.txt"));
            List<int> bgmIds = Checks.Run(tables, res);

            string outDir = Path.GetFullPath(mOpt.OutDir);
            string www = Path.Combine(outDir, "www");
            string serverDir = Path.Combine(www, "Resources", "ANDROID", VERSION);
            string streaming = Path.Combine(outDir, "streaming");
            string streamingData = Path.Combine(streaming, "Data");
            // A file keeps the version the last build gave it while its content is unchanged, and
            // gets a higher one when it changes, so a client that already has the older copy fetches
            // the new one (RMSDownLoad downloads a listed file whose local version is lower).
            Dictionary<string, KeyValuePair<long, string>> oldList = ReadFileList(Path.Combine(serverDir, RMSGlobal.ASSET_DATA_FILE_LIST));
            Clean(www);
            Clean(streaming);
            Directory.CreateDirectory(serverDir);
            Directory.CreateDirectory(streamingData);

            // the files the client downloads: name and the MD5 the list gives (of the inflated bytes for a bundle)
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

            foreach (KeyValuePair<string, byte[]> t in tables.Files)
            {
                string name = t.Key + ".jnz";
                File.WriteAllBytes(Path.Combine(serverDir, name), t.Value);
                list.Add(new KeyValuePair<string, string>(name, StringUtil.ToMD5(t.Value)));
            }

            foreach (string ast in res.Bundles)
            {
                string name = ast + ".unity3d";
                byte[] plain = RMSGlobal.ChkIsCardPic(ast) ? CardPicPack(res.NamesIn(ast)) : BlankBundle(ast, res.EntriesIn(ast));
                byte[] served = (byte[])plain.Clone();
                ZLibUtil.Compress(ref served);
                if (served == null)
                    throw new DataException("cannot compress " + name);
                File.WriteAllBytes(Path.Combine(serverDir, name), served);
                list.Add(new KeyValuePair<string, string>(name, StringUtil.ToMD5(plain)));
                if (res.FirstPack.Contains(ast))
                    File.WriteAllBytes(Path.Combine(streamingData, name), plain);
            }

            foreach (int bgm in bgmIds.Concat(res.BgmIds).Distinct().OrderBy(x => x))
            {
                string name = string.Format(GConst.BGM_NAME, bgm) + ".mp3";
                byte[] blank = BlankMp3();
                File.WriteAllBytes(Path.Combine(serverDir, name), blank);
                list.Add(new KeyValuePair<string, string>(name, StringUtil.ToMD5(blank)));
            }

            StringBuilder fl = new StringBuilder();
            foreach (KeyValuePair<string, string> e in list)
            {
                long ver = 1;
                KeyValuePair<long, string> old;
                if (oldList.TryGetValue(e.Key, out old))
                    ver = old.Value == e.Value ? old.Key : old.Key + 1;
                fl.Append(e.Key).Append("||").Append(ver).Append("||").Append(e.Value).Append('\n');
            }
            WriteText(Path.Combine(serverDir, RMSGlobal.ASSET_DATA_FILE_LIST), fl.ToString());
            WriteText(Path.Combine(serverDir, RMSGlobal.VERSION_FILE), VERSION);

            byte[] resMag = ResMagData(res);
            File.WriteAllBytes(Path.Combine(serverDir, RMSGlobal.RESMAGDATA_PATH), resMag);
            File.WriteAllBytes(Path.Combine(streamingData, RMSGlobal.RESMAGDATA_PATH), resMag);

            WriteText(Path.Combine(serverDir, GConst.GAME_SERVER_IP_FILE), string.Join("", mOpt.Servers.Select(s => s + "\n")));

            WriteText(Path.Combine(streaming, RMSGlobal.DATA_SERVER_IP_FILE), "http://127.0.0.1:" + mOpt.Port + "/");
            File.WriteAllBytes(Path.Combine(streamingData, "CommonStr.jnz"), tables.Files["CommonStr"]);

            Console.WriteLine("DataBuild: " + tables.Files.Count + " tables, " + res.Bundles.Count + " bundles/packs, "
                + res.Count + " resources, " + list.Count + " listed files");
            Console.WriteLine("  server tree: " + serverDir);
            Console.WriteLine("  StreamingAssets: " + streaming);
        }

        /// <summary>The previous build's list: name to (version, MD5); empty when there is none.</summary>
        private static Dictionary<string, KeyValuePair<long, string>> ReadFileList(string path)
        {
            Dictionary<string, KeyValuePair<long, string>> list = new Dictionary<string, KeyValuePair<long, string>>();
            if (!File.Exists(path))
                return list;
            foreach (string line in File.ReadAllText(path).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = line.Split(new string[] { "||" }, StringSplitOptions.None);
                long ver;
                if (f.Length == 3 && long.TryParse(f[1], out ver))
                    list[f[0]] = new KeyValuePair<long, string>(ver, f[2]);
            }
            return list;
        }

        private static void Clean(string dir)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static void WriteText(string path, string text)
        {
            File.WriteAllBytes(path, new UTF8Encoding(false).GetBytes(text));
        }

        /// <summary>The resource index: JSON of Dictionary&lt;string, ResData&gt;, every byte XOR 134.</summary>
        private static byte[] ResMagData(ResourceList res)
        {
            Dictionary<string, ResData> dic = new Dictionary<string, ResData>();
            foreach (ResourceList.Entry e in res.Entries)
                dic[e.Name] = new ResData(e.Name, e.Bundle + "/" + e.Name, e.Bundle);
            byte[] bytes = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(dic));
            StringUtil.XorBytes(bytes, RESMAG_XOR);
            return bytes;
        }

        /// <summary>
        /// A blank bundle: no art, only its table of contents as text (LF lines): "UnityBlank AstName",
        /// then "name type" per asset, type being the asset's Unity class (GameObject, Texture2D,
        /// AnimationClip, AudioClip), so the engine stand-in's AssetBundle can give a blank object of
        /// the class the scripts cast the asset to.
        /// </summary>
        private static byte[] BlankBundle(string ast, IEnumerable<ResourceList.Entry> entries)
        {
            StringBuilder sb = new StringBuilder("UnityBlank " + ast + "\n");
            foreach (ResourceList.Entry e in entries)
                sb.Append(e.Name).Append(' ').Append(e.Type).Append('\n');
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        private static byte[] BlankMp3()
        {
            // An MPEG frame-sync header and a few zero bytes.
            return new byte[] { 0xFF, 0xFB, 0x90, 0x00, 0, 0, 0, 0 };
        }

        /// <summary>
        /// A CardPic pack, as RMSDownLoad.WriteProc reads it until the end: per entry int32 size,
        /// BinaryWriter string name, then the image bytes XOR 14.
        /// </summary>
        private static byte[] CardPicPack(IEnumerable<string> names)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8, true))
                {
                    foreach (string n in names)
                    {
                        byte[] img = Png.Blank();
                        StringUtil.XorBytes(img, TEX_XOR);
                        bw.Write(img.Length);
                        bw.Write(n);
                        bw.Write(img);
                    }
                }
                return ms.ToArray();
            }
        }
    }
}
