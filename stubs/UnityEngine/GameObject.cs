// Engine stand-in: game objects with their components, tags, layers and activation, written for the game scripts in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		internal bool prefab;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponentQuietly(typeof(Transform));
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !prefab && !destroyed; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			List<Component> before = Behaviours(this);
			var was = before.ToDictionary(c => c, c => c.gameObject.activeInHierarchy);
			activeSelf = value;
			foreach (Component c in before) Host.ActivationChanged(c, was[c]);
		}

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.children.ToArray()) t.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		static List<Component> Behaviours(GameObject go)
		{
			var all = new List<Component>(go.components);
			foreach (Transform t in go.transform.children) all.AddRange(Behaviours(t.gameObject));
			return all;
		}


		public Component AddComponent(Type type)
		{
			Component c = AddComponentQuietly(type);
			Host.Awaken(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponentQuietly(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Object.FillSerialized(c, type);
			if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
			if (c is Collider) Host.colliders.Add((Collider)c);
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			return GetComponent(type) ?? transform.children.Select(t => t.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform t in transform.children) found.AddRange(t.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return found.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		static IEnumerable<GameObject> Active() { return Host.objects.Where(g => g.inScene && g.activeInHierarchy).ToArray(); }
		public static GameObject Find(string name) { return Active().FirstOrDefault(g => g.name == name); }
		public static GameObject FindWithTag(string tag) { return Active().FirstOrDefault(g => g.tag == tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Active().Where(g => g.tag == tag).ToArray(); }
	}
}
