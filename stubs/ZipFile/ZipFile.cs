// Stand-in for the ZipFile reader that ManifestFileDataProvider calls: it reads a zip archive held in
// memory through System.IO.Compression and hands out its entries.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public class ZipFile : IEnumerable<ZipEntry>
{
    private readonly List<ZipEntry> entries = new List<ZipEntry>();

    /// <summary>
    /// Reads every entry of the archive in data; throws InvalidDataException when data is no zip.
    /// </summary>
    public static ZipFile Read(byte[] data)
    {
        ZipFile zipFile = new ZipFile();
        using (ZipArchive archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                using (Stream stream = entry.Open())
                using (MemoryStream content = new MemoryStream())
                {
                    stream.CopyTo(content);
                    zipFile.entries.Add(new ZipEntry(entry.FullName, content.ToArray()));
                }
            }
        }
        return zipFile;
    }

    public IEnumerator<ZipEntry> GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class ZipEntry
{
    public readonly string FileName;
    public readonly byte[] _FileData;

    public ZipEntry(string fileName, byte[] fileData)
    {
        FileName = fileName;
        _FileData = fileData;
    }

    /// <summary>
    /// Writes the entry under baseDirectory at its path in the archive, replacing any file there.
    /// </summary>
    public void Extract(string baseDirectory)
    {
        string path = Path.Combine(baseDirectory, FileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, _FileData);
    }
}
