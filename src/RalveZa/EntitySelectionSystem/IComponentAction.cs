/*
 * Contract for a component-bound action: component match check, setup with a controller, init,
 * cleanup.
 */
namespace RalveZa.EntitySelectionSystem
{
    public interface IComponentAction
    {
        bool IsAssociatedComponent(ComponentModel comp);

        void Setup(UnitActionSystemController mngrs);

        void Init();

        void CleanUp();
    }
}
