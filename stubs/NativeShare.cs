// Stand-in for the NativeShare plug-in (the phone's share sheet): prints what would be shared.
using UnityEngine;

public class NativeShare
{
    string file, title, subject, text;

    public NativeShare AddFile(string filePath)
    {
        file = filePath;
        return this;
    }

    public NativeShare SetTitle(string value)
    {
        title = value;
        return this;
    }

    public NativeShare SetSubject(string value)
    {
        subject = value;
        return this;
    }

    public NativeShare SetText(string value)
    {
        text = value;
        return this;
    }

    public void Share()
    {
        Engine.Print("[share] file " + file + " | title " + title + " | subject " + subject + " | text " + text);
    }
}
