// Stand-in for the Unity engine: the assets the game refers to (Sprite, Texture, Texture2D,
// Material, PhysicsMaterial2D, AudioClip) as plain named objects. Leaves out pixels, shaders,
// sound data and import settings; the host makes blank ones with `new` and a name.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
        // Read-only in Unity (set by Sprite.Create); settable here so the host can build a sprite on a texture.
        public Texture2D texture { get; set; }
    }

    public class Material : Object
    {
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
    }

    public sealed class AudioClip : Object
    {
    }
}
