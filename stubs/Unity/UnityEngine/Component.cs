// Stand-in of Unity's engine for this project: Component and Behaviour (Unity 4's shortcuts included).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		/// Called when the component is put on its GameObject (also for a copy made by Instantiate).
		internal virtual void OnAttach() { }
		/// Called when the component or its GameObject is destroyed.
		internal virtual void OnDetach() { }
		internal override void ResetCopiedState() { base.ResetCopiedState(); go = null; }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		// Unity 4's component shortcuts
		public Collider2D collider2D { get { return go.GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is Collider2D col) col.RestartContacts();
				if (this is MonoBehaviour mb && go != null) PlayerLoop.Sync(mb);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}
}
