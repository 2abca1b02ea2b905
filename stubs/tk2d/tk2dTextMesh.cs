// Stand-in for the 2D Toolkit plug-in's text mesh: it holds its text, limits and colour, and Commit()
// lays the text out with a fixed-width measure (wrapping at wordWrapWidth), so its bounds grow with its lines.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    /// <summary>Advance of one character and height of one line, in font units of 0.01 world units at scale 1.</summary>
    public const int CharWidth = 20;
    public const int LineHeight = 40;

    private string[] mLines = new string[0];

    public string text = "";
    public int maxChars = 16;
    public int wordWrapWidth;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    private void Awake()
    {
        Commit();
    }

    /// <summary>The lines of the last Commit.</summary>
    public string[] Lines { get { return mLines; } }

    public void Commit()
    {
        int perLine = wordWrapWidth > 0 ? Math.Max(1, wordWrapWidth / CharWidth) : int.MaxValue;
        List<string> lines = new List<string>();
        foreach (string paragraph in (text ?? "").Split('\n'))
        {
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > perLine)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = line.Length > 0 ? line + " " + word : word;
                }
            }

            lines.Add(line);
        }

        mLines = lines.ToArray();
    }

    /// <summary>Local bounds of the committed lines, centred on the text's position.</summary>
    public Bounds GetBounds()
    {
        int longest = 0;
        foreach (string line in mLines)
        {
            longest = Math.Max(longest, line.Length);
        }

        return new Bounds(Vector3.zero, new Vector3(longest * CharWidth * 0.01f * scale.x, mLines.Length * LineHeight * 0.01f * scale.y, 0));
    }
}
