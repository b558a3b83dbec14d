/// <summary>
/// Holds a save's folder and file name; filePath joins them with no separator, so "saves/" and
/// "a.json" give "saves/a.json". SaveFileInfo adds the file's content as a string.
/// </summary>
public class SaveInfo
{
    public string folderPath;
    public string fileName;

    public SaveInfo(string folderPath, string fileName)
    {
        this.folderPath = folderPath;
        this.fileName = fileName;
    }

    public string filePath { get { return folderPath + fileName; } }
}

public class SaveFileInfo : SaveInfo
{
    public string data;

    public SaveFileInfo(string folderPath, string fileName, string data) :
        base(folderPath, fileName)
    {
        this.data = data;
    }
}
