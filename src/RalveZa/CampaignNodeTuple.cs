/*
 * A serializable record that pairs a campaign node id with its node view and its object
 * collection.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    [Serializable]
    public struct CampaignNodeTuple
    {
        public string id;
        public CampaignMissionNodeView associatedNodeView;
        public GameObject nodeCollection;
    }
}
