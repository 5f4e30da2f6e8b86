/*
 * Mirrors the public members of UnityEngine.Component, including shortcut properties such as
 * rigidbody and renderer, and extends IObject for the UnityEngine.Object members, so a component
 * can be handled through this type.
 */
namespace RalveZa
{
	public interface IComponent : IObject
	{
		UnityEngine.Animation animation { get; }

		UnityEngine.AudioSource audio { get; }

		UnityEngine.Camera camera { get; }

		UnityEngine.Collider collider { get; }

		UnityEngine.Collider2D collider2D { get; }

		UnityEngine.ConstantForce constantForce { get; }

		UnityEngine.GameObject gameObject { get; }

		UnityEngine.GUIText guiText { get; }

		UnityEngine.GUITexture guiTexture { get; }

		UnityEngine.HingeJoint hingeJoint { get; }

		UnityEngine.Light light { get; }

		UnityEngine.NetworkView networkView { get; }

		UnityEngine.ParticleEmitter particleEmitter { get; }

		UnityEngine.ParticleSystem particleSystem { get; }

		UnityEngine.Renderer renderer { get; }

		UnityEngine.Rigidbody rigidbody { get; }

		UnityEngine.Rigidbody2D rigidbody2D { get; }

		/// <summary>
		/// tag is the only settable property here; CompareTag tests against it.
		/// </summary>
		string tag { get; set; }

		UnityEngine.Transform transform { get; }

		/// <summary>
		/// BroadcastMessage calls the method on this GameObject and all its children; the
		/// RequireReceiver default makes Unity log an error when nothing handles it.
		/// </summary>
		void BroadcastMessage(string methodName, object parameter = null, UnityEngine.SendMessageOptions options = UnityEngine.SendMessageOptions.RequireReceiver);
		void BroadcastMessage(string methodName, UnityEngine.SendMessageOptions options);
		bool CompareTag(string tag);
		UnityEngine.Component GetComponent(System.Type type);
		UnityEngine.Component GetComponent(string type);
		T GetComponent<T>() where T : UnityEngine.Component;
		UnityEngine.Component GetComponentInChildren(System.Type type);
		T GetComponentInChildren<T>() where T : UnityEngine.Component;
		UnityEngine.Component[] GetComponents(System.Type type);
		T[] GetComponents<T>() where T : UnityEngine.Component;
		/// <summary>
		/// includeInactive defaults to false, so components on inactive children are left out
		/// unless requested.
		/// </summary>
		UnityEngine.Component[] GetComponentsInChildren(System.Type type, bool includeInactive = false);
		T[] GetComponentsInChildren<T>(bool includeInactive) where T : UnityEngine.Component;
		T[] GetComponentsInChildren<T>() where T : UnityEngine.Component;
		void SendMessage(string methodName, object value = null, UnityEngine.SendMessageOptions options = UnityEngine.SendMessageOptions.RequireReceiver);
		void SendMessage(string methodName, UnityEngine.SendMessageOptions options);
		void SendMessageUpwards(string methodName, UnityEngine.SendMessageOptions options);
		/// <summary>
		/// SendMessageUpwards goes from this GameObject up through its parents, where SendMessage
		/// stays on this one.
		/// </summary>
		void SendMessageUpwards(string methodName, object value = null, UnityEngine.SendMessageOptions options = UnityEngine.SendMessageOptions.RequireReceiver);
	}
}
