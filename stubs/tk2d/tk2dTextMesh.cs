// Stand-in for the 2D Toolkit plug-in's text mesh: Commit() lays the text out in fixed-width lines wrapped at wordWrapWidth.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // Advance of a character and height of a line, in 0.01 world units at scale 1.
    public const int CharWidth = 20, LineHeight = 40;

    private string mText = "";
    public int maxChars = 16, wordWrapWidth;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    // As in the plug-in, a new text is laid out again.
    public string text { get => mText; set { mText = value; Commit(); } }

    // Of the last Commit.
    public string[] Lines { get; private set; }

    private void Awake() => Commit();

    public void Commit()
    {
        int perLine = wordWrapWidth > 0 ? Math.Max(1, wordWrapWidth / CharWidth) : int.MaxValue;
        List<string> lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            string line = null;
            foreach (string word in paragraph.Split(' '))
            {
                if (line != null && line.Length + 1 + word.Length > perLine)
                {
                    lines.Add(line);
                    line = null;
                }

                line = line == null ? word : line + " " + word;
            }

            lines.Add(line);
        }

        Lines = lines.ToArray();
    }

    // Local, centred on the text's position.
    public Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(Lines.Max(l => l.Length) * CharWidth * 0.01f * scale.x, Lines.Length * LineHeight * 0.01f * scale.y, 0));
}
