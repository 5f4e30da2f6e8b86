
/*
 * Command that dispatches its stored string on the generic string trigger signal and returns a
 * plain base result.
 */
namespace RalveZa
{
	public class SendGenericStringSignalPlayerCommand : BasePlayerCommand
	{
		public string genericString;

		[Inject]
		public GenericStringTriggerEventSignal genericStringTriggerEventSignal { get; set; }

		public SendGenericStringSignalPlayerCommand Init(string genericString)
		{
			this.genericString = genericString;
			return this;
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			genericStringTriggerEventSignal.Dispatch(genericString);
			return new BasePlayerCommandResult();
		}
	}
}
