using UnityEngine;
using RalveZa;

/// <summary>
/// play match camera shots one by one.
/// 
/// I had to do this b/c animations now trigger camera shot changes. Animation on top of animations meant I 
/// needed a more powerful way to iterate through the camera shots. This component listens for animation end events,
/// and iterates thru camerashot play components.
/// </summary>
public class PlayMatchCameraShotsOneByOne : MonoBehaviour 
{
    /// <summary>
    /// Filled on every enable from children, including inactive ones; child order sets the shot
    /// order.
    /// </summary>
    AnimationDetectable[] ads;

    int current = 0;

    CameraShotsManager manager;

    /// <summary>
    /// Needs at least one AnimationDetectable child, since shot zero is read straight away.
    /// </summary>
    void OnEnable()
    {
        ads = GetComponentsInChildren<AnimationDetectable>(true);
        current = 0;

        foreach(var ad in ads)
        {
            // Every child's end event advances the sequence, whichever child raised it.
            ad.animationEndedSignal.AddListener( OnAnimEnded );
        }

        manager = GetComponent<CameraShotsManager>();
        manager.SetCurrentShot( ads[0].GetComponent<CameraShot>() );
    }

    /// <summary>
    /// Removing listeners here keeps a re-enable from subscribing twice and skipping shots.
    /// </summary>
    void OnDisable()
    {
        foreach(var ad in ads)
        {
            ad.animationEndedSignal.RemoveListener( OnAnimEnded );
        }
    }

    /// <summary>
    /// Steps to the next shot and wraps to the first after the last, so with three shots the order
    /// is 0,1,2,0.
    /// </summary>
    void OnAnimEnded(AnimationDetectable ad)
    {
        current++;
        if( current >= ads.Length )
        {
            current = 0;
        }
        manager.SetCurrentShot( ads[current].GetComponent<CameraShot>() ); 
    }
}
