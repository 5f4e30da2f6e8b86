/*
 * Defines playing animated trails: from a source game object to a target, as a swarm of several
 * trails, or as a profile trail from a source alone. Impact and completion callbacks, a custom UI
 * root, a sort-order panel and start and end audio are all optional. SetUpdateBalance passes in an
 * item balance list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public interface ITravelTrailsService
    {
        void PlayTrail(GameObject source, GameObject target, TrailType type, Action onImpact = null, Action onComplete = null, bool dupSource = false, UIRoot customRoot = null, UIPanel customSortOrderPanel = null,  AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null);
        void PlaySwarm( GameObject source, GameObject target, TrailType type, int count, Action onImpact = null, Action onComplete = null, UIPanel customSortOrderPanel = null, AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null);
        void PlayProfileTrail( GameObject source, TrailType type, Action onImpact = null, Action onComplete = null, bool dupSource = false, UIRoot customRoot = null, UIPanel customSortOrderPanel = null);
        void SetUpdateBalance(List<ItemVO> updateBalance);
    }
}
