/*
 * Serves attachment records loaded from every manifest matching its id pattern, and builds
 * per-request attachment copies with upgrade components merged in. GetAttachment looks up attack
 * components through the component provider, so both providers must have finished loading first.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class AttachmentDataProvider : MatchDataProvider<AttachmentVO>, IAttachmentDataProvider
	{
		[Inject] public IComponentDataProvider componentDataProvider { get; set; }
		
		protected override string GetDataId()
		{
			return "attachment-*";
		}

		/// <summary>
		/// Throws through the indexer if id is unknown. A null or empty upgrade list returns the
		/// clone untouched. Upgrades apply only to unit-slot attachments and are processed in list
		/// order. Example: components [a1 (attack), m1] with upgrades [a2 (attack)] give [m1, a2];
		/// a later attack upgrade a3 would then remove a2.
		/// </summary>
		public AttachmentVO GetAttachment(string id, List<string> upgradeComponentIds)
		{
			AttachmentVO attachment = this[id].Clone();
			if (upgradeComponentIds != null && upgradeComponentIds.Count > 0)
			{
				if (attachment.slot == AttachmentSlotType.UNIT.id)
				{
					foreach (string upgradeComponentId in upgradeComponentIds)
					{
						var upgradeComponentVO = string.IsNullOrEmpty(upgradeComponentId) ? null : componentDataProvider[upgradeComponentId];
						if (upgradeComponentVO != null && ComponentType.GetById(upgradeComponentVO.type).value == ComponentTypeValue.ATTACK)
						{
							string oldComponentId = string.Empty;
							// If several attack components are present, the last one found is the
							// one removed.
							foreach (string oldComponentVOId in attachment.component_list)
							{
								var oldComponentVO = componentDataProvider[oldComponentVOId];
								if (ComponentType.GetById(oldComponentVO.type).value == ComponentTypeValue.ATTACK)
								{
									oldComponentId = oldComponentVO.id;
								}
							}
							if (!string.IsNullOrEmpty(oldComponentId))
							{
								BattleCoreLogger.Log("See an upgraded attack component : " + upgradeComponentId + " taking out " + oldComponentId);
								attachment.component_list.Remove(oldComponentId);
							}
						}
						if (string.IsNullOrEmpty(upgradeComponentId))
						{
							BattleCoreLogger.Error("Null or empty upgrade id in upgrade list for attachment : " + id);
						}
						else
						{
							BattleCoreLogger.Log("Adding upgrade id : " + upgradeComponentId + " to attachment " + id);
							attachment.component_list.Add(upgradeComponentId);
						}
					}
				}
			}

			return attachment;
		}

		public AttachmentVO[] GetCeoAttachmentsBySlot(string slot)
		{
			// Only the argument is lowercased and the comparison is case-sensitive, so stored slot
			// values must already be lowercase to match.
			slot = slot.ToLower();
			return keyedData.Values.Where(vo => vo.slot.Equals(slot)).ToArray();
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.MultipleItemsPerManifest;
		}
	}
}
