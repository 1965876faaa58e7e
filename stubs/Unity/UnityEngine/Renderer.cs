// Stand-in of Unity's engine for this project: Renderer and Material (state only; nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
		public int renderQueue = 3000;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}
}
