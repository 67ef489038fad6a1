// Stand-in for Unity's drawing types (SpriteRenderer, Sprite, Material, ParticleSystem, LineRenderer,
// GUI): not Unity. Nothing is drawn; they hold what would be shown.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color color = Color.white;

        public MainModule main => new MainModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get => system.color;
                set => system.color = value;
            }
        }
    }

    public class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];
        public Color color = Color.white;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        /// <summary>
        /// SetColors keeps only start here and ignores end; Unity's LineRenderer.SetColors sets
        /// both the start and the end colour.
        /// </summary>
        public void SetColors(Color start, Color end) => color = start;
    }

    public class GUIStyle { }

    public static class GUI
    {
        public static Color color;

        public static void Box(Rect position, string text, GUIStyle style) { }
    }
}
