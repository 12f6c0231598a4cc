// Stand-in for the Unity engine, not the engine itself: objects, components, behaviours, the camera
// and the display components (UI included) that the game's scripts and the example use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>A copy of the original, with its children, components and their field values.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied: a component original fails here, where Unity copies
            // its object and returns the copy's component.
            GameObject copy = (original as GameObject).Clone(null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        /// <summary>Removes the object and its children at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroys.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted, where Unity rejects a tag the project does not define.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool live = true;

        /// <summary>A new object is in play in the current scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool active => activeSelf;
        public bool activeInHierarchy => live && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        /// <summary>Calls the method on each behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Send(this, methodName, value))
                Debug.Log("Error: SendMessage " + methodName + " has no receiver on " + name);
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (var component in components.Where(c => c is not Transform))
                copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
                behaviour.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now, then on from the frame loop.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The local position is kept, so the world position changes with the new parent,
                // where Unity keeps the world position.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>
        /// Finds only a direct child with exactly that name, where Unity also takes a path with
        /// '/'.
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Turns the transform about the axis by an angle in radians.</summary>
        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
    }

    /// <summary>
    /// A separate component beside the Transform, where in Unity it is the object's transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        private const float ScreenWidth = 800, ScreenHeight = 600;

        /// <summary>
        /// Gives the first active object with a Camera, whatever its tag, where Unity requires the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>An orthographic view of a fixed-size screen; z is the distance from the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2 * orthographicSize / ScreenHeight;
            Vector3 at = transform.position;
            return new Vector3(at.x + (point.x - ScreenWidth / 2) * unit, at.y + (point.y - ScreenHeight / 2) * unit, at.z + point.z);
        }
    }

    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class SpriteRenderer : Component { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float volume = 1;
    }
}

namespace UnityEngine.UI
{
    public class Scrollbar : Component
    {
        public float size = 1;
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        /// <summary>
        /// Setting it neither clamps nor fires a change event, unlike Unity's Slider.
        /// </summary>
        public float value = 1;
    }
}
