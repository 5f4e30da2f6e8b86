/*
 * Mirrors one objective's saved state, converting the VO's integer state to ObjectiveState and
 * back in ToStateVO; an integer outside the enum is kept, not rejected.
 */
namespace RalveZa
{
	public class ObjectiveStateModel
	{
		public ObjectiveStateModel (ObjectiveStateVO stateVo)
		{
			objectiveId = stateVo.objective_id;
			progress = stateVo.progress;
			state = (ObjectiveState)stateVo.state;
		}

		public string objectiveId { get; private set; }

		public int progress { get; set; }

		public ObjectiveState state { get; set; }

		public ObjectiveStateVO ToStateVO()
		{
			return new ObjectiveStateVO {
				objective_id = objectiveId,
				progress = progress,
				state = (int)state
			};
		}
	}
}
