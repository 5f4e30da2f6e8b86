/*
 * Maps string ids to UI GameObjects so other code can find a widget by id and react when it is
 * clicked. TriggerIDComponent registers its target in the ITriggerIDService, either when Init is
 * called or automatically on PostConstruct and OnEnable when autoRegister is set. It removes the
 * entry on destroy only if the service still maps the id to its own target. UITriggerIDService
 * holds the shared dictionary, where a later registration overwrites an earlier one unless the
 * caller asks for duplicates to be rejected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace RalveZa
{
  #pragma warning disable 658

  public class TriggerIDComponent : strange.extensions.mediation.impl.View
  {
    
    [Inject ]
    public ITriggerIDService uiTriggerIDService { get; set; }

    [Inject ]
    public UITriggerPressedSignal uiTriggerPressedSignal { get; set; }  

    /// <summary>
    /// Empty means Init uses the target object's name as the id.
    /// </summary>
    public string id = string.Empty;
    private bool unregisterOnDestroy = true;

    [Tooltip ("Automatically register this trigger on awake")]
    public bool autoRegister = false;

    public GameObject targetObject;

    /// <summary>
    /// initialized means Init has run. registered means the service accepted the entry. They differ
    /// when Init runs before injection, and PostConstruct and OnEnable then retry the registration.
    /// </summary>
    private bool initialized = false;
    private bool registered = false;
    
    /// <summary>
    /// Defaults the target to this object before injection, so registration has something to point
    /// at.
    /// </summary>
    protected override void Awake()
    {
      if (targetObject == null)
      {
        targetObject = gameObject;
      }
      base.Awake();
    }

    /// <summary>
    /// Runs after injection. It retries the registration when Init ran earlier without a service.
    /// </summary>
    [PostConstruct ]
    public void PostConstruct()
    {
      if (autoRegister)
      {
        Init(id, targetObject);
      }

      if (initialized && !registered)
      {
        Register();
      }
    }

    /// <summary>
    /// When called on an already registered component, it logs a warning and removes any existing
    /// entry under newId. The entry under the previous id stays in the service.
    /// </summary>
    public void Init(string newId, GameObject target = null, bool ignoreAlreadyRegistered = true)
    {
      if (registered)
      {
        //Helps us find those wrongly cached triggers.
        Logger.Warn(string.Format("TriggerIDComponent already registered with '{0}'. Replacing old one with '{1}'. Auto register is set to: {2}", id, newId, autoRegister), this.gameObject);
        if (uiTriggerIDService.DoesIDExist(newId))
        {
          uiTriggerIDService.DeleteID(newId);
        }        
      }
      registered = false;
      targetObject = target;
      if (target == null)
      {
        targetObject = gameObject;
      }
      id = newId;
      // For example, newId "" with a target named "PlayButton" registers the id "PlayButton".
      if (string.IsNullOrEmpty(id))
      {
        id = targetObject.name;

      }

      // Called before initialized is set. If the service is missing, registered stays false and a
      // later retry completes the registration.
      Register(ignoreAlreadyRegistered);

      initialized = true;
    }

    public void DoNotUnregisterOnDestroy()
    {
      unregisterOnDestroy = false;
    }

    // if the trigger component is going to remove later, we should unregister it first
    public void UnRegister()
    {
      // registered is cleared even when the service no longer has the id, so a later OnEnable or
      // PostConstruct can register again.
      if (registered && uiTriggerIDService.DoesIDExist(id))
      {
   
        uiTriggerIDService.DeleteID(id);
      }

      registered = false;
    }

    /// <summary>
    /// Only auto-registering components register on enable, which covers panels that are closed and
    /// reopened.
    /// </summary>
    public void OnEnable()
    {
      if (!autoRegister)
      {
        return;
      }
      if (!initialized)
      {
        Init(id, targetObject);
      }

      if (!registered)
      {
        Register();
      }
    }

    // need ignoreAlreadyRegistered to be true, because if panel is closed and opened, go will be enabled/disabled.
    private void Register(bool ignoreAlreadyRegistered = true)
    {
      // The service is absent until injection has run.
      if (this.uiTriggerIDService == null)
      {
        return;
      }
       
      uiTriggerIDService.RegisterTriggerID(id, targetObject, ignoreAlreadyRegistered);
      registered = true;
    }
    
    protected override void OnDestroy()
    {
      if (uiTriggerIDService == null)
      {
        return;
      }

      if (unregisterOnDestroy)
      {
        if (id == "button_unit_deck_use_SNIPER")
        {
          return;
        }

        // The identity check keeps an entry that another component has since registered under the
        // same id.
        if (registered && uiTriggerIDService.DoesIDExist(id) && uiTriggerIDService.GetWidgetByID(id) == targetObject)
        {
          uiTriggerIDService.DeleteID(id);
        }
      }
    }
    
    /// <summary>
    /// Broadcasts this component's id, so listeners identify the trigger by id rather than by
    /// object.
    /// </summary>
    public void OnClick()
    {
      uiTriggerPressedSignal.Dispatch(id);
    }
  }

  public class UITriggerIDService : ITriggerIDService
  {
    /// <summary>
    /// One GameObject per id. Entries are removed only through DeleteID.
    /// </summary>
    private Dictionary<string, GameObject> idLookup;
    
    public UITriggerIDService()
    {
      idLookup = new Dictionary<string, GameObject>();
    }
    
    /// <summary>
    /// A null or unknown id logs an error and returns null rather than throwing.
    /// </summary>
    public GameObject GetWidgetByID(string id)
    {
      if (id == null)
      {
        Logger.Error("id cannot be null");
        return null;
      }
      
      GameObject widget;
      if (!idLookup.TryGetValue(id, out widget))
      {
        Logger.Error("Could not find UI with id '" + id + "'");
        return null;
      }

      return widget;
    }

    /// <summary>
    /// With ignoreAlreadyRegistered true, the new object silently replaces any earlier one under
    /// the id. With false, the earlier one is kept and an error is logged.
    /// </summary>
    public void RegisterTriggerID(string id, GameObject go, bool ignoreAlreadyRegistered = true)
    {
      if (!ignoreAlreadyRegistered && idLookup.ContainsKey(id))
      {
        Logger.Error("Error: UI Trigger ID " + id + " is used by more than one object!");
        return;
      }
      
      idLookup[id] = go;
    }
    
    public void DeleteID(string id)
    {
      if (idLookup.ContainsKey(id))
      {
        idLookup.Remove(id);
      }
    }
    
    /// <summary>
    /// Null or empty ids are reported as missing rather than passed to the dictionary.
    /// </summary>
    public bool DoesIDExist(string id)
    {
      if (string.IsNullOrEmpty(id))
      {
        return false;
      }
      return idLookup.ContainsKey(id);
    }
    
    /// <summary>
    /// Runs the predicate over a copy of the keys and returns true when any id matches.
    /// </summary>
    public bool FindId(Predicate<string> match)
    {
      List<string> keys = idLookup.Keys.ToList();
      return keys.Find(match) != null;
    }

    /// <summary>
    /// Returns a snapshot, so later registrations do not change the returned array.
    /// </summary>
    public string[] GetAllAvailableTriggerIDs()
    {
      return idLookup.Keys.ToArray();
    }
  }
}
