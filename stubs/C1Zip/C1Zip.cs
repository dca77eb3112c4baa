// Stand-in for the commercial ComponentOne zip library (C1.C1Zip) over System.IO.Compression: only the members
// that 012's backup and restore code and 018's history download call (Create, Open, Entries.Add/Count/[i]/Extract,
// an entry's OpenReader, Close).
namespace C1.C1Zip
{
    using System;
    using System.IO;
    using System.IO.Compression;

    public class C1ZipFile : IDisposable
    {
        ZipArchive archive;
        public C1ZipEntryCollection Entries { get; private set; }

        public void Create(string path) => Load(ZipFile.Open(path, ZipArchiveMode.Create));
        public void Open(string path) => Load(ZipFile.Open(path, ZipArchiveMode.Read));
        void Load(ZipArchive a) { archive = a; Entries = new C1ZipEntryCollection(a); }
        public void Close() { archive?.Dispose(); archive = null; }
        public void Dispose() => Close();
    }

    public class C1ZipEntry
    {
        internal ZipArchiveEntry Entry;
        public string FileName => Entry.FullName;
        public Stream OpenReader() => Entry.Open();
    }

    public class C1ZipEntryCollection
    {
        readonly ZipArchive archive;
        internal C1ZipEntryCollection(ZipArchive a) { archive = a; }
        public int Count => archive.Entries.Count;
        public C1ZipEntry this[int i] => new C1ZipEntry { Entry = archive.Entries[i] };
        /// <summary>Adds a file keeping pathLevels folders of its path (0: the file name alone); \ or / separate them.</summary>
        public void Add(string file, int pathLevels)
        {
            var parts = file.Split('/', '\\');
            archive.CreateEntryFromFile(file, string.Join("/", parts, parts.Length - 1 - pathLevels, pathLevels + 1));
        }
        public void Extract(int i, string destination) => archive.Entries[i].ExtractToFile(destination, true);
    }
}
