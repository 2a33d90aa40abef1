// Stand-in for the Unity engine, not Unity's code: game objects, components and 2D box overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // The clone always starts active and has none of the original's children, unlike
            // Unity, which keeps the original's active state and clones its child objects too.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.layer = original.layer;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            parent?.children.Add(clone.transform);
            return clone;
        }

        public static void Destroy(GameObject obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.time + t));
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (GameObject obj in Engine.objects)
            {
                T found = obj.activeSelf ? obj.GetComponent<T>() : null;
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; }

        public Transform transform { get; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Vector3 localPosition;

        // Children move with their parent.
        public Vector3 position
        {
            get { return localPosition; }
            set
            {
                foreach (Transform child in children)
                    child.Translate(new Vector3(value.x - localPosition.x, value.y - localPosition.y, value.z - localPosition.z));
                localPosition = value;
            }
        }

        public void Translate(Vector3 translation)
        {
            position = new Vector3(localPosition.x + translation.x, localPosition.y + translation.y, localPosition.z + translation.z);
        }
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        // Boxes are axis-aligned: angle, rotation and scale are not applied.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = ~(1 << 2))
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject obj in Engine.objects)
            {
                // Only box colliders are found, each centred on its object with no offset, whereas
                // Unity's query returns every kind of 2D collider.
                BoxCollider2D box = obj.GetComponent<BoxCollider2D>();
                if (box == null || !obj.activeSelf || (layerMask & 1 << obj.layer) == 0)
                    continue;
                Vector3 p = obj.transform.position;
                if (Math.Abs(p.x - point.x) * 2 < box.size.x + Math.Abs(size.x) && Math.Abs(p.y - point.y) * 2 < box.size.y + Math.Abs(size.y))
                    hits.Add(box);
            }
            return hits.ToArray();
        }
    }
}
