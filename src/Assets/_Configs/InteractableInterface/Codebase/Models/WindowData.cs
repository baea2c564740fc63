/*
 * Builds a tree that mirrors a Unity transform hierarchy of interactable windows and their
 * components, giving each window a dotted path made from its ancestors' window uids. The
 * constructor scans the transform: each child with an IInteractableWindow becomes a nested
 * WindowData, and each other child contributes its IInteractableComponent entries and is searched
 * further. Callers then use the tree to look up windows and components, keep per-window lists of
 * component uids marked for selection, and choose the active window and component. Listen and
 * Unlisten walk the same tree recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
	public class WindowData
	{
		/// <summary>
		/// Child windows keyed by WindowUid, so two sibling windows with the same uid cannot
		/// coexist under one parent.
		/// </summary>
		private Dictionary<string, WindowData> _windows = new Dictionary<string, WindowData>();
		private List<ComponentData> _components = new List<ComponentData>();
		/// <summary>
		/// Component uids marked for selection, in insertion order and without duplicates;
		/// SelectComponent tries them in this order.
		/// </summary>
		private List<string> _componentsSelectedUid = new List<string>();

		public IInteractableWindow Window;

		public string WindowPath;

		private Transform _transform;
		private Action<string, string> _onPress;

		public WindowData(Transform thisTransform, string parentPath, Action<string, string> onPress)
		{
			_transform = thisTransform;
			_onPress = onPress;
			Refresh(thisTransform, parentPath, onPress);
		}

		/// <summary>
		/// Re-scans from the stored transform with an empty parent path, so after this call
		/// WindowPath is only this window's own uid.
		/// </summary>
		internal void Refresh()
		{
			Refresh(_transform, string.Empty, _onPress);
		}

		/// <summary>
		/// Clear runs first, so a null transform leaves the window with no children, components or
		/// selected uids while Window and WindowPath keep their previous values.
		/// </summary>
		private void Refresh(Transform thisTransform, string parentPath, Action<string, string> onPress)
		{
			Clear();
			if (thisTransform == null) return;
			Window = thisTransform.GetComponent<IInteractableWindow>();

			// Paths join with dots, e.g. a root with uid "Main" and a child with uid "Shop" give
			// "Main.Shop".
			if (string.IsNullOrEmpty(parentPath))
			{
				WindowPath = Window.WindowUid;
			}
			else
			{
				WindowPath = parentPath + "." + Window.WindowUid;
			}

			FindAllChild(thisTransform, onPress);
		}

		/// <summary>
		/// Components of nested windows belong to that window's WindowData, because the scan does
		/// not descend into a child that has an IInteractableWindow. Plain children are searched
		/// recursively, so components at any depth below them are attached to this window.
		/// </summary>
		private void FindAllChild(Transform transform, Action<string, string> onPress)
		{
			int childCount = transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				var child = transform.GetChild(i);
				var window = child.GetComponent<IInteractableWindow>();
				if (window != null)
				{
					try
					{
						// Dictionary.Add throws on a duplicate uid; the catch replaces that
						// exception with one naming both the parent and the child uid.
						_windows.Add(window.WindowUid, new WindowData(child, WindowPath, onPress));
					}
					catch (Exception e)
					{
						throw new Exception(
							$"[WindowData : {Window.WindowUid}] Can't dublicate window with uid: '{window.WindowUid}'");
					}
				}
				else
				{
					var components = child.GetComponents<IInteractableComponent>();
					if (components != null)
					{
						foreach (var component in components)
						{
							// The cast requires every component-bearing child to have a
							// RectTransform.
							_components.Add(new ComponentData(component, (RectTransform) child, WindowPath, onPress));
						}
					}

					FindAllChild(child, onPress);
				}
			}
		}

		/// <summary>
		/// Registers the update callback on this window and on every nested window.
		/// </summary>
		public void Listen(Action onUpdate)
		{
			Window.Listen(onUpdate);
			foreach (var childWindows in _windows)
			{
				childWindows.Value.Listen(onUpdate);
			}
		}

		/// <summary>
		/// Besides the windows, clears the press callbacks of this window's own components; nested
		/// windows clear theirs in their recursive call.
		/// </summary>
		public void Unlisten()
		{
			if (Window != null)
			{
				Window.Unlisten();
			}

			foreach (var childWindows in _windows)
			{
				childWindows.Value.Unlisten();
			}

			foreach (var childWindows in _components)
			{
				childWindows.IComponent.Unlisten();
			}
		}

		public WindowData GetWindow(string uid)
		{
			return _windows.ContainsKey(uid) ? _windows[uid] : null;
		}

		public void AddSelectedComponent(string componentUid)
		{
			if (_componentsSelectedUid.Contains(componentUid)) return;
			_componentsSelectedUid.Add(componentUid);
		}

		public void RemoveSelectedComponent(string componentUid)
		{
			if (!_componentsSelectedUid.Contains(componentUid)) return;
			_componentsSelectedUid.Remove(componentUid);
		}

		/// <summary>
		/// Tries selected uids in insertion order and returns the first component with that uid
		/// whose GameObject is active in the hierarchy. An empty or null uid ends the search at
		/// once with null, even if later uids would match.
		/// </summary>
		public ComponentData SelectComponent()
		{
			var componentCount = _componentsSelectedUid.Count;

			for (int i = 0; i < componentCount; i++)
			{
				var componentUid = _componentsSelectedUid[i];
				if (string.IsNullOrEmpty(componentUid)) return null;

				var dataCount = _components.Count;
				for (int j = 0; j < dataCount; j++)
				{
					try
					{
						if (_components[j].IComponent.ComponentUid == componentUid &&
						    _components[j].Transform.gameObject.activeInHierarchy)
						{
							return _components[j];
						}
					}
					catch (Exception e)
					{
						Debug.Log("Null in [WindowData.SelectComponent] " + e.Message);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns this window's entry first, followed by the entries of all nested windows in
		/// depth-first order.
		/// </summary>
		internal List<Path> GetAllNeedSelect()
		{
			List<Path> paths = new List<Path>()
			{
				new Path()
				{
					WindowPath = WindowPath,
					ComponentUids = _componentsSelectedUid,
				}
			};

			foreach (var windowData in _windows.Values)
			{
				paths.AddRange(windowData.GetAllNeedSelect());
			}


			return paths;
		}

		/// <summary>
		/// Among components currently flagged IsSelected, the last one in scan order wins.
		/// </summary>
		public ComponentData GetSelectedComponent()
		{
			return _components.LastOrDefault(f => f.IComponent.IsSelected);
		}

		/// <summary>
		/// Each active child window is replaced by its own deepest selected window when it has one.
		/// Among these candidates, the last one whose SelectComponent finds something wins; if none
		/// does, the last candidate is returned. With candidates [A, B, C] where only A has a
		/// selectable component, the result is A.
		/// </summary>
		public WindowData GetSelectedWindow()
		{
			var windows = new List<WindowData>();
			foreach (var windowData in _windows.Values)
			{
				if (windowData.Window.IsActive)
				{
					var child = windowData.GetSelectedWindow();

					windows.Add(child != null ? child : windowData);
				}
			}

			if (windows.Count <= 0) return null;

			var selected = windows.LastOrDefault(f => f.SelectComponent() != null);

			return selected != null ? selected : windows[windows.Count - 1];
		}

		private void Clear()
		{
			_windows.Clear();
			_components.Clear();
			_componentsSelectedUid.Clear();
		}

		/// <summary>
		/// Returns the first component with a matching uid; nested windows are not searched.
		/// </summary>
		public RectTransform GetComponent(string componentUid)
		{
			for (int i = 0; i < _components.Count; i++)
			{
				var component = _components[i];
				if (component.IComponent.ComponentUid == componentUid)
				{
					return component.Transform;
				}
			}

			return null;
		}
	}
}
