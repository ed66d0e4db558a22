// Stand-in for Unity 4's rendering types (UnityEngine): Renderer and its kinds, Material, Shader, Texture, Texture2D,
// Mesh, Graphics, LayerMask and GL. Materials and shaders hold their values; nothing is drawn, but what the last
// frame would draw with Graphics.DrawMesh and GL is kept for the host (Host.meshesDrawn, Host.glShapes).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		Material shared;
		// Per-instance holder: Instantiate gives the copy a fresh one, so a copy gets its own material on first use.
		sealed class Own { internal Material material; }
		Own own = new Own();

		// Like Unity: the first read makes this renderer's own copy of the shared material.
		public Material material {
			get {
				if (own.material == null) {
					own.material = shared != null ? new Material(shared) : new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" };
					shared = own.material;
				}
				return own.material;
			}
			set { shared = own.material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public void BakeMesh(Mesh mesh) { }   // meshes hold no vertices here
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object {
		public Shader shader;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			objName = source.name;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		// unset properties read as zero, like Unity's for a property the shader lacks
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out var v) ? v : 0; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var v) ? v : Color.clear; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero; }
	}

	public class Shader : Object {
		// Unity's built-in shader names; others must be files <dataPath>/Shaders/<name>.shader
		static readonly HashSet<string> builtIn = new HashSet<string> {
			"Diffuse", "Specular", "Bumped Diffuse", "Bumped Specular", "VertexLit", "Decal",
			"Unlit/Texture", "Unlit/Transparent", "Unlit/Transparent Cutout",
			"Transparent/Diffuse", "Transparent/Specular", "Transparent/VertexLit", "Transparent/Cutout/Diffuse",
			"Self-Illumin/Diffuse", "Particles/Additive", "Particles/Alpha Blended", "Particles/Multiply",
			"Mobile/Diffuse", "Mobile/Unlit (Supports Lightmap)", "Mobile/Particles/Additive", "Mobile/Particles/Alpha Blended",
			"Sprites/Default", "GUI/Text Shader",
		};
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		internal Shader() { }

		// The same Shader object for a name each time; null when there is no such shader.
		public static Shader Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			if (!builtIn.Contains(name) && !File.Exists(Path.Combine(Application.dataPath, "Shaders", name + ".shader"))) return null;
			if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { objName = name };
			return s;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		internal Texture2D() { }
	}

	public class Mesh : Object {
		public Mesh() { }
	}

	public static class Graphics {
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) {
			Host.meshesDrawn.Add((position, material, layer));
		}
	}

	public struct LayerMask {
		// Unity's built-in layers; a name the project would define in its settings is -1 (unknown) here.
		public static int NameToLayer(string layerName) {
			switch (layerName) {
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				default: return -1;
			}
		}
	}

	// Immediate-mode drawing: each Begin..End becomes one shape (mode, the colour at its first vertex, vertices).
	public static class GL {
		public const int LINES = 1;
		public const int QUADS = 7;
		static int mode;
		static UnityEngine.Color color = UnityEngine.Color.white, shapeColor;
		static List<Vector3> vertices = new List<Vector3>();
		public static void Begin(int mode) { GL.mode = mode; vertices = new List<Vector3>(); }
		public static void End() { Host.glShapes.Add((mode, shapeColor, vertices.ToArray())); }
		public static void Color(Color c) { color = c; }
		public static void Vertex3(float x, float y, float z) {
			if (vertices.Count == 0) shapeColor = color;
			vertices.Add(new Vector3(x, y, z));
		}
	}
}
