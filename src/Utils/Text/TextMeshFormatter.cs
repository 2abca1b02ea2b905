using System;
using peldador.tk2d;

namespace peldador.Utils.Text
{
    public static class TextMeshFormatter
    {
        /// <summary>Puts the text in the mesh, keeping the mesh's own layout, with room for every character; commits when asked.</summary>
        public static void FormatTextMeshFollowingTemplate(this Tk2dTextMeshContainer container, string text, bool commit)
        {
            container.TextMesh.text = text;
            container.TextMesh.maxChars = Math.Max(container.TextMesh.maxChars, text.Length);
            if (commit)
            {
                container.TextMesh.Commit();
            }
        }
    }
}
