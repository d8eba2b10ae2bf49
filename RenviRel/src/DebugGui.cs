/*
 * Collects debug text posted during a frame and draws it as stacked, colored labels on screen
 * through the singleton Instance. Posts from the current frame replace those of the previous one.
 * LateUpdate arms a flag, and the first post after it clears the list. A frame with no posts has
 * its list cleared in the next LateUpdate.
 */
using System.Collections.Generic;
using ZalvaTor.Core;
using UnityEngine;

public class DebugGui : Manager<DebugGui> 
{
    public Vector2 viewportPosition = new Vector2(.02f, .02f);
    public Vector2 viewportSize = new Vector2(1.0f, 1.0f);
    public float lineSpacing = 0.05f;
    public GUIStyle style = new GUIStyle();

    private List<DebugGuiMessage> messages = new List<DebugGuiMessage>();
    private bool dumpMessages;

    public static void ShowMessage(DebugGuiMessage message)
    {
        // The flag set by LateUpdate marks these as the first messages of a new frame, so the old
        // ones are dropped before adding.
        if(Instance.dumpMessages)
        {
            Instance.messages.Clear();
            Instance.dumpMessages = false;
        }

        Instance.messages.Add( message );
    }


    private void LateUpdate()
    {
        // Nothing was posted since the last LateUpdate, so the old messages go.
        if(dumpMessages)
            messages.Clear();
        dumpMessages = true;
    }

    public static void ShowMessage(string msg) { ShowMessage(new DebugGuiMessage() { text=msg, color=Color.white }); }

    public static void ShowMessage(string msg, Color color) { ShowMessage(new DebugGuiMessage() { text=msg, color=color }); }

    void OnGUI()
    {
        if(messages.Count == 0)
        {
            return;
        }

        if(messages.Count > 20)
        {
            Debug.LogWarning("Displaying too many DebugGuiMessages!");
        }

        var size = new Vector2(Screen.width, Screen.height);
        var screenRect = new Rect(size.x * viewportPosition.x, size.y * viewportPosition.y, viewportSize.x * size.x, viewportSize.y * size.y);

        foreach(var message in messages)
        {
            this.style.normal.textColor = message.color;
            GUI.Label(screenRect, message.text, this.style);
            var lineCount = message.text.Split(new char[]{'\n'}).Length;
            // Each message moves the next one down by lineSpacing of the screen height per text
            // line; at 1080 pixels high and 0.05 spacing, a two-line message shifts the next by
            // 108 pixels.
            screenRect.y += this.lineSpacing * size.y * lineCount;
        }
    }


    public override bool IsPersistentManager()
    {
        return true;
    }
	
}
