/*
 * Creates and runs the command extensions that a match's configuration asks for. The constructor
 * builds, once per process, a static map from each PlayerCommandExtensionAttribute id to every
 * type that carries it. Setup then instantiates, injects, sets up and initializes all types for
 * each config key, and CleanUp calls CleanUp on each active extension.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace RalveZa
{
    public class PlayerCommandExtensionController : IPlayerCommandExtensionController
    {
        [Inject(BattleCoreInjections.NamedInjections.InjectionBinder)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        private List<IPlayerCommandExtension> activeExtensions;
        
        private static Dictionary<string, List<Type>> commandExtensionTypes;

        public PlayerCommandExtensionController()
        {
            activeExtensions = new List<IPlayerCommandExtension>();

            // The map is static and filled only on the first construction, so the types found then
            // serve every later controller.
            if (commandExtensionTypes == null)
            {
                commandExtensionTypes = new Dictionary<string, List<Type>>();
                List<Type> types = AttributeUtil.GetTypesByAttribute<PlayerCommandExtensionAttribute>();
                
                foreach (Type t in types)
                {
                    PlayerCommandExtensionAttribute attribute = AttributeUtil.GetAttribute<PlayerCommandExtensionAttribute>(t);

                    if (!commandExtensionTypes.ContainsKey(attribute.id))
                    {
                        commandExtensionTypes[attribute.id] = new List<Type>();
                    }
                    
                    commandExtensionTypes[attribute.id].Add(t);
                }
            }
        }

        public void Setup(Dictionary<string, object> extensions, MatchModel match)
        {
            foreach (KeyValuePair<string, object> kv in extensions)
            {
                // Unknown keys are logged as warnings and skipped instead of stopping the setup.
                if (!commandExtensionTypes.ContainsKey(kv.Key))
                {
                    BattleCoreLogger.Warn($"No extension with key '{kv.Key}' exists.");
                    continue;
                }

                foreach (Type t in commandExtensionTypes[kv.Key])
                {
                    IPlayerCommandExtension extension = CreateExtension(t);
                    activeExtensions.Add(extension);
                    // Setup runs before Init so the extension already has its config and match
                    // when it subscribes to signals.
                    extension.Setup(kv.Value, match);
                    extension.Init();
                    BattleCoreLogger.Log($"Extension '{kv.Key}' activated.", BattleCoreLoggerType.PlayerCommandExtension);
                }
            }
        }

        public void CleanUp()
        {
            foreach (IPlayerCommandExtension commandExtension in activeExtensions)
            {
                commandExtension.CleanUp();
            }
        }

        private IPlayerCommandExtension CreateExtension(Type t)
        {
            // Activator.CreateInstance needs a public parameterless constructor; the injector then
            // fills the [Inject] properties.
            return (IPlayerCommandExtension) injectionBinder.injector.Inject(Activator.CreateInstance(t));
        }
    }
}
