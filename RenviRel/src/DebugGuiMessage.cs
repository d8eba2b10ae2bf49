using UnityEngine;

/// <summary>
/// One text DebugGui draws for a frame, in its colour.
/// </summary>
public struct DebugGuiMessage
{
    public string text;
    public Color color;
}
