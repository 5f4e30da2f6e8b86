/*
 * Defines the base data class for a unit component read from JSON, plus the converter that picks
 * its concrete subclass. ComponentConverter reads the "type" field, resolves it through
 * ComponentType.GetById and returns an empty instance of the matching subclass. Each subclass
 * overrides CreateComponentModel to build its runtime model from its own fields.
 */
using Newtonsoft.Json.Linq;

namespace RalveZa
{
    public class ComponentVO : IIdentifiable
    {
        public string type;
        public int value;
        public string description;
        public string icon_id;
        public string name;
        public string visual_id;

        public ComponentVO()
        {
        }

        public string id { get; set; }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + value + " : " + visual_id + "]";
        }

        /// <summary>
        /// The base version returns null. So a plain ComponentVO, which the converter returns in
        /// both of its fallback paths, yields no model, and callers must allow for null.
        /// </summary>
        public virtual ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            // Override in subclasses to create the model object
            // from data about a component.
            return null;
        }
    }

    public class ComponentConverter : JsonCreationConverter<ComponentVO>
    {
        /// <summary>
        /// This method only chooses the class. The object it returns is empty, and the "type" field
        /// is the only part of the JSON read here.
        /// </summary>
        protected override ComponentVO Create(System.Type objectType, JObject jObject)
        {
            string type = GetComponentType(jObject);
            ComponentType componentType = ComponentType.GetById(type);
            // An unknown type id is logged, and reading falls back to a plain ComponentVO instead
            // of failing.
            if (componentType == null)
            {
                BattleCoreLogger.Error(string.Format("Could not find component type with id '{0}'.", type));
                return new ComponentVO();
            }

            // Each supported type value maps to exactly one subclass.
            // DamageModifierAuraComponentVO here resolves to the class in this namespace, not the
            // empty one in the Assets namespace.
            switch (componentType.value)
            {
                case ComponentTypeValue.ARMOR:
                    return new ArmorComponentVO();
                case ComponentTypeValue.ATTACK:
                    return new AttackComponentVO();
                case ComponentTypeValue.BUILDING:
                    return new BuildingComponentVO();
                case ComponentTypeValue.DEPLOY:
                    return new DeployComponentVO();
                case ComponentTypeValue.HEALTH:
                    return new HealthComponentVO();
                case ComponentTypeValue.LOAD:
                    return new LoadComponentVO();
                case ComponentTypeValue.UNLOAD:
                    return new UnloadComponentVO();
                case ComponentTypeValue.LOOT:
                    return new LootComponentVO();
                case ComponentTypeValue.MOVEMENT:
                    return new MovementComponentVO();
                case ComponentTypeValue.UNIT:
                    return new UnitComponentVO();
                case ComponentTypeValue.FUNDS_GENERATOR:
                    return new FundsGeneratorComponentVO();
                case ComponentTypeValue.EMOTE:
                    return new EmoteComponentVO();
                case ComponentTypeValue.SP_LASER:
                    return new SuperPowerLaserComponentVO();
                case ComponentTypeValue.SP_TELEPORT:
                    return new SuperPowerTeleportComponentVO();
                case ComponentTypeValue.SP_BOMB:
                    return new SuperPowerBombComponentVO();
                case ComponentTypeValue.SP_INSPIRE:
                    return new SuperPowerInspireComponentVO();
                case ComponentTypeValue.HUNTER:
                    return new HunterComponentVO();
                case ComponentTypeValue.DISPLACEMENT:
                    return new DisplacementComponentVO();
                case ComponentTypeValue.FRENZY:
                    return new FrenzyComponentVO();
                case ComponentTypeValue.DAMAGE_MODIFIER_HANDLER:
                    return new DamageModifierHandlerComponentVO();
                case ComponentTypeValue.DAMAGE_MODIFIER_AURA:
                    return new DamageModifierAuraComponentVO();
                case ComponentTypeValue.EFFECT:
                    return new EffectComponentVO();
                case ComponentTypeValue.UNIT_DEPLOY:
                    return new UnitDeployComponentVO();
                case ComponentTypeValue.SPAWN_ON_DEATH:
                    return new SpawnOnDeathComponentVO();
                case ComponentTypeValue.SPAWN_ON_KILL:
                    return new SpawnOnKillComponentVO();
                case ComponentTypeValue.WARDEN:
                    return new WardenComponentVO();
                // A type that resolves but has no case here also falls back to a plain
                // ComponentVO, after logging the type and the whole JSON object.
                default:
                    BattleCoreLogger.Error("Unsupported type : " + componentType + " in component " + jObject);
                    return new ComponentVO();
            }
        }

        private string GetComponentType(JObject jObject)
        {
            // A missing "type" key gives a null string: the indexer returns null, and the string
            // conversion maps null to null.
            return (string) jObject["type"];
        }
    }
}
