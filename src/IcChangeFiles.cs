/// <summary>
/// A scene file of a level pack: the file to load in place of the named one, and its folder.
/// </summary>
public class IcChangeFiles
{
    public string fileName;
    public string path;
}

/// <summary>
/// A level pack to download: its file and length (kilobytes).
/// </summary>
public class stLvlUpdateInfo
{
    public string strFileName;
    public int iFileLeng;
}
