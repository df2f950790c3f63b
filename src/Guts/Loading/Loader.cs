using UnityEngine;
using System;

namespace Guts.Loading
{
	public static class Loader
	{
		/// <summary>
		/// This is the main method used to instantiate prefabs in the game.  The prefab can be instantiated directly under
		/// the context game object, or to a different parent.  An override layer value can also be specified, and usually you'll
		/// want to start the prefab.  The spawned instance is returned.
		/// </summary>
		public static GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent, int? layer, bool startPrefab)
		{
			if (prefab == null)
			{
				return null;
			}
			
			// Instantiate may return a component or the object itself depending on the prefab
			// reference.
			UnityEngine.Object value = UnityEngine.Object.Instantiate(prefab);
			GameObject instance = null;
			
			// the game object could be the instance or the transform of the game object, so sort it out
			
			if (value is GameObject)
			{
				instance = value as GameObject;
			}
			
			else if (value is Transform)
			{
				instance = (value as Transform).gameObject;
			}
			
			// Any other returned type leaves instance null, and null is returned.
			return InitializePrefab(instance, parent, layer, startPrefab);
		}
		
		/// <summary>
		/// Initializes a prefab by setting parent, layer, and starting the prefab.
		/// </summary>
		public static GameObject InitializePrefab(GameObject prefab, Transform parent, int? layer, bool startPrefab)
		{
			if (prefab == null)
			{
				return null;
			}
				
			// move the prefab to the game object
			
			if (parent != null)
			{
				prefab.transform.parent = parent;
			}

			// set the layer recursively when overriding
			
			if (layer != null)
			{
				// Only default-layer objects are overridden, so layers set in the prefab survive.
				prefab.SetLayerRecursivelyIfDefault((int)layer);
			}

			// start the prefab
			
			if (startPrefab)
			{
				StartPrefab(prefab);
			}
			
			return prefab;
		}

		/// <summary>
		/// Bind and initialize the components in the prefab.  Apply the binding phase in the entire hierarchy first, then
		/// run the setup and begin phases.
		/// </summary>
		public static void StartPrefab(GameObject prefab)
		{
			// bind the components
			
			Action<GameObject> bind = delegate(GameObject o) {
				MonoBehaviour[] behaviours = o.GetComponents<MonoBehaviour>();
				
				foreach (MonoBehaviour b in behaviours)
				{
					if (b is IBindable && b.enabled)
					{
						(b as IBindable).MapBindings();
					}
				}
			};

			// All bindings across the hierarchy are mapped before any setup, so injection in setup
			// sees every context.
			prefab.VisitBreadthFirst(bind);
			
			// setup the components
			
			Action<GameObject> setup = delegate(GameObject o) {
				MonoBehaviour[] behaviours = o.GetComponents<MonoBehaviour>();
				
				foreach (MonoBehaviour b in behaviours)
				{
					if (b is IManuallyInitialized && b.enabled)
					{
						(b as IManuallyInitialized).Setup();
					}
				}
			};

			// Setup runs on every object before any Begin, so Begin can rely on all components
			// being injected.
			prefab.VisitBreadthFirst(setup);

			// begin the components
						
			Action<GameObject> begin = delegate(GameObject o) {
				MonoBehaviour[] behaviours = o.GetComponents<MonoBehaviour>();
				
				foreach (MonoBehaviour b in behaviours)
				{
					if (b is IManuallyInitialized && b.enabled)
					{
						(b as IManuallyInitialized).Begin();
					}
				}
			};

			prefab.VisitBreadthFirst(begin);
		}
		
		/// <summary>
		/// Initialize a newly added component, if it is initializable.  The sequence is somewhat haphazard but should be
		/// adequate.
		/// </summary>
		public static void StartComponent(MonoBehaviour component)
		{
			// Disabled components are skipped entirely, in all three phases.
			if (component.enabled)
			{
				if (component is IBindable)
				{
					(component as IBindable).MapBindings();
				}
				
				if (component is IManuallyInitialized)
				{
					IManuallyInitialized ic = component as IManuallyInitialized;
					
					ic.Setup();
					ic.Begin();
				}
			}
		}
		
		/// <summary>
		/// Add a new component and initialize it afterward.
		/// </summary>
		public static T AddComponent<T>(GameObject go)
			where T : MonoBehaviour
		{
			// Null game object yields null with no initialization.
			T component = go == null ? null : go.AddComponent<T>();
			
			if (component != null)
			{
				StartComponent(component);
			}
			
			return component;
		}
		
		/// <summary>
		/// Initialize an arbitrary object in-place.
		/// </summary>
		public static void StartObject(object value)
		{
			if (value is IBindable)
			{
				(value as IBindable).MapBindings();
			}
			
			if (value is IManuallyInitialized)
			{
				IManuallyInitialized ic = value as IManuallyInitialized;
				
				ic.Setup();
				ic.Begin();
			}
		}
	}
}
