/*
 * Extension helpers for lists and game object hierarchies: a shuffle, layer setters and interface
 * lookups over a GameObject's MonoBehaviours, built on the depth-first and breadth-first walks at
 * the end, which call a callback on a node and then on every descendant.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Guts
{
	/// <summary>
	/// General extension methods to global classes.
	/// </summary>
	public static class Extensions
	{		
		public static void Shuffle<T>(this List<T> items)
		{
			int n = items.Count;
			
			// This is a Fisher–Yates shuffle: the integer Random.Range excludes n, so j lies in
			// [i, n-1] and each position swaps with itself or a later item; empty and one-item
			// lists stay as they are.
			for (int i = 0; i < n; ++i)
			{
				int j = UnityEngine.Random.Range(i, n);
				
				T temp = items[i];
				items[i] = items[j];
				items[j] = temp;
			}
		}
		
		public static void SetLayerRecursively(this GameObject go, int layer)
		{
			Action<GameObject> setter = o => { o.layer = layer; };
			
			go.VisitDepthFirst(setter);
		}
		
		public static void SetLayerRecursivelyIfDefault(this GameObject go, int layer)
		{
			// Only objects still on layer 0 change, so children already given another layer keep
			// it.
			Action<GameObject> setter = o => { if (o.layer == 0) { o.layer = layer; } };
			
			go.VisitDepthFirst(setter);
		}

		
		public static T GetInterface<T>(this GameObject go)
			where T : class
		{
			if (go == null)
			{
				return null;
			}
			
			MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
			
			// Returns the first match in GetComponents order, or null when none implements T.
			foreach (MonoBehaviour b in behaviours)
			{
				if (b is T)
				{
					return b as T;
				}
			}

			return null;
		}
		
		public static T GetInterfaceInChildren<T>(this GameObject go)
			where T : class
		{
			if (go == null)
			{
				return null;
			}
			
			T ret = null;
			
			// The walk is breadth-first, so a match nearer the root wins over a deeper one; once
			// found, later nodes are still visited but return at once.
			Action<GameObject> visitor = o => {
				if (ret != null)
				{
					return;
				}
				
				MonoBehaviour[] behaviours = o.GetComponents<MonoBehaviour>();
			
				foreach (MonoBehaviour b in behaviours)
				{
					if (b is T)
					{
						ret = b as T;
						
						break;
					}
				}
			};
			
			go.VisitBreadthFirst(visitor);

			return ret;
		}
		
		public static List<T> GetInterfaces<T>(this GameObject go)
			where T : class
		{
			if (go == null)
			{
				return new List<T>();
			}
			
			List<T> interfaces = new List<T>();
			
			MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
			
			foreach (MonoBehaviour b in behaviours)
			{
				if (b is T)
				{
					interfaces.Add(b as T);
				}
			}

			return interfaces;
		}
		
		public static List<T> GetInterfacesInChildren<T>(this GameObject go)
			where T : class
		{
			if (go == null)
			{
				return new List<T>();
			}
			
			List<T> interfaces = new List<T>();
			
			Action<GameObject> visitor = o => {
				MonoBehaviour[] behaviours = o.GetComponents<MonoBehaviour>();
			
				foreach (MonoBehaviour b in behaviours)
				{
					if (b is T)
					{
						interfaces.Add(b as T);
					}
				}
			};
			
			go.VisitBreadthFirst(visitor);
			
			return interfaces;
		}
		
		public static void VisitDepthFirst(this GameObject go, Action<GameObject> callback)
		{
			callback.Invoke(go);
			
			// Pre-order: a node gets the callback before its children, with each child subtree
			// taken in sibling order.
			foreach (Transform child in go.transform)
			{
				child.gameObject.VisitDepthFirst(callback);
			}
		}
		
		public static void VisitBreadthFirst(this GameObject go, Action<GameObject> callback)
		{
			// A FIFO queue visits the root, then its children, then grandchildren, level by level
			// in sibling order.
			LinkedList<Transform> queue = new LinkedList<Transform>();
			
			queue.AddLast(go.transform);
			
			while (queue.Count > 0)
			{
				Transform top = queue.First.Value;
				queue.RemoveFirst();
				
				callback.Invoke(top.gameObject);

				for (int i = 0, n = top.childCount; i < n; ++i)
				{
					queue.AddLast(top.GetChild(i));
				}
			}
		}
	}
}
