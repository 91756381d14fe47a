// Stand-in for Unity's meshes and materials as data holders: Material (named colours and
// textures), Shader, Mesh (a count of sub-meshes), CombineInstance and SkinnedMeshRenderer.
// Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();

		/// <summary>One shader per name.</summary>
		public static Shader Find (string name)
		{
			Shader shader;
			if (!shaders.TryGetValue (name, out shader)) {
				shader = shaders [name] = new Shader ();
				shader.name = name;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		private Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();

		public Material (Shader shader)
		{
			this.shader = shader;
		}

		public Material (Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color> (source.colors);
			textures = new Dictionary<string, Texture> (source.textures);
		}

		public Color GetColor (string propertyName)
		{
			Color color;
			return colors.TryGetValue (propertyName, out color) ? color : new Color (0, 0, 0, 0);
		}

		public void SetColor (string propertyName, Color color)
		{
			colors [propertyName] = color;
		}

		public Texture GetTexture (string propertyName)
		{
			Texture texture;
			return textures.TryGetValue (propertyName, out texture) ? texture : null;
		}

		public void SetTexture (string propertyName, Texture texture)
		{
			textures [propertyName] = texture;
		}
	}

	public class Mesh : Object
	{
		public int subMeshCount = 1;

		/// <summary>Keeps the sub-meshes apart unless merged: one per instance, or one in all.</summary>
		public void CombineMeshes (CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
	}
}
