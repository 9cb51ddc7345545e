using System.Collections.Generic;
using UnityEngine;

/*
 * Reuses objects built from prefabs: GetItem hands out a free copy of the prefab of that name (or a
 * new one from Resources) under the given parent, Abandon takes it back. Each BMRecycler on the object
 * hears Reset when it is handed out and Release when it comes back.
 */
public static class BMPool
{
	static GameObject									holder;
	static readonly Dictionary<string, Stack<GameObject>>	free = new Dictionary<string, Stack<GameObject>>();

	static Transform Holder
	{
		get
		{
			if( holder == null )
			{
				free.Clear();
				holder = new GameObject("BMPool");
				Object.DontDestroyOnLoad(holder);
			}
			return holder.transform;
		}
	}

	public static GameObject GetItem( string name )
	{
		return GetItem(name, null);
	}

	public static GameObject GetItem( string name, Transform parent )
	{
		Transform pool = Holder;
		GameObject go = null;
		Stack<GameObject> stack;
		while( go == null && free.TryGetValue(name, out stack) && stack.Count > 0 )
			go = stack.Pop();
		if( go == null )
		{
			var prefab = Resources.Load(name) as GameObject;
			if( prefab == null )
			{
				Debug.LogError("BMPool : no prefab " + name);
				return null;
			}
			go = (GameObject)Object.Instantiate(prefab, pool);
			go.name = name;
		}
		go.transform.SetParent(parent != null ? parent : pool, false);
		go.SetActive(true);
		foreach( BMRecycler recycler in go.GetComponents<BMRecycler>() )
			recycler.Reset();
		return go;
	}

	public static T GetItem<T>( string name ) where T : Component
	{
		return GetItem<T>(name, null);
	}

	public static T GetItem<T>( string name, Transform parent ) where T : Component
	{
		GameObject go = GetItem(name, parent);
		return go == null ? null : go.GetComponent<T>();
	}

	public static void Abandon( Component component )
	{
		Abandon(component.gameObject);
	}

	public static void Abandon( GameObject go )
	{
		if( go == null )
			return;
		foreach( BMRecycler recycler in go.GetComponents<BMRecycler>() )
			recycler.Release();
		go.SetActive(false);
		go.transform.SetParent(Holder, false);
		Stack<GameObject> stack;
		if( !free.TryGetValue(go.name, out stack) )
			free[go.name] = stack = new Stack<GameObject>();
		if( !stack.Contains(go) )
			stack.Push(go);
	}
}

/*
 * A component of a pooled object: Reset when the pool hands the object out, Release when it takes it
 * back.
 */
public class BMRecycler : MonoBehaviour
{
	public virtual void Reset()
	{
	}

	public virtual void Release()
	{
	}
}
