// Stand-in for the Unity engine: the members the game and the example call; the scene is the list of live GameObjects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero { get { return new Vector2(0f, 0f); } }
    public Vector2 normalized {
      get {
        float length = Distance(this, zero);
        return length > 1e-5f ? this * (1f / length) : zero;
      }
    }
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
    public static float Distance(Vector2 a, Vector2 b) { return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
    public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Round(float f) { return (float)Math.Round(f); }
  }

  public class Object {
    /// <summary>
    /// Copies the object's own components and their serialized fields but no child objects, unlike
    /// Unity, which clones the whole hierarchy.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Object {
      GameObject source = (original as Component).gameObject;
      GameObject copy = new GameObject(source.name + "(Clone)");
      copy.SetActive(false);
      copy.transform.parent = parent;
      copy.transform.localPosition = source.transform.localPosition;
      foreach (Component component in source.components.Skip(1)) {
        Component added = copy.AddComponent(component.GetType());
        foreach (FieldInfo field in SerializedFields(component.GetType()))
          field.SetValue(added, field.GetValue(component));
      }
      copy.SetActive(true);
      return copy.components[source.components.IndexOf(original as Component)] as T;
    }

    /// <summary>
    /// Takes effect at once, deactivating the object and dropping it and its descendants from the
    /// scene list, where Unity destroys at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject gameObject) {
      gameObject.SetActive(false);
      GameObject.scene.RemoveAll(o => o.IsUnder(gameObject.transform));
    }

    internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
      for (Type t = type; t != typeof(Object); t = t.BaseType)
        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) yield return field;
    }
  }

  public class GameObject : Object {
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelf = true;
    public string name;

    public GameObject(string name) {
      this.name = name;
      AddComponent<Transform>();
      scene.Add(this);
    }

    public Transform transform { get { return (Transform)components[0]; } }

    internal bool IsUnder(Transform ancestor) {
      for (Transform t = transform; t != null; t = t.parent)
        if (t == ancestor) return true;
      return false;
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type type) {
      Component component = (Component)Activator.CreateInstance(type);
      component.owner = this;
      foreach (FieldInfo field in SerializedFields(type))
        if (field.GetValue(component) == null && typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
          field.SetValue(component, Activator.CreateInstance(field.FieldType));
      components.Add(component);
      if (activeSelf) Activate(new[] { component });
      return component;
    }

    public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

    /// <summary>
    /// Affects only this object: children keep activeSelf and are still found by Physics2D, unlike
    /// Unity, where an inactive parent deactivates its hierarchy.
    /// </summary>
    public void SetActive(bool value) {
      if (activeSelf == value) return;
      activeSelf = value;
      if (value) {
        Activate(components.ToArray());
      } else {
        foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray()) behaviour.Send("OnDisable");
      }
    }

    private static void Activate(Component[] added) {
      foreach (Behaviour behaviour in added.OfType<Behaviour>().ToArray()) {
        bool first = !behaviour.awoken;
        behaviour.awoken = true;
        if (first) behaviour.Send("Awake");
        behaviour.Send("OnEnable");
        // Start follows OnEnable at once here, where Unity sends it before the behaviour's first
        // Update.
        if (first) behaviour.Send("Start");
      }
    }
  }

  public class Component : Object {
    internal GameObject owner;
    public GameObject gameObject { get { return owner; } }
    public Transform transform { get { return owner.transform; } }
    public T GetComponent<T>() { return owner.GetComponent<T>(); }
  }

  public class Transform : Component {
    public Transform parent;
    public Vector3 localPosition;
    /// <summary>
    /// Only adds the parents' positions, ignoring the rotation and scale that Unity applies.
    /// </summary>
    public Vector3 position {
      get { return parent == null ? localPosition : parent.position + localPosition; }
      set { localPosition = parent == null ? value : value - parent.position; }
    }
    public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }
  }

  public class Behaviour : Component {
    internal bool awoken;

    internal void Send(string message) {
      MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method != null) method.Invoke(this, null);
    }
  }

  public class MonoBehaviour : Behaviour {
  }

  public abstract class Collider2D : Behaviour {
    public Vector2 offset;
    internal abstract float Distance(Vector2 point);
  }

  public class BoxCollider2D : Collider2D {
    public Vector2 size = new Vector2(1f, 1f);

    internal override float Distance(Vector2 point) {
      Vector2 local = point - (Vector2)transform.position - offset;
      Vector2 half = size * .5f;
      return Vector2.Distance(local, new Vector2(Math.Max(-half.x, Math.Min(half.x, local.x)), Math.Max(-half.y, Math.Min(half.y, local.y))));
    }
  }

  public class EdgeCollider2D : Collider2D {
    public Vector2[] points = new Vector2[0];

    internal override float Distance(Vector2 point) {
      Vector2 local = point - (Vector2)transform.position - offset;
      float nearest = float.MaxValue;
      for (int i = 1; i < points.Length; i++) {
        Vector2 edge = points[i] - points[i - 1];
        float lengthSquared = edge.x * edge.x + edge.y * edge.y;
        float t = lengthSquared == 0f ? 0f : Math.Max(0f, Math.Min(1f, ((local.x - points[i - 1].x) * edge.x + (local.y - points[i - 1].y) * edge.y) / lengthSquared));
        nearest = Math.Min(nearest, Vector2.Distance(local, points[i - 1] + edge * t));
      }
      return nearest;
    }
  }

  public static class Physics2D {
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) {
      return GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider2D>())
        .Where(c => c.Distance(point) <= radius).ToArray();
    }
  }

  public class SerializeField : Attribute {
  }

  public class RequireComponent : Attribute {
    /// <summary>
    /// Ignored: AddComponent does not add the required type as Unity does.
    /// </summary>
    public RequireComponent(Type type) {
    }
  }

  public static class Debug {
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogWarning(object message) { Console.WriteLine(message); }
  }

  public class WaitForSeconds {
    public WaitForSeconds(float seconds) {
    }
  }
}

namespace UnityEngine.Events {
  public abstract class UnityEventBase {
  }

  public class UnityEvent : UnityEventBase {
    private Action calls;
    public void AddListener(Action call) { calls += call; }
    public void Invoke() { if (calls != null) calls(); }
  }

  public class UnityEvent<T0> : UnityEventBase {
    private Action<T0> calls;
    public void AddListener(Action<T0> call) { calls += call; }
    public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
  }
}

namespace UnityEngine.Purchasing {
  public class ProductMetadata {
    public string localizedPriceString, localizedTitle, localizedDescription;
  }
}
