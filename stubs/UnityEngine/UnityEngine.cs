// Stand-in for the Unity engine: it renders nothing. It holds only the members that the scripts
// in src/ and the example host call; GUI calls are recorded for the host to read, and the frame
// loop and the scenes are the host's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		private static HashSet<Object> kept = new HashSet<Object>();

		public static void DontDestroyOnLoad(Object target) {
			kept.Add(target);
		}

		internal static bool IsKept(Object target) {
			return kept.Contains(target);
		}
	}

	public class GameObject : Object {
		/// <summary>
		/// Every object of the loaded scenes, in the order they were made.
		/// </summary>
		public static List<GameObject> all = new List<GameObject>();
		private List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		private string Path() {
			return transform.parent == null ? name : transform.parent.gameObject.Path() + "/" + name;
		}

		/// <summary>
		/// A name, or names joined by '/', matching the end of an object's path from the root.
		/// </summary>
		public static GameObject Find(string name) {
			return all.FirstOrDefault(o => ("/" + o.Path()).EndsWith("/" + name));
		}

		/// <summary>
		/// Calls the method of that name on each component; an exception thrown there is printed
		/// and does not reach the caller.
		/// </summary>
		public void SendMessage(string methodName) {
			foreach (Component component in components.ToArray()) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				try {
					method?.Invoke(component, null);
				} catch (TargetInvocationException e) {
					Console.WriteLine(e.InnerException);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		private Vector3 localPosition;
		private Transform parentTransform;

		/// <summary>
		/// A child keeps its place in the world when its parent is set, and moves with it after.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set { Vector3 p = position; parentTransform = value; position = p; }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void Translate(Vector3 translation) {
			localPosition = localPosition + translation;
		}
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Material {
		public Color color = Color.white;
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(.5f, .5f, .5f, 1); } }

		public override string ToString() {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString() {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		public bool Contains(Vector3 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	/// <summary>
	/// A fixed camera at z = -10, 100 pixels to a world unit, the world origin at the screen's
	/// centre; a screen point's z is its distance from the camera.
	/// </summary>
	public class Camera {
		public static Camera main = new Camera();

		public Vector3 WorldToScreenPoint(Vector3 p) {
			return new Vector3(p.x * 100 + Screen.width / 2, p.y * 100 + Screen.height / 2, p.z + 10);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return new Vector3((p.x - Screen.width / 2) / 100, (p.y - Screen.height / 2) / 100, p.z - 10);
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
	}

	public class ExecuteInEditMode : Attribute {
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>
		/// The host's scene builder, handed the name of each level loaded.
		/// </summary>
		public static Action<string> sceneBuilder;

		/// <summary>
		/// Removes every object not kept by DontDestroyOnLoad, sending each OnDestroy, then builds
		/// the named scene.
		/// </summary>
		public static void LoadLevel(string name) {
			foreach (GameObject o in GameObject.all.Where(o => !Object.IsKept(o)).ToArray()) {
				GameObject.all.Remove(o);
				o.SendMessage("OnDestroy");
			}
			loadedLevelName = name;
			sceneBuilder(name);
		}
	}

	public static class GUI {
		/// <summary>
		/// What the labels and buttons drew, until the host clears it.
		/// </summary>
		public static List<(Rect rect, string text)> drawn = new List<(Rect rect, string text)>();
		/// <summary>
		/// The host's pending click; the first button that holds it returns true and spends it.
		/// </summary>
		public static Vector3? click;

		public static void Label(Rect position, string text) {
			drawn.Add((position, text));
		}

		public static bool Button(Rect position, string text) {
			drawn.Add((position, text));
			if (click == null || !position.Contains(click.Value)) {
				return false;
			}
			click = null;
			return true;
		}
	}
}
