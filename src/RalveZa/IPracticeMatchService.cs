/*
 * Queries practice missions and map lock state: all, available or sorted mission lists, unlocked
 * and locked map ids, and the best mission for a map.
 */
using System.Collections.Generic;
using RalveZa;

namespace RalveZa {
    public interface IPracticeMatchService {
        List<MissionVO> GetAllPracticeMissions();

        List<string> GetUnlockedMapIds();
        List<string> GetLockedMapIds();
        MissionVO GetBestMissionForMap(string mapId);

        List<MissionVO> GetAvailablePracticeMissions();

        List<MissionVO> GetSortedPracticeMissions();

        bool IsMapLocked(MissionVO missionVO);
        
        
    }
}
