/*
 * Initializes, loads and saves an ArmyLine configuration.
 */
namespace RalveZa
{
    public interface IArmyLineSaveManager
    {
        void Init();

        ArmyLine LoadArmyLine();

        void SaveArmyLine(ArmyLine config);
    }
}
