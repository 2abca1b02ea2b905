// Stand-in for the 2D Toolkit plug-in's text mesh: it holds its text, limits, colour and scale, and Commit()
// lays the text out with a fixed-width measure (wrapping at wordWrapWidth), so its bounds grow with its lines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // Advance of one character and height of one line, in font units of 0.01 world units at scale 1.
    public const int CharWidth = 20, LineHeight = 40;

    private string mText = "";
    public int maxChars = 16;
    public int wordWrapWidth;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    // As in the plug-in, a new text is laid out again.
    public string text
    {
        get => mText;
        set
        {
            mText = value;
            Commit();
        }
    }

    // The lines of the last Commit.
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

    // Local bounds of the committed lines, centred on the text's position.
    public Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(Lines.Max(l => l.Length) * CharWidth * 0.01f * scale.x, Lines.Length * LineHeight * 0.01f * scale.y, 0));
}
