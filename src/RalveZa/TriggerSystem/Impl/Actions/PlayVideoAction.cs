/*
 * Plays a full-screen video on a black background with controls hidden and aspect-fill scaling. On
 * iPhone the name becomes a file URL under the streaming assets path; elsewhere it is passed as
 * given.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayVideo", "Play video", "Video", "Plays video.", "    Play ({0})" ) ]
	public class PlayVideoAction : TriggerAction
	{
		public PlayVideoAction() :
			base() { }
		
		[ TriggerParam ( 0, "Video file name" ) ] private string fileName { get { return GetParamValue <string> ( 0 ); } }
		
		public override IEnumerator Execute()
		{
			string fileType = fileName;
			if ( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				fileType = string.Format ( "file://{0}/{1}", Application.streamingAssetsPath, fileName );
			}
			Handheld.PlayFullScreenMovie ( fileType, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill );
			yield break;
		}


	}
}
