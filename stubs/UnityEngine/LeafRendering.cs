// Stand-in for the Unity engine: Renderer, SpriteRenderer, LineRenderer and SortingGroup, which keep
// what they are given. Leaves out drawing, bounds, sorting layers and material instancing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, System.Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
