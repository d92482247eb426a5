/*
 * Extension helpers over Unity's component API: presence tests, add-if-missing, try-get with out
 * parameters, interface-based lookup, child-only lookup, removal and a scene-wide layer search.
 * Most helpers come in pairs, one taking a GameObject and one taking a Component, where the
 * Component form acts on that component's GameObject. The interface lookups scan every component
 * from GetComponents<Component>() and test each with is or IsAssignableFrom, since their T
 * parameters carry no Component constraint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// True when obj is a GameObject or a Component, the two kinds of source the other helpers
    /// accept; anything else, including null, gives false.
    /// </summary>
    public static bool IsComponentSource(System.Object obj)
    {
        return obj is GameObject || obj is Component;
    }

    public static bool HasComponent<T>(this GameObject obj) where T : Component
    {
        return obj.GetComponent<T>() != null;
    }

    public static bool HasComponent<T>(this Component obj) where T : Component
    {
        return obj.GetComponent<T>() != null;
    }

    /// <summary>
    /// Looks the component up by type name as Unity's string GetComponent does; a name that matches
    /// nothing gives false.
    /// </summary>
    public static bool HasComponent(this GameObject obj, string tp) 
    {
        return obj.GetComponent(tp) != null;
    }

    public static bool HasComponent(this Component obj, string tp)
    {
        return obj.GetComponent(tp) != null;
    }

    public static bool HasComponent(this GameObject obj, Type tp)
    {
        return obj.GetComponent(tp) != null;
    }

    public static bool HasComponent(this Component obj, Type tp)
    {
        return obj.GetComponent(tp) != null;
    }
    
    /// <summary>
    /// Tests each component with is, so T may be an interface or a base class; returns on the first
    /// match and false when none match.
    /// </summary>
    public static bool HasComponentOfInterface<T>(this GameObject obj)
    {
        Component[] components = obj.GetComponents<Component>();
        foreach (Component component in components)
        {
            if (component is T)
                return true;
        }
        return false;
    }
    
    public static bool HasComponentOfInterface<T>(this Component obj)
    {
        Component[] components = obj.GetComponents<Component>();
        foreach (Component component in components)
        {
            if (component is T)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same scan with a runtime Type: IsAssignableFrom accepts tp itself, its subclasses and its
    /// implementers.
    /// </summary>
    public static bool HasComponentOfInterface(this GameObject obj, Type tp)
    {
        Component[] components = obj.GetComponents<Component>();
        foreach (Component component in components)
        {
            if (tp.IsAssignableFrom(component.GetType()))
                return true;
        }
        return false;
    }
    
    public static bool HasComponentOfInterface(this Component obj, Type tp)
    {
        Component[] components = obj.GetComponents<Component>();
        foreach (Component component in components)
        {
            if (tp.IsAssignableFrom(component.GetType()))
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns null for a null obj; otherwise returns the existing T or adds one, so a second call
    /// returns the component the first call added.
    /// </summary>
    public static T AddOrGetComponent<T>(this GameObject obj) where T : Component
    {
        if (obj == null)
        {
            return null;
        }
        T v = obj.GetComponent<T>();
        if (v == null)
        {
            v = obj.AddComponent<T>();
        }
        return v;
    }
    
    /// <summary>
    /// Adds to obj.gameObject, since components are added to a GameObject, not to another
    /// component.
    /// </summary>
    public static T AddOrGetComponent<T>(this Component obj) where T : Component
    {
        if (obj == null)
        {
            return null;
        }
        T v = obj.GetComponent<T>();
        if (v == null)
        {
            v = obj.gameObject.AddComponent<T>();
        }
        return v;
    }
    
    public static Component AddOrGetComponent(this GameObject obj, Type tp)
    {
        if (obj == null)
        {
            return null;
        }
        Component v = obj.GetComponent(tp);
        if (v == null)
        {
            v = obj.AddComponent(tp);
        }
        return v;
    }
    
    public static Component AddOrGetComponent(this Component obj, Type tp)
    {
        if (obj == null)
        {
            return null;
        }
        Component v = obj.GetComponent(tp);
        if (v == null)
        {
            v = obj.gameObject.AddComponent(tp);
        }
        return v;
    }

    /// <summary>
    /// Try-get form: comp receives the lookup result, null when missing, and the return value says
    /// whether it was found, e.g. if (go.GetComponent(out Rigidbody rb)) rb.Sleep();
    /// </summary>
    public static bool GetComponent<T>(this GameObject obj, out T comp) where T : Component
    {
        comp = obj.GetComponent<T>();
        return comp != null;
    }

    public static bool GetComponent<T>(this Component obj, out T comp) where T : Component
    {
        comp = obj.GetComponent<T>();
        return comp != null;
    }

    public static bool GetComponent(this GameObject obj, string tp , out Component comp)
    {
        comp = obj.GetComponent(tp);
        return comp != null;
    }

    public static bool GetComponent(this Component obj, string tp, out Component comp)
    {
        comp = obj.GetComponent(tp);
        return comp != null;
    }

    public static bool GetComponent(this GameObject obj, Type tp, out Component comp)
    {
        comp = obj.GetComponent(tp);
        return comp != null;
    }

    public static bool GetComponent(this Component obj, Type tp, out Component comp)
    {
        comp = obj.GetComponent(tp);
        return comp != null;
    }

    /// <summary>
    /// Takes element 0 of GetComponents&lt;T&gt;(); null comes back for a null obj or when no T is
    /// attached.
    /// </summary>
    public static T GetFirstComponent<T>(this GameObject obj) where T : Component
    {
        if (obj == null)
        {
            return null;
        }
        T[] cs = obj.GetComponents<T>();
        if (cs != null && cs.Length > 0)
        {
            return cs[0];
        }
        return null;
    }

    public static T GetFirstComponent<T>(this Component obj) where T : Component
    {
        if (obj == null)
        {
            return null;
        }
        T[] cs = obj.GetComponents<T>();
        if (cs != null && cs.Length > 0)
        {
            return cs[0];
        }
        return null;
    }

    /// <summary>
    /// T is unconstrained, so each match is cast through object to T; default(T), null for classes
    /// and interfaces, is returned when obj is null or nothing matches.
    /// </summary>
    public static T GetFirstComponentOfInterface<T>(this GameObject obj)
    {
        if (obj == null)
        {
            return default(T);
        }
        Component[] cs = obj.GetComponents<Component>();
        foreach (Component c in cs)
        {
            if (c is T)
                return (T)(object)c;
        }
        return default(T);
    }

    public static T GetFirstComponentOfInterface<T>(this Component obj)
    {
        if (obj == null)
        {
            return default(T);
        }
        Component[] cs = obj.GetComponents<Component>();
        foreach (Component c in cs)
        {
            if (c is T)
                return (T)(object)c;
        }
        return default(T);
    }

    /// <summary>
    /// comp is set to default(T) before any early return, so it holds a value on every path as out
    /// requires.
    /// </summary>
    public static bool GetFirstComponentOfInterface<T>(this GameObject obj, out T comp)
    {
        comp = default(T);
        if (obj == null)
        {
            return false;
        }
        Component[] cs = obj.GetComponents<Component>();
        foreach (Component c in cs)
        {
            if (c is T)
            {
                comp = (T)(object)c;
                return true;
            }              
        }
        return false;
    }

    public static bool GetFirstComponentOfInterface<T>(this Component obj, out T comp)
    {
        comp = default(T);
        if (obj == null)
        {
            return false;
        }
        Component[] cs = obj.GetComponents<Component>();
        foreach (Component c in cs)
        {
            if (c is T)
            {
                comp = (T)(object)c;
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Collects every match in the order GetComponents returns them; an empty array means none
    /// matched, while null means obj was null.
    /// </summary>
    public static T[] GetComponentsOfInterface<T>(this GameObject obj)            
    {
        if (obj == null)
        {
            return null;
        }
        Component[] cs = obj.GetComponents<Component>();
        List<T> retList = new List<T>();
        foreach (Component c in cs)
        {
            if (c is T)
                retList.Add((T)(object)c);
        }
        return retList.ToArray();
    }

    public static T[] GetComponentsOfInterface<T>(this Component obj)
    {
        if (obj == null)
        {
            return null;
        }
        Component[] cs = obj.GetComponents<Component>();
        List<T> retList = new List<T>();
        foreach (Component c in cs)
        {
            if (c is T)
                retList.Add((T)(object)c);
        }
        return retList.ToArray();
    }

    /// <summary>
    /// GetComponentsInChildren also returns matches on obj's own GameObject, so those are skipped
    /// and only descendants remain. Each match is cast to Component to reach its gameObject, so T
    /// must be a component type or an interface that components implement. This
    /// GetComponentsInChildren overload leaves out inactive children.
    /// </summary>
    public static T[] GetComponentsInChildrenOnly<T>(this Component obj)
    {
        if (obj == null)
        {
            return null;
        }
        List<T> retList = new List<T>();
        foreach (T c in obj.GetComponentsInChildren<T>())
        {
            if (((Component)(object)c).gameObject == obj.gameObject) continue;
            retList.Add(c);
        }
        return retList.ToArray();
    }

    /// <summary>
    /// Only the first T found is removed, and Unity delays Destroy until after the current update
    /// loop, so the component can still be found until then.
    /// </summary>
    public static void RemoveComponent<T>(this GameObject obj) where T : Component
    {
        T v = obj.GetComponent<T>();
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    public static void RemoveComponent<T>(this Component obj) where T : Component
    {
        T v = obj.GetComponent<T>();
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    public static void RemoveComponent(this GameObject obj, string tp)
    {
        Component v = obj.GetComponent(tp);
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    public static void RemoveComponent(this Component obj, string tp)
    {
        Component v = obj.GetComponent(tp);
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    public static void RemoveComponent(this GameObject obj, Type tp)
    {
        Component v = obj.GetComponent(tp);
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    public static void RemoveComponent(this Component obj, Type tp)
    {
        Component v = obj.GetComponent(tp);
        if (v != null)
        {
            UnityEngine.GameObject.Destroy(v);
        }
    }

    /// <summary>
    /// Destroys the component itself and leaves its GameObject in place.
    /// </summary>
    public static void RemoveFromOwner(this Component comp)
    {
        UnityEngine.GameObject.Destroy(comp);
    }

	/// <summary>
	/// Compares each active object's layer index with aLayer by equality, so pass a layer number
	/// such as 8, not a mask such as 1 &lt;&lt; 8. The cost grows with the number of objects in the
	/// loaded scenes.
	/// </summary>
	public static List<GameObject> FindGameObjectsWithLayer (int aLayer)
	{
        GameObject[] goArray = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        List<GameObject> goList = new List<GameObject>();
        for (int i = 0; i < goArray.Length; i++)
        {
            if (goArray[i].layer == aLayer)
            {
                goList.Add(goArray[i]);
            }
        }
        return goList;     
	}
}
