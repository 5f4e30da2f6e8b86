/*
 * Supplies campaigns by key, or every campaign selected by an id prefix.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
		public interface ICampaignDataProvider
		{
				void Init(Action completeCallback);

				Dictionary<string, CampaignVO> GetCampaignByType(string idPrefix);

				CampaignVO this[string key] { get; }
		}
}
