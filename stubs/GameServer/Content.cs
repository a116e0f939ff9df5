// Stand-in for the game's server: blank PNGs, content zips and sprite bundles of placeholders, and the dictionary service.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // A 1x1 transparent PNG.
        static Reply Png()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            PngChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[5], 0, 5);
            }
            PngChunk(png, "IDAT", pixels.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            return new Reply { Type = "image/png", Body = png.ToArray() };
        }

        static void PngChunk(Stream png, string type, byte[] body)
        {
            byte[] typed = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            body.CopyTo(typed, 4);
            WriteBigEndian(png, (uint)body.Length);
            png.Write(typed, 0, typed.Length);
            WriteBigEndian(png, Crc32(typed));
        }

        static void WriteBigEndian(Stream s, uint value)
        {
            s.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        // A sprite "asset bundle": one asset name a line. The game names sprites with a capital first letter
        // (e.g. PartIconController checks "Icon" + cardId) while paths are lower-case.
        static byte[] BundleBytes(string fileName)
        {
            string asset = fileName.Length == 0 ? "blank" : char.ToUpperInvariant(fileName[0]) + fileName.Substring(1);
            return Encoding.UTF8.GetBytes(asset + "\n");
        }

        static Reply Bundle(string fileName)
        {
            return new Reply { Type = "application/octet-stream", Body = BundleBytes(fileName) };
        }

        // Common.zip and ProvinceN.zip hold the marker files LoadContentBuilder checks (paths relative to the
        // storage folder, unpacked there by ZipUtil), each a placeholder sprite bundle.
        Reply ContentZip(string zipName)
        {
            List<string> files = new List<string>();
            string name = Path.GetFileNameWithoutExtension(zipName);
            int province;
            if (name == "Common")
            {
                foreach (JsonNode file in data["commonFiles"].AsArray())
                {
                    files.Add((string)file);
                }
            }
            else if (name.StartsWith("Province", StringComparison.Ordinal) && int.TryParse(name.Substring(8), out province)
                && province >= 1 && province <= data["provinceCards"].AsArray().Count)
            {
                files.Add("sprite/card/card" + data["provinceCards"][province - 1]);
            }
            else
            {
                return NotFound();
            }
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (string file in files)
                {
                    using (Stream entry = archive.CreateEntry(file).Open())
                    {
                        byte[] bytes = BundleBytes(file.Substring(file.LastIndexOf('/') + 1));
                        entry.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return new Reply { Type = "application/zip", Body = zip.ToArray() };
        }

        // words.txt: "word<TAB>meaning" a line; the item id is the line number.
        Reply SearchDicItemLite(Dictionary<string, string> f)
        {
            string word = Get(f, "Word");
            StringBuilder items = new StringBuilder();
            int count = 0;
            for (int i = 0; i < words.Length; i++)
            {
                string[] parts = words[i].Split('\t');
                if (parts.Length == 2 && string.Equals(parts[0], word, StringComparison.OrdinalIgnoreCase))
                {
                    items.Append("<DicItemTitle><ItemID>" + (i + 1) + "</ItemID><Title>" + WebUtility.HtmlEncode(parts[0]) + "</Title></DicItemTitle>");
                    count++;
                }
            }
            return Xml("<SearchDicItemResult><TotalHitCount>" + count + "</TotalHitCount><TitleList>" + items + "</TitleList></SearchDicItemResult>");
        }

        Reply GetDicItemLite(Dictionary<string, string> f)
        {
            int item;
            string body = string.Empty;
            if (int.TryParse(Get(f, "Item"), out item) && item >= 1 && item <= words.Length)
            {
                string[] parts = words[item - 1].Split('\t');
                if (parts.Length == 2)
                {
                    body = "<Head><div>" + WebUtility.HtmlEncode(parts[0]) + "</div></Head><Body><div>" + WebUtility.HtmlEncode(parts[1]) + "</div></Body>";
                }
            }
            return Xml("<GetDicItemResult>" + body + "</GetDicItemResult>");
        }

        static Reply Xml(string root)
        {
            return new Reply { Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root) };
        }
    }
}
