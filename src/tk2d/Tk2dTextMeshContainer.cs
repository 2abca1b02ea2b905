namespace peldador.tk2d
{
    /// <summary>Holds a text mesh for the formatting helpers.</summary>
    public class Tk2dTextMeshContainer
    {
        public Tk2dTextMeshContainer(tk2dTextMesh textMesh)
        {
            TextMesh = textMesh;
        }

        public tk2dTextMesh TextMesh { get; private set; }
    }
}
