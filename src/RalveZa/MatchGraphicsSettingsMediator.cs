/*
 * Registering hooks each of the view's three checkboxes to its own handler, and each handler hands
 * that box's current value to the graphics options service. The panel keeps no state of its own.
 */
namespace RalveZa
{
	/// <summary>
	/// Applies and saves each graphics option as its checkbox changes.
	/// </summary>
	public class MatchGraphicsSettingsMediator : ListenerMediator
	{
		[Inject]
		public MatchGraphicsSettingsView view { get; set; }

		[Inject]
		public IGraphicsOptionsService graphicsOptionsService { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			EventDelegate.Add(view.simpleGraphicsCheckbox.onChange, OnSimpleGraphicsChanged);
			EventDelegate.Add(view.batterySaveCheckbox.onChange, OnBatterySaveChanged);
			EventDelegate.Add(view.lowResCheckbox.onChange, OnLowResChanged);
		}

		private void OnSimpleGraphicsChanged()
		{
			// The value is read from the checkbox here because onChange passes its handlers no
			// argument.
			graphicsOptionsService.SetSimpleGraphics(view.simpleGraphicsCheckbox.value, true);
		}

		private void OnBatterySaveChanged()
		{
			graphicsOptionsService.SetBatterySave(view.batterySaveCheckbox.value, true);
		}

		private void OnLowResChanged()
		{
			graphicsOptionsService.SetLowRes(view.lowResCheckbox.value, true);
		}
	}
}
