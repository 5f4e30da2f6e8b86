/*
 * Turns component ids into component models. The data entry builds its own model type, and a plain
 * ComponentModel is used when that returns null.
 */
using System;

namespace RalveZa
{
    public class ComponentFactory : IComponentFactory
    {
        public ComponentFactory()
        {
            // The static instance always points at the most recently constructed factory.
            instance = this;
        }

        [Inject] public IComponentDataProvider componentsData { get; set; }

        public static ComponentFactory instance = null;

        public ComponentModel CreateComponent(string componentId)
        {
            // Null and empty ids throw. An id that is only missing from the data is logged and
            // returns null.
            if (componentId == null || string.IsNullOrEmpty(componentId))
                throw new ArgumentNullException(nameof(componentId));
        
            if (componentsData.ContainsKey(componentId))
            {
                ComponentVO vo = componentsData[componentId];
                ComponentModel componentModel = vo.CreateComponentModel(this);
                if (componentModel == null)
                {
                    BattleCoreLogger.Error("Trying to create component type : " + componentId);
                    componentModel = new ComponentModel(vo);
                }
                return componentModel;
            }

            BattleCoreLogger.Error("CreateComponent : could not find component for id : " + componentId + " and is not dynamic component");
            return null;
        }
    }
}
