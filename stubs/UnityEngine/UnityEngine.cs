// A plain stand-in for the Unity engine, which can't be had here: only the members that
// src/MyDynamicFont.cs and src/MyGoogleAd.cs call, and the few the host's part needs
// (example/ and the tests do what Unity does: make objects, set fields, call Start and Update).
// Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute {}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) {}
	}

	public enum TextAlignment { Left, Center, Right }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Application
	{
		// Set by the host: true in play mode, false in edit mode.
		public static bool isPlaying;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public override string ToString() { return string.Format("({0}, {1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float yMax { get { return y + height; } }
	}

	public struct CharacterInfo
	{
		public int index;
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	/// <summary>
	/// As in Unity, an object destroyed with DestroyImmediate compares equal to null.
	/// </summary>
	public class Object
	{
		private bool _Destroyed;

		public static void DestroyImmediate(Object obj)
		{
			if(!ReferenceEquals(obj, null))
				obj._Destroyed = true;
		}

		public static Object Instantiate(Object original) { return (Object)original.MemberwiseClone(); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a._Destroyed;
			bool bNull = ReferenceEquals(b, null) || b._Destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o && this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Material : Object {}

	public class Font : Object
	{
		// Filled by the host.
		public CharacterInfo[] characterInfo = new CharacterInfo[0];

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			foreach(CharacterInfo ci in characterInfo)
			{
				if(ci.index == ch)
				{
					info = ci;
					return true;
				}
			}
			info = default(CharacterInfo);
			return false;
		}
	}

	/// <summary>
	/// Copies the arrays it is given and those it hands out, as Unity does.
	/// </summary>
	public class Mesh : Object
	{
		private Vector3[] _Vertices;
		private int[] _Triangles;
		private Color[] _Colors;
		private Vector2[] _Uv;
		private Vector2[] _Uv2;

		public Mesh() { Clear(); }

		public Vector3[] vertices { get { return (Vector3[])_Vertices.Clone(); } set { _Vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])_Triangles.Clone(); } set { _Triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_Colors.Clone(); } set { _Colors = (Color[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_Uv.Clone(); } set { _Uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])_Uv2.Clone(); } set { _Uv2 = (Vector2[])value.Clone(); } }

		public void Clear()
		{
			_Vertices = new Vector3[0];
			_Triangles = new int[0];
			_Colors = new Color[0];
			_Uv = new Vector2[0];
			_Uv2 = new Vector2[0];
		}

		// Normals only serve lighting, and nothing is rendered here.
		public void RecalculateNormals() {}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		private Transform _Parent;
		private readonly List<Transform> _Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _Parent; }
			set
			{
				_Parent?._Children.Remove(this);
				_Parent = value;
				_Parent?._Children.Add(this);
			}
		}
		public int childCount { get { return _Children.Count; } }
		public Transform GetChild(int index) { return _Children[index]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// As in Unity, makes a mesh when the filter has none.
		public Mesh mesh
		{
			get
			{
				if(sharedMesh == null)
					sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer {}

	public class GameObject : Object
	{
		public string name;
		public Transform transform { get; }
		private readonly List<Component> _Components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			_Components.Add(component);
			return component;
		}

		// A base type finds a subclass: Renderer finds MeshRenderer.
		public T GetComponent<T>() where T : Component { return _Components.OfType<T>().FirstOrDefault(); }

		// Calls the named method, public or not, on each of the object's components. This is how
		// the host calls Start and Update.
		public void SendMessage(string methodName)
		{
			foreach(Component component in _Components.ToList())
			{
				component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message) { Console.WriteLine(message); }

		// Finds the named IEnumerator method and runs it to its end; no frames pass here, so its
		// yields don't wait.
		public void StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			while(routine.MoveNext()) {}
		}

		// A coroutine has run to its end when StartCoroutine returns: nothing is left to stop.
		public void StopCoroutine(string methodName) {}
	}
}
