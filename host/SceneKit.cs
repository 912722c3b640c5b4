/*
 * Builds Unity objects in code the way scene files would. Obj and Add create named objects under a
 * parent, Button and Trigger wire UI events through Engine, and Set and Get reach private
 * serialized fields by name through reflection. Fill walks a game component's serialized fields
 * and gives each still-empty one a fresh value from Make, which fills the game components it
 * creates in turn, down to a depth limit. Scene code sets the references that must be shared first
 * and calls Fill or FillAll last, because Fill leaves fields that are already set alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StarlaneHost
{
    /// <summary>
    /// What Unity's scene and prefab files hold, written in code: objects, components, serialized
    /// fields and button wiring. Fill gives every serialized reference still empty an object of its own,
    /// so that scene code writes out only the values and shared references that matter.
    /// </summary>
    public static class SceneKit
    {
        /// <summary>
        /// Types from this assembly are the game's own. Fill stops climbing base types once they
        /// leave it, and FillAll skips components from any other assembly.
        /// </summary>
        static readonly Assembly GameAssembly = typeof(GameController).Assembly;
        /// <summary>
        /// DeclaredOnly makes each type in the base chain report only its own fields, including
        /// private ones that a subclass's GetFields would not return.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // A child of a UI object gets a RectTransform before it is parented, so it takes part
            // in the canvas layout.
            if (parent is RectTransform) go.AddComponent<RectTransform>();
            // Passing false keeps the new object's local position, rotation and scale instead of
            // its world ones.
            if (parent != null) go.transform.SetParent(parent, false);
            // Deactivated after parenting, so a component that Add puts on it does not wake until
            // the object is activated.
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A button with a text label and the game's click sound, calling a public method of target when clicked (null: wired by code).</summary>
        public static Button Button(string name, Transform parent, string label, Object target = null, string method = null, params object[] args)
        {
            // A null target leaves onClick empty for game code to wire. Otherwise the method name
            // and args go to Engine.Wire.
            var button = SilentButton(name, parent, label);
            button.gameObject.AddComponent<ButtonSFX>();
            if (target != null) Engine.Wire(button.onClick, target, method, args);
            return button;
        }

        /// <summary>A button with a text label whose click the game's own code sounds.</summary>
        public static Button SilentButton(string name, Transform parent, string label)
        {
            var button = Add<Button>(name, parent);
            // The Image becomes the target graphic, which Device.Screen prints as the button's
            // picture when its label is empty.
            button.targetGraphic = button.gameObject.AddComponent<Image>();
            // The label is the button's first child, named Text. LabelOf in the scenes relies on
            // that position.
            Label("Text", button.transform, label);
            return button;
        }

        /// <summary>An EventTrigger holding an entry for each type, as the game's AttachCallbackToEventTrigger expects.</summary>
        public static EventTrigger Trigger(GameObject go, params EventTriggerType[] types)
        {
            // Reuses an existing trigger, so calling this twice on one object adds entries to the
            // same list.
            var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            foreach (var type in types) trigger.triggers.Add(new EventTrigger.Entry { eventID = type });
            return trigger;
        }

        public static Animator Animator(GameObject go, string trigger, string clip, float length, string animationEvent)
        {
            // Reuses an existing animator, so a second Engine.AddClip call puts another clip and
            // trigger on the same animator.
            var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            Engine.AddClip(animator, trigger, clip, length, animationEvent);
            return animator;
        }

        static FieldInfo Field(Type type, string name)
        {
            // Climbs the base types because DeclaredOnly finds only fields a type declares itself.
            // The match nearest the runtime type wins.
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            // A name that no type in the chain declares fails while the scene is being built.
            throw new ArgumentException(type.Name + " has no field " + name);
        }

        /// <summary>
        /// Uses the runtime type, so a field declared on a base class is still found through a
        /// subclass instance.
        /// </summary>
        public static void Set(object target, string field, object value) { Field(target.GetType(), field).SetValue(target, value); }
        public static T Get<T>(object target, string field) { return (T)Field(target.GetType(), field).GetValue(target); }

        static bool Serialized(FieldInfo f)
        {
            // The serialization rule Fill follows: instance fields that are not readonly or
            // [NonSerialized], and are public or marked [SerializeField].
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
        }

        /// <summary>
        /// A destroyed Unity object compares equal to null through Unity's overloaded operator even
        /// though the C# reference is not null. The second test counts those as empty too.
        /// </summary>
        static bool Empty(object value) { return value == null || (value is Object o && o == null); }

        /// <summary>Gives each empty serialized field of the component (and of what it makes) an object of its own.</summary>
        public static T Fill<T>(T component, int depth = 0) where T : Component
        {
            // Past depth 8 the component comes back unchanged, which bounds chains of components
            // whose fields create one another.
            if (depth > 8) return component;
            // Only the game's own classes in the inheritance chain are filled. Fields declared on
            // Unity's base classes are never touched.
            for (var t = component.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (Serialized(f) && Empty(f.GetValue(component)))
                        f.SetValue(component, Make(f.FieldType, f.Name, component.transform, depth));
            return component;
        }

        /// <summary>Fills every game component under root.</summary>
        public static GameObject FillAll(GameObject root)
        {
            // Only components of game types are filled. Unity components such as Text and Image
            // are left as they are.
            foreach (var c in Components(root).Where(c => c.GetType().Assembly == GameAssembly)) Fill(c);
            return root;
        }

        public static IEnumerable<Component> Components(GameObject root)
        {
            var list = new List<Component>();
            // Collects the components of the root and every descendant, inactive ones included,
            // each parent before its children.
            void Walk(Transform t)
            {
                list.AddRange(Engine.ComponentsOf(t.gameObject));
                foreach (Transform child in t) Walk(child);
            }
            Walk(root.transform);
            return list;
        }

        static object Make(Type type, string name, Transform parent, int depth)
        {
            // Chooses a value by the field's type. An empty string, or a new child object or
            // transform named after the field.
            if (type == typeof(string)) return "";
            if (type == typeof(GameObject)) return Obj(name, parent);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return Obj(name, parent).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Abstract component types cannot be added, so those fields stay null.
                if (type.IsAbstract) return null;
                // A game type with a public static Instance property is treated as a single shared
                // object. The field gets whichever existing one FindObjectsOfType returns first,
                // or null if none exists yet, never a new copy.
                if (type.Assembly == GameAssembly && type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public) != null)
                    return Object.FindObjectsOfType(type).FirstOrDefault();
                // At depth 8 no further component is created, and the field stays null.
                if (depth >= 8) return null;
                var component = Obj(name, parent).AddComponent(type);
                // A button made here gets the click sound, as SceneKit.Button would give it.
                if (component is Button) component.gameObject.AddComponent<ButtonSFX>();
                // A new game component is filled in turn, one level deeper.
                return type.Assembly == GameAssembly ? Fill(component, depth + 1) : component;
            }
            // Other Unity objects, such as materials, are constructed directly, and non-public
            // constructors are allowed.
            if (typeof(Object).IsAssignableFrom(type)) return Activator.CreateInstance(type, true);
            // Arrays become empty arrays of the element type rather than null.
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            // Generic lists are created empty through their parameterless constructor.
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
            // Serializable plain classes with a parameterless constructor get a new instance.
            // Every other type stays null.
            if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
