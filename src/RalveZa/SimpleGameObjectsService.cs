/*
 * Keeps a global registry from names to objects. SimpleGameObjectRegisterizer adds its object
 * under the object's name in Start and removes it in OnDestroy. SimpleGameObjectService is reached
 * through a lazily created static instance. Names are the only keys, so two objects with the same
 * name overwrite each other.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace RalveZa
{
  public class SimpleGameObjectRegisterizer : View
  {
    protected override void Start()
    {
      base.Start();

      SimpleGameObjectService.instance.Add(gameObject.name, gameObject);
    }

    protected override void OnDestroy()
    {
      SimpleGameObjectService.instance.Remove(gameObject.name);
      base.OnDestroy();
    }
  }

  public class SimpleGameObjectService
  {
    private static SimpleGameObjectService _instance;
    public Dictionary<string, GameObject> objects { get; set; }

    public SimpleGameObjectService()
    {
      objects = new Dictionary<string, GameObject>();

      // Every constructed service becomes the static instance, replacing any earlier one.
      _instance = this;
    }

    public static SimpleGameObjectService instance
    {
      get
      {
        if (_instance != null)
        {
          return _instance;
        }

        _instance = new SimpleGameObjectService();
        return _instance;
      }
    }

    public void Clear()
    {
      if (objects != null)
      {
        objects.Clear();
      }
      objects = new Dictionary<string, GameObject>();

    }

    public void Add(string name, GameObject go)
    {
      if (objects.ContainsKey(name))
      {
        // A duplicate name replaces the earlier object rather than throwing.
        objects[name] = go;
      }
      else
      {
        objects.Add(name, go);
      }
    }

    public GameObject Get(string name)
    {
      if (objects.ContainsKey(name))
        return objects[name];
      return null;
    }

    public void Remove(string name)
    {
      if (objects.ContainsKey(name))
      {
        objects.Remove(name);
      }
      else
      {
        // A missing name is logged, not thrown.
        Logger.Error("SimpleGameObjectService.Remove: " + name + " not found");
      }
    }

    public void DestroyAndRemove(string name)
    {
      if (objects.ContainsKey(name))
      {
        // The entry is removed at once, while Unity destroys the object later in the frame.
        GameObject.Destroy(objects[name]);
        objects.Remove(name);
      }
      else
      {
        Logger.Error("SimpleGameObjectService.DestroyAndRemove: " + name + " not found");
      }
    }

    public bool CheckExist(string name)
    {
      return objects.ContainsKey(name);
    }
  }
}
