// Stand-in for Unity's UnityEngine: only the members CalteRia's scripts and its example host call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Component : Object
    {
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        private List<Component> components = new List<Component>();

        /// <summary>
        /// Any string can be assigned as a tag in this stub; Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; }

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        private Material current;
        private bool own;

        // As in Unity, reading gives this renderer its own copy of the material it was last set to.
        public Material material
        {
            get
            {
                if (!own && current != null)
                {
                    current = new Material(current);
                    own = true;
                }
                return current;
            }
            set
            {
                current = value;
                own = false;
            }
        }
    }

    public static class Resources
    {
        // An asset is a file of that name, whatever its extension, in Assets/Resources beside the program.
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, path + ".*").Length == 0)
            {
                return null;
            }
            // The object holds just its name, so a Material's color stays default, unlike a real
            // loaded asset.
            return new T { name = path };
        }
    }

    public static class Input
    {
        private static ICollection<string> held = new List<string>();
        private static ICollection<string> previous = new List<string>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        // The host calls this once a frame, before the scripts' Update.
        public static void SetFrame(ICollection<string> buttons, Dictionary<string, float> axisValues)
        {
            previous = held;
            held = buttons;
            axes = axisValues;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return held.Contains(buttonName) && !previous.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return previous.Contains(buttonName) && !held.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            // An axis not given this frame reads 0 here, where Unity throws an ArgumentException
            // for an axis not set up in its input settings.
            axes.TryGetValue(axisName, out float value);
            return value;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }
}
