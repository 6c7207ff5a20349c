using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Unpacks a downloaded zip into a folder, keeping the folders inside the zip.
/// </summary>
public static class IcZipPack
{
    /// <summary>
    /// Returns null when every entry is written, else the error.
    /// </summary>
    public static string Unpack(byte[] bytes, string dir)
    {
        if (bytes == null)
            return "no data";

        try
        {
            string root = Path.GetFullPath(dir);
            using (ZipInputStream zip = new ZipInputStream(new MemoryStream(bytes)))
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    string path = Path.Combine(root, entry.Name);

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (FileStream fs = File.Create(path))
                    {
                        zip.CopyTo(fs);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
        return null;
    }
}
