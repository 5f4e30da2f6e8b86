/*
 * On Android only, asks through a native yes/no dialog whether to quit; other platforms do
 * nothing. The command is retained while the dialog is open and released when it reports a result.
 * Only a yes answer quits the application.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class QuitRequestCommand : Command
	{
		public QuitRequestCommand()
		{

		}

		public override void Execute()
		{
			#region PROTOTYPE_SPECIFIC
			if(Application.platform == RuntimePlatform.Android)
			{
				Android_Execute();
			}
			#endregion
		}

		#region PROTOTYPE_SPECIFIC
		private void Android_Execute()
		{
			string title = Localization.Get("QUIT_SENSO_TITLE");
            string confirmLabel = Localization.Get("YES"); 
			string cancelLabel = Localization.Get("NO");

			AndroidDialog dialogue = AndroidDialog.Create(title, string.Empty, confirmLabel, cancelLabel);

			dialogue.ActionComplete += OnAndroidQuit;
            // Retained so the command outlives Execute until the dialog callback releases it.
            Retain();
		}
		#endregion

		#region PROTOTYPE_SPECIFIC
		private void OnAndroidQuit(AndroidDialogResult result)
		{
            if (result == AndroidDialogResult.YES)
			{
				Logger.Debug("Quit App!");
                Application.Quit();
			}
			Release();
		}
		#endregion

	}
}
