// Stand-in for FBResult (Facebook SDK for Unity): the answer to an FB call, its Text, Error and
// downloaded Texture (none: nothing is downloaded).
using UnityEngine;

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }

    public Texture2D Texture
    {
        get { return null; }
    }
}
