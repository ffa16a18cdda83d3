// Stand-in for the Unity engine's asset loading. Here an asset bundle is a zip archive whose
// entries are the named assets; WWW reads file:// URLs and jar:file://<archive>!/<entry> URLs
// (an entry inside a zip, the way the player reads from its package).
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
    }

    public class AssetBundle : Object
    {
        private ZipArchive m_Archive;

        internal AssetBundle(byte[] data) { m_Archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read); }

        /// <summary>The entry of that name as a TextAsset, or null when there is none or the bundle is unloaded.</summary>
        public Object Load(string name, Type type)
        {
            ZipArchiveEntry entry = m_Archive == null ? null : m_Archive.GetEntry(name);
            if (entry == null || type != typeof(TextAsset)) return null;
            using (Stream s = entry.Open())
            using (MemoryStream copy = new MemoryStream())
            {
                s.CopyTo(copy);
                TextAsset asset = new TextAsset(copy.ToArray());
                asset.name = name;
                return asset;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_Archive != null) m_Archive.Dispose();
            m_Archive = null;
        }

        public bool isLoaded { get { return m_Archive != null; } }
    }

    public class WWW : IDisposable
    {
        private readonly byte[] m_Bytes;
        private AssetBundle m_AssetBundle;

        /// <summary>Reads the whole file at once; what cannot be read leaves no bytes, as a failed download.</summary>
        public WWW(string url)
        {
            try
            {
                m_Bytes = Read(url);
            }
            catch (Exception)
            {
            }
        }

        public bool isDone { get { return true; } }

        /// <summary>The downloaded zip as a bundle, or null when nothing was read or it is no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && m_Bytes != null)
                {
                    try
                    {
                        m_AssetBundle = new AssetBundle(m_Bytes);
                    }
                    catch (InvalidDataException)
                    {
                        return null;
                    }
                }
                return m_AssetBundle;
            }
        }

        private static byte[] Read(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                string rest = url.Substring("jar:file://".Length);
                int bang = rest.IndexOf('!');
                string archive = LocalPath(rest.Substring(0, bang));
                string entryName = rest.Substring(bang + 1).TrimStart('/');
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                {
                    ZipArchiveEntry entry = zip.GetEntry(entryName);
                    if (entry == null) throw new FileNotFoundException(entryName);
                    using (Stream s = entry.Open())
                    using (MemoryStream copy = new MemoryStream())
                    {
                        s.CopyTo(copy);
                        return copy.ToArray();
                    }
                }
            }
            if (url.StartsWith("file://")) return File.ReadAllBytes(LocalPath(url.Substring("file://".Length)));
            throw new NotSupportedException("Only file:// and jar:file:// URLs can be read here: " + url);
        }

        private static string LocalPath(string path)
        {
            return Regex.Replace(path, "/{2,}", "/");
        }

        public void Dispose() { }
    }
}
